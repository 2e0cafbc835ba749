using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Dralerio.Tests
{
    // AdTrackManager (Kernel's start sends the install through it) against the tracker stand-in.
    [Collection("server")]
    public class AdTrackManagerTests
    {
        [Fact]
        public void InitSendsTheInstallRequestForTheDeviceAndLogsTheFailedCacheSave()
        {
            // Unity calls Init on its main loop, whose context logs the exception that ends an async void.
            HostLoop.Reset();
            HostLoop.Frame(0);
            var saveFailed = new ManualResetEventSlim();
            Application.LogCallback onLog = (condition, stackTrace, type) =>
            {
                if (type == LogType.Exception && condition.Contains("weak key") && stackTrace.Contains("FileUtility.Save"))
                    saveFailed.Set();
            };
            Application.logMessageReceived += onLog;
            // FileUtility keeps the folder of its first use, where a failed save leaves an empty cache.dat that makes
            // the next Init throw on loading it, before the request: none is left before or after this test.
            var cache = string.Format((string)typeof(FileUtility).GetField("path", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), "cache.dat");
            File.Delete(cache);
            try
            {
                AdTrackManager.Init("adtrack-device-1");

                // The cache file is saved after the tracker's answer; FileUtility's zeroed DES key makes that save throw.
                Assert.True(HostLoop.RunUntil(() => saveFailed.IsSet, 20, 1f / 30f, 100));
                var request = StubServer.Server.TrackerRequests.Single(r => r.Query.TryGetValue("gps_adid", out var id) && id == "adtrack-device-1");
                Assert.Equal("/track.php", request.Path);
                Assert.False(request.Query.ContainsKey("purchaseMarket"));
                Assert.Matches("^Token [0-9a-f]{32}", request.Headers["Authorization"]);
            }
            finally
            {
                File.Delete(cache);
                // Drops the listener and gives the thread its own synchronization context back.
                HostLoop.Reset();
            }
        }
    }
}
