/*
 * Runs one gameplay level as a Unity MonoBehaviour: Start shows a loading screen while prefab
 * pools fill, builds and initializes the Entitas systems for the gameplay pool, shows the level
 * target and then turns on per-frame execution. Update and LateUpdate call Execute and Cleanup
 * only while _inited is true, so nothing ticks during the intro waits or after the level ends. A
 * new LevelResult entity starts OnLevelEnded, which removes tutorials, shows the post-game page
 * and fills the back-navigation history. EndGame tears the systems down, empties the prefab caches
 * and restores menu music; pausing or losing focus opens the pause page mid-level.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DoozyUI;
using Entitas;
using Entitas.Unity.VisualDebugging;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.Component.Wave;
using Dralerio.System.AchievementStatsGeneration;
using Dralerio.System.AchievementStatsGeneration.StatGenerators;
using Dralerio.System.Cooking;
using Dralerio.System.Level;
using Dralerio.System.Material;
using Dralerio.System.Placement;
using Dralerio.System.TaskStatsGeneration;
using Dralerio.System.TaskStatsGeneration.StatGenerators;
using Dralerio.System.Touch;
using Dralerio.System.View;
using Dralerio.System.Wave;
using Dralerio.Tutorial;
using Dralerio.Ui.Controllers;
using Dralerio.Ui.Views;
using Dralerio.Utilities;
using GameAnalyticsSDK;
using UnityEngine;
using AchievementStats = Dralerio.System.AchievementStatsGeneration.StatGenerators;
using TaskStats = Dralerio.System.TaskStatsGeneration.StatGenerators;
using CakePreparationSystem = Dralerio.System.Material.CakePreparationSystem;
using CakeSpawnSystem = Dralerio.System.Material.CakeSpawnSystem;
using CholoPreparationSystem = Dralerio.System.Material.CholoPreparationSystem;
using CompletableSpawnSystem = Dralerio.System.Material.CompletableSpawnSystem;
using Constants = Dralerio.Utilities.Constants;
using CookingSystem = Dralerio.System.Cooking.CookingSystem;
using FillSystem = Dralerio.System.Material.FillSystem;
using FriesPreparationSystem = Dralerio.System.Material.FriesPreparationSystem;
using SandwichPreparationSystem = Dralerio.System.Material.SandwichPreparationSystem;
using TransferableMaterialSystem = Dralerio.System.Material.TransferableMaterialSystem;
using WarmerPlacementSystem = Dralerio.System.Material.WarmerPlacementSystem;

namespace Dralerio
{
    /// <summary>
    /// Lifecycle is Awake, then the Start coroutine, then OnLevelEnded and/or EndGame; Instance
    /// points at this kernel from Awake until EndGame clears it.
    /// </summary>
    public class GameKernel : MonoBehaviour
    {
        public static GameKernel Instance { get; private set; }
        /// <summary>
        /// Pools for these prefabs are filled in Start and emptied in EndGame; both loops read
        /// Length, so the array must be assigned.
        /// </summary>
        public GameObject[] PreloadPrefabs;
        private const string MenuPlaylist = "Menu Music";
        private const string IngameSfxBus = "IngameEffects";
        /// <summary>
        /// Built by CreateGameplaySystems and set back to null by DestroySystems; EndGame checks it
        /// for null so teardown runs at most once.
        /// </summary>
        private Systems _systems;
        /// <summary>
        /// Gameplay pool, null before Start assigns it and after DestroySystems; PauseGame checks
        /// this first.
        /// </summary>
        private Pool _pool;
        private const string LoadingElementName = "Loading";
        private const string LevelTargetElementName = "LevelTarget";
        private const string IngameHudElementName = "hud_ingame";
        private const string PostGamePageElementName = "PostGamePage";
        /// <summary>
        /// Gate for Update and LateUpdate: true only from the end of Start's intro waits until
        /// OnLevelEnded or EndGame clears it.
        /// </summary>
        private bool _inited;
        /// <summary>
        /// One of these playlist names is picked at random on each level start.
        /// </summary>
        private readonly string[] _ingamePlaylists = { "Ingame Music 1", "Ingame Music 2", "Ingame Music 3" };

        private void Awake()
        {
            Instance = this;
        }

        private IEnumerator Start()
        {
            // The level starts at normal speed; the waits below use WaitForSecondsRealtime and run
            // the same whatever this value is.
            Time.timeScale = 1;

            UIManager.DisableBackButton();
            UIManager.ShowUiElement(LoadingElementName);
            var beginLoadingTime = Time.realtimeSinceStartup;
            // Fills each prefab's pool cache synchronously while the loading screen is up.
            for (int i = 0; i < PreloadPrefabs.Length; i++)
            {
                FastPoolManager
                    .GetPool(PreloadPrefabs[i])
                    .FillCache();
            }

            var elapsedLoadingTime = Time.realtimeSinceStartup - beginLoadingTime;
            // Keeps the loading screen up for at least 3 real seconds: if filling took 1.2 s the
            // wait is 1.8 s, and if it took 4 s Mathf.Max clamps the wait to 0.
            var fakeLoadingTime = Mathf.Max(0, 3 - elapsedLoadingTime);
            yield return new WaitForSecondsRealtime(fakeLoadingTime);
            UIManager.HideUiElement(LoadingElementName);

            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start,
                Pools.sharedInstance.data.levelSetting.StageId,
                Pools.sharedInstance.data.levelSetting.LevelId);

            StageController.Instance.ComputeAggregateInteriorStats();

            _pool = Pools.sharedInstance.gameplay;
            // The config entity is added to the gameplay pool before the systems are created and
            // initialized.
            var configEntity = _pool.CreateEntity();
            var config = new LevelSystemConfigComponent();
            configEntity.AddComponent(GameplayComponentIds.LevelSystemConfig, config);
            CreateGameplaySystems(_pool);
            // Initialize runs now, but Execute and Cleanup wait until _inited is set after the
            // intro.
            _systems.Initialize();

            LevelSystem.InitLevelDesignNodes();

            var levelId = Pools.sharedInstance.data.levelSetting.LevelId;
            var stage = StatHelper.GetStage();
            // levelId indexes the stage's level list; the view below shows the pool's level Index
            // plus one, so Index 0 is displayed as level 1.
            var level = stage.Levels[levelId];

            var levelTargetElements = UIManager.GetUiElements(LevelTargetElementName);
            // Only the first element that carries a LevelTargetView gets data; elements without
            // one are skipped and the loop breaks after the first match.
            for (int i = 0; i < levelTargetElements.Count; i++)
            {
                var levelTargetView = levelTargetElements[i].GetComponent<LevelTargetView>();
                if (levelTargetView == null)
                {
                    continue;
                }

                levelTargetView.SetData(_pool.level.Data.Index + 1, level.GoldTargets);
                break;
            }

            // The level ends when any entity gains LevelResult; DestroySystems removes this
            // handler again, otherwise it would stay attached to the group.
            _pool.GetGroup(GameplayMatcher.LevelResult).OnEntityAdded += OnLevelResultChanged;

            MasterAudio.UnmuteBus(IngameSfxBus);

            // Random.Range with int bounds excludes the upper bound, so the index is 0, 1 or 2.
            var playlistIndex = Random.Range(0, _ingamePlaylists.Length);
            MasterAudio.StartPlaylist(_ingamePlaylists[playlistIndex]);
            UIManager.ShowUiElement(LevelTargetElementName);

            // The level target stays up for 3 real seconds, then the in-game HUD appears and
            // systems start ticking half a second later.
            yield return new WaitForSecondsRealtime(3);
            UIManager.HideUiElement(LevelTargetElementName);
            UIManager.ShowUiElement(IngameHudElementName);

            yield return new WaitForSecondsRealtime(.5f);
            _inited = true;

            // Tutorials are chosen only after systems start ticking; stage ids other than these
            // three get no tutorial setup.
            var stageId = Pools.sharedInstance.data.levelSetting.StageId;
            if (stageId == Constants.Stage.Dralerioi)
            {
                InitializeDralerioiTutorials();
            }
            else if (stageId == Constants.Stage.Kababi)
            {
                InitializeKababiTutorials();
            }
            else if (stageId == Constants.Stage.Pastry)
            {
                InitializePastryTutorials();
            }

            // Each level start counts as a try and is saved at once, before the level has any
            // result.
            var player = Pools.sharedInstance.data.player;
            player.totalTries++;
            DataSerialization.SavePlayerData(player);
        }

        private void OnLevelResultChanged(Group group, Entity entity, int index, IComponent component)
        {
            // The end sequence needs real-time waits, so it runs as a coroutine and not inside the
            // group event.
            StartCoroutine(OnLevelEnded());
        }

        private IEnumerator OnLevelEnded()
        {
            // Tutorial components still attached when the level ends are removed before the end
            // sequence.
            var sandwichTutorial = GetComponent<TutorialSandwich>();
            if (sandwichTutorial != null)
            {
                Destroy(sandwichTutorial);
            }
            
            var burnTutorial = GetComponent<TutorialBurn>();
            if (burnTutorial != null)
            {
                Destroy(burnTutorial);
            }
            
            // Allow some time for the effect to play
            yield return new WaitForSecondsRealtime(2.5f);

            // Ticking stops only after the 2.5 s wait, so systems keep running while the end
            // effect plays.
            _inited = false;
            MasterAudio.MuteBus(IngameSfxBus);

            UIManager.HideUiElement(IngameHudElementName);
            UIManager.ShowUiElement(PostGamePageElementName);
            UIManager.ClearNavigationHistory();

            // The three entries chain back from the post-game page: the last one added hides
            // PostGamePage and shows the levels page, the middle one leads from the levels page to
            // the kitchen upgrade page, and the first one from there to the main menu.
            var menuToShopTransition = new UIManager.Navigation
            {
                showElements = new List<string>()
                {
                    "MainMenu"
                },
                hideElements = new List<string>()
                {
                    "KitchenUpgradePage",
                    "bg_blur",
                }
            };

            UIManager.AddItemToNavigationHistory(menuToShopTransition);

            var shopToLevelPageTransition = new UIManager.Navigation
            {
                showElements = new List<string>()
                {
                    "KitchenUpgradePage"
                },
                hideElements = new List<string>()
                {
                    "LevelsPage"
                }
            };
            
            UIManager.AddItemToNavigationHistory(shopToLevelPageTransition);
            
            var inGameToLevelPageTransition = new UIManager.Navigation
            {
                showElements = new List<string>()
                {
                    "LevelsPage",
                    "hud_menu",
                    "bg_blur",
                },
                hideElements = new List<string>()
                {
                    PostGamePageElementName
                }
            };
            
            UIManager.AddItemToNavigationHistory(inGameToLevelPageTransition);

            // Back navigation was disabled at the top of Start and is re-enabled only once this
            // history is in place.
            UIManager.EnableBackButton();

            Time.timeScale = 1;
        }

        private void OnApplicationPause(bool pause)
        {
            // Only entering pause matters here; resuming (pause false) does nothing.
            if (!pause)
            {
                return;
            }

            PauseGame();
        }

        private void OnApplicationFocus(bool focus)
        {
            // Losing focus is handled like pausing; regaining it does nothing.
            if (focus)
            {
                return;
            }

            PauseGame();
        }

        private void PauseGame()
        {
            // Skipped when no level is running: before Start sets the pool, after teardown nulls
            // it, once a result exists, or if the pool has no level.
            if (_pool == null || _pool.hasLevelResult || !_pool.hasLevel)
            {
                return;
            }

            // Also skipped while a tutorial runs or the pause page is already visible, so a second
            // pause event does not reopen it.
            if (TutorialManager.Instance.IsTutorialRunning() || PausePageView.IsVisible)
            {
                return;
            }

            // Opens the pause page by simulating its button click, so it goes through the same UI
            // path as a manual press.
            UIManager.SendButtonClick("ShowPausePage", true, false, gameObject, new List<string>() {"PausePage"}, new List<string>(), null);
        }

        private void Update()
        {
            if (!_inited)
            {
                return;
            }

            // Execute runs each frame and Cleanup runs in LateUpdate after all Updates, both only
            // while _inited is true.
            _systems.Execute();
        }

        private void LateUpdate()
        {
            if (!_inited)
            {
                return;
            }

            _systems.Cleanup();
        }

        public void EndGame()
        {
            // The gate is cleared first so no Execute or Cleanup runs during teardown.
            _inited = false;

            UIManager.HideUiElement(IngameHudElementName);
            // A second EndGame call, or one made before Start built the systems, skips teardown
            // here; the cache loop below still runs.
            if (_systems != null)
            {
                DestroySystems();
            }

            // Release any loaded assests
            for (int i = 0; i < PreloadPrefabs.Length; i++)
            {
                FastPoolManager.GetPool(PreloadPrefabs[i]).ClearCache();
            }

            UIManager.EnableBackButton();
            Time.timeScale = 1;
            // Instance has a private setter, so only a new kernel's Awake sets it again.
            Instance = null;
            MasterAudio.StartPlaylist(MenuPlaylist);
        }

        private void DestroySystems()
        {
            // Teardown order: detach the handler, let systems tear down, deactivate and clear
            // reactive systems, then reset the pool.
            _pool.GetGroup(GameplayMatcher.LevelResult).OnEntityAdded -= OnLevelResultChanged;
            _systems.TearDown();
            _systems.DeactivateReactiveSystems();
            _systems.ClearReactiveSystems();
            _pool.Reset();
            // If the systems are a visual-debugging DebugSystems, their container scene object is
            // destroyed as well.
            if (_systems is DebugSystems dSystems)
            {
                if (dSystems.container != null)
                {
                    Destroy(dSystems.container);
                }
            }

            _systems = null;

            _pool = null;
        }

        private void CreateGameplaySystems(Pool pool)
        {
            // Systems run in the order they are added: the common set first, then the
            // stage-specific ones appended below; each stat generator receives its own array of
            // generators.
            _systems = new Feature("Gameplay Systems")
                .Add(pool.CreateSystem<LevelSystem>())
                .Add(pool.CreateSystem(new AchievementStatsGenerator(
                    new IAchievementStatGenerator[]
                    {
                        new AchievementStats.ServedCustomers(), new AchievementStats.LevelResult(), new AchievementStats.Cooking()
                    })))
                .Add(pool.CreateSystem(new TaskStatsGenerator(new ITaskStatGenerator[]
                    {
                        new TaskStats.Cooking(), new TaskStats.LevelResult(), new TaskStats.ServedCustomers()
                    })))
                .Add(pool.CreateSystem<SpawnMaterialSystem>())
                .Add(pool.CreateSystem<MaterialDestroySystem>())
                .Add(pool.CreateSystem<PlacementSystem>())
                .Add(pool.CreateSystem<ViewInstatiateSystem>())
                .Add(pool.CreateSystem<VisualSystem>())
                .Add(pool.CreateSystem<TouchLinkSync>())
                .Add(pool.CreateSystem<InputProcessor>())
                .Add(pool.CreateSystem<LevelEndSystem>())
                .Add(pool.CreateSystem<WaveSystem>())
                .Add(pool.CreateSystem<OrderSatisfactionSystem>())
                .Add(pool.CreateSystem<OrderSatisfiedSystem>())
                .Add(pool.CreateSystem<GoldPickSystem>())

                .Add(pool.CreateSystem<FillSystem>())
                .Add(pool.CreateSystem<RegenerateSystem>())

                .Add(pool.CreateSystem<CookingSystem>())

                .Add(pool.CreateSystem<TransferableMaterialSystem>())

                .Add(pool.CreateSystem<CompletableSpawnSystem>());


            // Only these four stage ids add extra systems, and Pastry and Pizza share
            // PlaceInStoveSystem; any other stage runs just the common set.
            var stageId = Pools.sharedInstance.data.levelSetting.StageId;
            if (stageId == Constants.Stage.Dralerioi)
            {
                _systems
                    .Add(pool.CreateSystem<FriesPreparationSystem>())
                    .Add(pool.CreateSystem<WarmerPlacementSystem>())
                    .Add(pool.CreateSystem<SandwichPreparationSystem>());
            }
            else if (stageId == Constants.Stage.Kababi)
            {
                _systems
                    .Add(pool.CreateSystem<CholoPreparationSystem>())
                    .Add(pool.CreateSystem<CholoSpawnSystem>());
            }
            else if (stageId == Constants.Stage.Pastry)
            {
                _systems.Add(pool.CreateSystem<CakePreparationSystem>())
                    .Add(pool.CreateSystem<CakeSpawnSystem>())
                    .Add(pool.CreateSystem<PlaceInStoveSystem>());
            }
            else if (stageId == Constants.Stage.Pizza)
            {
                _systems
                    .Add(pool.CreateSystem<PizzaSpawnSystem>())
                    .Add(pool.CreateSystem<PizzaPreparationSystem>())
                    .Add(pool.CreateSystem<PlaceInStoveSystem>());
            }
        }

        /// <summary>
        /// For the Dralerioi stage, apart from sandwich and burn, at most one minimal tutorial
        /// starts per level: the first match in the order extras, warmer, sauce, samosas.
        /// </summary>
        private void InitializeDralerioiTutorials()
        {
            var levelId = Pools.sharedInstance.data.levelSetting.LevelId;
            var stage = StatHelper.GetStage();
            var level = stage.Levels[levelId];

            // Read once, before the sandwich tutorial can start, so on the run that shows it every
            // minimal tutorial below is skipped.
            var isTutorialSandwichWatched = StatHelper.GetTutorialProgress("sandwich");

            if (level.Index == 0 && !isTutorialSandwichWatched)
            {
                gameObject.AddComponent<TutorialSandwich>();
                
                // Kernel's flag picks one of two tutorial ids for the same sandwich component.
                TutorialManager.Instance.ShowTutorial(!Kernel.Instance.applyNewTutorial
                    ? "sandwich"
                    : "sandwich_1");
            }

            var isBurnTutorialWatched = StatHelper.GetTutorialProgress("burn");
            // The burn tutorial depends on neither the level index nor the sandwich check, and
            // does not return early.
            if (!isBurnTutorialWatched)
            {
                gameObject.AddComponent<TutorialBurn>();
            }

            // Check and if necessary show minimal tutorial for extras kettle
            var isExtrasTutorialWatched = StatHelper.GetTutorialProgress("extras");
            var extrasLevel = StatHelper.GetFoodLevel(Constants.Food.ExtrasTomato);
            if (isTutorialSandwichWatched && !isExtrasTutorialWatched && extrasLevel > 0)
            {
                gameObject.AddComponent<TutorialIngameMinimal>().SetData("extras", 3);
                TutorialManager.Instance.ShowTutorial("extras");
                return;
            }

            // Check and if necessary show minimal tutorial for the food warmer
            var isWarmerTutorialWatched = StatHelper.GetTutorialProgress("warmer");
            var warmerLevel = StatHelper.GetEquipmentLevel(Constants.Equipment.FoodWarmer);
            if (isTutorialSandwichWatched && !isWarmerTutorialWatched && warmerLevel > 0)
            {
                gameObject.AddComponent<TutorialIngameMinimal>().SetData("warmer", 2);
                TutorialManager.Instance.ShowTutorial("warmer");
                return;
            }

            // Check and if necessary show minimal tutorial for sauce ketchup
            var isSauceTutorialWatched = StatHelper.GetTutorialProgress("sauce");
            var sauceLevel = StatHelper.GetFoodLevel(Constants.Food.SauceKetchup);
            if (isTutorialSandwichWatched && !isSauceTutorialWatched && sauceLevel > 0)
            {
                gameObject.AddComponent<TutorialIngameMinimal>().SetData("sauce", 2);
                TutorialManager.Instance.ShowTutorial("sauce");
                return;
            }

            // Check and if necessary show minimal tutorial for samosas
            var isSamosaTutorialWatched = StatHelper.GetTutorialProgress("samosas");
            var samosaLevel = StatHelper.GetFoodLevel(Constants.Food.ConsumableSamosas);
            if (isTutorialSandwichWatched && !isSamosaTutorialWatched && samosaLevel > 0)
            {
                // The samosa consumable count is set to 6 and saved before the samosa tutorial
                // starts.
                StatHelper.SetConsumableCount(Constants.Food.ConsumableSamosas, 6);
                DataSerialization.SavePlayerData(Pools.sharedInstance.data.player);
                gameObject.AddComponent<TutorialIngameMinimal>().SetData("samosas", 2);
                TutorialManager.Instance.ShowTutorial("samosas");
                return;
            }
        }

        /// <summary>
        /// Kababi follows the same pattern: the cholo tutorial on the first level returns early;
        /// otherwise at most one of extras, rice and soup starts, in that order.
        /// </summary>
        private void InitializeKababiTutorials()
        {
            var levelId = Pools.sharedInstance.data.levelSetting.LevelId;
            var stage = StatHelper.GetStage();
            var level = stage.Levels[levelId];

            // If cholo is already watched on the first level, the later checks still run.
            if (level.Index == 0)
            {
                var isTutorialCholoWatched = StatHelper.GetTutorialProgress("cholo");
                if (!isTutorialCholoWatched)
                {
                    gameObject.AddComponent<TutorialCholo>();

                    TutorialManager.Instance
                        .ShowTutorial("cholo");
                    return;
                }
            }
            
            var isExtraTutorialWatched = StatHelper.GetTutorialProgress("kababi_extras");
            // The Kababi extras check reads the ExtrasTomato food level, the same value the
            // Dralerioi extras check uses.
            var extraLevel = StatHelper.GetFoodLevel(Constants.Food.ExtrasTomato);
            if (!isExtraTutorialWatched && extraLevel > 0)
            {
                gameObject.AddComponent<TutorialIngameMinimal>().SetData("kababi_extras", 2);
                TutorialManager.Instance.ShowTutorial("kababi_extras");
                return;
            }

            var isRiceTutorialWatched = StatHelper.GetTutorialProgress("rice");
            var riceLevel = StatHelper.GetEquipmentLevel(Constants.Equipment.RicePot);
            if (!isRiceTutorialWatched && riceLevel > 0)
            {
                gameObject.AddComponent<TutorialRice>();

                TutorialManager.Instance.ShowTutorial("rice");
                return;
            }

            var isSoupTutorialWatched = StatHelper.GetTutorialProgress("kababi_soup");
            var soupLevel = StatHelper.GetEquipmentLevel(Constants.Equipment.SoupPot);
            if (!isSoupTutorialWatched && soupLevel > 0)
            {
                gameObject.AddComponent<TutorialIngameMinimal>().SetData("kababi_soup", 2);
                TutorialManager.Instance.ShowTutorial("kababi_soup");
                return;
            }
        }

        /// <summary>
        /// Pastry uses the same pattern: cake on the first level, otherwise the first unwatched of
        /// dressing, fruits and cupcake whose food level is above zero.
        /// </summary>
        private void InitializePastryTutorials()
        {
            var levelId = Pools.sharedInstance.data.levelSetting.LevelId;
            var stage = StatHelper.GetStage();
            var level = stage.Levels[levelId];

            if (level.Index == 0)
            {
                var isTutorialCakeWatched = StatHelper.GetTutorialProgress("cake");
                if (!isTutorialCakeWatched)
                {
                    gameObject.AddComponent<TutorialCake>();

                    TutorialManager.Instance
                        .ShowTutorial("cake");
                    return;
                }
            }
            
            var isDressingTutorialWatched = StatHelper.GetTutorialProgress("pastry_dressing");
            var dressingLevel = StatHelper.GetFoodLevel(Constants.Food.DressingCream);
            if (!isDressingTutorialWatched && dressingLevel > 0)
            {
                gameObject.AddComponent<TutorialIngameMinimal>().SetData("pastry_dressing", 2);
                TutorialManager.Instance.ShowTutorial("pastry_dressing");
                return;
            }

            var isFruitTutorialWatched = StatHelper.GetTutorialProgress("pastry_fruits");
            var fruitLevel = StatHelper.GetFoodLevel(Constants.Food.FruitGilas);
            if (!isFruitTutorialWatched && fruitLevel > 0)
            {
                gameObject.AddComponent<TutorialIngameMinimal>().SetData("pastry_fruits", 2);
                TutorialManager.Instance.ShowTutorial("pastry_fruits");
                return;
            }

            var isCupCakeTutorialWatched = StatHelper.GetTutorialProgress("cupcake");
            var cupCakeLevel = StatHelper.GetFoodLevel(Constants.Food.CupcakeGhaleb);
            if (!isCupCakeTutorialWatched && cupCakeLevel > 0)
            {
                gameObject.AddComponent<TutorialIngameMinimal>().SetData("cupcake", 2);
                TutorialManager.Instance.ShowTutorial("cupcake");
                return;
            }
        }
    }
}
