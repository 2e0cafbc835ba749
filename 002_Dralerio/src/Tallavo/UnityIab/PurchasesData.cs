/*
 * Holds one verified purchase: ParsePurchase fills it from the signed JSON, then it goes to
 * PurchaseResultHandler or into GetPurchaseData's list.
 */
namespace Tallavo.UnityIab
{
	public class PurchasesData
	{
		private string orderId;
		private string packageName;
		private string productId;
		/// <summary>
		/// Copied from the JSON purchaseTime as a long, with no unit conversion.
		/// </summary>
		private long purchaseTime;
		/// <summary>
		/// Narrowed to int from the JSON value; no meaning is attached here.
		/// </summary>
		private int purchaseState;
		private string developerPayload;
		private string purchaseToken;
		
		public PurchasesData ()
		{
		}

		public string OrderId {
			get {
				return this.orderId;
			}
			set {
				orderId = value;
			}
		}

		public string PackageName {
			get {
				return this.packageName;
			}
			set {
				packageName = value;
			}
		}

		public string ProductId {
			get {
				return this.productId;
			}

			set {
				productId = value;
			}
		}

		public long PurchaseTime {
			get {
				return this.purchaseTime;
			}

			set {
				purchaseTime = value;
			}
		}

		public int PurchaseState {
			get {
				return this.purchaseState;
			}
			
			set {
				purchaseState = value;
			}
		}

		/// <summary>
		/// Compared with the payload sent by Purchase to tie a result to its request.
		/// </summary>
		public string DeveloperPayload {
			get {
				return this.developerPayload;
			}

			set {
				developerPayload = value;
			}
		}

		public string PurchaseToken {
			get {
				return this.purchaseToken;
			}

			set {
				purchaseToken = value;
			}
		}
	}
}
