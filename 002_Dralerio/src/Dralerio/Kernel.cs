/*
 * Boots the game: Awake sets the singleton and starts analytics and a Firebase dependency check.
 * The Start coroutine then builds the Entitas data pool and its systems, loads or creates the
 * player, and picks an A/B segment that chooses which GameData entry the GameDataSystem gets. Full
 * start-up waits for the RemoteConfig general-data event, whose handler runs _Init once
 * TutorialManager exists. _Init grants starting resources, chooses a tutorial or reward popup,
 * schedules notifications and starts ad tracking. The data systems run Execute and Cleanup each
 * frame only after _Init sets _inited, and OnGameEvent sets, loads or unloads the stage scene.
 */
using System;
using System.Collections;
using System.Linq;
using DoozyUI;
using Entitas;
using Entitas.Unity;
using Firebase;
using Firebase.Messaging;
using Dralerio.System;
using Dralerio.System.Achievements;
using Dralerio.System.AchievementStatsGeneration.StatGenerators;
using Dralerio.System.Currency;
using Dralerio.System.LevelUp;
using Dralerio.System.TaskStatsGeneration.StatGenerators;
using Dralerio.System.GameData;
using Dralerio.Tutorial;
using GameAnalyticsSDK;
using Dralerio.LevelDesign;
using Dralerio.Component.GameData;
using Dralerio.Ui.Controllers;
using Dralerio.Ui.Views;
using Dralerio.Utilities;
using UnityEngine;
using Dralerio.Component.Currency;
using Dralerio.Component.PlayerData;
using Dralerio.System.Upgrades;
using Dralerio.System.AchievementStatsGeneration;
using Dralerio.System.TaskStatsGeneration;
using Dralerio.System.Task;
using Player = Dralerio.Component.PlayerData.Player;

namespace Dralerio
{
    public class Kernel : MonoBehaviour
    {
        /// <summary>
        /// Pairs a game data asset with a hash string; GameData holds one per A/B segment and is
        /// indexed by the computed segment, so index 0 must exist.
        /// </summary>
        [Serializable]
        public class GameDataFile
        {
            public TextAsset DatabaseAsset;
            public string Hash;
        }

        public static Kernel Instance { get; private set; }
        /// <summary>
        /// True only when Start found no valid save and created a new player during this run.
        /// </summary>
        public static bool FirstLaunch { get; private set; }

        /// <summary>
        /// When false, _Init skips every tutorial and the daily-reward popup, but the update reward
        /// can still be granted.
        /// </summary>
        public bool showTutorial;
        /// <summary>
        /// Selects the newer tutorial ids (intro_1, achievement_1) in _Init, and InteriorUpgrade
        /// reads it as well.
        /// </summary>
        [HideInInspector]
        public bool applyNewTutorial = true;
        public bool developerMode;
        public bool unlockAllLevels;
        public bool isTestVersion;
        /// <summary>
        /// Unix-time seconds that bound the A/B test window; zero or less leaves that side open
        /// (see ComputeAbSegment).
        /// </summary>
        public long AbTestStart;
        public long AbTestExpiry;
        public GameDataFile[] GameData;
        public GameObject LoadingCameraRoot;

        private PlayerChangeEvent _playerChange;
        private Player player;
        private Systems _dataSystems;
        /// <summary>
        /// Only written here, by OnTokenReceived; being static, it outlives any single Kernel
        /// instance.
        /// </summary>
        private static string FCM_Token;
        /// <summary>
        /// Set in _Init; until then Update and LateUpdate leave the data systems idle.
        /// </summary>
        private bool _inited;

        /// <summary>
        /// Returns 0 outside the test window; inside it, returns the player's GetSegment result for
        /// the last GameData index, and in both cases reports the value as GameAnalytics custom
        /// dimension 01. With both bounds at 0 the window runs from DateTime.MinValue to MaxValue,
        /// so every launch counts as inside. Start uses the result to index GameData, so it must
        /// stay below GameData.Length.
        /// </summary>
        int ComputeAbSegment(Player player)
        {
            // Each bound is the epoch plus seconds and is compared with UtcNow, so it is read as
            // UTC; e.g. 3600 means one hour after the epoch.
            DateTime start = AbTestStart > 0 ?
                (new DateTime(1970, 1, 1)).AddSeconds(AbTestStart) : DateTime.MinValue;

            DateTime expire = AbTestExpiry > 0 ?
                (new DateTime(1970, 1, 1)).AddSeconds(AbTestExpiry) : DateTime.MaxValue;

            DateTime now = DateTime.UtcNow;

            // Both comparisons are strict, so a time equal to either bound falls outside the
            // window.
            bool inSegment = now < expire && now > start;
            int segment = inSegment ? player.GetSegment(GameData.Length - 1) : 0;
            GameAnalytics.SetCustomDimension01(segment.ToString());
            return segment;
        }

        public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
        {
            FCM_Token = token.Token;
        }

        public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {

        }

        /// <summary>
        /// Runs before Start, so Instance and _playerChange exist before the data pool is built.
        /// The Firebase check only logs a warning when dependencies are unavailable and does not
        /// stop start-up.
        /// </summary>
        private void Awake()
        {
            Instance = this;

            if (_playerChange == null)
                _playerChange = new PlayerChangeEvent();
            
            GameAnalytics.Initialize();

            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                DependencyStatus dependencyStatus = task.Result;

                if (dependencyStatus != DependencyStatus.Available)
                {
                    Debug.LogWarning(string.Format(
                        "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                }
            });
        }

        /// <summary>
        /// Initialize runs on the data systems here, but Execute waits for _Init; the coroutine
        /// ends once TutorialManager exists and the loading camera's first child is hidden.
        /// </summary>
        private IEnumerator Start()
        {
            var pools = Pools.sharedInstance;
            pools.data = Pools.CreateDataPool();

            // Systems run in the order they are added; GameDataSystem is appended later, once the
            // player id is known and the segment can be chosen.
            _dataSystems = new Feature("Data Systems")
                .Add(pools.data.CreateSystem(new CurrencySystem()))
                .Add(pools.data.CreateSystem(new LevelUpSystem()))
                .Add(pools.data.CreateSystem(new LazyUpgradeSystem()))
                .Add(pools.data.CreateSystem(new AchievementUnlockSystem()))
                .Add(pools.data.CreateSystem(new AchievementClaimSystem()))
                .Add(pools.data.CreateSystem(new AchievementStatsGenerator(new IAchievementStatGenerator[] {
                    new CurrencyGained(),
                    new CurrencyUsed(),
                    new global::Dralerio.System.AchievementStatsGeneration.StatGenerators.Player()
                })))
                .Add(pools.data.CreateSystem(new TaskStatsGenerator(new ITaskStatGenerator[] {
                })))
                .Add(pools.data.CreateSystem(new TaskUnlockSystem()))
                .Add(pools.data.CreateSystem(new TaskClaimSystem()))
                ;

            #region controllers
            {
                var c = new Ui.Controllers.PlayerController();
                c.Init();
            }

            {
                var c = new Ui.Controllers.StageController();
                c.Init();
            }
            #endregion

            // The Player component is filled in first and added to the entity only after loading
            // or initialisation, below.
            var playerEntity = pools.data.CreateEntity();
            player = playerEntity.CreateComponent<Player>(DataComponentIds.Player);

            DataSerialization.Init();
            var playerData = DataSerialization.ValidSaveDataFound();
            if (playerData != null)
            {
                // Only the id is loaded before the segment is computed; the rest of the save is
                // applied after the data systems have initialised with that segment's GameData.
                DataSerialization.LoadPlayerId(player, playerData);
                var segment = ComputeAbSegment(player);
                _dataSystems.Add(pools.data.CreateSystem(new GameDataSystem(GameData[segment])));
                _dataSystems.Initialize();

                DataSerialization.LoadPlayerData(player, playerData);
                RestoreBackupUtility.PlayerData = playerData;
            }
            else
            {
                // New player: a fresh GUID id is set before the segment is chosen, then the player
                // is initialised after the systems and saved at once.
                FirstLaunch = true;
                player.Id = Guid.NewGuid().ToString();
                var segment = ComputeAbSegment(player);
                _dataSystems.Add(pools.data.CreateSystem(new GameDataSystem(GameData[segment])));

                _dataSystems.Initialize();
                player.Initialize();

                DataSerialization.SavePlayerData(player);
                RestoreBackupUtility.NoSaveFound = true;
            }
            playerEntity.AddComponent(DataComponentIds.Player, player);

            if (developerMode)
                Debug.Log($"[Kernel] Device ID: {player.deviceID}");

            // Counts this launch and saves straight away, before start-up waits for remote config.
            player.logins++;
            DataSerialization.SavePlayerData(player);

            // Hooked after the player component was added, so that first addition does not reach
            // OnPlayerChanged.
            pools.data.GetGroup(DataMatcher.Player).OnEntityAdded += OnPlayerChanged;
            pools.gameplay = Pools.CreateGameplayPool();

            // Loaded additively without waiting; the loops below poll at each frame end until
            // TutorialManager.Instance is set.
            UIManager.sceneLoader.LoadLevelAdditiveAsync("Manager");

            // Start-up continues in Init when RemoteConfig reports its general data; until then
            // _inited stays false.
            RemoteConfig.OnGetGeneralData += Init;

            while (TutorialManager.Instance == null)
                yield return new WaitForEndOfFrame();

            LoadingCameraRoot.transform.GetChild(0).gameObject.SetActive(false);
        }

        /// <summary>
        /// Unsubscribes itself first, so later general-data events do not start _Init again.
        /// </summary>
        void Init()
        {
            RemoteConfig.OnGetGeneralData -= Init;
            StartCoroutine(_Init());
        }

        /// <summary>
        /// Waits again for TutorialManager, since the remote-config event can arrive before Start's
        /// own wait has finished.
        /// </summary>
        IEnumerator _Init()
        {
            while (TutorialManager.Instance == null)
                yield return new WaitForEndOfFrame();

            var pools = Pools.sharedInstance;
            // The data systems start with the next Update, so the AddCurrency entities created
            // below are only queued at this point.
            _inited = true;
            
            Destroy(LoadingCameraRoot);

            // Tutorial flags are read once, before any tutorial in this method is shown.
            var introTutorialDone = StatHelper.GetTutorialProgress("intro");
            var achievementTutorialDone = StatHelper.GetTutorialProgress("achievement");
			var sponsorTutorialPlayable = !StatHelper.GetTutorialProgress("sponsor") && (StatHelper.GetTutorialProgress("interior"));

            // Starting resources are granted only when level, xp, gold and gem are all zero; each
            // amount comes from RemoteConfig, and zero or negative amounts are skipped.
            if (player.Level == 0 && player.Xp == 0 && player.Gold == 0 && player.Gem == 0)
            {
                Pool data = pools.data;
                int coin = RemoteConfig.InitialCoin;
                int gem = RemoteConfig.InitialGem;
                int xp = RemoteConfig.InitialXp;

                if (coin > 0) data.CreateEntity().AddAddCurrency(CurrencyType.Gold, coin, CurrencySource.InitialResource, string.Empty);
                if (gem > 0) data.CreateEntity().AddAddCurrency(CurrencyType.Gem, gem, CurrencySource.InitialResource, string.Empty);
                if (xp > 0) data.CreateEntity().AddAddCurrency(CurrencyType.Xp, xp, CurrencySource.InitialResource, string.Empty);
            }

            TutorialUnlockStage.Init();

			// Branches are tried in order and only the first match runs: unfinished intro or
			// sandwich, then achievement, then sponsor. The reward branch runs whenever
			// showTutorial is false or none of these match.
			if (showTutorial && (!introTutorialDone || !StatHelper.GetTutorialProgress("sandwich")))
			{
				TutorialManager.Instance.ShowTutorial(!applyNewTutorial ? "intro" : "intro_1");
                DailyRewardController.UpdateStreak();
			}
			else if (showTutorial && !achievementTutorialDone)
			{
				bool isFirstTime = !StatHelper.GetTutorialProgress("achievement");
				// Only new-tutorial players with at least one unlocked but unclaimed achievement
				// see this tutorial; otherwise nothing is shown on this launch.
				if (isFirstTime && applyNewTutorial)
				{
					int unclaimedCount = player.Achievements.Count(pair => pair.Value.Unlocked && !pair.Value.Claimed);
					if (unclaimedCount > 0)
					{
						// First throws if no tutorial has id achievement_1; its first step is
						// re-pointed at spot achievement_1_1 in the shared tutorial data before it
						// is shown.
						TutorialData achievement_1 = TutorialManager.Instance.Tutorials.First(t => t.Id == "achievement_1");
						achievement_1.Steps[0].SpotId = "achievement_1_1";
						achievement_1.Steps[0].Direction = TutorialDirection.DownRight;
						TutorialManager.Instance.ShowTutorial(!applyNewTutorial ? "achievement" : "achievement_1");
						TutorialAchievement.terminateTutorial = true;
					}
				}
			}
			else if (showTutorial && sponsorTutorialPlayable)
			{
				TutorialManager.Instance.ShowTutorial("sponsor");
			}
			else
			{
				// Update Reward
				if (introTutorialDone && !sponsorTutorialPlayable && !RemoteConfig.RemoveExtraRewards)
				{
					// The key includes the app version, so the 25 gems are granted once per
					// version; a version string v gives the key UpdateReward.v.
					var key = string.Format("UpdateReward.{0}", Application.version);
					var isGranted = player.ClaimedSpecialRewards.Contains(key);

					if (!isGranted)
					{
						// The popup's text states 25, matching the amount added below; its
						// callback spawns the gem particle at the origin.
						UIManager.ShowNotification(
						 PrefabRepository.Instance.PopupBack,
						 -1,
						 true,
						 "جایزه بروز رسانی",
						 string.Format("مرسی که بروز رسانی کردی، این {0} تا الماس هم جایزه ات، بزن به زخمای زندگیت!", 25),
						 PrefabRepository.Instance.LevelUpIcon,
						 () => { PrefabRepository.Instance.GemParticle.FastInstantiate(Vector3.zero, Quaternion.identity); });

						pools.data.CreateEntity().AddAddCurrency(
							CurrencyType.Gem,
							25,
							CurrencySource.UpdateReward,
							Application.version);

						// The key is recorded at once and persisted by the save at the end of this
						// method.
						player.ClaimedSpecialRewards.Add(key);
					}
				}

				if (showTutorial && DailyRewardController.HasReward() && !RemoteConfig.RemoveExtraRewards)
				{
					DailyRewardView.Instance.gameObject.SetActive(true);
					var rewardUiElement = DailyRewardView.Instance.GetComponent<UIElement>();
					rewardUiElement.Show(false);
					double elapsedDays = DailyRewardController.ComputeElapsedDays();
					// Ten or more elapsed days adds 15 gems, with the day count as the currency
					// detail; e.g. 12.5 days qualifies and 9.9 does not.
					if (elapsedDays >= 10)
					{
						UIManager.ShowNotification(
							 PrefabRepository.Instance.PopupBack,
							 -1,
							 true,
							 "به به",
							 string.Format("آفتاب از کدوم طرف دراومده مهربون شدی، این {0} تا الماس هم جایزه ات، بزن به زخمای زندگیت!", 15),
							 PrefabRepository.Instance.GemIcon,
							 () => { PrefabRepository.Instance.GemParticle.FastInstantiate(Vector3.zero, Quaternion.identity); });

						pools.data.CreateEntity().AddAddCurrency(
							CurrencyType.Gem,
							15,
							CurrencySource.LongTimeNoSeeReward,
							elapsedDays.ToString());
					}

					DailyRewardController.UpdateStreak();
				}
			}

            NotificationUtility.SafeInit();

            // Clamps the streak to the last reward index; with 7 daily rewards a streak of 9 uses
            // index 6, and a streak of 3 uses index 3.
            var nextStreak = Mathf.Min(Pools.sharedInstance.data.game.DailyRewards.Count - 1, player.DailyReward.CurrentStreak);
            Component.GameData.DailyReward dailyReward = pools.data.game.DailyRewards[nextStreak];
            // Reward notifications are skipped when RemoteConfig removes extra rewards, while the
            // plain reminder below is always scheduled.
            if (!RemoteConfig.RemoveExtraRewards)
            {
                NotificationUtility.ScheduleDailyReward(dailyReward.Gem, dailyReward.Gold);
                NotificationUtility.ScheduleWeMissYouRewarded(10, 15, 0);
            }
            NotificationUtility.ScheduleWeMissYou(2);


            // The callback may run later than this method, so ad tracking starts in it; the device
            // ID is used when no identifier comes, or when the request is not supported.
            var requested = Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, error) =>
            {
                AdTrackManager.Init(string.IsNullOrEmpty(advertisingId) ? player.deviceID : advertisingId);
            });

            if (!requested)
            {
                AdTrackManager.Init(player.deviceID);
            }
            // Saves again so changes made above, such as claimed reward keys, are persisted.
            DataSerialization.SavePlayerData(player);
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            FirebaseMessaging.MessageReceived += OnMessageReceived;
        }

        /// <summary>
        /// Forwards the Player component from the group's OnEntityAdded to the _playerChange
        /// listeners; a component of another type would arrive as null.
        /// </summary>
        private void OnPlayerChanged(Group @group, Entity entity, int index, IComponent component)
        {
            var newPlayer = component as Player;
            _playerChange.Invoke(newPlayer);
        }

        /// <summary>
        /// Execute and Cleanup are skipped until _Init sets _inited, even though Initialize already
        /// ran in Start.
        /// </summary>
        private void Update()
        {
            if (_inited)
            {
                _dataSystems.Execute();
            }
        }

        private void LateUpdate()
        {
            if (_inited)
            {
                _dataSystems.Cleanup();
            }
        }

        /// <summary>
        /// Shows the named UI element one frame after TutorialManager exists, and not at all if a
        /// tutorial is running at that point.
        /// </summary>
        IEnumerator OpenPageLazy(string name)
        {
            while (TutorialManager.Instance == null)
                yield return new WaitForEndOfFrame();

            yield return new WaitForEndOfFrame();

            if (TutorialManager.Instance.IsTutorialRunning())
                yield break;

            UIManager.ShowUiElement(name);
        }

        /// <summary>
        /// Calls the listener at once with the current player, then subscribes it, so callers start
        /// from the current state; the player component must already be on the data pool.
        /// </summary>
        public void RegisterPlayerListener(UnityEngine.Events.UnityAction<Player> action)
        {
            var playerComponent = Pools.sharedInstance.data.player;
            action(playerComponent);
            _playerChange.AddListener(action);
        }

        /// <summary>
        /// Removal matches by delegate equality, so passing the same method of the same object that
        /// was registered removes it.
        /// </summary>
        public void RemovePlayerListener(UnityEngine.Events.UnityAction<Player> action)
        {
            _playerChange.RemoveListener(action);
        }

        /// <summary>
        /// SetStage_ plus an id sets that stage, e.g. SetStage_dralerioi sets stage dralerioi.
        /// LoadGameLevel and UnloadGameLevel use the current StageId as the scene name, and other
        /// strings are ignored.
        /// </summary>
        public void OnGameEvent(string eventString)
        {
            if (eventString.StartsWith("SetStage_"))
            {
                var id = eventString.Substring("SetStage_".Length);
                SetStage(id);
            }
            else if (eventString == "LoadGameLevel")
            {
                var id = Pools.sharedInstance.data.levelSetting.StageId;
                UIManager.sceneLoader.LoadLevelAdditiveAsync(id);
            }
            else if (eventString == "UnloadGameLevel")
            {
                var id = Pools.sharedInstance.data.levelSetting.StageId;
                // Unloads only when the scene is loaded and no unload is in progress, and ends the
                // game before its scene goes away.
                if (UIManager.sceneLoader.IsSceneLoaded(id) && !UIManager.sceneLoader.IsUnloadingScene())
                {
                    GameKernel.Instance.EndGame();
                    UIManager.sceneLoader.UnloadScene(id);
                }
            }
        }

        /// <summary>
        /// Replaces the level setting with the new stage id and an empty second value.
        /// </summary>
        void SetStage(string stageId)
        {
            var pools = Pools.sharedInstance;
            pools.data.ReplaceLevelSetting(stageId, string.Empty);
        }
    }
}
