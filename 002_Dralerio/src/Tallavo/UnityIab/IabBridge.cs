/*
 * Wraps a Java in-app billing plugin on Android. Init decodes a base64 public key into an RSA
 * provider and binds the Java service, and the resulting _initialized flag gates every billing
 * call. Purchase creates a random base64 payload and asks the Java side to start buying. A
 * coroutine on the supplied MonoBehaviour then polls until a result string appears, and
 * HandlePurchaseFinished verifies the signed data and raises PurchaseResultHandler. GetSkuDetails
 * and GetPurchaseData parse JSON replies from the Java object, and every signed purchase goes
 * through ParsePurchase's SHA1 RSA check against a key read by a hand-written DER parser; Init
 * must run first and Shutdown undoes it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Linq;
using Fabric.Crashlytics;

namespace Tallavo.UnityIab
{
	public class IabBridge
	{
		/// <summary>
		/// Created lazily by Instance; the constructor is private, so every caller shares this one
		/// bridge and its state.
		/// </summary>
		private static IabBridge instance = null;
	
		/// <summary>
		/// Host whose StartCoroutine runs the purchase polling; set by Init and cleared by
		/// Shutdown.
		/// </summary>
		private MonoBehaviour _manager;
		private bool _inPurchaseState = false;
		/// <summary>
		/// True only after BindService sees ServiceConnected; while false, every billing method
		/// returns an error code or null.
		/// </summary>
		private bool _initialized = false;

		private const string IAB_JAVA_CLASS = "com.tallavo.plugins.cafebazaar.IabBridge";

		/// <summary>
		/// Copied into the Java class's static DEBUG field by InitAndroid before the Java instance
		/// is fetched.
		/// </summary>
		private static bool DEBUG = true;

		/// <summary>
		/// Codes 0 to 8 come back from the Java side; the negative ones are produced here, with -2
		/// reported when a verified purchase doesn't match the requested product or payload.
		/// </summary>
		public const int BILLING_RESPONSE_RESULT_INVALID_SIGNITURE = -2;
		public const int BILLING_RESPONSE_RESULT_FATAL = -1;
		public const int BILLING_RESPONSE_RESULT_OK = 0;
		public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
		public const int BILLING_RESPONSE_RESULT_SERVICE_UNAVAILABLE = 2;
		public const int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;
		public const int BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 4;
		public const int BILLING_RESPONSE_RESULT_DEVELOPER_ERROR = 5;
		public const int BILLING_RESPONSE_RESULT_ERROR = 6;
		public const int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;
		public const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;

		/// <summary>
		/// JSON field names looked up in the strings the Java bridge returns.
		/// </summary>
		private const string RESPONSE_CODE = "RESPONSE_CODE";
		private const string RESPONSE_GET_SKU_DETAILS_LIST = "DETAILS_LIST";
		private const string RESPONSE_BUY_INTENT = "BUY_INTENT";
		private const string RESPONSE_INAPP_PURCHASE_DATA = "INAPP_PURCHASE_DATA";
		private const string RESPONSE_INAPP_SIGNATURE = "INAPP_DATA_SIGNATURE";
		private const string RESPONSE_INAPP_ITEM_LIST = "INAPP_PURCHASE_ITEM_LIST";
		private const string RESPONSE_INAPP_PURCHASE_DATA_LIST = "INAPP_PURCHASE_DATA_LIST";
		private const string RESPONSE_INAPP_SIGNATURE_LIST = "INAPP_DATA_SIGNATURE_LIST";
		private const string INAPP_CONTINUATION_TOKEN = "INAPP_CONTINUATION_TOKEN";

		/// <summary>
		/// Hold the payload and SKU of the purchase in flight so HandlePurchaseFinished can compare
		/// them with the signed result; each new Purchase overwrites both.
		/// </summary>
		private readonly HProperty<string> mPayload = new HProperty<string>();
		private readonly HProperty<string> mPurchasingItemType = new HProperty<string>();

		/// <summary>
		/// Weak handle to the Java singleton; JavaIabBridge fetches it again once it has been
		/// collected.
		/// </summary>
		private WeakReference mJavaIabBridge;

		/// <summary>
		/// Last IabBridgeServiceState value returned by the Java BindService, kept as an int.
		/// </summary>
		private int _serviceState = (int) IabBridgeServiceState.Disconnected;
		/// <summary>
		/// Built from the public key in InitAndroid; ParsePurchase rejects every purchase while it
		/// is null.
		/// </summary>
		private RSACryptoServiceProvider mRSAProvider = null;

		/// <summary>
		/// The purchase argument is null unless the code is OK and signature and request checks all
		/// passed.
		/// </summary>
		public delegate void OnPurchaseResult(int responseCode, PurchasesData purchase);

		private IabBridge ()
		{
		}

		public static IabBridge Instance {
			get { return instance ?? (instance = new IabBridge ()); }
		}

		/// <summary>
		/// Clears _initialized before rebinding, so a failed re-init leaves the bridge unusable;
		/// returns InitAndroid's code.
		/// </summary>
		public int Init(string key, MonoBehaviour manager)
		{
			_initialized = false;
			_manager = manager;

			return InitAndroid(key);
		}

		/// <summary>
		/// Compared byte for byte with the algorithm identifier read by DecodeX509PublicKey; any
		/// other identifier makes that method return null.
		/// </summary>
		public static readonly byte[] RSASeqOID = new byte[] { 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 0x01, 0x01, 0x01 };

		/// <summary>
		/// Raised at most once per purchase attempt, from HandlePurchaseFinished; Shutdown drops
		/// all subscribers.
		/// </summary>
		public event OnPurchaseResult PurchaseResultHandler;


		#region Android

		/// <summary>
		/// Reads the static SERIAL field of android.os.Build through JNI on every access.
		/// </summary>
		public string AndroidDeviceSerial
		{
			get
			{
				using (var os = new AndroidJavaClass("android.os.Build"))
				{
					return os.GetStatic<string>("SERIAL");
				}
			}
		}

		/// <summary>
		/// Returns the cached Java singleton, calling getInstance again when the weak reference is
		/// missing or dead; logs and returns null if that call throws.
		/// </summary>
		public AndroidJavaObject JavaIabBridge {
			get {
				if (mJavaIabBridge == null || !mJavaIabBridge.IsAlive) {
					using (AndroidJavaClass iabBridge = new AndroidJavaClass (IAB_JAVA_CLASS)) {
						try {
							mJavaIabBridge = new WeakReference (iabBridge.CallStatic<AndroidJavaObject> ("getInstance"));
						} catch (Exception e) {
							Debug.LogError("CAN NOT GET INSTANCE OF JAVA IAB");
							Debug.LogException(e);

							return null;
						}
					}
				}

				return mJavaIabBridge.Target as AndroidJavaObject;
			}
		}

		/// <summary>
		/// Returns -1 off Android, the bind state on success, or BILLING_RESPONSE_RESULT_ERROR (6)
		/// when a JNI call or key decoding throws, for example on a malformed base64 string.
		/// </summary>
		public int InitAndroid(string base64PublicKey)
		{
			if (Application.platform != RuntimePlatform.Android)
				return -1;
			try {
				using (AndroidJavaClass iabBridge = new AndroidJavaClass(IAB_JAVA_CLASS)) {
					// Set before getInstance so the Java side sees the flag from its first use.
					iabBridge.SetStatic ("DEBUG", DEBUG);

					AndroidJavaObject iabBridgeInstance = iabBridge.CallStatic<AndroidJavaObject>("getInstance");
					mJavaIabBridge = new WeakReference(iabBridgeInstance);

					// A key the DER reader rejects yields null here without throwing, so binding
					// still proceeds and purchases are later refused in ParsePurchase.
					mRSAProvider = DecodeX509PublicKey(Convert.FromBase64String(base64PublicKey));

					Debug.Log("IabBride BindingService");
					return BindService(iabBridgeInstance);
				}
			} catch (AndroidJavaException e) {
				Debug.LogException (e);
			}
			catch (Exception e) {
				Debug.LogException (e);
			}
			
			return BILLING_RESPONSE_RESULT_ERROR;
		}
		
		public int BindService(AndroidJavaObject javaIabBridge)
		{
			// The Java result is cast to IabBridgeServiceState; only ServiceConnected marks the
			// bridge initialised, and every other value clears the flag.
			_serviceState = javaIabBridge.Call<int>("BindService");
            // Records the raw state in Crashlytics as a string.
            Crashlytics.SetKeyValue("Bazaar_java_BindService", _serviceState + string.Empty);
			switch ((IabBridgeServiceState) _serviceState) {
				case IabBridgeServiceState.ServiceConnected:
					_initialized = true;
					break;
				case IabBridgeServiceState.ServiceUnavailable:
				default:
					Debug.LogError("Could not initialize IABBridge. Bazaar Service Unavailable [state=" + _serviceState + "]");
					_initialized = false;
					break;
			}

			return _serviceState;
		}

		/// <summary>
		/// Treats a non-null Java field named service as connected without touching _initialized;
		/// otherwise it rebinds, which can set or clear _initialized.
		/// </summary>
		public int CheckServiceState ()
		{
			AndroidJavaObject iabBridgeInstance = JavaIabBridge;
			if (iabBridgeInstance.Get<AndroidJavaObject>("service") != null) {
				return (int)IabBridgeServiceState.ServiceConnected;
			} else {
				return BindService(iabBridgeInstance);
			}
		}

		/// <summary>
		/// Asks the Java side only once initialised, so a connection dropped after binding shows up
		/// here but not in _initialized.
		/// </summary>
		public bool IsServiceConnected ()
		{
			if (_initialized) {
				AndroidJavaObject iabBridgeInstance = JavaIabBridge;
				return iabBridgeInstance.Call<bool>("isServiceConnected");
			}
			return false;
		}

		/// <summary>
		/// Purchase an item (SKU), including a random payload for validation
		/// </summary>
		/// <param name="sku">
		/// A <see cref="System.String"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Int32"/>
		/// </returns>
		public int Purchase (string sku)
		{
			if (_initialized) {
				// Nonce length is random from 16 to 127 bytes, since Range's int upper bound is
				// exclusive, and filled with non-zero random bytes; for example 48 bytes encode to
				// a 64-character payload.
				byte[] nonce = new byte[UnityEngine.Random.Range(16, 128)];
				RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();
				provider.GetNonZeroBytes(nonce);
				mPayload.Value = Convert.ToBase64String(nonce);
				mPurchasingItemType.Value = sku;
				
				// 0 means the Java side accepted the request and the result arrives later through
				// the coroutine; any other code is passed straight to PurchaseResultHandler with
				// no purchase.
				int result = StartPurchase(sku, mPayload.Value);
				Debug.Log("Purchase REQ RESULT: " + result);
				if (result == 0) {
					_inPurchaseState = true;

					_manager.StartCoroutine(WaitForPurchaseResult());
				} else {
					HandlePurchaseFinished(result, null);
				}
	
				return result;
			} else {
				// No handler is raised on this path; the caller sees only the return code.
				return BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE;
			}
		}

		/// <summary>
		/// Releases all resources that the bridge is holding, should be called OnDestroy
		/// </summary>
		public void Shutdown ()
		{
			// Unbinds while the Java instance is still reachable, then drops local state and the
			// RSA key; afterwards Purchase returns BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE
			// until Init runs again.
			if (_initialized) {
				AndroidJavaObject iabBridgeInstance = JavaIabBridge;
				iabBridgeInstance.Call("UnbindService");
				_serviceState = (int) IabBridgeServiceState.Disconnected;
				_initialized = false;

				mRSAProvider.Clear();
				PurchaseResultHandler = null;
				_manager = null;
			} else {
				Debug.LogWarning("Calling shutdown on non-initialized IabBridge");
			}
		}

		#endregion

		#region MarketService
		
		/// <summary>
		/// Gets a the details on a list of items
		/// </summary>
		/// <param name="skus">
		/// A <see cref="System.String[]"/>
		/// </param>
		/// <returns>
		/// A <see cref="SkuDetails"/>
		/// </returns>
		public SkuDetails[] GetSkuDetails(string[] skus)
		{
			if (_initialized) {
				Debug.Log ("BEFORE GETTING JAVA IAB BRIDGE INSTANCE");
				AndroidJavaObject iabBridgeInstance = JavaIabBridge;

				try {
					Debug.Log ("BEFORE GETTING SKU DETAILS");
					// The array is cast to object so JNI passes it as one Java argument rather
					// than spreading it as the params list.
					string result = iabBridgeInstance.Call<string> ("GetSkuDetails", (object)skus);
					Debug.Log ("AFTER GETTING SKU DETAILS: " + result);

					// A reply without RESPONSE_CODE leaves responseCode at -1, which is logged and
					// returns null.
					JSONObject jsonObj = new JSONObject (result, -2, false, false);

					int responseCode = -1;

					if (jsonObj != JSONObject.nullJO) { 
						if (jsonObj.HasField (RESPONSE_CODE)) {
							responseCode = (int)jsonObj [RESPONSE_CODE].i;
						}
						if (responseCode == 0) { 
							//-- Parse details
							JSONObject detailsList = jsonObj [RESPONSE_GET_SKU_DETAILS_LIST];
							// One SkuDetails per list entry, in the reply's order.
							SkuDetails[] details = new SkuDetails[detailsList.Count];

							for (int i = 0; i < detailsList.Count; i++) {
								JSONObject curDetailsObj = detailsList [i];

								details [i] = new SkuDetails () {
									Description = curDetailsObj ["description"].str,
									Price       = curDetailsObj ["price"].str,
									ProductId   = curDetailsObj ["productId"].str,
									Title       = curDetailsObj ["title"].str
								};
							}

							return details;
								
						} else { 
							Debug.LogError ("SKU Details response code = " + responseCode);
							return null;
						}
					}
				} catch (Exception e) {
					Debug.LogException (e);
					return null;
				}
			}

			// Also reached when the reply parses to the null JSON object, so that case is logged
			// as not started even while initialised.
			Debug.LogError("Trying to get sku details while IabBridge is not started");
			return null;
		}
		
		/// <summary>
		/// Gets a list of purchases the user has made
		/// </summary>
		/// <returns>
		/// A <see cref="PurchasesData"/>
		/// </returns>
		public List<PurchasesData> GetPurchaseData(bool getAll)
		{
			// With getAll, each reply's continuation token is sent back in the next GetPurchases
			// call and the loop repeats while getPurchaseCont is non-null; with getAll false only
			// one page is read.
			if (_initialized) {
				string getPurchaseCont = null;
				// Purchases failing ParsePurchase are dropped, so the list can be shorter than the
				// reply's list, or empty.
				List<PurchasesData> purchases = new List<PurchasesData>();
				
				try {
					AndroidJavaObject iabBridgeInstance = JavaIabBridge;

					do {
						string result = iabBridgeInstance.Call<string> ("GetPurchases", new object[]{getPurchaseCont});
						Debug.Log ("GET PURCHASES: " + result);
						
						JSONObject jsonObj;
						try {
							jsonObj = new JSONObject (result, -2, false, false);
						} catch (Exception e) {
							// A reply that can't be parsed discards every page already collected
							// and returns null.
							Debug.LogException (e);
							
							// Bad data coming back
							return null;
						}
						
						int responseCode = -1;
						if (jsonObj != JSONObject.nullJO) {
							if (jsonObj.HasField (RESPONSE_CODE)) {
								responseCode = (int)jsonObj [RESPONSE_CODE].i;
							}
							if (responseCode == 0) {
								if (getAll && jsonObj.HasField (INAPP_CONTINUATION_TOKEN)) {
									getPurchaseCont = jsonObj [INAPP_CONTINUATION_TOKEN].str;
								}
								
								if (jsonObj.HasField (RESPONSE_INAPP_PURCHASE_DATA_LIST) && jsonObj.HasField (RESPONSE_INAPP_SIGNATURE_LIST)) {
									JSONObject purchaseList = jsonObj [RESPONSE_INAPP_PURCHASE_DATA_LIST];
									JSONObject signitureList = jsonObj [RESPONSE_INAPP_SIGNATURE_LIST];
									
									// Entries are paired by index, so lists of unequal length are
									// skipped; continue jumps to the while test.
									if (purchaseList == JSONObject.nullJO || signitureList == JSONObject.nullJO ||
									    purchaseList.Count != signitureList.Count) {
										Debug.LogError ("Inconsistent purchase list and signitures");
										continue;
									}
									
									for (int i =0; i < purchaseList.Count; i++) {
										Debug.Log ("Purchase[" + i + "]: " + "[val = " + purchaseList [i] + " ], [sign = " + signitureList [i] + " ]");
										// Null results, from empty strings or failed signatures,
										// are left out.
										PurchasesData data = ParsePurchase (purchaseList [i].str, signitureList [i].str);
										if (data != null)
											purchases.Add (data);
									}
								} else {
									Debug.LogError ("No data in JSON for: INAPP_PURCHASE_DATA_LIST | INAPP_DATA_SIGNATURE_LIST");
								}
							} else {
								Debug.LogError ("GetPurchases response code = " + responseCode);
							}
						}
						
					} while(getPurchaseCont != null);
					
					return purchases;
				} catch (Exception e) {
					// Any JNI or parsing error here falls through to the not-started log below and
					// returns null.
					Debug.LogException (e);
				}
			}

			Debug.LogError ("Trying to get purchases while IabBridge is not started");
			return null;
		}
		
		/// <summary>
		/// Decodes purchase and signature from base64 and verifies them with SHA1 and the RSA key;
		/// only then are the bytes read as UTF-8 JSON into a PurchasesData, and every other case
		/// logs and returns null.
		/// </summary>
		private PurchasesData ParsePurchase (string purchase, string signature)
		{
			try { 
				if (mRSAProvider == null) {
					Debug.LogError ("Can not access RSA Key provider, Invalid Key");
				} else if (string.IsNullOrEmpty(purchase) || string.IsNullOrEmpty(signature)) {
					Debug.LogError ("purchase data is empty!");
				}
				else {
					byte[] purchaseBytes = Convert.FromBase64String(purchase);
					if (mRSAProvider.VerifyData(purchaseBytes, HashAlgorithm.Create("SHA1"), Convert.FromBase64String(signature))) {
						string purchaseData = System.Text.Encoding.UTF8.GetString(purchaseBytes);
						JSONObject jsonRespObj = new JSONObject(purchaseData, -2, false, false);
						if (jsonRespObj != JSONObject.nullJO)
						{
							PurchasesData data = new PurchasesData();
							data.OrderId	                = jsonRespObj["orderId"].str;
							data.PackageName                = jsonRespObj["packageName"].str;
							data.ProductId                  = jsonRespObj["productId"].str;
							// purchaseTime is kept as a long, while purchaseState is narrowed to
							// int.
							data.PurchaseTime               = jsonRespObj["purchaseTime"].i;
							data.PurchaseState              = (int) jsonRespObj["purchaseState"].i;
							data.DeveloperPayload           = jsonRespObj["developerPayload"].str;
							data.PurchaseToken              = jsonRespObj["purchaseToken"].str;
							
							return data;
						}
					} else {
						Debug.LogError("Can not validate purchase, Invalid Signiture");
					}
				}
			} catch (Exception e) {
				Debug.LogException (e);
			}
			
			return null;
		}
		
		/// <summary>
		/// The purchase will be UNUSABLE once this is called
		/// </summary>
		/// <param name="purchaseToken">
		/// A <see cref="System.String"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Int32"/>
		/// </returns>
		public int ConsumeSku(string purchaseToken)
		{
			// Returns the Java ConsumePurchase code, or
			// BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE (3) when not initialised.
			if (_initialized) {
				AndroidJavaObject iabBridgeInstance = JavaIabBridge;
				int result = iabBridgeInstance.Call<int>("ConsumePurchase", new object[]{purchaseToken});
				return result;
			}
			return BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE;
		}
		
		#endregion

		#region Private Methods

		private int StartPurchase(string sku, string payload)
		{
			if (_initialized) {
				Debug.Log ("Purchasing SKU: " + sku);
				AndroidJavaObject iabBridgeInstance = JavaIabBridge;
				// The Java StartPurchase receives the SKU, a true flag and the payload, in that
				// order.
				var result = iabBridgeInstance.Call<int>("StartPurchase", new object[] {
					sku, true, payload
				});
				return result;
			} else {
				Debug.LogError("Trying to purchase an item while IabBridge is not started");
				return BILLING_RESPONSE_RESULT_FATAL;
			}
		}

		/// <summary>
		/// Polls getCurrentPurchase once per frame while the bridge stays initialised; a null
		/// answer means the purchase is still pending.
		/// </summary>
		private IEnumerator WaitForPurchaseResult()
		{
			string purchase = null;
			var javaIabBridge = JavaIabBridge;
			while (_initialized && (purchase = javaIabBridge.Call<string>("getCurrentPurchase")) == null) {
				yield return false;
			}

			// Empty also covers Shutdown ending the loop with purchase still null; both are
			// reported as BILLING_RESPONSE_RESULT_DEVELOPER_ERROR (5).
			if (string.IsNullOrEmpty (purchase)) {
				Debug.LogError("Internal Development Error in IabBridge");
				HandlePurchaseFinished(BILLING_RESPONSE_RESULT_DEVELOPER_ERROR, null);
			} else {
				// Cleared before handling so the next Purchase does not read this result again.
				javaIabBridge.Call("clearCurrentPurchase");
				HandlePurchaseFinished(BILLING_RESPONSE_RESULT_OK, purchase);
			}
		}

		/// <summary>
		/// Only an OK code is unpacked: the string is JSON with Data, ResponseCode and Signature,
		/// and its inner ResponseCode replaces the outer one, so for example a cancel code of 1
		/// reaches the handler with no purchase.
		/// </summary>
		private void HandlePurchaseFinished(int responseCode, string purchase)
		{
			PurchasesData success = null;
			if (responseCode == BILLING_RESPONSE_RESULT_OK)
			{
				try {
					var jsonObj = new JSONObject (purchase, -2, false, false);
					var result = new IabResult
					{
						Data         = jsonObj["Data"].str,
						ResponseCode = (int) jsonObj["ResponseCode"].i,
						Signature    = jsonObj["Signature"].str
					};

					responseCode = result.ResponseCode;
					if (responseCode == BILLING_RESPONSE_RESULT_OK)
					{
						success = ParsePurchase(result.Data, result.Signature);
						// Rejects a validly signed purchase for another SKU or with another
						// payload, reporting -2.
						if (!string.Equals(success.ProductId, mPurchasingItemType.Value) ||
						    !string.Equals(success.DeveloperPayload, mPayload.Value))
						{
							Debug.LogError("Purchase does not match the requested item or payload");
							success = null;
							responseCode = BILLING_RESPONSE_RESULT_INVALID_SIGNITURE;
						}
					}
				} catch (Exception e) {
					Debug.LogException (e);
					Debug.LogError ("Invalid purchase response data: " + purchase);

					// Any parse or verification exception ends with code 5 and a null purchase.
					responseCode = BILLING_RESPONSE_RESULT_DEVELOPER_ERROR;
				}
			}
            if (PurchaseResultHandler != null)
            {
                PurchaseResultHandler(responseCode, success);
            }
		}

		/// <summary>
		/// Builds an ACTION_VIEW intent for url, optionally pinned to packageName, and starts it
		/// from Unity's current activity only when the package manager resolves at least one
		/// activity; returns false off Android or when none resolves.
		/// </summary>
		public static bool OpenActionViewIntent(string url, string packageName = null)
		{
			if (Application.platform != RuntimePlatform.Android)
				return false;
			
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_VIEW"));
			
			// set URL
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			var uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", url);
			intentObject.Call<AndroidJavaObject>("setData", uriObject);
			
			// set package
			if (!string.IsNullOrEmpty(packageName)) {
				intentObject.Call<AndroidJavaObject>("setPackage", packageName);
			}
			
			// start activity
			AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
			
			// check whether the set "package" is installed
			AndroidJavaClass packageClass = new AndroidJavaClass("android.content.pm.PackageManager");
			var constantObject = packageClass.GetStatic<int>("MATCH_DEFAULT_ONLY");
			var packageManager = unityActivity.Call<AndroidJavaObject>("getPackageManager");
			// With MATCH_DEFAULT_ONLY, a missing target package gives an empty list, so the false
			// return lets callers fall back.
			var resolveObject = packageManager.Call<AndroidJavaObject>("queryIntentActivities", intentObject, constantObject);
			
			if (resolveObject == null)
				return false;
			
			var resolvedCount = resolveObject.Call<int>("size");
			if (resolvedCount == 0)
				return false;
			
			unityActivity.Call("startActivity", intentObject);
			return true;
		}
		
		/// <summary>
		/// Tries the store app's own URI scheme first; if no activity handles it, the web page is
		/// opened through Application.OpenURL.
		/// </summary>
		public static void OpenApplicationPage(string packageName)
		{
			// By default sending application page should  be specific to Bazaar
			string uri = string.Format("bazaar://details?id={0}", packageName);
			
			bool success = OpenActionViewIntent(uri, "com.farsitel.bazaar");
			if (!success)
			{
				uri = string.Format("https://cafebazaar.ir/app/{0}", packageName);
				Application.OpenURL(uri);
			}
		}
		#endregion 
		#region RSA Parser
		
		/// <summary>
		/// Reads a DER-encoded public key by hand: an outer header, an algorithm block whose
		/// identifier must equal RSASeqOID, then a key block holding modulus and exponent integers.
		/// An unexpected tag byte returns null.
		/// </summary>
		public static RSACryptoServiceProvider DecodeX509PublicKey(byte[] x509key)
		{
			MemoryStream stream = new MemoryStream(x509key);
			BinaryReader reader = new BinaryReader(stream);
			
			if (reader.ReadByte() == 0x30)
				ReadASNLength(reader);
			else
				return null;
			
			int identifierSize = 0;
			if (reader.ReadByte() == 0x30)
				identifierSize = ReadASNLength(reader);
			else
				return null;
			
			if (reader.ReadByte() == 0x06) {
				int oidLength = ReadASNLength(reader);
				byte[] oid = new byte[oidLength];
				reader.Read(oid, 0, oid.Length);
				if (!oid.SequenceEqual(RSASeqOID))
					return null;
				
				// Skips the rest of the algorithm block after the identifier's tag, length and
				// content; for example 13 - 2 - 9 leaves 2 bytes.
				int remainingBytes = identifierSize - 2 - oid.Length;
				reader.ReadBytes(remainingBytes);
			}
			
			if (reader.ReadByte() == 0x03) {
				ReadASNLength(reader);
				// Skips one leading byte before the nested key block.
				reader.ReadByte();
				if (reader.ReadByte() == 0x30) {
					ReadASNLength(reader);
					if (reader.ReadByte() == 0x02) {
						int modulusSize = ReadASNLength(reader);
						byte[] modulus = new byte[modulusSize];
						reader.Read(modulus, 0, modulus.Length);
						// A leading zero byte only keeps a DER integer positive; ImportParameters
						// takes the unsigned magnitude, so for example 257 bytes become 256.
						if (modulus[0] == 0) {
							//strip off the first byte if it's 0
							byte[] tempModulus = new byte[modulus.Length - 1];
							Array.Copy(modulus, 1, tempModulus, 0, modulus.Length - 1);
							modulus = tempModulus;
						}
						
						if (reader.ReadByte() == 0x02) {
							int exponentSize = ReadASNLength(reader);
							byte[] exponent = new byte[exponentSize];
							reader.Read(exponent, 0, exponent.Length);
							
							RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
							RSAParameters rsaKeyInfo = new RSAParameters {
								Modulus = modulus, Exponent = exponent
							};
							
							RSA.ImportParameters(rsaKeyInfo);
							return RSA;
						}
					}
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// A byte without the 0x80 bit is the length itself; otherwise its low bits count the
		/// following big-endian length bytes, which fill the end of a 4-byte buffer and are
		/// reversed for a little-endian BitConverter, so 0x82 0x01 0x0A gives 266.
		/// </summary>
		public static int ReadASNLength(BinaryReader reader)
		{
			//Note: this method only reads lengths up to 4 bytes long as
			//this is satisfactory for the majority of situations.
			int length = reader.ReadByte();
			
			if ((length & 0x00000080) == 0x00000080) {
				//1 or more length bytes
				int count = length & 0x0000000f;
				byte[] lengthBytes = new byte[4];
				reader.Read(lengthBytes, 4 - count, count);
				Array.Reverse(lengthBytes); //Endianness.
				length = BitConverter.ToInt32(lengthBytes, 0);
			}
			
			return length;
		}
		
		#endregion
	}
}
