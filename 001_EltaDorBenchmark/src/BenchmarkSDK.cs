using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace EltaDor.Benchmark
{
    // Manager class for Benchmark SDK
    public class BenchmarkSDK
    {
        // Markets where you can publish your app and use our benchmark SDK
        public enum Market
        {
            /// <summary>
            /// The numeric value is sent as purchaseMarket, so existing values must keep their
            /// numbers.
            /// </summary>
            Cafebazaar = 0,
        }

        // Base URL for tracking adverts
        private const string BASE_URL = "http://adtrack.tracker.example/";

        // Get request to track the installations and purchases
        private const string TRACKER_URL = BASE_URL + "track.php";

        // Install request format to track it
        private const string INSTALL_REQUEST_URL = TRACKER_URL + "?code={0}&gps_adid={1}";

        // Cafebazaar purchase request format to track it
        private const string CAFEBAZAAR_PURCHASE_REQUEST_URL = TRACKER_URL + "?code={0}&gps_adid={1}&purchaseMarket={2}&clientID={3}&clientSecret={4}&refreshToken={5}&purchaseToken={6}&purchaseSKU={7}&price={8}";

        #region Private Properties

        // Returns timestamp in epoch format
        private static long EpochTimestamp => (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

        #endregion

        #region Public Properties

        // Unique ID for installed apps
        public string InstallCode { get; private set; }

        // Un unique ID for purchased apps
        public string PurchaseCode { get; private set; }

        // Google Advertise ID used for tracking users
        public string AdvertiseID { get; private set; }

        #endregion

        public BenchmarkSDK(string InstallCode, string PurchaseCode, string AdvertiseID)
        {
            this.InstallCode = InstallCode;
            this.PurchaseCode = PurchaseCode;
            this.AdvertiseID = AdvertiseID;
        }

        // Send a install request to the tracker and returns the status
        public bool SendInstallRequest()
        {
            return SendInstallRequest(out _);
        }

        // Send a install request to the tracker and returns the response
        public bool SendInstallRequest(out string Response)
        {
            // EscapeDataString throws on a null code or ID before SendRequest's try block is
            // reached, so that exception reaches the caller.
            return SendRequest(string.Format(INSTALL_REQUEST_URL, Uri.EscapeDataString(InstallCode), Uri.EscapeDataString(AdvertiseID)), out Response);
        }

        // Send a Cafebazaar purchase request to the tracker and returns the status
        public bool SendCafebazaarPurchaseRequest(Market Market, string ClientID, string ClientSecret, string RefreshToken, string PurchaseToken, string PurchaseSKU, int Price)
        {
            // Each value is escaped, so a '+' or '&' in a token reaches the tracker as it is.
            return SendRequest(string.Format(CAFEBAZAAR_PURCHASE_REQUEST_URL, Uri.EscapeDataString(PurchaseCode), Uri.EscapeDataString(AdvertiseID), (int)Market, Uri.EscapeDataString(ClientID), Uri.EscapeDataString(ClientSecret), Uri.EscapeDataString(RefreshToken), Uri.EscapeDataString(PurchaseToken), Uri.EscapeDataString(PurchaseSKU), Price), out _);
        }

        // Send a web request to the specified URL
        private bool SendRequest(string URL, out string Response)
        {
            // The out parameter is set first so callers get an empty string when the request
            // fails.
            Response = "";

            // Create a web request
            var Request = WebRequest.CreateHttp(URL);
            Request.KeepAlive = false;
            Request.UserAgent = "Eltador Benchmark SDK";
            Request.Headers.Add("Cache-Control", "no-cache");
            Request.Headers.Add("Authorization", GenerateAuthenticationToken(AdvertiseID));

            // Check if request is successful
            var Success = false;
            // Any failure, including an error status that GetResponse raises as a WebException,
            // leaves Success false and Response empty.
            try
            {
                // Send request & get server response; leaving the block closes the connection
                using(var RequestResponse = (HttpWebResponse)Request.GetResponse()) {
                    // Check if response is OK
                    Success = RequestResponse.StatusCode == HttpStatusCode.OK;
                    // The body is read only for 200; any other success status returns false with
                    // an empty Response.
                    if(Success) {
                        var ResponseStream = RequestResponse.GetResponseStream();
                        using(var Reader = new StreamReader(ResponseStream, Encoding.ASCII))
                            Response = Reader.ReadToEnd();
                    }
                }
            }
            catch {}

            return Success;
        }

        // Generate authentication token through Advertise ID
        private static string GenerateAuthenticationToken(string AdvertiseID)
        {
            var md5 = MD5.Create();
            // Integer division gives the hour count since the epoch, so the token stays the same
            // for a whole UTC hour and changes at each boundary. For example, 7199 / 3600 = 1 but
            // 7200 / 3600 = 2.
            var Seed = AdvertiseID + (EpochTimestamp / 3600).ToString();
            // ASCII encoding turns non-ASCII characters into '?' before hashing.
            var Buffer = Encoding.ASCII.GetBytes(Seed);

            Buffer = md5.ComputeHash(Buffer);
            md5.Dispose();

            return "Token " + ToHex(Buffer) + "YOUR_TOKEN_SUFFIX";
        }

        // Convert a byte array to it's hex string
        private static string ToHex(byte[] Buffer)
        {
            StringBuilder Builder = new StringBuilder();
            // Each byte becomes two lowercase hex digits, so a 16-byte MD5 hash yields 32
            // characters.
            for (int Index = 0; Index < Buffer.Length; Index++)
                Builder.Append(Buffer[Index].ToString("x2"));
            return Builder.ToString();
        }
    }
}
