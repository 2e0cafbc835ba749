// Stands in for the Unity scenes: the first scene (LoadGame), the main scene (Kernel, RemoteConfig) and the
// "Manager" scene (TutorialManager, PrefabRepository, the DoozyUI pages and popups with their views, the
// services). Only what the code finds or is given is built; every other reference gets the engine's placeholder.
using System;
using System.IO;
using System.Linq;
using DoozyUI;
using EnhancedUI.EnhancedScroller;
using Dralerio.LevelDesign;
using Dralerio.Tutorial;
using Dralerio.Ui;
using Dralerio.Ui.Controllers;
using Dralerio.Ui.Views;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;
using static Dralerio.Host.Make;

namespace Dralerio.Host
{
    public static class Scenes
    {
        public static readonly string[] StageIds = { "dralerioi", "kababi", "pastry", "pizza" };
        public const string SponsorZone = "sponsor_video";

        /// <summary>The build settings: the first scene, the main scene, "Manager", and the stage scenes.</summary>
        public static void Register()
        {
            // Build indexes 0 to 2 are taken here and 3 to 6 in StageScenes.Register, so the seven
            // scenes form one sequence. The first scene holds nothing but a LoadGame object.
            HostLoop.RegisterScene("Start", 0, () => Make.Add<LoadGame>("LoadGame"));
            // MainScene reads Database.json and Database.hash from disk as it runs, so those files
            // must exist under Settings.Data when this scene is built.
            HostLoop.RegisterScene("Main", 1, MainScene);
            HostLoop.RegisterScene("Manager", 2, ManagerScene);
            // The stage scenes are registered under the same four names as StageIds, but as
            // literals, so a new stage id must be added in both places.
            StageScenes.Register();
        }

        /// <summary>
        /// Builds the main scene: a Kernel given one game-data file, a loading camera and a
        /// game-event listener, then a RemoteConfig aimed at the configured server.
        /// </summary>
        private static void MainScene()
        {
            var kernel = Make.Add<Kernel>("Kernel");
            kernel.showTutorial = true;
            // The developer flag comes from the host's Settings. AnalyticsManager in the Manager
            // scene shows its log canvas only in that mode.
            kernel.developerMode = Settings.Developer;
            // One GameData entry: the A/B test window is kept closed (it ended in 1970), so segment 0 is used.
            kernel.AbTestExpiry = 1;
            kernel.GameData = new[]
            {
                new Kernel.GameDataFile
                {
                    // Both files are read synchronously while the scene is built, so a missing
                    // file throws here and the Kernel never gets its data. Trim removes
                    // surrounding whitespace, such as a trailing newline, from the stored hash
                    // text.
                    DatabaseAsset = new TextAsset(File.ReadAllText(Path.Combine(Settings.Data, "GameData", "Database.json"))),
                    Hash = File.ReadAllText(Path.Combine(Settings.Data, "GameData", "Database.hash")).Trim()
                }
            };
            kernel.LoadingCameraRoot = Obj("LoadingCameraRoot");
            // LoadingCamera is parented under LoadingCameraRoot, so whatever Kernel does to the
            // root object also reaches the camera.
            Obj("LoadingCamera", kernel.LoadingCameraRoot.transform);
            // The Kernel's game-event listener: the menu's stage choice and the end of a level (levels are
            // loaded by the level list, so "LoadGameLevel" only reaches the tutorial).
            var listener = kernel.gameObject.AddComponent<DoozyListener>();
            listener.Target = kernel.OnGameEvent;
            // The list holds one "SetStage_" name per stage id plus "UnloadGameLevel", which is
            // five names for the four ids. A new entry in StageIds adds its SetStage_ event here
            // without further changes.
            listener.Only = StageIds.Select(id => "SetStage_" + id).Concat(new[] { "UnloadGameLevel" }).ToArray();

            var remoteConfig = Make.Add<RemoteConfig>("RemoteConfig");
            // The chained assignments give all four server fields the same Settings.Server value.
            remoteConfig.VerificationServer = remoteConfig.RemoteConfigServer = Settings.Server;
            remoteConfig.AnalyticsServer = remoteConfig.SavesBackupServer = Settings.Server;
        }

        /// <summary>
        /// Builds the Manager scene. The tutorial manager comes first, then the prefab repository,
        /// the store, ad, analytics and crash services, and last the UI pages and popups in a fixed
        /// order of helper calls.
        /// </summary>
        private static void ManagerScene()
        {
            var tutorials = Make.Add<TutorialManager>("TutorialManager");
            // Sorting by path makes the tutorial order follow the file names (for example 01.json
            // before 02.json), whatever order Directory.GetFiles returns. An empty folder gives an
            // empty array; a missing folder throws.
            tutorials.Tutorials = Directory.GetFiles(Path.Combine(Settings.Data, "Tutorials"), "*.json").OrderBy(f => f)
                .Select(f => JsonUtility.FromJson<TutorialData>(File.ReadAllText(f))).ToArray();
            // The two overlays, Tutorial and Tutorial_1, get the same layout from TutorialElement.
            tutorials.View = TutorialElement("Tutorial");
            tutorials.View_1 = TutorialElement("Tutorial_1");
            // There are two listeners on the same object. This one forwards game events to
            // OnGameEvent. The one below has Buttons set and forwards button clicks to
            // OnButtonClick.
            var events = tutorials.gameObject.AddComponent<DoozyListener>();
            events.Target = tutorials.OnGameEvent;
            var buttons = tutorials.gameObject.AddComponent<DoozyListener>();
            buttons.Target = tutorials.OnButtonClick;
            buttons.Buttons = true;
            tutorials.gameObject.AddComponent<GA_TutorialEvents>();

            // The stage scenes read their food and level prefabs through
            // PrefabRepository.Instance, so they depend on the repository created and filled here.
            Prefabs.Fill(Make.Add<PrefabRepository>("PrefabRepository"));
            Make.Add<CafeBazaarController>("CafeBazaarController");
            // SponsorZone is the only zone the Tapsell controller keeps cached. The main-menu TV
            // and the SponsorPage ask for that same zone.
            Make.Add<TapsellController>("TapsellController").AlwaysCacheZones = new[] { SponsorZone };
            Make.Add<TaplighController>("TaplighController");
            var analytics = Make.Add<AnalyticsManager>("AnalyticsManager");
            // The developer panel, shown by AnalyticsManager in developer mode.
            analytics.logCanvas = Obj("AnalyticsLogCanvas", analytics);
            // Each name serves both as the button's name and as the AnalyticsManager method the
            // click calls, so renaming one of those methods leaves its button pointing at nothing.
            foreach (var method in new[] { "AddXp", "AddGold", "AddGem", "ShowLog", "SetSegment" })
                Btn(method, analytics.logCanvas.transform, analytics, method);
            analytics.segmentInputField = Add<InputField>("SegmentInput", analytics.logCanvas.transform);
            analytics.logText = Add<Text>("Log", analytics.logCanvas.transform);
            // The panel and its buttons, input field and text are created first and then turned
            // off, so the developer panel starts hidden.
            analytics.logCanvas.SetActive(false);
            Make.Add<CrashlyticsUnityLog>("CrashlyticsUnityLog");

            // The page builders create elements under the names that other pages' Doozy buttons
            // refer to. For example, the menu's Play buttons name "KitchenUpgradePage" and
            // "bg_blur", and the kitchen page names "LevelsPage" and "InteriorUpgrades".
            MainMenu();
            MenuHud();
            Element("bg_blur");
            KitchenPage();
            LevelsPage();
            InteriorPages();
            ShopPage();
            ListPages();
            SponsorAndRewardPages();
            SettingsAndPausePages();
            LevelPages();
            ServicePopups();
        }

        /// <summary>
        /// Builds a tutorial overlay element with a TutorialView, a background, a text and a
        /// "TutorialTap" Doozy button that has history off. The view gets an empty arrow array
        /// rather than null, so it holds zero arrows.
        /// </summary>
        private static TutorialView TutorialElement(string name)
        {
            var element = Element(name);
            var view = element.gameObject.AddComponent<TutorialView>();
            view.Background = Add<TutorialBackground>("Background", element);
            view.Text = Txt("Text", element);
            view.ArrowImages = new TutorialArrowImage[0];
            On(element, view.OnStartedToShow, view.OnHide);
            Doozy("TutorialTap", element, null, history: false);
            return view;
        }

        /// <summary>
        /// Builds the main menu. For each stage id it adds a view with Play, Unlock and Locked
        /// buttons, and all the views share one StageUnlockController. A sponsor TV follows.
        /// </summary>
        private static void MainMenu()
        {
            var menu = Element("MainMenu", true);
            menu.gameObject.AddComponent<UiPageAnswersLog>();
            Spot("intro_greeting", menu);
            var unlock = menu.gameObject.AddComponent<StageUnlockController>();
            // The same id list serves as both the sprite ids and the display names. The "Stage"
            // sprite count follows StageIds.Length, so it is four for the current ids.
            unlock.spriteIds = StageIds.ToList();
            unlock.stageDisplayNames = StageIds.ToList();
            unlock.sprites = Sprites("Stage", StageIds.Length).ToList();
            foreach (var id in StageIds)
            {
                var view = Add<StageMainMenuView>("Stage_" + id, menu);
                view.Id = id;
                view.Controller = unlock;
                // The Play button names KitchenUpgradePage and bg_blur, then MainMenu, then the
                // SetStage_<id> event that Kernel's listener accepts. Target and Method below
                // route its click to the view's OnPlay.
                var play = Doozy("Play_" + id, view, new[] { "KitchenUpgradePage", "bg_blur" }, new[] { "MainMenu" }, new[] { "SetStage_" + id });
                play.Target = view;
                play.Method = "OnPlay";
                view.PlayButton = play.GetComponent<Button>();
                view.UnlockButton = Btn("Unlock_" + id, view, view, "OnUnlock").GetComponent<Button>();
                view.LockedButton = Btn("Locked_" + id, view, view, "OnLocked").GetComponent<Button>();
                // The first stage gets "intro_stage" and also "unlock_dralerioi". Every other
                // stage gets only its own unlock spot, for example "unlock_pizza" for the pizza
                // view.
                Spot(id == "dralerioi" ? "intro_stage" : "unlock_" + id, view);
                if (id == "dralerioi")
                    Spot("unlock_dralerioi", view);
                // The call is made once per stage view on the same menu element, so the menu gets
                // four show/hide pairs, one per StageMainMenuView.
                On(menu, view.OnShow, view.OnHide);
            }
            var tv = Add<SponsorTvView>("SponsorTv", menu);
            // The TV uses the same zone that the Tapsell controller keeps cached.
            tv.ZoneId = SponsorZone;
            Doozy("Sponsor", tv, new[] { "SponsorPage" });
            Spot("sponsor", tv);
        }

        /// <summary>
        /// Builds the menu HUD. Its show and hide lambdas call the HUD view, the achievement button
        /// and the task bubble together, so a view added to the HUD has to be added to both
        /// lambdas.
        /// </summary>
        private static void MenuHud()
        {
            var hud = Element("hud_menu", true);
            var view = hud.gameObject.AddComponent<MenuHudView>();
            view.TasksButton = Doozy("Tasks", hud, new[] { "TasksPage" }).GetComponent<Button>();
            // The task bubble is made a child of the Tasks button rather than of the HUD.
            view.TaskBubbleView = Add<TaskBubbleView>("TaskBubble", view.TasksButton);
            var achievements = Add<AchievementButtonView>("AchievementButton", hud);
            Doozy("Achievements", achievements, new[] { "AchievementsPage" });
            Spot("achievement_button", achievements);
            Doozy("Shop", Add<ShopBadgeView>("ShopBadge", hud), new[] { "ShopPage" });
            Doozy("Settings", hud, new[] { "SettingsPage" });
            On(hud, () => { view.OnShow(); achievements.OnShow(); view.TaskBubbleView.OnShow(); },
                () => { view.OnHide(); achievements.OnHide(); view.TaskBubbleView.OnHide(); });
        }

        /// <summary>
        /// Builds the kitchen upgrade page: an EnhancedScroller list with normal and locked item
        /// prefabs, a detail view tied back to the list, per-stage shop icons, and Doozy links to
        /// the levels and interior pages.
        /// </summary>
        private static void KitchenPage()
        {
            var page = Element("KitchenUpgradePage");
            page.gameObject.AddComponent<UiPageAnswersLog>();
            var list = page.gameObject.AddComponent<KitchenUpgradeListController>();
            list.MyScroller = Add<EnhancedScroller>("List", page);
            // The bool picks between the two prefab variants: false for Prefab, used by open
            // entries, and true for LockedPrefab.
            list.Prefab = Prefabs.KitchenItem(false);
            list.LockedPrefab = Prefabs.KitchenItem(true);
            list.ToggleGroup = Add<ToggleGroup>("Toggles", page);
            // The list and the detail view refer to each other, through list.ItemDetailView and
            // detail.Controller.
            var detail = list.ItemDetailView = Add<UpgradableDetailView>("Detail", page);
            detail.Controller = list;
            detail.ContentRoot = Obj("Content", detail);
            // The Upgrade and Refill clicks go to the list controller, not to the detail view. The
            // Refill button sits under RefillPanel, which itself sits inside Content.
            detail.UpgradeButton = Btn("Upgrade", detail.ContentRoot.transform, list, "OnUpgradeButton").GetComponent<Button>();
            detail.RefillPanelRoot = Obj("RefillPanel", detail.ContentRoot.transform);
            detail.RefillButton = Btn("Refill", detail.RefillPanelRoot.transform, list, "OnRefillButton").GetComponent<Button>();
            // There is one StageShopIcons per stage key from Prefabs.StageUpgradables and one set
            // of four sprites per upgradable id. A stage with three upgradables, for example, gets
            // three sets and twelve sprites.
            detail.StageShopIcons = Prefabs.StageUpgradables().Select(stage => new StageShopIcons
            {
                StageId = stage.Key,
                ShopIconSets = stage.Value.Select(id => new ShopIconSet { Id = id, Icons = Sprites(id, 4) }).ToArray()
            }).ToArray();
            var achievementTutorial = page.gameObject.AddComponent<TutorialAchievement>();
            Doozy("Levels", page, new[] { "LevelsPage" }, new[] { "KitchenUpgradePage" });
            Doozy("Interior", page, new[] { "InteriorUpgrades" }, new[] { "KitchenUpgradePage" });
            // The achievement tutorial is told when the page shows, but only the list is told when
            // it hides.
            On(page, () => { list.OnShow(); achievementTutorial.OnShow(); }, list.OnHide);
        }

        /// <summary>
        /// Builds the levels page: a list with its item prefab and scroll, and a NextLevel Doozy
        /// button whose click runs the list's OnLoadNextLevel.
        /// </summary>
        private static void LevelsPage()
        {
            var page = Element("LevelsPage");
            page.gameObject.AddComponent<UiPageAnswersLog>();
            var list = page.gameObject.AddComponent<LevelsListController>();
            list.ItemPrefab = Prefabs.LevelItem();
            list.ItemsScroll = Scroll("Levels", page);
            Spot("intro_level_play", page);
            // This button shows nothing, hides LevelsPage, hud_menu and bg_blur, and names
            // LoadGameLevel. That event is not among the names Kernel's listener accepts, so the
            // level itself is started by OnLoadNextLevel.
            var next = Doozy("NextLevel", page, null, new[] { "LevelsPage", "hud_menu", "bg_blur" }, new[] { "LoadGameLevel" }, false);
            next.Target = list;
            next.Method = "OnLoadNextLevel";
            On(page, list.OnShow, list.OnHide);
        }

        /// <summary>
        /// Builds the interior upgrade page, whose controller and TutorialInterior share one scroll
        /// rect, and the interior info popup with its icons and two bullets.
        /// </summary>
        private static void InteriorPages()
        {
            var page = Element("InteriorUpgrades");
            page.gameObject.AddComponent<UiPageAnswersLog>();
            var controller = page.gameObject.AddComponent<InteriorUpgradeController>();
            controller.ScrollRect = Scroll("Interior", page);
            var tutorial = page.gameObject.AddComponent<TutorialInterior>();
            tutorial.InteriorScrollRect = controller.ScrollRect;
            Spot("interior_0", page);
            Spot("interior_tv", page);
            // The checks use Unity's bool conversion, which is false once the component has been
            // destroyed, so the page keeps showing and hiding after its tutorial component is
            // removed.
            On(page, () => { controller.OnShow(); if (tutorial) tutorial.OnShow(); },
                () => { controller.OnHide(); if (tutorial) tutorial.OnHide(); });

            var info = Element("InteriorUpgradeInfoPopup");
            var view = info.gameObject.AddComponent<InteriorUpgradeInfoPopupView>();
            view.UpgradeButton = Btn("Upgrade", info, view, "OnUpgradeButton").gameObject;
            // The interior ids of all stages are flattened into one list, and each id gets three
            // level sprites.
            view.Icons = Prefabs.StageInteriors().SelectMany(stage => stage.Value)
                .Select(id => new InteriorIcon { Id = id, LevelIcons = Sprites(id, 3) }).ToArray();
            // There are two bullet objects, each with an "On" image, so BulletImages[i] belongs to
            // BulletGameObjects[i].
            view.BulletGameObjects = Objs("Bullet", info, 2);
            view.BulletImages = view.BulletGameObjects.Select(bullet => Img("On", bullet.transform)).ToArray();
            On(info, view.OnShow, view.OnHide);
        }

        /// <summary>
        /// Builds the shop page: one cell prefab for every item type, gem and gold scrolls, and
        /// previous/next buttons that call OnPageChanged.
        /// </summary>
        private static void ShopPage()
        {
            var page = Element("ShopPage");
            page.gameObject.AddComponent<UiPageAnswersLog>();
            var shop = page.gameObject.AddComponent<ShopPageController>();
            var item = Prefabs.ShopCell();
            // There is one entry per ShopItemType value, all sharing the same cell prefab, so a
            // new enum value gets an entry without changes here.
            shop.TypePrefabs = Enum.GetValues(typeof(Dralerio.Component.GameData.ShopItemType)).Cast<Dralerio.Component.GameData.ShopItemType>()
                .Select(type => new ShopTypePrefab { Type = type, Prefab = item }).ToArray();
            shop.ScrollGem = Scroll("Gems", page);
            shop.ScrollGold = Scroll("Golds", page);
            // Both buttons call the same method, with the string argument "0" for previous and "1"
            // for next.
            shop.PrevButton = Btn("Prev", page, shop, "OnPageChanged", "0").gameObject;
            shop.NextButton = Btn("Next", page, shop, "OnPageChanged", "1").gameObject;
            // Each paging button gets two "Page" images as children.
            Imgs("Page", shop.PrevButton.transform, 2);
            Imgs("Page", shop.NextButton.transform, 2);
            On(page, shop.OnShow, shop.OnHide);
        }

        /// <summary>
        /// Builds the achievements and tasks pages. Each is an EnhancedScroller list with its own
        /// item prefab; the achievements page also gets three tutorial spots.
        /// </summary>
        private static void ListPages()
        {
            var achievements = Element("AchievementsPage");
            achievements.gameObject.AddComponent<UiPageAnswersLog>();
            var achievementList = achievements.gameObject.AddComponent<AchievementListController>();
            achievementList.MyScroller = Add<EnhancedScroller>("List", achievements);
            achievementList.Prefab = Prefabs.AchievementItem();
            Spot("achievement_claim", achievements);
            Spot("achievement_1_0", achievements);
            Spot("achievement_1_1", achievements);
            On(achievements, achievementList.OnShow, achievementList.OnHide);

            var tasks = Element("TasksPage");
            tasks.gameObject.AddComponent<UiPageAnswersLog>();
            var taskList = tasks.gameObject.AddComponent<TaskListController>();
            taskList.MyScroller = Add<EnhancedScroller>("List", tasks);
            taskList.Prefab = Prefabs.TaskItem();
            On(tasks, taskList.OnShow, taskList.OnHide);
        }

        /// <summary>
        /// Builds the daily reward popup, with seven day slots, and the sponsor page, with three ad
        /// videos and a follow button.
        /// </summary>
        private static void SponsorAndRewardPages()
        {
            var daily = Element("DailyReward");
            var reward = daily.gameObject.AddComponent<DailyRewardView>();
            // Since i starts at 0, the objects are named Day1 to Day7 and DayImages[0] is Day1.
            // Each day gets one locked image, one unlocked image, tomorrow and claimed tags, and
            // gem and gold texts.
            reward.DayImages = Enumerable.Range(0, 7).Select(i => Obj("Day" + (i + 1), daily)).Select(day => new DailyRewardView.DayImageElements
            {
                LockedImage = Img("Locked", day.transform),
                UnlockedImages = new[] { Img("Unlocked", day.transform) },
                TagTomorrowImage = Img("Tomorrow", day.transform),
                TagClaimedImage = Img("Claimed", day.transform),
                GemText = Txt("Gem", day.transform),
                GoldText = Txt("Gold", day.transform)
            }).ToArray();
            Doozy("Close", daily, null, new[] { "DailyReward" }, history: false);
            On(daily, reward.OnShow, shown: reward.OnShown);

            var sponsor = Element("SponsorPage");
            sponsor.gameObject.AddComponent<UiPageAnswersLog>();
            var page = sponsor.gameObject.AddComponent<SponsorPageView>();
            page.ZoneId = SponsorZone;
            // Range(1, 3) makes Video1 to Video3, and their OnPlayVideo arguments are "0", "1" and
            // "2". The argument therefore equals the video's position in the Videos array.
            page.Videos = Enumerable.Range(1, 3).Select(i => Btn("Video" + i, sponsor, page, "OnPlayVideo", (i - 1).ToString())).Select(play => new SponsorVideo
            {
                PlayButton = play.GetComponent<Button>(),
                TimerText = Txt("Timer", play),
                EnabledImage = Img("Fill", play),
                PlayIcon = Img("Play", play),
                RewardText = play.Label = Txt("Reward", play),
                ClaimedTag = Img("Claimed", play)
            }).ToArray();
            var follow = Add<FollowButtonView>("follow", sponsor);
            follow.Id = "page";
            // The follow button is given the id "page", an amount of 5 and the URL from the host's
            // settings.
            follow.Amount = 5;
            follow.Url = Settings.FollowUrl;
            Btn("Follow", follow, follow, "OnFollow");
            On(sponsor, page.OnShow);
        }

        /// <summary>
        /// Builds the settings page, with two volume sliders and five buttons, and the pause page
        /// with its Resume button.
        /// </summary>
        private static void SettingsAndPausePages()
        {
            var page = Element("SettingsPage");
            page.gameObject.AddComponent<UiPageAnswersLog>();
            var settings = page.gameObject.AddComponent<SettingsView>();
            settings.SfxSlider = Add<Slider>("Sfx", page);
            // Each slider reports every value change to its own SettingsView handler, separately
            // from the step buttons below.
            settings.SfxSlider.onValueChanged.AddListener(settings.OnSfxSliderChanged);
            settings.MusicSlider = Add<Slider>("Music", page);
            settings.MusicSlider.onValueChanged.AddListener(settings.OnMusicSliderChanged);
            // The button names are derived from the method names, while the methods keep their
            // full names. For example, "IncreaseSfxVolume" gives a button named "IncreaseSfx", and
            // "OnResetData" gives "ResetData".
            foreach (var method in new[] { "IncreaseSfxVolume", "DecreaseSfxVolume", "IncreaseMusicVolume", "DecreaseMusicVolume", "OnResetData" })
                Btn(method.Replace("Volume", "").Replace("OnResetData", "ResetData"), page, settings, method);
            On(page, settings.OnShow);

            var pause = Element("PausePage");
            var view = pause.gameObject.AddComponent<PausePageView>();
            Doozy("Resume", pause, null, new[] { "PausePage" }, history: false);
            On(pause, view.OnShow, view.OnHide);
        }

        /// <summary>The pages a level shows (the level scenes themselves come from StageScenes).</summary>
        private static void LevelPages()
        {
            var loading = Element("Loading");
            On(loading, loading.gameObject.AddComponent<LoadingView>().OnShow);

            var target = Element("LevelTarget").gameObject.AddComponent<LevelTargetView>();
            // Target1 to Target3 hold the three gold targets of a level.
            target.GoldTargetTexts = Enumerable.Range(1, 3).Select(i => Txt("Target" + i, target)).ToArray();
            // Two Digit images each get a LayoutElement, and ten "Number" sprites are provided for
            // them.
            target.NumberImages = Imgs("Digit", target, 2);
            foreach (var digit in target.NumberImages)
                digit.gameObject.AddComponent<LayoutElement>();
            target.NumberSprites = Sprites("Number", 10);

            var hud = Element("hud_ingame");
            var ingame = hud.gameObject.AddComponent<IngameHudView>();
            // Three stars and three star bars are made, so GoldStarImages[i] and
            // GoldStarBarImages[i] are paired by index.
            ingame.GoldStarImages = Imgs("Star", hud, 3);
            ingame.GoldStarBarImages = Imgs("StarBar", hud, 3);
            ingame.PauseButton = Doozy("ShowPausePage", hud, new[] { "PausePage" }).GetComponent<Button>();
            On(hud, ingame.OnShow);

            var post = Element("PostGamePage");
            var result = post.gameObject.AddComponent<PostMatchView>();
            Btn("Continue", post, result, "OnPlayButton");
            // No show handler is passed. The result view reacts only through the named shown and
            // hidden handlers.
            On(post, null, shown: result.OnGetVisible, hidden: result.OnGetHidden);
            // These four elements are created bare; no component is attached to them here.
            foreach (var name in new[] { "PostGameSuccess", "PostMatchStar_1", "PostMatchStar_2", "PostMatchStar_3" })
                Element(name);
        }

        /// <summary>
        /// Builds the backup-restore offer and its double-check popup, both wired to one
        /// RestoreBackupUtility, and the update popup driven by VersionBlocker.
        /// </summary>
        private static void ServicePopups()
        {
            var restore = Make.Add<RestoreBackupUtility>("RestoreBackupUtility");
            var offer = Element("RestoreBackup");
            Btn("Accept", offer, restore, "OnAccept");
            var reject = Btn("Reject", offer, restore, "OnReject");
            restore.rejectButton = reject.GetComponent<Button>();
            // One Text object is both the Reject button's Label and the utility's rejectText.
            restore.rejectText = reject.Label = Txt("Text", reject);
            var check = Element("RestoreBackup_DoubleCheck");
            Btn("Yes", check, restore, "OnDoubleCheckYes");
            Btn("No", check, restore, "OnDoubleCheckNo");

            var blocker = Make.Add<VersionBlocker>("VersionBlocker");
            blocker.Element = Element("UpdatePopup");
            blocker.DescriptionText = Txt("Description", blocker.Element);
            Btn("Update", blocker.Element, blocker, "OnAccept");
            Btn("Later", blocker.Element, blocker, "OnReject");
        }
    }
}
