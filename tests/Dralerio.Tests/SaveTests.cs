using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Dralerio.Component.Currency;
using Dralerio.Component.GameData;
using Dralerio.LevelDesign;
using Dralerio.System.Currency;
using Dralerio.Ui.Controllers;
using Dralerio.Utilities;
using Entitas;
using Xunit;
using Player = Dralerio.Component.PlayerData.Player;

namespace Dralerio.Tests
{
    // The player's save (DataSerialization) in a folder of its own, with the game data the converters read. The
    // game's state is static (Pools, DataSerialization, the persistent path), so this shares the serial collection.
    [Collection("server")]
    public class SaveTests
    {
        private readonly Pool _data;
        private readonly string _savePath;

        public SaveTests()
        {
            var folder = Path.Combine(Path.GetTempPath(), "dralerio-save-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("DRALERIO_PERSISTENT_PATH", folder);
            _savePath = Path.Combine(folder, "player.dat");

            new PlayerController().Init();
            _data = Pools.sharedInstance.data = Pools.CreateDataPool();
            var game = new GameComponent
            {
                Stages = new Dictionary<string, Stage>(),
                Achievements = new Dictionary<string, Achievement> { { "achievment_1_1", new Achievement { Id = "achievment_1_1" } } }
            };
            _data.CreateEntity().AddComponent(DataComponentIds.Game, game);
            DataSerialization.Init();
        }

        [Fact]
        public void OldSaveLoadsThroughTheConverterChainAsCurrent()
        {
            // A save of version 10002: the fields the later converters add are not there yet.
            var stage = new Dralerio.Component.PlayerData.Stage { Id = "dralerioi", LevelStars = { { "level_g3", 2 } } };
            var old = new Player { Id = "p-1", Name = "nomad", Gem = 6000, Gold = 700, Xp = 90, Level = 5, Stages = { { "dralerioi", stage } } }.ToJson();
            foreach (var added in new[] { "Hash", "TutorialProgress", "DailyReward", "VideoReward", "ClaimedSpecialRewards", "PayingUser" })
            {
                old.RemoveField(added);
            }
            old["Stages"]["dralerioi"].RemoveField("TaskStats");
            old["Stages"]["dralerioi"].RemoveField("Tasks");
            _data.game.Stages["dralerioi"] = new Stage { Id = "dralerioi", Tasks = new() };
            File.WriteAllText(_savePath, new JSONObject(json =>
            {
                json.AddField("Version", 10002);
                json.AddField("Player", old);
            }).ToString());

            var data = DataSerialization.ValidSaveDataFound();
            Assert.NotNull(data);
            var player = new Player();
            Assert.True(player.LoadPlayerData(data));

            // 10006->10007 takes 500 gems, 10009->10010 turns more than 5000 into 666; the level is lowered once.
            Assert.Equal(666, player.Gem);
            Assert.Equal(700, player.Gold);
            Assert.Equal(90, player.Xp);
            Assert.Equal(4, player.Level);
            Assert.True(PlayerController.Instance.CheckHash(player));
            Assert.Equal(new[] { "achievment_1_1" }, player.Achievements.Keys);
            Assert.Empty(player.TutorialProgress);
            Assert.False(player.PayingUser);
            // 10002->10003 pads the level id.
            Assert.Equal(2, player.Stages["dralerioi"].LevelStars["level_g03"]);

            // Loading leaves the file as it was: the game saves the loaded player itself.
            var saved = new JSONObject(File.ReadAllText(_savePath));
            Assert.Equal(10002, saved["Version"].i);
        }

        [Fact]
        public void GoldChangedInTheFileResetsTheStatsOnTheNextSpend()
        {
            var player = new Player { Id = "p-2", Name = "nomad", Gem = 20, Gold = 500, Xp = 100, Level = 3 };
            player.Hash = PlayerController.Instance.ComputeHash(player);
            player.SavePlayerData();

            File.WriteAllText(_savePath, Regex.Replace(File.ReadAllText(_savePath), "\"Gold\":\\s*500", "\"Gold\":99999"));
            var loaded = new Player();
            Assert.True(loaded.LoadPlayerData(DataSerialization.ValidSaveDataFound()));
            Assert.Equal(99999, loaded.Gold);
            _data.CreateEntity().AddComponent(DataComponentIds.Player, loaded);

            new UnityEngine.GameObject("Prefabs").AddComponent<PrefabRepository>();
            var currencySystem = (IExecuteSystem)_data.CreateSystem(new CurrencySystem());
            bool? paid = null;
            _data.CreateEntity().AddUseCurrency(false, (ok, _) => paid = ok,
                new List<KeyValuePair<CurrencyType, int>> { new KeyValuePair<CurrencyType, int>(CurrencyType.Gold, 10) },
                CurrencyUsage.KitchenUpgrade, "test");
            currencySystem.Execute();

            Assert.False(paid);
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { loaded.Gem, loaded.Gold, loaded.Xp, loaded.Level });
            var reloaded = new Player();
            reloaded.LoadPlayerData(DataSerialization.ValidSaveDataFound());
            Assert.Equal(0, reloaded.Gold);
            Assert.True(PlayerController.Instance.CheckHash(reloaded));
        }
    }
}
