/*
 * Checks the per-frame data systems by putting request entities into the shared data pool, running
 * the level for 0.2 s, and then reading both the live player and the save reloaded from disk. The
 * constructor gives each test a fresh first launch, so gold starts at 300 and gems at 10. LoadSave
 * reads the save back into a new Player and fails the test if it doesn't load, so every check on
 * disk also shows that the save is readable.
 */
using System.Collections.Generic;
using System.Linq;
using DoozyUI;
using Dralerio.Component.Currency;
using Dralerio.Host;
using Dralerio.System.Wave;
using Dralerio.Ui.Controllers;
using Dralerio.Utilities;
using Entitas;
using UnityEngine;
using Xunit;
using Player = Dralerio.Component.PlayerData.Player;

namespace Dralerio.Tests
{
    // The data systems Kernel runs each frame (currency, level-up, achievements), on a first launch from the host's start.
    [Collection("Game")]
    public class DataSystemsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each one gets its own temp save folder and
        /// a newly started game.
        /// </summary>
        public DataSystemsTests()
        {
            HostGame.Launch();
        }

        private static Pool Data => Pools.sharedInstance.data;

        private static Player LoadSave()
        {
            var saved = new Player();
            Assert.True(saved.LoadPlayerData(DataSerialization.ValidSaveDataFound()));
            return saved;
        }

        [Fact]
        public void AddedGoldIsPaidHashedSavedAndCountedOnce()
        {
            // Read before the request, so the check below is relative to whatever total the stats
            // start with.
            var earned = HostGame.Player.Stats.TotalGoldEarned;
            var request = Data.CreateEntity().AddAddCurrency(CurrencyType.Gold, 150, CurrencySource.Shop, "pack");
            // The 0.2 s of frames lets the systems handle the request entity, which is disabled
            // once it has been handled.
            Level.Run(0.2f);

            // 300 starting gold plus the 150 added.
            Assert.Equal(450, HostGame.Player.Gold);
            // The hash has to match the changed gold both in memory and in the reloaded save.
            Assert.True(PlayerController.Instance.CheckHash(HostGame.Player));
            Assert.False(request.isEnabled);
            Assert.Equal(earned + 150, HostGame.Player.Stats.TotalGoldEarned);
            var saved = LoadSave();
            Assert.Equal(450, saved.Gold);
            Assert.Equal(earned + 150, saved.Stats.TotalGoldEarned);
            Assert.True(PlayerController.Instance.CheckHash(saved));
        }

        [Fact]
        public void SpendingMoreGemsThanHeldIsRefusedAndChangesNothing()
        {
            // Nullable so that the assertion fails if the callback never ran.
            bool? paid = null;
            List<CurrencyType> missing = null;
            // Asks for 11 gems while a new player holds 10, so the spend is refused and the
            // callback names Gem as the currency that is short.
            Data.CreateEntity().AddUseCurrency(false, (ok, shortOf) => { paid = ok; missing = shortOf; },
                new List<KeyValuePair<CurrencyType, int>> { new KeyValuePair<CurrencyType, int>(CurrencyType.Gem, 11) },
                CurrencyUsage.InteriorFastUpgrade, "tv");
            Level.Run(0.2f);

            Assert.False(paid);
            Assert.Equal(new[] { CurrencyType.Gem }, missing);
            Assert.Equal(10, HostGame.Player.Gem);
            Assert.Equal(10, LoadSave().Gem);
            // The refusal also opens a popup with a button that leads to the shop.
            Assert.Contains(UIManager.VisibleNotifications, n => n.buttons.Any(b => b.buttonName == "GoToShop"));
        }

        [Fact]
        public void PlayerReplacedWithTheSameInstanceReachesTheAchievements()
        {
            // Stats is changed in place and the component is replaced with the same instance; the
            // achievement system must still pick up the change.
            HostGame.Player.Stats.TotalServedCustomers = 3;
            Data.playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
            Level.Run(0.2f);

            // The progress follows the count of 3 set above, and it is saved as well.
            Assert.Equal(3, HostGame.Player.Achievements["achievment_1_1"].Progress);
            Assert.Equal(3, LoadSave().Achievements["achievment_1_1"].Progress);
        }

        [Fact]
        public void XpForTwoLevelsRaisesTheLevelAndPaysBothRewards()
        {
            var levels = Data.game.PlayerLevels;
            int gold = HostGame.Player.Gold, gem = HostGame.Player.Gem, xp = HostGame.Player.Xp;
            // Cleared, so the wait at the end sees only the report of this level-up.
            AnalyticsManager.playerData = null;
            // Tops the current XP up to the costs of levels 1 and 2 plus 5: with 0 XP and costs of
            // 30 and 40, 75 is added, and 5 are left over after two level-ups.
            Data.CreateEntity().AddAddCurrency(CurrencyType.Xp, levels[1].Xp + levels[2].Xp + 5 - xp, CurrencySource.MatchEarnings, "");
            Level.Run(0.2f);

            // Two levels gained from 0; the analytics report below counts the same level from 1.
            Assert.Equal(2, HostGame.Player.Level);
            Assert.Equal(5, HostGame.Player.Xp);
            Assert.Equal(gem + levels[1].Gem + levels[2].Gem, HostGame.Player.Gem);
            Assert.Equal(gold + levels[1].Gold + levels[2].Gold, HostGame.Player.Gold);
            // One popup with that title for each level gained.
            Assert.Equal(2, UIManager.VisibleNotifications.Count(n => n.title == "ارتقای سطح"));
            var saved = LoadSave();
            // Level, leftover XP and gold are compared in one array against the save.
            Assert.Equal(new[] { 2, 5, HostGame.Player.Gold }, new[] { saved.Level, saved.Xp, saved.Gold });
            Assert.True(PlayerController.Instance.CheckHash(saved));

            // The level-up is reported (after the analytics wait of 3 s) with the level counted from 1.
            Assert.True(HostLoop.RunUntil(() => AnalyticsManager.playerData != null, 10f, Game.Step, 20));
            // The l field counts levels from 1, so level 2 is reported as 3.
            Assert.Equal(3, AnalyticsManager.playerData.l);
        }
    }
}
