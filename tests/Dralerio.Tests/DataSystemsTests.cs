using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DoozyUI;
using Dralerio.Component.Currency;
using Dralerio.LevelDesign;
using Dralerio.System.Achievements;
using Dralerio.System.AchievementStatsGeneration;
using Dralerio.System.AchievementStatsGeneration.StatGenerators;
using Dralerio.System.Currency;
using Dralerio.System.GameData;
using Dralerio.System.LevelUp;
using Dralerio.System.Task;
using Dralerio.System.TaskStatsGeneration;
using Dralerio.System.TaskStatsGeneration.StatGenerators;
using Dralerio.System.Upgrades;
using Dralerio.System.Wave;
using Dralerio.Ui.Controllers;
using Dralerio.Utilities;
using Entitas;
using UnityEngine;
using Xunit;
using Player = Dralerio.Component.PlayerData.Player;

namespace Dralerio.Tests
{
    // The data half of Kernel.Start on a first launch: the data systems in a Feature, the controllers, the shipped
    // game data (segment 0) read with RemoteConfig's bundled defaults, and a new player saved in a folder of its own;
    // then the systems' first frames. The Manager scene's PrefabRepository (popups) and AnalyticsManager are there.
    public sealed class DataLaunch
    {
        public static string GameDataFolder => Path.Combine(Repo.Root, "002_Dralerio", "Data", "GameData");

        public Systems Systems;
        public Pool Data;
        public Entity PlayerEntity;
        public Player Player;
        public string SavePath;

        public static Kernel.GameDataFile ShippedGameData(string database = null) => new Kernel.GameDataFile
        {
            DatabaseAsset = new TextAsset(database ?? File.ReadAllText(Path.Combine(GameDataFolder, "Database.json"))),
            Hash = File.ReadAllText(Path.Combine(GameDataFolder, "Database.hash")).Trim()
        };

        public static DataLaunch Start()
        {
            HostLoop.Reset();
            var folder = Directory.CreateTempSubdirectory("dralerio-data").FullName;
            Environment.SetEnvironmentVariable("DRALERIO_PERSISTENT_PATH", folder);
            Environment.SetEnvironmentVariable("DRALERIO_RESOURCES", Repo.ResourcesFolder);
            var kernelObject = new GameObject("Kernel");
            kernelObject.SetActive(false);
            typeof(Kernel).GetProperty(nameof(Kernel.Instance)).SetValue(null, kernelObject.AddComponent<Kernel>());
            new GameObject("RemoteConfig").AddComponent<RemoteConfig>();
            new GameObject("PrefabRepository").AddComponent<PrefabRepository>();
            // The game keeps the first repository it found, so the popups go on that one.
            var prefabs = PrefabRepository.Instance;
            prefabs.PopupYesNo = HostLoop.CreatePrefab("PopupYesNo");
            prefabs.PopupBack = HostLoop.CreatePrefab("PopupBack");
            prefabs.LevelUpPopup = HostLoop.CreatePrefab("LevelUpPopup");
            prefabs.Notification = HostLoop.CreatePrefab("Notification");

            var launch = new DataLaunch { SavePath = Path.Combine(folder, "player.dat") };
            var pools = Pools.sharedInstance;
            var data = launch.Data = pools.data = Pools.CreateDataPool();
            launch.Systems = new Feature("Data Systems")
                .Add(data.CreateSystem(new CurrencySystem()))
                .Add(data.CreateSystem(new LevelUpSystem()))
                .Add(data.CreateSystem(new LazyUpgradeSystem()))
                .Add(data.CreateSystem(new AchievementUnlockSystem()))
                .Add(data.CreateSystem(new AchievementClaimSystem()))
                .Add(data.CreateSystem(new AchievementStatsGenerator(new IAchievementStatGenerator[] {
                    new CurrencyGained(),
                    new CurrencyUsed(),
                    new global::Dralerio.System.AchievementStatsGeneration.StatGenerators.Player()
                })))
                .Add(data.CreateSystem(new TaskStatsGenerator(new ITaskStatGenerator[] {
                })))
                .Add(data.CreateSystem(new TaskUnlockSystem()))
                .Add(data.CreateSystem(new TaskClaimSystem()));
            new PlayerController().Init();
            new StageController().Init();

            launch.PlayerEntity = data.CreateEntity();
            var player = launch.Player = launch.PlayerEntity.CreateComponent<Player>(4);
            DataSerialization.Init();
            player.Id = Guid.NewGuid().ToString();
            launch.Systems.Add(data.CreateSystem(new GameDataSystem(ShippedGameData())));
            launch.Systems.Initialize();
            player.Initialize();
            DataSerialization.SavePlayerData(player);
            launch.PlayerEntity.AddComponent(4, player);

            new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
            HostLoop.Frame(0f);
            // The first frame moves achievement progress (level 1 reached) and replaces the player again; the second
            // frame's pass finds nothing new.
            launch.Frame();
            launch.Frame();
            return launch;
        }

        // What Kernel's Update and LateUpdate do with the systems each frame.
        public void Frame()
        {
            Systems.Execute();
            Systems.Cleanup();
        }

        public Player LoadSave()
        {
            var saved = new Player();
            Assert.True(saved.LoadPlayerData(DataSerialization.ValidSaveDataFound()));
            return saved;
        }
    }

    [Collection("game")]
    public class DataSystemsTests
    {
        private readonly DataLaunch _game = DataLaunch.Start();

        [Fact]
        public void AddedGoldIsPaidHashedSavedAndCountedOnce()
        {
            var request = _game.Data.CreateEntity().AddAddCurrency(CurrencyType.Gold, 150, CurrencySource.Shop, "pack");
            _game.Frame();
            _game.Frame();

            Assert.Equal(150, _game.Player.Gold);
            Assert.True(PlayerController.Instance.CheckHash(_game.Player));
            Assert.False(request.isEnabled);
            Assert.Empty(_game.Data.GetGroup(DataMatcher.AddCurrency).GetEntities());
            Assert.Equal(150, _game.Player.Stats.TotalGoldEarned);
            var saved = _game.LoadSave();
            Assert.Equal(150, saved.Gold);
            Assert.Equal(150, saved.Stats.TotalGoldEarned);
            Assert.True(PlayerController.Instance.CheckHash(saved));
        }

        [Fact]
        public void SpendingMoreGemsThanHeldIsRefusedAndChangesNothing()
        {
            _game.Data.CreateEntity().AddAddCurrency(CurrencyType.Gem, 4, CurrencySource.Gift, "");
            _game.Frame();

            bool? paid = null;
            List<CurrencyType> missing = null;
            _game.Data.CreateEntity().AddUseCurrency(false, (ok, shortOf) => { paid = ok; missing = shortOf; },
                new List<KeyValuePair<CurrencyType, int>> { new KeyValuePair<CurrencyType, int>(CurrencyType.Gem, 5) },
                CurrencyUsage.InteriorFastUpgrade, "tv");
            _game.Frame();

            Assert.False(paid);
            Assert.Equal(new[] { CurrencyType.Gem }, missing);
            Assert.Equal(4, _game.Player.Gem);
            var saved = _game.LoadSave();
            Assert.Equal(4, saved.Gem);
            Assert.True(PlayerController.Instance.CheckHash(saved));
            Assert.Contains(UIManager.VisibleNotifications, n => n.buttons.Any(b => b.buttonName == "GoToShop"));
        }

        [Fact]
        public void PlayerReplacedWithTheSameInstanceReachesTheAchievements()
        {
            _game.Player.Stats.TotalServedCustomers = 3;
            _game.PlayerEntity.TriggerComponentReplacement(DataComponentIds.Player);
            _game.Frame();

            Assert.Equal(3, _game.Player.Achievements["achievment_1_1"].Progress);
            Assert.Equal(3, _game.LoadSave().Achievements["achievment_1_1"].Progress);
        }

        [Fact]
        public void XpForTwoLevelsRaisesTheLevelAndPaysBothRewards()
        {
            var levels = _game.Data.game.PlayerLevels;
            AnalyticsManager.playerData = null;
            _game.Data.CreateEntity().AddAddCurrency(CurrencyType.Xp, levels[1].Xp + levels[2].Xp + 5, CurrencySource.MatchEarnings, "");
            _game.Frame();
            _game.Frame();

            Assert.Equal(2, _game.Player.Level);
            Assert.Equal(5, _game.Player.Xp);
            Assert.Equal(levels[1].Gem + levels[2].Gem, _game.Player.Gem);
            Assert.Equal(levels[1].Gold + levels[2].Gold, _game.Player.Gold);
            Assert.Equal(2, UIManager.VisibleNotifications.Count(n => n.title == "ارتقای سطح"));
            var saved = _game.LoadSave();
            Assert.Equal(new[] { 2, 5, _game.Player.Gold }, new[] { saved.Level, saved.Xp, saved.Gold });
            Assert.True(PlayerController.Instance.CheckHash(saved));

            // The level-up is reported (after the analytics wait of 3 s) with the level counted from 1.
            Assert.True(Launch.RunUntil(() => AnalyticsManager.playerData != null));
            Assert.Equal(3, AnalyticsManager.playerData.l);
        }
    }
}
