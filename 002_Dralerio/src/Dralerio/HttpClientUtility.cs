/*
 * Sends POST requests to four configured servers through one HttpClient per distinct address,
 * trying each request up to twice and reporting the outcome through callbacks. Init must run
 * first, because it fills the address fields and the client dictionary that the per-server
 * properties read. Each public method starts the shared Post routine without the caller being able
 * to await it. Post sends a fresh copy of the body on each try, logs failures together with ping
 * times from GetPingLog, and then calls onSuccess with the cleaned response text or calls onFail
 * after the last try.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;

namespace Dralerio
{
    public static class HttpClientUtility
    {
        /// <summary>
        /// This is the total number of tries, not the number of extra retries: with 2, a request is
        /// sent at most twice and onFail runs after the second failure.
        /// </summary>
        private const int REQUEST_TRIES = 2;
        /// <summary>
        /// Seconds set as each client's Timeout in Init; a request that runs longer throws inside
        /// PostAsync and counts as a failed try.
        /// </summary>
        private const int REQUEST_TIMEOUT = 5;

        private static string _verificaionServer;
        private static string _remoteConfigServer;
        private static string _analyticsServer;
        private static string _savesBackupServer;

        /// <summary>
        /// Keyed by the server address string, so roles given the same address share one client.
        /// </summary>
        private static Dictionary<string, HttpClient> _clients = new Dictionary<string, HttpClient>();

        /// <summary>
        /// These lookups throw until Init has set the address fields and filled the dictionary.
        /// </summary>
        private static HttpClient VerificaionClient => _clients[_verificaionServer];
        private static HttpClient RemoteConfigClient => _clients[_remoteConfigServer];
        private static HttpClient AnalyticsClient => _clients[_analyticsServer];
        private static HttpClient SavesBackupClient => _clients[_savesBackupServer];

        #region INIT

        /// <summary>
        /// A relative or malformed address makes the Uri constructor throw after earlier clients
        /// are already stored. Calling Init again clears the dictionary and builds new clients.
        /// </summary>
        public static void Init(string verificaionServer, string remoteConfigServer, string analyticsServer, string savesBackupServer)
        {
            _verificaionServer = verificaionServer;
            _remoteConfigServer = remoteConfigServer;
            _analyticsServer = analyticsServer;
            _savesBackupServer = savesBackupServer;

            _clients.Clear();

            var client = new HttpClient();
            _clients.Add(verificaionServer, client);

            var verificaionUri = new Uri(verificaionServer, UriKind.Absolute);
            client.BaseAddress = verificaionUri;
            client.DefaultRequestHeaders.Host = verificaionUri.Host;
            client.Timeout = TimeSpan.FromSeconds(REQUEST_TIMEOUT);

            // Skipping an address that is already a key avoids an ArgumentException from Add when
            // roles share a server; the existing client has the same base address.
            if (!_clients.ContainsKey(remoteConfigServer))
            {
                client = new HttpClient();
                _clients.Add(remoteConfigServer, client);

                var remoteConfigUri = new Uri(remoteConfigServer, UriKind.Absolute);
                client.BaseAddress = remoteConfigUri;
                client.DefaultRequestHeaders.Host = remoteConfigUri.Host;
                client.Timeout = TimeSpan.FromSeconds(REQUEST_TIMEOUT);
            }

            if (!_clients.ContainsKey(analyticsServer))
            {
                client = new HttpClient();
                _clients.Add(analyticsServer, client);

                var analyticsUri = new Uri(analyticsServer, UriKind.Absolute);
                client.BaseAddress = analyticsUri;
                client.DefaultRequestHeaders.Host = analyticsUri.Host;
                client.Timeout = TimeSpan.FromSeconds(REQUEST_TIMEOUT);
            }

            if (!_clients.ContainsKey(savesBackupServer))
            {
                client = new HttpClient();
                _clients.Add(savesBackupServer, client);

                var savesBackupUri = new Uri(savesBackupServer, UriKind.Absolute);
                client.BaseAddress = savesBackupUri;
                client.DefaultRequestHeaders.Host = savesBackupUri.Host;
                client.Timeout = TimeSpan.FromSeconds(REQUEST_TIMEOUT);
            }
        }

        #endregion

        #region PUBLIC

        /// <summary>
        /// Being async void, these methods return before the request ends, so results reach the
        /// caller only through onSuccess or onFail.
        /// </summary>
        public static async void PostToVerificaion(string path, HttpContent content, string logPrefix, Action<string> onSuccess, Action onFail)
        {
            await Post(VerificaionClient, path, content, logPrefix, onSuccess, onFail);
        }
        public static async void PostToRemoteConfig(string path, HttpContent content, string logPrefix, Action<string> onSuccess, Action onFail)
        {
            await Post(RemoteConfigClient, path, content, logPrefix, onSuccess, onFail);
        }
        public static async void PostToAnalytics(string path, HttpContent content, string logPrefix, Action<string> onSuccess, Action onFail)
        {
            await Post(AnalyticsClient, path, content, logPrefix, onSuccess, onFail);
        }
        public static async void PostToSavesBackup(string path, HttpContent content, string logPrefix, Action<string> onSuccess, Action onFail)
        {
            await Post(SavesBackupClient, path, content, logPrefix, onSuccess, onFail);
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Trace for a request whose first try returns status 500 and whose second try times out: a
        /// warning is logged and the loop continues; the second try throws, another warning is
        /// logged, i equals 2, and onFail runs.
        /// </summary>
        private static async Task Post(HttpClient httpClient, string path, HttpContent content, string logPrefix, Action<string> onSuccess, Action onFail)
        {
            // The client may dispose the content it sent, so each try posts its own copy of the body.
            var body = await content.ReadAsByteArrayAsync();
            for (int i = 1; i <= REQUEST_TRIES; i++)
            {
                // Only ContentType is carried over to the copy; other content headers of the
                // original are not.
                var tryContent = new ByteArrayContent(body);
                tryContent.Headers.ContentType = content.Headers.ContentType;
                HttpResponseMessage response = null;
                try
                {
                    response = await httpClient.PostAsync(path, tryContent);
                }
                catch (Exception exception)
                {
                    var ping = await GetPingLog();
                    // This address is built only for the log line and is shown only in developer
                    // mode.
                    var requestUri = string.Concat(httpClient.BaseAddress, path);
                    Debug.LogWarning
                    (
                        $"{logPrefix} request #{i} failed with an exeption\n{ping}\n" +
                        (Kernel.Instance.developerMode ? $"address: {requestUri}" : string.Empty) +
                        $"exception: {exception}\n"
                    );
                    if (i == REQUEST_TRIES)
                    {
                        onFail();
                        break;
                    }
                    continue;
                }

                // The body is read before Dispose so resultContent stays usable; StatusCode and
                // RequestMessage are still read afterwards for logging.
                var resultContent = await response.Content.ReadAsStringAsync();
                response.Dispose();

                if (!response.IsSuccessStatusCode)
                {
                    var ping = await GetPingLog();
                    Debug.LogWarning
                    (
                        $"{logPrefix} request #{i} failed\nstatus: {response.StatusCode}\n{ping}\n" +
                        (Kernel.Instance.developerMode ? $"address: {response.RequestMessage.RequestUri}\n" : string.Empty) +
                        $"response: {resultContent}"
                    );
                    if (i == REQUEST_TRIES)
                    {
                        onFail();
                        break;
                    }
                    continue;
                }

                if (Kernel.Instance.developerMode)
                    Debug.Log($"{logPrefix} request finished. response:  {resultContent}");
                // Whitespace-only replies collapse to an empty string. Otherwise one leading
                // byte-order mark (U+FEFF) or zero-width space (U+200B) is removed, so callers can
                // parse the text directly.
                if (string.IsNullOrEmpty(resultContent) || string.IsNullOrWhiteSpace(resultContent))
                    resultContent = string.Empty;
                else if (resultContent[0] == '\ufeff' || resultContent[0] == '\u200b')
                    resultContent = resultContent.Substring(1);
                onSuccess(resultContent);
                break;
            }
        }

        /// <summary>
        /// Both pings start at once, then the loop polls every 100 ms for at most 10 rounds, so the
        /// wait lasts about one second at most before the times are read.
        /// </summary>
        public static async Task<string> GetPingLog()
        {
            // Unity's Ping takes a numeric IP address string, not a host name.
            var pingMainServer = new Ping(@"203.0.113.10");
            var pingGooglePublicServer = new Ping(@"8.8.8.8");

            for (int i = 0; i < 10; i++)
            {
                if (pingMainServer.isDone && pingGooglePublicServer.isDone)
                    break;

                await Task.Delay(100);
            }

            var log = $"Ping to server:  {pingMainServer.time}, 8.8.8.8 ping: {pingGooglePublicServer.time}";
            // Each ping holds a native object until it is destroyed.
            pingMainServer.DestroyPing();
            pingGooglePublicServer.DestroyPing();
            return log;
        }

        #endregion
    }
}
