/*
 * Runs a local stub server for the whole test collection and checks the benchmark SDK's tracker
 * requests against what that server recorded. TrackerFixture picks a free loopback port, copies
 * the remote-config files into a temp folder, starts the stub on that port, and points the
 * process-wide default web proxy at it so the SDK's requests land there. Each test builds an SDK
 * with its own codes, sends one request, and then finds the newest recorded request carrying its
 * code to check the path, query and headers.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using EltaDor.Benchmark;
using Xunit;

namespace Dralerio.Tests
{
    // The server stand-in: the tracker, reached through the proxy setting as the SDK's constant host would be, and the
    // game's servers at Url, serving a copy of the repo's remote-config files (DataFolder) that a test may change.
    public sealed class TrackerFixture : IDisposable
    {
        public readonly int Port;
        public readonly string Url;
        public readonly string DataFolder;
        private readonly Microsoft.AspNetCore.Builder.WebApplication _app;

        public TrackerFixture()
        {
            // Port 0 makes the OS choose a free port; the listener is stopped right after reading
            // it, so the stub server can bind the same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + Port + "/";
            // A separate temp copy means a test that edits a config file, such as the
            // obsolete-version test, changes only this copy and not the repo's files.
            DataFolder = Directory.CreateTempSubdirectory("dralerio-server-data").FullName;
            foreach (var file in Directory.GetFiles(Repo.RemoteConfigFolder))
                File.Copy(file, Path.Combine(DataFolder, Path.GetFileName(file)));
            _app = StubServer.Server.Build(Port, DataFolder);
            _app.StartAsync().Wait();
            // Requests that use the default proxy now go to the stub, which is how a request for
            // the tracker's fixed host reaches it.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port);
        }

        /// <summary>
        /// Only the server is stopped; the proxy setting is left as it is.
        /// </summary>
        public void Dispose() => _app.StopAsync().Wait();
    }

    [Collection("Game")]
    public class BenchmarkSdkTests
    {
        /// <summary>
        /// Searches from the end, so if a code was sent more than once the newest request is
        /// checked; it throws if no recorded request carries the code.
        /// </summary>
        private static StubServer.TrackerRequest Last(string code) =>
            StubServer.Server.TrackerRequests.Last(r => r.Query.TryGetValue("code", out var c) && c == code);

        [Fact]
        public void InstallRequestCarriesCodeAdvertiseIdAndToken()
        {
            // Codes differ from test to test, so Last can't match a request sent by another test.
            var sdk = new BenchmarkSDK("install-1", "purchase-1", "adid-1");
            Assert.True(sdk.SendInstallRequest(out var response));
            Assert.Contains("\"status\":0", response);
            var request = Last("install-1");
            Assert.Equal("/track.php", request.Path);
            Assert.Equal("adid-1", request.Query["gps_adid"]);
            Assert.Matches("^Token [0-9a-f]{32}", request.Headers["Authorization"]);
            Assert.Equal("no-cache", request.Headers["Cache-Control"]);
            Assert.Equal("Eltador Benchmark SDK", request.Headers["User-Agent"]);
        }

        [Fact]
        public void PurchaseRequestCarriesMarketTokenSkuAndPrice()
        {
            var sdk = new BenchmarkSDK("install-2", "purchase-2", "adid-2");
            Assert.True(sdk.SendCafebazaarPurchaseRequest(BenchmarkSDK.Market.Cafebazaar, "cid", "secret", "refresh", "tok-9", "gems_100", 5000));
            var request = Last("purchase-2");
            // The Cafebazaar market goes out as the number 0.
            Assert.Equal("0", request.Query["purchaseMarket"]);
            Assert.Equal("tok-9", request.Query["purchaseToken"]);
            Assert.Equal("gems_100", request.Query["purchaseSKU"]);
            Assert.Equal("5000", request.Query["price"]);
            Assert.Equal("adid-2", request.Query["gps_adid"]);
        }

        [Fact]
        public void TrackerNotAnswering200IsAFailure()
        {
            // With empty codes the stub doesn't answer 200, and the SDK then returns false and an
            // empty response.
            var sdk = new BenchmarkSDK("", "", "adid-3");
            Assert.False(sdk.SendInstallRequest(out var response));
            Assert.Equal("", response);
        }
    }
}
