using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using DoozyUI;
using Dralerio.Component.PlayerData;
using Dralerio.LevelDesign;
using Dralerio.Tutorial;
using Dralerio.Utilities;
using Entitas;
using UnityEngine;
using Xunit;

namespace Dralerio.Tests
{
    public static class Repo
    {
        public static string Root => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ThisFile()), "..", ".."));
        public static string ResourcesFolder => Path.Combine(Root, "002_Dralerio", "Data", "Resources");
        public static string RemoteConfigFolder => Path.Combine(ResourcesFolder, "RemoteConfig");

        private static string ThisFile([CallerFilePath] string path = "") => path;
    }

    // One launch of the game on a device: its persistent folder, the repo's Resources, an app version, a Kernel
    // (not started) as Kernel.Instance, a player in the data pool, and RemoteConfig pointing at a server.
    public static class Launch
    {
        public static Player Start(string deviceId, string persistentFolder = null, string version = "1.0.00")
        {
            HostLoop.Reset();
            UIManager.EnableBackButton();
            Environment.SetEnvironmentVariable("DRALERIO_PERSISTENT_PATH", persistentFolder ?? Directory.CreateTempSubdirectory("dralerio-device").FullName);
            Environment.SetEnvironmentVariable("DRALERIO_RESOURCES", Repo.ResourcesFolder);
            Environment.SetEnvironmentVariable("DRALERIO_APP_VERSION", version);

            var kernelObject = new GameObject("Kernel");
            kernelObject.SetActive(false);
            typeof(Kernel).GetProperty(nameof(Kernel.Instance)).SetValue(null, kernelObject.AddComponent<Kernel>());

            DataSerialization.Init();
            var pools = Pools.sharedInstance;
            pools.data = Pools.CreateDataPool();
            var entity = pools.data.CreateEntity();
            var player = entity.CreateComponent<Player>(4);
            player.deviceID = deviceId;
            entity.AddComponent(4, player);
            return player;
        }

        public static T Add<T>(string name, Action<T> setUp = null) where T : MonoBehaviour
        {
            var go = new GameObject(name);
            go.SetActive(false);
            var component = go.AddComponent<T>();
            setUp?.Invoke(component);
            go.SetActive(true);
            return component;
        }

        // After its Awake has read the kept files, they are dropped, so WaitForRemoteConfig waits for this launch's.
        public static RemoteConfig RemoteConfig(string server)
        {
            var remoteConfig = Add<RemoteConfig>("RemoteConfig", rc =>
            {
                rc.VerificationServer = rc.RemoteConfigServer = rc.AnalyticsServer = rc.SavesBackupServer = server;
            });
            foreach (var file in RemoteConfigFiles)
                PlayerPrefs.DeleteKey("RemoteConfig.Cache." + file);
            return remoteConfig;
        }

        private static readonly string[] RemoteConfigFiles = { "GeneralData", "Stages", "Upgrades", "PlayerLevels", "DailyRewards", "VideoRewards", "ShopItems" };

        // Frames until RemoteConfig has kept every file the server sent, so no reply of this launch comes back later.
        public static bool WaitForRemoteConfig() => RunUntil(() => Array.TrueForAll(RemoteConfigFiles, file => PlayerPrefs.GetString("RemoteConfig.Cache." + file, "") != ""));

        // Frames until the condition holds; each frame waits a little for real replies (HTTP) to come back.
        public static bool RunUntil(Func<bool> condition, float seconds = 30f) => HostLoop.RunUntil(condition, seconds, 1f / 30f, 20);
    }

    [Collection("server")]
    public class RemoteConfigTests : IDisposable
    {
        private readonly TrackerFixture _server;

        public RemoteConfigTests(TrackerFixture server)
        {
            _server = server;
        }

        // Leaves no game behind, and gives the thread its own synchronization context back.
        public void Dispose() => HostLoop.Reset();

        private static string ClosedServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        [Fact]
        public void ServerDownKeepsBundledDefaultsAndStillRaisesGeneralData()
        {
            Launch.Start("device-offline");
            var raised = 0;
            Action onGet = () => raised++;
            RemoteConfig.OnGetGeneralData += onGet;
            try
            {
                Launch.RemoteConfig(ClosedServer());

                Assert.Equal(File.ReadAllText(Path.Combine(Repo.RemoteConfigFolder, "Stages.json")), RemoteConfig.Stages);
                Assert.Equal(File.ReadAllText(Path.Combine(Repo.RemoteConfigFolder, "ShopItems.json")), RemoteConfig.ShopItems);
                var bundled = JsonUtility.FromJson<RemoteConfig.GeneralDataFile>(File.ReadAllText(Path.Combine(Repo.RemoteConfigFolder, "GeneralData.json")));
                Assert.Equal(bundled.InitialCoin, RemoteConfig.InitialCoin);
                Assert.Equal(bundled.RewardMultipliers.daily.gem, RemoteConfig.RewardMultipliers.daily.gem);

                Assert.True(Launch.RunUntil(() => raised > 0, 60f));
                Launch.RunUntil(() => false, 1f);
                Assert.Equal(1, raised);
                Assert.False(RemoteConfig.RecievedSegment);
                Assert.Equal(File.ReadAllText(Path.Combine(Repo.RemoteConfigFolder, "Stages.json")), RemoteConfig.Stages);
            }
            finally
            {
                RemoteConfig.OnGetGeneralData -= onGet;
            }
        }

        [Fact]
        public void ServedGeneralDataIsKeptAndGivesTheSegment()
        {
            var generalDataFile = Path.Combine(_server.DataFolder, "GeneralData.json");
            var original = File.ReadAllText(generalDataFile);
            var player = Launch.Start("device-online");
            var raised = 0;
            Action onGet = () => raised++;
            RemoteConfig.OnGetGeneralData += onGet;
            try
            {
                var served = JsonUtility.FromJson<RemoteConfig.GeneralDataFile>(original);
                served.InitialCoin += 77;
                served.segment = 1;
                File.WriteAllText(generalDataFile, JsonUtility.ToJson(served));
                Launch.RemoteConfig(_server.Url);
                Assert.True(Launch.RunUntil(() => raised > 0));
                Assert.Equal(served.InitialCoin, RemoteConfig.InitialCoin);
                Assert.True(RemoteConfig.RecievedSegment);
                Assert.Equal(1, player.abTestSegment);
                Assert.True(Launch.WaitForRemoteConfig());
                Assert.Equal(JsonUtility.ToJson(served), PlayerPrefs.GetString("RemoteConfig.Cache.GeneralData", ""));
            }
            finally
            {
                RemoteConfig.OnGetGeneralData -= onGet;
                File.WriteAllText(generalDataFile, original);
            }
        }

        // Two launches: the first fetches the served thresholds and keeps them, the second shows the popup from them
        // (and is let to receive its own reply, so none comes back later).
        private (VersionBlocker, UIElement) LaunchVersionBlocker(string version)
        {
            const string headKey = "VersionBlocker.Cache.Head";
            var gameVersionFile = Path.Combine(_server.DataFolder, "GameVersion.json");
            var original = File.ReadAllText(gameVersionFile);
            File.WriteAllText(gameVersionFile,
                "{\"AppVersion\": 10205, \"AppVersionMessage\": \"update offered\", \"ObsoleteVersion\": 10100, \"ObsoleteVersionMessage\": \"version blocked\"}");
            try
            {
                var device = Directory.CreateTempSubdirectory("dralerio-device").FullName;
                VersionBlocker blocker = null;
                UIElement element = null;
                for (var launch = 0; launch < 2; launch++)
                {
                    Launch.Start("device-version", device, version);
                    Launch.RemoteConfig(_server.Url);
                    Launch.Add<PrefabRepository>("PrefabRepository");
                    element = Launch.Add<UIElement>("VersionBlockPopup", e => e.elementName = "VersionBlock");
                    element.gameObject.SetActive(false);
                    blocker = Launch.Add<VersionBlocker>("VersionBlocker", b => b.Element = element);
                    if (launch == 1)
                    {
                        HostLoop.Run(0.6f);
                        PlayerPrefs.DeleteKey(headKey);
                    }
                    Assert.True(Launch.RunUntil(() => PlayerPrefs.GetInt(headKey, 0) == 10205));
                    Assert.True(Launch.WaitForRemoteConfig());
                }
                return (blocker, element);
            }
            finally
            {
                File.WriteAllText(gameVersionFile, original);
            }
        }

        [Fact]
        public void VersionBelowHeadIsOfferedTheUpdate()
        {
            var (blocker, element) = LaunchVersionBlocker("1.2.03");
            Assert.True(element.isVisible);
            Assert.Equal("update offered", blocker.DescriptionText.text);
            Assert.False(UIManager.backButtonDisabled);
            blocker.OnReject();
            Assert.False(element.isVisible);
            Assert.False(HostLoop.IsQuitting);
        }

        [Fact]
        public void ObsoleteVersionIsBlockedAndRejectQuits()
        {
            var (blocker, element) = LaunchVersionBlocker("1.1.00");
            Assert.True(element.isVisible);
            Assert.Equal("version blocked", blocker.DescriptionText.text);
            Assert.True(UIManager.backButtonDisabled);
            blocker.OnReject();
            Assert.True(HostLoop.IsQuitting);
        }

        [Fact]
        public void VersionAtHeadIsLeftAlone()
        {
            var (_, element) = LaunchVersionBlocker("1.2.05");
            Assert.False(element.isVisible);
        }

        [Fact]
        public void SentBackupIsOfferedBackOnANewInstall()
        {
            var deviceId = "device-backup-" + Guid.NewGuid().ToString("N");

            // A device with a save uploads it.
            var player = Launch.Start(deviceId);
            player.Id = "backup-player";
            player.Gold = 1234;
            DataSerialization.SavePlayerData(player);
            var save = DataSerialization.ValidSaveDataFound();
            var saveText = save.TrimStart('\ufeff');
            RestoreBackupUtility.NoSaveFound = false;
            RestoreBackupUtility.PlayerData = save;
            PlayerPrefs.SetString("RestoreBackupUtility.hasChecked", "true");
            Launch.RemoteConfig(_server.Url);
            Launch.Add<RestoreBackupUtility>("RestoreBackupUtility");
            Assert.True(Launch.RunUntil(() => StubServer.Server.Backups.ContainsKey(deviceId)));
            Assert.True(Launch.WaitForRemoteConfig());
            Assert.Equal(saveText, StubServer.Server.Backups[deviceId].TrimStart('\ufeff'));

            // A new install on that device is offered the backup.
            Launch.Start(deviceId);
            RestoreBackupUtility.NoSaveFound = true;
            RestoreBackupUtility.PlayerData = null;
            Launch.RemoteConfig(_server.Url);
            Launch.Add<TutorialManager>("TutorialManager", t => t.Tutorials = new TutorialData[0]);
            var popup = Launch.Add<UIElement>("RestoreBackupPopup", e => e.elementName = "RestoreBackup");
            popup.gameObject.SetActive(false);
            Launch.Add<RestoreBackupUtility>("RestoreBackupUtility");
            Assert.True(Launch.RunUntil(() => popup.isVisible));
            Assert.True(Launch.WaitForRemoteConfig());
            Assert.Equal(saveText, RestoreBackupUtility.PlayerData);
            var restored = new Player();
            Assert.True(DataSerialization.LoadPlayerData(restored, RestoreBackupUtility.PlayerData));
            Assert.Equal(1234, restored.Gold);
        }
    }
}
