// The menu jobs run through the host's start and scenes and the game's own classes, as the
// player's typed commands drive them, plus the rules those jobs rest on.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using DoozyUI;
using Dralerio.Component.GameData;
using Dralerio.Host;
using Dralerio.Tutorial;
using Dralerio.Ui.Controllers;
using Dralerio.Utilities;
using Entitas;
using UnityEngine;
using Xunit;
using Player = Dralerio.Component.PlayerData.Player;

namespace Dralerio.Tests
{
    /// <summary>
    /// DisableParallelization makes the classes of the Game collection run one at a time, as they
    /// share HostGame's statics, the shared pools and the stub server; ICollectionFixture creates
    /// one TrackerFixture for the whole collection.
    /// </summary>
    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection : ICollectionFixture<TrackerFixture>
    {
    }

    public static class Repo
    {
        /// <summary>
        /// Two levels above the folder of this source file, a path fixed at compile time, so it
        /// doesn't depend on the working directory.
        /// </summary>
        public static string Root => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ThisFile()), "..", ".."));
        public static string RemoteConfigFolder => Path.Combine(Root, "002_Dralerio", "Data", "Resources", "RemoteConfig");

        /// <summary>
        /// With no argument passed, CallerFilePath fills in the path of this source file.
        /// </summary>
        private static string ThisFile([global::System.Runtime.CompilerServices.CallerFilePath] string path = "") => path;
    }

    /// <summary>One game at a time in this process: a save folder, an optional server stand-in, the host's scenes.</summary>
    public static class HostGame
    {
        /// <summary>The server stand-in's address and data folder (the collection's TrackerFixture; the tracker is reached through its proxy).</summary>
        public static string ServerUrl, ServerData;

        /// <summary>
        /// Resets the host loop, points the game at a save folder and settings, and starts the
        /// game. With no folder it makes a new temp one, which gives a first launch. It returns the
        /// folder so a test can read the save or launch on it again.
        /// </summary>
        public static string Launch(string folder = null, bool server = false, string version = "1.0.00", bool developer = false)
        {
            HostLoop.Reset();
            folder = folder ?? Directory.CreateTempSubdirectory("dralerio-").FullName;
            // Set before Settings.Apply and Game.Start, so the start uses this launch's folder and
            // version.
            Environment.SetEnvironmentVariable("DRALERIO_PERSISTENT_PATH", folder);
            Environment.SetEnvironmentVariable("DRALERIO_APP_VERSION", version);
            // Without a server the address is empty; ServerUrl comes from the HostJobsTests
            // constructor.
            Settings.Server = server ? ServerUrl : "";
            Settings.Data = Path.Combine(Repo.Root, "002_Dralerio", "Data");
            Settings.Developer = developer;
            Settings.Apply(new string[0]);
            // Cleared so that an error left by an earlier launch or test isn't picked up by Do's
            // check.
            Commands.LastError = null;
            Game.Start();
            return folder;
        }

        /// <summary>A start on a copy of the host's save of a player back after ten days (the intro tutorial done).</summary>
        public static string LaunchReturning()
        {
            var folder = Directory.CreateTempSubdirectory("dralerio-").FullName;
            // The save is copied in as player.dat, the same file that Save reads.
            File.Copy(Path.Combine(Repo.Root, "002_Dralerio", "Host", "Saves", "returning.dat"), Path.Combine(folder, "player.dat"));
            return Launch(folder);
        }

        /// <summary>The same save, started again after the app was closed.</summary>
        public static void Relaunch(string folder, bool server = false, string version = "1.0.00")
        {
            // The host quits before the second Launch, so the new start reads the save as the
            // closed app left it.
            HostLoop.Quit();
            Launch(folder, server, version);
        }

        /// <summary>
        /// Runs the lines in order and fails the test at the first line that sets an error, so
        /// later lines don't run.
        /// </summary>
        public static void Do(params string[] lines)
        {
            foreach (var line in lines)
            {
                Commands.Run(line);
                Assert.Null(Commands.LastError);
            }
        }

        /// <summary>The back button, pressed until the page shows.</summary>
        public static void Back(string page)
        {
            // Presses back at most five times, then fails if the page still isn't shown.
            for (var i = 0; i < 5 && !Visible(page); i++)
                Do("back");
            Assert.True(Visible(page));
        }

        /// <summary>The name to press for the button labelled so (e.g. a kitchen item by its food's name).</summary>
        public static string Named(string label) => Commands.Buttons().First(b => b.Value.Label != null && b.Value.Label.text == label).Key;

        /// <summary>Selects kitchen items by their names and buys their next upgrade.</summary>
        public static void Upgrade(params string[] items)
        {
            // Each item is pressed and then Upgrade, so the upgrade goes to the item that was just
            // selected.
            foreach (var item in items)
                Do("press " + Named(item), "press Upgrade");
        }

        public static Player Player => Pools.sharedInstance.data.player;

        public static bool Visible(string element) => UIManager.GetUiElements(element).Any(e => e.isVisible);

        public static bool Popup(string button) => UIManager.VisibleNotifications.Any(n => n.buttons.Any(b => b.buttonName == button));

        /// <summary>
        /// Reads the save straight from disk and strips a leading byte-order mark so parsing starts
        /// at the JSON. It returns the Player object inside.
        /// </summary>
        public static JsonElement Save(string folder)
        {
            var text = File.ReadAllText(Path.Combine(folder, "player.dat")).TrimStart('\uFEFF');
            return JsonDocument.Parse(text).RootElement.GetProperty("Player");
        }
    }

    [Collection("Game")]
    public class HostJobsTests
    {
        /// <summary>
        /// xUnit passes in the collection's single fixture; its address and data folder go into
        /// HostGame's statics for use by Launch(server: true).
        /// </summary>
        public HostJobsTests(TrackerFixture server)
        {
            HostGame.ServerUrl = server.Url;
            HostGame.ServerData = server.DataFolder;
        }

        [Fact]
        public void FirstLaunchCreatesTheSaveAndTheSecondCountsALogin()
        {
            var folder = HostGame.Launch();
            Assert.True(HostGame.Visible("MainMenu"));
            // A new player starts with 300 gold and 10 gems.
            Assert.Equal(300, HostGame.Player.Gold);
            Assert.Equal(10, HostGame.Player.Gem);
            // The first start writes one login; the relaunch below must keep the Id and raise the
            // count to 2.
            Assert.Equal(1, HostGame.Save(folder).GetProperty("logins").GetInt32());
            var id = HostGame.Save(folder).GetProperty("Id").GetString();

            HostGame.Relaunch(folder);
            Assert.Equal(2, HostGame.Save(folder).GetProperty("logins").GetInt32());
            Assert.Equal(id, HostGame.Player.Id);
            Assert.Equal(300, HostGame.Player.Gold);
        }

        [Fact]
        public void IntroTutorialRunsToItsEnd()
        {
            var folder = HostGame.Launch();
            Assert.True(HostGame.Visible("Tutorial_1"));
            // The presses follow the tutorial's steps in order, after a 2 s wait before the first
            // tap.
            HostGame.Do("wait 2", "press TutorialTap", "press Play_dralerioi", "press Levels", "press PlayLevel");
            Assert.False(TutorialManager.Instance.IsTutorialRunning());
            Assert.True(HostGame.Save(folder).GetProperty("TutorialProgress").GetProperty("intro").GetBoolean());
        }

        [Fact]
        public void AReturningPlayerGetsTheDailyAndTheUpdateReward()
        {
            var folder = HostGame.LaunchReturning();
            Assert.True(HostGame.Visible("DailyReward"));
            // 10 starting gems, 25 for the update and 15 for coming back after ten days.
            Assert.Equal(50, HostGame.Player.Gem);
            // 300 starting gold and 20 for day 1 of a new streak.
            Assert.Equal(320, HostGame.Player.Gold);
            var save = HostGame.Save(folder);
            // The update reward's key includes the app version, here 1.0.00, which is Launch's
            // default.
            Assert.Contains(save.GetProperty("ClaimedSpecialRewards").EnumerateArray(), key => key.GetString() == "UpdateReward.1.0.00");
            Assert.Equal(1, save.GetProperty("DailyReward").GetProperty("CurrentStreak").GetInt32());
        }

        [Fact]
        public void DailyStreakIsKeptTheNextDayAndResetAfterTwo()
        {
            HostGame.Launch();
            var reward = HostGame.Player.DailyReward;
            reward.CurrentStreak = 2;
            // A claim dated midnight yesterday continues the streak: 2 becomes 3, and 6 becomes 7.
            reward.LastClaimTimestamp = DateTime.Now.Date.AddDays(-1).ToBinary();
            Assert.True(DailyRewardController.HasReward());
            Assert.Equal(3, DailyRewardController.ComputeStreak());
            reward.CurrentStreak = 6;
            Assert.Equal(7, DailyRewardController.ComputeStreak());
            // A claim three days back restarts the streak at 1.
            reward.LastClaimTimestamp = DateTime.Now.Date.AddDays(-3).ToBinary();
            Assert.Equal(1, DailyRewardController.ComputeStreak());
            // A claim today leaves no reward to take.
            reward.LastClaimTimestamp = DateTime.Now.Date.ToBinary();
            Assert.False(DailyRewardController.HasReward());
        }

        [Fact]
        public void SelectAndBuyAStage()
        {
            var folder = HostGame.Launch();
            // A stage above the player's level shows its popup without the buy button.
            HostGame.Do("press Locked_pizza");
            // Run rather than Do, because an error is expected: pressing a button that isn't shown
            // sets an ArgumentException.
            Commands.Run("press UnlockStage");
            Assert.IsType<ArgumentException>(Commands.LastError);
            HostGame.Do("press Back", "press Unlock_kababi");
            Assert.True(HostGame.Popup("UnlockStage"));
            HostGame.Do("press UnlockStage");
            Assert.True(HostGame.Player.Stages["kababi"].Unlocked);
            // 300 gold less the stage's price of 200 leaves 100.
            Assert.Equal(100, HostGame.Player.Gold);
            Assert.True(HostGame.Save(folder).GetProperty("Stages").GetProperty("kababi").GetProperty("Unlocked").GetBoolean());

            HostGame.Do("press Play_kababi");
            // Playing the stage records it in the data pool's level setting.
            Assert.Equal("kababi", Pools.sharedInstance.data.levelSetting.StageId);
        }

        [Fact]
        public void AStageIsNotSoldWithoutTheMoney()
        {
            HostGame.LaunchReturning();
            // The returning save starts on the daily reward popup; these presses close it and
            // enter the first stage.
            HostGame.Do("press Close", "back", "back", "press Play_dralerioi");
            HostGame.Upgrade("Frying pan", "Sandwich plate", "Deep fryer");
            // 320 gold after the daily reward, less 150 for the three upgrades, leaves 170.
            Assert.Equal(170, HostGame.Player.Gold);
            HostGame.Back("MainMenu");
            HostGame.Do("press Unlock_kababi", "press UnlockStage");
            Assert.True(HostGame.Popup("GoToShop"));
            // The stage may have no entry at all, so the key is checked before Unlocked is read.
            Assert.False(HostGame.Player.Stages.ContainsKey("kababi") && HostGame.Player.Stages["kababi"].Unlocked);
            Assert.Equal(170, HostGame.Player.Gold);
        }

        [Fact]
        public void AKitchenUpgradeIsBoughtAndSaved()
        {
            var folder = HostGame.Launch();
            HostGame.Do("press Play_dralerioi");
            HostGame.Upgrade("Fries");
            // One fries upgrade: 300 gold less 40 gives 260, 5 XP are earned, and the food level
            // goes from 1 to 2.
            Assert.Equal(260, HostGame.Player.Gold);
            Assert.Equal(5, HostGame.Player.Xp);
            Assert.Equal(2, StatHelper.GetFoodLevel("dralerioi", "fries"));
            var fries = HostGame.Save(folder).GetProperty("Stages").GetProperty("dralerioi").GetProperty("FoodUpgradables").GetProperty("fries");
            Assert.Equal(2, fries.GetProperty("Progress").GetInt32());
        }

        [Fact]
        public void AConsumableIsRefilledWithGems()
        {
            // Samosas start at 0 of the 6 a refill brings; each missing one costs 2 gems.
            HostGame.Launch();
            // With 5 of the 6 present, one is missing, so the refill costs 2 gems and 10 becomes
            // 8.
            StatHelper.SetConsumableCount("dralerioi", "samosas", 5);
            HostGame.Do("press Play_dralerioi");
            HostGame.Do("press " + HostGame.Named("Samosas"), "press Refill");
            Assert.Equal(6, StatHelper.GetConsumableCount("dralerioi", "samosas"));
            Assert.Equal(8, HostGame.Player.Gem);
        }

        [Fact]
        public void AnInteriorUpgradeStartsAndIsFastFinishedWithGems()
        {
            var folder = HostGame.Launch();
            HostGame.Do("press Play_dralerioi", "press Interior", "press tv", "press Upgrade");
            var tv = StatHelper.GetPlayerStageData("dralerioi").InteriorUpgradables["tv"];
            Assert.True(tv.InProgress);
            // The upgrade's 20 gold is taken when it starts.
            Assert.Equal(280, HostGame.Player.Gold);
            // Pressing Upgrade again while the upgrade is underway finishes it for one gem; the
            // wait lets the finish take effect.
            HostGame.Do("press Upgrade", "wait 0.5");
            Assert.False(tv.InProgress);
            Assert.Equal(1, StatHelper.GetInteriorLevel("dralerioi", "tv"));
            Assert.Equal(9, HostGame.Player.Gem);
            Assert.Equal(1, HostGame.Save(folder).GetProperty("Stages").GetProperty("dralerioi").GetProperty("InteriorUpgradables").GetProperty("tv").GetProperty("Progress").GetInt32());
        }

        [Fact]
        public void AnInteriorUpgradeFinishesAfterItsTime()
        {
            HostGame.Launch();
            HostGame.Do("press Play_dralerioi", "press Interior", "press tv", "press Upgrade");
            var tv = StatHelper.GetPlayerStageData("dralerioi").InteriorUpgradables["tv"];
            HostGame.Do("wait 1");
            Assert.True(tv.InProgress);
            // Moving the start two minutes back lets the upgrade's time pass without the test
            // waiting for it.
            tv.StartedTime = DateTime.UtcNow.AddMinutes(-2).ToBinary();
            HostGame.Do("wait 0.5");
            Assert.False(tv.InProgress);
            Assert.Equal(1, StatHelper.GetInteriorLevel("dralerioi", "tv"));
        }

        [Fact]
        public void EachInteriorUpgradeUnderwayAtTheStartIsGivenItsFinishNotification()
        {
            var folder = HostGame.Launch();
            var stage = StatHelper.GetPlayerStageData("dralerioi");
            // Both upgrades are marked underway and saved before the relaunch, so the start finds
            // them in progress.
            foreach (var id in new[] { "tv", "plants" })
                stage.InteriorUpgradables[id] = new Dralerio.Component.PlayerData.Upgradable { Id = id, InProgress = true, StartedTime = DateTime.UtcNow.ToBinary() };
            HostGame.Player.SavePlayerData();
            HostGame.Relaunch(folder);
            EasyMobile.NotificationRequest[] pending = null;
            // The callback fills pending later; the wait below lets it run before the asserts.
            EasyMobile.Notifications.GetPendingLocalNotifications(requests => pending = requests);
            HostGame.Do("wait 0.1");
            // The userInfo keys are TV and Plants, not the lower-case ids.
            Assert.Contains(pending, n => n.content.userInfo.ContainsKey("TV"));
            Assert.Contains(pending, n => n.content.userInfo.ContainsKey("Plants"));
        }

        [Fact]
        public void AnAchievementIsClaimed()
        {
            var folder = HostGame.Launch();
            HostGame.Do("press Achievements");
            // A new player already has an achievement that is unlocked but not claimed; First
            // throws if there is none.
            var id = HostGame.Player.Achievements.First(pair => pair.Value.Unlocked && !pair.Value.Claimed).Key;
            var gems = HostGame.Player.Gem;
            HostGame.Do("press Claim", "wait 0.5");
            Assert.True(HostGame.Player.Achievements[id].Claimed);
            Assert.True(HostGame.Player.Gem > gems);
            Assert.True(HostGame.Save(folder).GetProperty("Achievements").GetProperty(id).GetProperty("Claimed").GetBoolean());
        }

        [Fact]
        public void ATaskIsClaimedAndThePlayerLevelsUp()
        {
            var folder = HostGame.Launch();
            HostGame.Do("press Play_dralerioi");
            HostGame.Upgrade("Frying pan", "Sandwich plate", "Deep fryer");
            Assert.True(StatHelper.GetPlayerTask("dralerioi", "task_dralerioi_10_1").Unlocked);
            HostGame.Do("press Tasks", "press Claim", "wait 0.5");
            Assert.True(StatHelper.GetPlayerTask("dralerioi", "task_dralerioi_10_1").Claimed);
            // 3 upgrades and the task give 20 xp; two more upgrades reach the 30 of level 2.
            HostGame.Do("back");
            HostGame.Upgrade("Fries plate", "Bread");
            HostGame.Do("wait 0.5");
            // Level counts from 0, so 1 is the level 2 named in the comment above.
            Assert.Equal(1, HostGame.Player.Level);
            Assert.True(UIManager.VisibleNotifications.Any());
            Assert.Equal(1, HostGame.Save(folder).GetProperty("Level").GetInt32());
        }

        [Fact]
        public void ReachingAStagesLevelRemindsToUnlockIt()
        {
            var folder = HostGame.LaunchReturning();
            string shown = null;
            // The listener keeps only the latest tutorial id, so the last event shown must be the
            // pastry reminder.
            TutorialManager.Instance.Event.AddListener(data => shown = data.TutorialId);
            HostGame.Do("press Close", "back", "back", "press Play_dralerioi");
            // Six upgrades take the returning player to Level 1.
            HostGame.Upgrade("Cola", "Frying pan", "Sandwich plate", "Deep fryer", "Fries plate", "Drink fridge");
            Assert.Equal(1, HostGame.Player.Level);
            // Back at the menu, the reminder shows within the wait.
            HostGame.Do("back", "back", "back", "back", "wait 1");
            Assert.Equal("unlock_pastry", shown);
        }

        [Fact]
        public void ASponsorVideoIsWatchedForItsReward()
        {
            var folder = HostGame.Launch();
            HostGame.Do("press Sponsor", "wait 1.5");
            // The last claim is set two minutes back before Video1 is pressed.
            HostGame.Player.VideoReward.LastClaimTimestamp = DateTime.Now.AddMinutes(-2).ToBinary();
            HostGame.Do("wait 1.5", "press Video1", "wait 0.5");
            // 300 starting gold plus 20 for the video.
            Assert.Equal(320, HostGame.Player.Gold);
            var video = HostGame.Save(folder).GetProperty("VideoReward");
            Assert.Equal(1, video.GetProperty("CurrentStreak").GetInt32());
            Assert.Equal(1, video.GetProperty("totalWatchedAds").GetInt32());
        }

        [Fact]
        public void AnUnpaidPurchaseGrantsNothing()
        {
            var folder = HostGame.Launch();
            // No test purchase is queued, so the purchase fails: no gems are given and no bill is
            // saved.
            HostGame.Do("press Shop", "wait 0.5", "press Buy");
            Assert.Contains(UIManager.VisibleNotifications, n => n.message == "خرید انجام نشد.");
            Assert.Equal(10, HostGame.Player.Gem);
            Assert.Equal(0, HostGame.Save(folder).GetProperty("ShoppingInfo").GetProperty("Bills").GetArrayLength());
        }

        [Fact]
        public void APaidPurchaseRefusedByTheServerGrantsNothing()
        {
            var folder = HostGame.Launch(server: true);
            // The store accepts the queued purchase, and its token is then sent to the stub's
            // verification, which refuses it.
            BazaarPlugin.BazaarIAB.QueueTestPurchase("token-refused");
            HostGame.Do("press Shop", "wait 0.5", "press Buy", "wait 1");
            Assert.Contains(StubServer.Server.VerificationRequests, request => request.Form.ContainsValue("token-refused"));
            Assert.Contains(UIManager.VisibleNotifications, n => n.message == "مشکل در تایید پرداخت");
            Assert.Equal(10, HostGame.Player.Gem);
            Assert.False(HostGame.Player.PayingUser);
            Assert.Equal(0, HostGame.Save(folder).GetProperty("ShoppingInfo").GetProperty("Bills").GetArrayLength());
        }

        [Fact]
        public void FollowingThePageIsRewardedOnce()
        {
            var folder = HostGame.Launch();
            // Follow is pressed twice, but the gems rise by 5 only once, from 10 to 15, and the
            // reward key is stored.
            HostGame.Do("press Sponsor", "press Follow", "press Follow");
            Assert.Equal(15, HostGame.Player.Gem);
            Assert.Contains(HostLoop.OpenedUrls, url => url == Settings.FollowUrl);
            Assert.Contains(HostGame.Save(folder).GetProperty("ClaimedSpecialRewards").EnumerateArray(), key => key.GetString() == "FollowReward.page");
        }

        [Fact]
        public void SettingsChangeTheVolumeAndResetTheProgress()
        {
            var folder = HostGame.Launch();
            HostGame.Do("press Settings", "press DecreaseMusic", "press DecreaseSfx", "press DecreaseSfx");
            // Each press lowers a volume by 0.2 from 1: music once to 0.8 and effects twice to
            // 0.6.
            Assert.Equal(0.8f, DarkTonic.MasterAudio.PersistentAudioSettings.MusicVolume.Value, 3);
            Assert.Equal(0.6f, DarkTonic.MasterAudio.PersistentAudioSettings.GetBusVolume("IngameEffects").Value, 3);
            var id = HostGame.Player.Id;
            // The reset sets gold to 0, both in memory and on disk, and the music volume back to
            // 1, but keeps the player Id.
            HostGame.Do("press ResetData");
            Assert.Equal(0, HostGame.Player.Gold);
            Assert.Equal(0, HostGame.Save(folder).GetProperty("Gold").GetInt32());
            Assert.Equal(id, HostGame.Save(folder).GetProperty("Id").GetString());
            Assert.Equal(1f, DarkTonic.MasterAudio.PersistentAudioSettings.MusicVolume.Value, 3);
        }

        [Fact]
        public void TheServersBackupIsOfferedAndRestored()
        {
            // The backup is an old version's save: it is converted when offered, and written only when accepted.
            StubServer.Server.Backups[SystemInfo.deviceUniqueIdentifier] = SaveTests.OldSave(SystemInfo.deviceUniqueIdentifier);
            var folder = HostGame.Launch(server: true);
            Assert.True(HostGame.Visible("RestoreBackup"));
            // Until Accept is pressed, the save on disk still holds the new player's 300 gold.
            Assert.Equal(300, HostGame.Save(folder).GetProperty("Gold").GetInt32());
            HostGame.Do("press Accept");
            // Accepting writes the backup and quits the app.
            Assert.True(HostLoop.IsQuitting);
            var restored = new Player();
            Assert.True(restored.LoadPlayerData(File.ReadAllText(Path.Combine(folder, "player.dat"))));
            SaveTests.AssertConverted(restored);
        }

        [Fact]
        public void AnOldVersionIsAskedToUpdate()
        {
            // The server's head version shows the popup as soon as its reply has come, and from the cache at the next start
            // whenever the reply came after the last check.
            var folder = HostGame.Launch(server: true, version: "0.9.00");
            // The wait lets the head-version reply arrive and be cached before the relaunch.
            HostGame.Do("wait 3");
            HostGame.Relaunch(folder, server: true, version: "0.9.00");
            Assert.True(HostGame.Visible("UpdatePopup"));
            HostGame.Do("press Later");
            Assert.False(HostGame.Visible("UpdatePopup"));
            // Hidden, the popup no longer covers the menu.
            HostGame.Do("press Play_dralerioi");

            // A version with no patch part is compared with the cached head version as well.
            HostGame.Relaunch(folder, version: "0.9");
            // This launch has no server, so the popup can only come from the cached head version.
            Assert.True(HostGame.Visible("UpdatePopup"));
        }

        [Fact]
        public void AnObsoleteVersionIsBlocked_BackIsRefused_LaterQuits()
        {
            var file = Path.Combine(HostGame.ServerData, "GameVersion.json");
            var original = File.ReadAllText(file);
            // Raising ObsoleteVersion in the fixture's copy makes 1.0.00 obsolete; the finally
            // block restores the file, so later tests read it unchanged.
            File.WriteAllText(file, original.Replace("\"ObsoleteVersion\": 0", "\"ObsoleteVersion\": 10000"));
            try
            {
                HostGame.Launch(server: true);
            }
            finally
            {
                File.WriteAllText(file, original);
            }
            // Back is refused, and the popup stays shown.
            HostGame.Do("back");
            Assert.True(HostGame.Visible("UpdatePopup"));
            // The popup covers the screen: the menu under it can't be touched.
            Commands.Run("press Play_dralerioi");
            Assert.IsType<ArgumentException>(Commands.LastError);
            // The popup's two buttons are the only ones that can be pressed.
            Assert.Equal(new[] { "Update", "Later" }, Commands.Buttons().Select(b => b.Key));
            HostGame.Do("press Later");
            Assert.True(HostLoop.IsQuitting);
        }

        [Fact]
        public void TheDeveloperPanelGrantsAndSetsTheSegmentOnlyInDeveloperMode()
        {
            HostGame.Launch();
            // Without developer mode the panel's button isn't shown, so the press fails and gold
            // stays at 300.
            Commands.Run("press AddGold");
            Assert.IsType<ArgumentException>(Commands.LastError);
            Assert.Equal(300, HostGame.Player.Gold);

            HostGame.Launch(developer: true);
            HostGame.Do("press AddGold", "press AddGem", "type SegmentInput 2", "press SetSegment", "press ShowLog");
            // AddGold gives 2000 gold and AddGem 100 gems.
            Assert.Equal(2300, HostGame.Player.Gold);
            Assert.Equal(110, HostGame.Player.Gem);
            Assert.Equal(2, HostGame.Player.abTestSegment);
            // ShowLog puts the player data into a Text, where the segment appears under the key s.
            Assert.Contains("\"s\": 2", UnityEngine.Object.FindObjectOfType<UnityEngine.UI.Text>().text);
        }

        [Fact]
        public void TrackingAnalyticsAndNotificationsReachTheirStandIns()
        {
            HostGame.Launch(server: true);
            // The tracker receives the host's local advertising id.
            Assert.Contains(StubServer.Server.TrackerRequests, request => request.Query.TryGetValue("gps_adid", out var id) && id == "local-advertising-id");
            // The 4 s wait covers the 3 s analytics wait.
            HostGame.Do("press Achievements", "press Claim", "wait 4");
            Assert.Contains(StubServer.Server.AnalyticsRequests, request => request.Form.ContainsKey("d"));
            EasyMobile.NotificationRequest[] pending = null;
            EasyMobile.Notifications.GetPendingLocalNotifications(requests => pending = requests);
            HostGame.Do("wait 0.1");
            Assert.Equal(3, pending.Length);
        }
    }
}
