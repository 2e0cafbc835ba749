using System;
using System.Linq;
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
            var saveFailed = new ManualResetEventSlim();
            Application.LogCallback onLog = (condition, stackTrace, type) =>
            {
                if (type == LogType.Exception && condition.Contains("weak key") && stackTrace.Contains("FileUtility.Save"))
                    saveFailed.Set();
            };
            Application.logMessageReceived += onLog;
            try
            {
                // Unity calls Init on its main loop; here its continuations run on the thread pool.
                var context = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(null);
                AdTrackManager.Init("adtrack-device-1");
                SynchronizationContext.SetSynchronizationContext(context);

                // The cache file is saved after the tracker's answer; FileUtility's zeroed DES key makes that save fail.
                Assert.True(saveFailed.Wait(TimeSpan.FromSeconds(20)));
                var request = StubServer.Server.TrackerRequests.Single(r => r.Query.TryGetValue("gps_adid", out var id) && id == "adtrack-device-1");
                Assert.Equal("/track.php", request.Path);
                Assert.False(request.Query.ContainsKey("purchaseMarket"));
                Assert.Matches("^Token [0-9a-f]{32}", request.Headers["Authorization"]);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
        }
    }
}
