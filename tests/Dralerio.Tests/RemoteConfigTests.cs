/*
 * Checks RemoteConfig when the host game starts as a server. When the config server cannot be
 * reached, the bundled Stages.json and GeneralData.json stay in force, no segment is received and
 * nothing is cached in PlayerPrefs. When the served GeneralData.json is changed, its coin value
 * and segment reach the player and its JSON is cached. The constructor points HostGame at the
 * shared TrackerFixture before each test. A test that needs other data changes HostGame.ServerUrl
 * or the fixture's data file before calling HostGame.Launch.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Dralerio.Host;
using UnityEngine;
using Xunit;

namespace Dralerio.Tests
{
    // RemoteConfig as the main scene carries it, on the host's start: the bundled defaults when the servers are down,
    // the served files and segment when they answer.
    [Collection("Game")]
    public class RemoteConfigTests
    {
        private readonly TrackerFixture _server;

        /// <summary>
        /// xUnit builds a new instance for every test, so these assignments reset the server URL
        /// and data folder each time and undo a URL an earlier test pointed elsewhere.
        /// </summary>
        public RemoteConfigTests(TrackerFixture server)
        {
            _server = server;
            HostGame.ServerUrl = server.Url;
            HostGame.ServerData = server.DataFolder;
        }

        [Fact]
        public void ServerDownKeepsBundledDefaultsAndTheStartGoesOn()
        {
            // Binding to port 0 lets the OS pick a free loopback port. Stopping the listener
            // before the launch leaves a URL where nothing listens, so the config request fails as
            // it would with the server down.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            HostGame.ServerUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            HostGame.Launch(server: true);

            // The start has to get past loading even though the request failed.
            Assert.True(Kernel.Instance.LoadingCameraRoot == null);
            Assert.Equal(File.ReadAllText(Path.Combine(Repo.RemoteConfigFolder, "Stages.json")), RemoteConfig.Stages);
            var bundled = JsonUtility.FromJson<RemoteConfig.GeneralDataFile>(File.ReadAllText(Path.Combine(Repo.RemoteConfigFolder, "GeneralData.json")));
            Assert.Equal(bundled.InitialCoin, HostGame.Player.Gold);
            Assert.False(RemoteConfig.RecievedSegment);
            // The empty default shows the key was never written, so a failed fetch leaves no cache
            // behind.
            Assert.Equal("", PlayerPrefs.GetString("RemoteConfig.Cache.GeneralData", ""));
        }

        [Fact]
        public void ServedGeneralDataIsKeptAndGivesTheSegment()
        {
            var file = Path.Combine(_server.DataFolder, "GeneralData.json");
            var original = File.ReadAllText(file);
            var served = JsonUtility.FromJson<RemoteConfig.GeneralDataFile>(original);
            // The served values differ from the bundled ones (77 more coins, segment 1), so the
            // assertions can tell served data from bundled data.
            served.InitialCoin += 77;
            served.segment = 1;
            File.WriteAllText(file, JsonUtility.ToJson(served));
            try
            {
                HostGame.Launch(server: true);
            }
            finally
            {
                // The served file is restored even if the launch throws, because the fixture and
                // its data folder are shared by the whole Game collection.
                File.WriteAllText(file, original);
            }
            Assert.True(RemoteConfig.RecievedSegment);
            Assert.Equal(1, HostGame.Player.abTestSegment);
            Assert.Equal(served.InitialCoin, HostGame.Player.Gold);
            // The cache holds the served text exactly as JsonUtility wrote it, so a plain string
            // comparison works.
            Assert.Equal(JsonUtility.ToJson(served), PlayerPrefs.GetString("RemoteConfig.Cache.GeneralData", ""));
        }
    }
}
