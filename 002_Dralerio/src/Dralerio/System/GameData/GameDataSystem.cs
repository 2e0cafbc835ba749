/*
 * Builds the game's static data once at startup and stores it on one new pool entity. It first
 * checks an HMAC-SHA512 of the bundled database text against the configured hash, then parses that
 * text as a set of named sheets. Customers, levels, hints, tutorials, achievements, tasks and
 * bazaar messages come from those sheets. Stages, upgrades, player levels, daily and video rewards
 * and shop items come from RemoteConfig JSON strings, read through JsonUtility into the nested
 * serializable classes. Parse order matters: stages must exist before levels, upgrades and tasks
 * look them up by id, and reward and cost values are scaled by RemoteConfig multipliers and
 * rounded up.
 */
using Dralerio.Component.GameData;
using static Dralerio.Kernel;
using System;
using System.Collections.Generic;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.Component.Material.Compound;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Dralerio.System.GameData
{
    /// <summary>
    /// An Entitas system: SetPool must run before Initialize, because Initialize creates its entity
    /// in the stored pool.
    /// </summary>
    public class GameDataSystem : ISetPool, IInitializeSystem
    {
        /// <summary>
        /// Assigned inside Initialize before any parse call runs, so it holds nothing until
        /// Initialize has started.
        /// </summary>
        public static GameComponent gameComponent { get; private set; }

        private Pool _pool;

        /// <summary>
        /// Supplies both the database text asset that gets hashed and parsed and the expected
        /// Base64 hash it must match.
        /// </summary>
        private GameDataFile _config;

        public GameDataSystem(GameDataFile config)
        {
            _config = config;
        }

        public void SetPool(Pool pool)
        {
            _pool = pool;
        }

        public void Initialize()
        {
            // Uses the static Key declared below; it must be the same key that produced
            // _config.Hash, or every start fails the check.
            var sha = new global::System.Security.Cryptography.HMACSHA512(Key);
            // The text is hashed as ASCII bytes, so any non-ASCII character is encoded as '?'
            // before hashing; the stored hash has to be computed from the same encoding.
            var computedHash = sha.ComputeHash(global::System.Text.Encoding.ASCII.GetBytes(_config.DatabaseAsset.text));
            var computedHashString = Convert.ToBase64String(computedHash);
            // On a mismatch startup stops here with an exception, before any JSON is parsed or any
            // entity is created.
            if (computedHashString != _config.Hash)
                throw new InvalidProgramException("Game data hash mismatch");

            // The whole database is parsed once, and this single tree is handed to every
            // sheet-based parser below.
            var json = new JSONObject(_config.DatabaseAsset.text, -2, false, false);

            // The entity is created before parsing, but the component is attached only at the end
            // of Initialize, so an exception in any parser leaves this entity without its game
            // component.
            var entity = _pool.CreateEntity();
            var game = entity.CreateComponent<GameComponent>(DataComponentIds.Game);
            gameComponent = game;

            // Customers are read from their own sheet. Nothing in this file looks them up later,
            // so their place in the sequence is free.
            ParseCustomers(json, ref game);
            // Must run before ParseLevels, ParseUpgrades and ParseTasks: each of those indexes
            // game.Stages by a stage id, and an id that this call did not load throws
            // KeyNotFoundException.
            ParseStages(RemoteConfig.Stages, game);
            ParseLevels(json, ref game);
            // Upgrade costs use the per-area cost multipliers, while the XP granted by upgrades
            // uses the upgrade reward multiplier.
            ParseUpgrades(RemoteConfig.Upgrades, game, RemoteConfig.UpgradeCostsMultipliers, RemoteConfig.RewardMultipliers.upgrade);
            ParseHints(json, ref game);
            ParseTutorials(json, ref game);
            // Each reward-bearing parser receives its own RemoteConfig multiplier group, so
            // achievement, task, level-up, daily and video rewards can be tuned independently.
            ParseAchievements(json, ref game, RemoteConfig.RewardMultipliers.achievement);
            ParseTasks(json, ref game, RemoteConfig.RewardMultipliers.task);
            ParsePlayerLevels(RemoteConfig.PlayerLevels, game, RemoteConfig.RewardMultipliers.levelUp);
            ParseBazaarMessages(json, ref game);
            ParseDailyRewards(RemoteConfig.DailyRewards, game, RemoteConfig.RewardMultipliers.daily);
            ParseVideoRewards(RemoteConfig.VideoRewards, game, RemoteConfig.RewardMultipliers.video);
            ParseShopItems(RemoteConfig.ShopItems, game);
            
            // Attaching the component is the last step, after every parser has filled it.
            entity.AddComponent(DataComponentIds.Game, game);
        }

        /// <summary>
        /// Scans the "sheets" array in order and returns the first sheet whose "name" equals
        /// sheetName. When none matches it returns JSONObject.nullJO, and the callers index "lines"
        /// on the result without checking for that.
        /// </summary>
        JSONObject GetSheet(JSONObject json, string sheetName)
        {
            var sheetsJson = json["sheets"];
            for (var i = 0; i < sheetsJson.Count; i++)
            {
                var sheet = sheetsJson[i];
                if (sheet["name"].str == sheetName)
                    return sheet;
            }

            return JSONObject.nullJO;
        }

        /// <summary>
        /// Fills game.Customers keyed by Id in sheet order. A repeated Id throws ArgumentException
        /// from Dictionary.Add and aborts Initialize.
        /// </summary>
        private void ParseCustomers(JSONObject json, ref GameComponent game)
        {
            var sheet = GetSheet(json, "Customers");
            var customersJson = sheet["lines"];

            game.Customers = new Dictionary<string, Component.GameData.Customer>(customersJson.Count);
            for (int i = 0; i < customersJson.Count; i++)
            {
                var customerJson = customersJson[i];

                var gameCustomer = new Component.GameData.Customer
                {
                    Id = customerJson["Id"].str,
                    Name = customerJson["Name"].str
                };
                game.Customers.Add(gameCustomer.Id, gameCustomer);
            }
        }

        /// <summary>
        /// Each sheet line names a stage and lists that stage's levels, and each line replaces the
        /// stage's Levels dictionary. So if two lines name the same stage, only the levels of the
        /// later line remain.
        /// </summary>
        private void ParseLevels(JSONObject json, ref GameComponent game)
        {
            var levelJsons = GetSheet(json, "Levels");
            
            var lines = levelJsons["lines"];
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                var stageId = line["Stage"].str;
                // Throws KeyNotFoundException when the line names a stage that ParseStages did not
                // load.
                var gameStage = game.Stages[stageId];

                var levelsJson = line["Levels"];
                gameStage.Levels = new Dictionary<string, Component.GameData.Level>(levelsJson.Count);

                // Counts only visible levels, so hidden levels do not leave gaps in the numbering.
                int levelIndex = 0;
                for (int j = 0; j < levelsJson.Count; j++)
                {
                    var levelJson = levelsJson[j];
                    
                    // Hidden is optional, and an absent field counts as not hidden.
                    var hidden = levelJson.HasField("Hidden") && levelJson["Hidden"].b;
                    // Visible levels get consecutive indexes from 0 and hidden ones get -1. For
                    // example, levels A, B (hidden) and C get 0, -1 and 1. GemReward and
                    // GoldReward default to 0 when absent, while the other fields are read
                    // unconditionally.
                    var gameLevel = new Component.GameData.Level
                    {
                        Id = levelJson["Id"].str,
                        Hidden = hidden,
                        Index = hidden ? -1 : levelIndex++,
                        ExtraLevelId = levelJson["ExtraLevelId"].str,
                        Time = levelJson["Time"].f,
                        OvertimeExtension = levelJson["OvertimeExtension"].f,
                        CustomerIntroDuration = levelJson["CustomerIntroDuration"].f,
                        GemReward = levelJson.HasField("GemReward") ? (int)levelJson["GemReward"].i : 0,
                        GoldReward = levelJson.HasField("GoldReward") ? (int)levelJson["GoldReward"].i : 0,
                        OutroPage = (Component.GameData.LevelOutroPage)levelJson["OutroPage"].i
                    };

                    var goldTargetsJson = levelJson["GoldTargets"];
                    // There are always three slots, filled from slot 0 in sheet order; slots
                    // without a target stay 0. For example, two targets of 100 and 250 give [100,
                    // 250, 0].
                    gameLevel.GoldTargets = new int[3];
                    for (int k = 0; k < goldTargetsJson.Count; k++)
                        gameLevel.GoldTargets[k] = (int)goldTargetsJson[k]["Gold"].i;

                    var ordersJson = levelJson["Orders"];
                    // The orders array keeps the sheet's order and length, and each order's Id is
                    // its position in that list.
                    gameLevel.Orders = new Component.GameData.Order[ordersJson.Count];

                    for (int k = 0; k < ordersJson.Count; k++)
                    {
                        var orderJson = ordersJson[k];
                        var gameOrder = new Component.GameData.Order {Id = k};
                        // The type decides which timing fields are read: Customer orders read
                        // TotalTime and TipTime, Delay orders read DelayTime, and any other type
                        // reads neither.
                        gameOrder.Type = (Component.GameData.OrderType) orderJson["Type"].i;
                        if (gameOrder.Type == Component.GameData.OrderType.Customer)
                        {
                            gameOrder.TotalTime = orderJson["TotalTime"].f;
                            gameOrder.TipTime = orderJson["TipTime"].f;
                        }
                        else if (gameOrder.Type == Component.GameData.OrderType.Delay)
                        {
                            gameOrder.DelayTime = orderJson["DelayTime"].f;
                        }

                        // The customer reference is optional; when it is absent, CustomerId keeps
                        // its default.
                        if (orderJson.HasField("Customer"))
                        {
                            gameOrder.CustomerId = orderJson["Customer"].str;
                        }

                        // Each food list below is optional. A missing one leaves that array field
                        // of the order unassigned rather than set to an empty array.
                        if (orderJson.HasField("Sandwiches"))
                        {
                            var sandwichesJson = orderJson["Sandwiches"];
                            gameOrder.Sandwiches = new SandwichComponent[sandwichesJson.Count];
                            for (int l = 0; l < sandwichesJson.Count; l++)
                            {
                                var sandwichJson = sandwichesJson[l];
                                var gameSandwich = new SandwichComponent
                                {
                                    Meal = (MealType) sandwichJson["Meal"].i,
                                    Sauce = (SauceType) sandwichJson["Sauce"].i,
                                    Extras = new HashSet<ExtrasType>()
                                };

                                // Extras is a bit mask: when bit m is set, the ExtrasType whose
                                // underlying value is m is added. Only as many bits as ExtrasType
                                // has members are tested. For example, 5 (binary 101) adds values
                                // 0 and 2.
                                var extras = sandwichJson["Extras"].i;
                                var extrasValues = Enum.GetValues(typeof(ExtrasType));
                                for (int m = 0; m < extrasValues.Length; m++)
                                {
                                    if ((extras & (1 << m)) > 0)
                                        gameSandwich.Extras.Add((ExtrasType)m);
                                }

                                gameOrder.Sandwiches[l] = gameSandwich;
                            }
                        }
                        
                        if (orderJson.HasField("Choloes"))
                        {
                            var cholosJson = orderJson["Choloes"];
                            gameOrder.Choloes = new CholoComponent[cholosJson.Count];
                            for (int l = 0; l < cholosJson.Count; l++)
                            {
                                var choloJson = cholosJson[l];
                                var gameCholo = new CholoComponent
                                {
                                    Base = (CholoBase)choloJson["Base"].i,
                                    Meal = (MealType) choloJson["Meal"].i,
                                    Extras = new HashSet<ExtrasType>()
                                };

                                // Decodes the extras bit mask exactly as for sandwiches: bit m
                                // selects ExtrasType value m.
                                var extras = choloJson["Extras"].i;
                                var extrasValues = Enum.GetValues(typeof(ExtrasType));
                                for (int m = 0; m < extrasValues.Length; m++)
                                {
                                    if ((extras & (1 << m)) > 0)
                                        gameCholo.Extras.Add((ExtrasType)m);
                                }

                                gameOrder.Choloes[l] = gameCholo;
                            }
                        }
                        
                        if (orderJson.HasField("Cakes"))
                        {
                            var cakesJson = orderJson["Cakes"];
                            gameOrder.Cakes = new CakeComponent[cakesJson.Count];
                            for (int l = 0; l < cakesJson.Count; l++)
                            {
                                var cakeJson = cakesJson[l];
                                // A target cake always has a base and is cooked. Its dressing
                                // stays None unless the sheet gives one.
                                var gameCake = new CakeComponent
                                {
                                    HasBase = true,
                                    Cooked = true,
                                    Type = (CakeType) cakeJson["CakeType"].i,
                                    Dressing = DressingType.None,
                                    Fruits = new HashSet<FruitType>()
                                };

                                if (cakeJson.HasField("Dressing"))
                                    gameCake.Dressing = (DressingType) cakeJson["Dressing"].i;

                                if (cakeJson.HasField("Fruits"))
                                {
                                    // Fruits use the same bit-mask scheme with FruitType and are
                                    // read only when present; otherwise the fruit set stays empty.
                                    var fruits = cakeJson["Fruits"].i;
                                    var fruitValues = Enum.GetValues(typeof(FruitType));
                                    for (int m = 0; m < fruitValues.Length; m++)
                                    {
                                        if ((fruits & (1 << m)) > 0)
                                            gameCake.Fruits.Add((FruitType) m);
                                    }
                                }

                                gameOrder.Cakes[l] = gameCake;
                            }
                        }
                        
                        if (orderJson.HasField("Pizzas"))
                        {
                            var pizzasJson = orderJson["Pizzas"];
                            gameOrder.Pizzas = new PizzaComponent[pizzasJson.Count];
                            for (int l = 0; l < pizzasJson.Count; l++)
                            {
                                var pizzaJson = pizzasJson[l];
                                // A target pizza is always cooked. Its extras mask is optional,
                                // and when absent the extras set stays empty.
                                var gamePizza = new PizzaComponent
                                {
                                    Cooked = true,
                                    Type = (PizzaType) pizzaJson["Type"].i,
                                    Extras = new HashSet<ExtrasType>()
                                };

                                if (pizzaJson.HasField("Extras"))
                                {
                                    var extras = pizzaJson["Extras"].i;
                                    var extrasValues = Enum.GetValues(typeof(ExtrasType));
                                    for (int m = 0; m < extrasValues.Length; m++)
                                    {
                                        if ((extras & (1 << m)) > 0)
                                            gamePizza.Extras.Add((ExtrasType)m);
                                    }
                                }

                                gameOrder.Pizzas[l] = gamePizza;
                            }
                        }
                        
                        if (orderJson.HasField("Drinks"))
                        {
                            var drinksJson = orderJson["Drinks"];
                            // Drinks are a plain array of enum values taken from each entry's
                            // Type, in sheet order.
                            gameOrder.Drinks = new DrinkType[drinksJson.Count];
                            for (int l = 0; l < drinksJson.Count; l++)
                            {
                                var drinkJson = drinksJson[l];

                                var drinkType = (DrinkType) drinkJson["Type"].i;
                                gameOrder.Drinks[l] = drinkType;
                            }
                        }

                        if (orderJson.HasField("Pashmaks"))
                        {
                            var pashmaksJson = orderJson["Pashmaks"];
                            // Pashmaks are decoded the same way as drinks: one enum value per
                            // entry, read from Type.
                            gameOrder.Pashmaks = new PashmakType[pashmaksJson.Count];
                            for (int l = 0; l < pashmaksJson.Count; l++)
                            {
                                var pashmakJson = pashmaksJson[l];

                                var pashmakType = (PashmakType) pashmakJson["Type"].i;
                                gameOrder.Pashmaks[l] = pashmakType;
                            }
                        }
                        
                        if (orderJson.HasField("Ajils"))
                        {
                            var ajilsJson = orderJson["Ajils"];
                            // Ajils follow the same one-enum-per-entry pattern, read from Type.
                            gameOrder.Ajils = new AjilType[ajilsJson.Count];
                            for (int l = 0; l < ajilsJson.Count; l++)
                            {
                                var ajilJson = ajilsJson[l];

                                var ajilType = (AjilType) ajilJson["Type"].i;
                                gameOrder.Ajils[l] = ajilType;
                            }
                        }
                        
                        if (orderJson.HasField("FriedMushrooms"))
                        {
                            var friedMushromsJson = orderJson["FriedMushrooms"];
                            // Only the number of entries matters here: each entry becomes a
                            // component marked as having a mushroom.
                            gameOrder.FriedMushrooms = new FriedMushromComponent[friedMushromsJson.Count];
                            for (int l = 0; l < friedMushromsJson.Count; l++)
                            {
                                var friedMushromJson = friedMushromsJson[l];
                                var extras = friedMushromJson["Type"].i;
                                gameOrder.FriedMushrooms[l] = new FriedMushromComponent() {HasMushroom = true};
                            }
                        }
                        
                        if (orderJson.HasField("Fries"))
                        {
                            var friesJson = orderJson["Fries"];
                            gameOrder.Fries = new FriesComponent[friesJson.Count];
                            for (int l = 0; l < friesJson.Count; l++)
                            {
                                var gameFries = new FriesComponent
                                {
                                    HasPotato = true,
                                    Sauces = new HashSet<SauceType>()
                                };

                                var friesEntryJson = friesJson[l];
                                // The sauce mask is read from bit 1 upward, so bit 0 is never
                                // tested and SauceType value 0 is never added. For example, 6
                                // (binary 110) adds values 1 and 2, and 7 yields the same set.
                                var sauces = friesEntryJson["Sauces"].i;
                                var sauceValues = Enum.GetValues(typeof(SauceType));
                                for (int m = 1; m < sauceValues.Length; m++)
                                {
                                    if ((sauces & (1 << m)) > 0)
                                        gameFries.Sauces.Add((SauceType) m);
                                }

                                gameOrder.Fries[l] = gameFries;
                            }
                        }

                        if (orderJson.HasField("Soups"))
                        {
                            var soupsJson = orderJson["Soups"];
                            // Only the number of entries shapes the result: each entry becomes a
                            // soup component with HasSoup set.
                            gameOrder.Soups = new SoupComponent[soupsJson.Count];
                            for (int l = 0; l < soupsJson.Count; l++)
                            {
                                var gameSoup = new SoupComponent
                                {
                                    HasSoup = true,
                                };

                                var soupJson = soupsJson[l];
                                var alaki = soupJson["Alaki"].i;
                                
                                gameOrder.Soups[l] = gameSoup;
                            }
                        }

                        gameLevel.Orders[k] = gameOrder;
                    }

                    var customerCountJson = levelJson["CustomerCount"];
                    // Maps customer id to count with indexer assignment, so a customer listed
                    // twice keeps the later count instead of throwing.
                    gameLevel.CustomerCount = new Dictionary<string, int>(customerCountJson.Count);
                    for (int k = 0; k < customerCountJson.Count; k++)
                    {
                        var customerCount = customerCountJson[k];
                        var customer = customerCount["Customer"].str;
                        gameLevel.CustomerCount[customer] = (int)customerCount["Count"].i;
                    }

                    // Level ids must be unique within a stage's line, or Dictionary.Add throws.
                    gameStage.Levels.Add(gameLevel.Id, gameLevel);
                }
            }
        }

        /// <summary>
        /// Reads the "Hint" sheet into a list of texts, in sheet order and keeping duplicates.
        /// </summary>
        void ParseHints(JSONObject json, ref GameComponent game)
        {
            var hintJsons = GetSheet(json, "Hint");
            var hintsJson = hintJsons["lines"];

            game.Hints = new List<string>(hintsJson.Count);
            for (int i = 0; i < hintsJson.Count; i++)
            {
                var hintJson = hintsJson[i];
                var hint = hintJson["Text"].str;

                game.Hints.Add(hint);
            }
        }

        /// <summary>
        /// Builds game.TutorialTexts keyed by Id. Each tutorial's "Text" entries are joined with
        /// newlines, so at least one entry is expected, and a repeated Id throws.
        /// </summary>
        void ParseTutorials(JSONObject json, ref GameComponent game)
        {
            var tutorialJsons = GetSheet(json, "Tutorial");
            var tutorialsJson = tutorialJsons["lines"];

            game.TutorialTexts = new Dictionary<string, string>(tutorialsJson.Count);
            for (int i = 0; i < tutorialsJson.Count; i++)
            {
                var tutorialJson = tutorialsJson[i];
                var key = tutorialJson["Id"].str;
                var textsJson = tutorialJson["Text"];
                var text = textsJson[0]["Line"].str;
                for (int j = 1; j < textsJson.Count; j++)
                {
                    var line = textsJson[j]["Line"].str;
                    // Appends with a leading newline, so lines "Tap" and "Go" become "Tap\nGo",
                    // with no trailing newline.
                    text += $"\n{line}";
                }

                game.TutorialTexts.Add(key, text);
            }
        }

        /// <summary>
        /// Reads the "Achievments" sheet, keyed by Id. Gold, gem and XP are multiplied by their
        /// multipliers and rounded up, so Gold 7 with a multiplier of 0.5 becomes 4. Steps and
        /// Points are copied unscaled.
        /// </summary>
        void ParseAchievements(JSONObject json, ref GameComponent game, RemoteConfig.GeneralData.GemGoldXp rewardMultipliers)
        {
            var achievementssJson = GetSheet(json, "Achievments");
            var linesJson = achievementssJson["lines"];

            game.Achievements = new Dictionary<string, Component.GameData.Achievement>(linesJson.Count);
            for (int i = 0; i < linesJson.Count; i++)
            {
                var lineJson = linesJson[i];

                var achievement = new Component.GameData.Achievement
                {
                    Id = lineJson["Id"].str,
                    Name = lineJson["Name"].str,
                    Description = lineJson["Description"].str,
                    Gold = Mathf.CeilToInt(lineJson["Gold"].i * rewardMultipliers.gold),
                    Gem = Mathf.CeilToInt(lineJson["Gem"].i * rewardMultipliers.gem),
                    Xp = Mathf.CeilToInt(lineJson["Xp"].i * rewardMultipliers.xp),
                    Steps = (int) lineJson["Steps"].i,
                    Points = (int) lineJson["Points"].i,
                    Incremental = lineJson["Incremental"].b
                };
                game.Achievements.Add(achievement.Id, achievement);
            }
        }

        /// <summary>
        /// Like ParseLevels, each line names a stage and replaces that stage's Tasks dictionary, so
        /// it depends on ParseStages having run. Rewards are scaled and rounded up as for
        /// achievements, and a repeated task Id within a line throws.
        /// </summary>
        void ParseTasks(JSONObject json, ref GameComponent game, RemoteConfig.GeneralData.GemGoldXp rewardMultipliers)
        {
            var taskssStageJson = GetSheet(json, "Tasks");
            var linesJson = taskssStageJson["lines"];

            for (int j = 0; j < linesJson.Count; j++)
            {
                var lineJson = linesJson[j];
                
                var stageId = lineJson["Stage"].str;
                var gameStage = game.Stages[stageId];

                var tasksJson = lineJson["Tasks"];
                gameStage.Tasks = new Dictionary<string, Component.GameData.Task>(tasksJson.Count);
                for (int i = 0; i < tasksJson.Count; i++)
                {
                    var taskJson = tasksJson[i];

                    var task = new Component.GameData.Task
                    {
                        Id = taskJson["Id"].str,
                        Description = taskJson["Description"].str,
                        Gold = Mathf.CeilToInt(taskJson["Gold"].i * rewardMultipliers.gold),
                        Gem = Mathf.CeilToInt(taskJson["Gem"].i * rewardMultipliers.gem),
                        Xp = Mathf.CeilToInt(taskJson["Xp"].i * rewardMultipliers.xp),
                        Steps = (int) taskJson["Steps"].i,
                        Incremental = taskJson["Incremental"].b
                    };
                    gameStage.Tasks.Add(task.Id, task);
                }
            }
        }

        /// <summary>
        /// Messages are keyed by their numeric Code, not by Id, so two rows with the same Code
        /// throw even when their Ids differ. The Id is still kept on each value.
        /// </summary>
        void ParseBazaarMessages(JSONObject json, ref GameComponent game)
        {
            var bazaarMessagesJson = GetSheet(json, "BazaarMessages");
            var linesJson = bazaarMessagesJson["lines"];

            game.BazaarMessages = new Dictionary<int, Component.GameData.BazaarMessage>(linesJson.Count);
            for (int i = 0; i < linesJson.Count; i++)
            {
                var lineJson = linesJson[i];

                var bazaarMessage = new Component.GameData.BazaarMessage
                {
                    Id = lineJson["Id"].str,
                    Code = (int)lineJson["Code"].i,
                    Message = lineJson["Message"].str,
                };
                game.BazaarMessages.Add(bazaarMessage.Code, bazaarMessage);
            }
        }

        /// <summary>
        /// This is the HMAC key used by Initialize. It is computed once from a fixed ASCII string
        /// and shared by every instance, and it must match the key used to produce the stored hash.
        /// </summary>
        public static readonly byte[] Key = global::System.Text.Encoding.ASCII.GetBytes("GAME_DATA_HMAC_KEY_PLACEHOLDER");

        /// <summary>
        /// This is the JSON shape for daily rewards: JsonUtility fills these public fields by
        /// matching their names to the JSON keys, so renaming a field changes which key is read.
        /// </summary>
        [Serializable]
        public class DailyRewardsJson
        {
            [Serializable]
            public class Item
            {
                public int Gold;
                public int Gem;
            }

            public float multiplier = 1.0f;
            public List<Item> Days = new List<Item>();
        }
        
        /// <summary>
        /// Fewer than two days counts as a failed parse: it logs the whole JSON and returns,
        /// leaving game.DailyRewards as it was. Otherwise each day's Index is its position, and
        /// gold and gem are scaled and rounded up.
        /// </summary>
        public static void ParseDailyRewards(string json, GameComponent game, RemoteConfig.GeneralData.GemGold rewardMultipliers)
        {
            var dailyRewards = UnityEngine.JsonUtility.FromJson<DailyRewardsJson>(json);
            if (dailyRewards.Days.Count < 2)
            {
                UnityEngine.Debug.LogWarning($"[GameDataSystem] ParseDailyRewards failed. json: {json}");
                return;
            }

            game.DailyRewards = new List<Component.GameData.DailyReward>(dailyRewards.Days.Count);
            for (int i = 0; i < dailyRewards.Days.Count; i++)
            {
                var day = dailyRewards.Days[i];
                game.DailyRewards.Add(new Component.GameData.DailyReward()
                {
                    Index = i,
                    Gold = Mathf.CeilToInt(day.Gold * rewardMultipliers.gold),
                    Gem = Mathf.CeilToInt(day.Gem * rewardMultipliers.gem)
                });
            }
        }
        
        /// <summary>
        /// This is the JSON shape for video rewards; the field names must match the JSON keys.
        /// </summary>
        [Serializable]
        public class VideoRewardsJson {
            [Serializable]
            public class Item {
                public int   WaitTime;
                public int   Gold;
                public int   Gem;
            }
            
            public List<Item> Rewards = new List<Item>();
        }
        
        /// <summary>
        /// Fewer than two rewards is treated as a failure, with a logged warning and
        /// game.VideoRewards left unchanged. WaitTime is copied unscaled into WaitTimeSeconds, and
        /// only gold and gem are multiplied and rounded up.
        /// </summary>
        public static void ParseVideoRewards(string json, GameComponent game, RemoteConfig.GeneralData.GemGold rewardMultipliers)
        {
            var rewards = UnityEngine.JsonUtility.FromJson<VideoRewardsJson>(json);
            if (rewards.Rewards.Count < 2) {
                UnityEngine.Debug.LogWarning($"[GameDataSystem] ParseVideoRewards failed. json: {json}");
                return;
            }

            game.VideoRewards = new List<Component.GameData.VideoReward>(rewards.Rewards.Count);
            for (int i = 0; i < rewards.Rewards.Count; i++)
            {
                var reward = rewards.Rewards[i];
                game.VideoRewards.Add(new Component.GameData.VideoReward()
                {
                    Index = i,
                    WaitTimeSeconds = reward.WaitTime,
                    Gold = Mathf.CeilToInt(reward.Gold * rewardMultipliers.gold),
                    Gem = Mathf.CeilToInt(reward.Gem * rewardMultipliers.gem)
                });
            }
        }
        
        /// <summary>
        /// This is the JSON shape for shop packages, each holding a list of sub-items. JsonUtility
        /// matches these field names to the JSON keys.
        /// </summary>
        [Serializable]
        public class ShopItemsJson
        {
            [Serializable]
            public class Item
            {
                [Serializable]
                public class SubItem
                {
                    public int ItemType;
                    public int Amount;
                    public int Image;
                }

                public string Id;
                public string Name;
                public string Sku;
                public string Tag;
                public string DiscountTag;
                public string SaleCondition;
                public string DiscountCondition;
                public string DiscountSku;
                public int Price;
                public int DiscountedPrice;
                public int CartType;
                public int ItemType;
                public List<SubItem> Items = new List<SubItem>();
            }

            public List<Item> Packages = new List<Item>();
        }
        
        /// <summary>
        /// Fewer than two packages is treated as a failure and returns without touching
        /// game.ShopItems. Prices are copied unscaled, every item starts with ExpiryTime at
        /// DateTime.MaxValue and Segment 0, and items are keyed by Id, so a repeated Id throws.
        /// </summary>
        public static void ParseShopItems(string json, GameComponent game) {
            var shopItems = UnityEngine.JsonUtility.FromJson<ShopItemsJson>(json);
            if (shopItems.Packages.Count < 2) {
                UnityEngine.Debug.LogWarning($"[GameDataSystem] ParseShopItems failed. json: {json}");
                return;
            }

            game.ShopItems = new Dictionary<string, Component.GameData.ShopItem>(shopItems.Packages.Count);
            for (int i = 0; i < shopItems.Packages.Count; i++)
            {
                var package = shopItems.Packages[i];
                var shopItem = new Component.GameData.ShopItem
                {
                    Index = i,
                    Id = package.Id,
                    Name = package.Name,
                    Price = package.Price,
                    SaleCondition = package.SaleCondition,
                    DiscountedPrice = package.DiscountedPrice,
                    DiscountCondition = package.DiscountCondition,
                    DiscountSku = package.DiscountSku,
                    DiscountTag = package.DiscountTag,
                    CartType = (Component.GameData.ShopItemCartType)package.CartType,
                    ItemType = (Component.GameData.ShopItemType)package.ItemType,
                    Items = new List<Component.GameData.ShopItem.Item>(package.Items.Count),
                    Sku = package.Sku,
                    ExpiryTime = DateTime.MaxValue,
                    Tag = string.IsNullOrEmpty(package.Tag) ? null : package.Tag,
                    Segment = 0
                };

                // Sub-items are copied in package order, and their numeric ItemType is cast
                // straight to the item type enum.
                foreach (var item in package.Items)
                {
                    shopItem.Items.Add(new Component.GameData.ShopItem.Item()
                    {
                        Amount = item.Amount,
                        ItemType = (Component.GameData.ShopItem.Item.Type)item.ItemType,
                        Image = item.Image
                    });
                }

                game.ShopItems.Add(shopItem.Id, shopItem);
            }
        }

        /// <summary>
        /// This is the JSON shape for stages; the list is read from the lowercase "stages" key.
        /// </summary>
        [Serializable]
        public class StagesJson
        {
            [Serializable]
            public class Item
            {
                public string Id;
                public string Name;
                public string Description;
                public int UnlockGold;
                public int UnlockGem;
                public int MinPlayerLevel;
                public int RemindUnlockedLevel;
            }

            public List<Item> stages = new List<Item>();
        }
        
        /// <summary>
        /// Fewer than four stages counts as a failure: it logs a warning and returns with
        /// game.Stages unassigned, and the later stage lookups in ParseLevels, ParseUpgrades and
        /// ParseTasks rely on those entries. Each stage's Index is its position in the list, and
        /// stages are keyed by Id.
        /// </summary>
        public static void ParseStages(string json, GameComponent game) {
            var stages = UnityEngine.JsonUtility.FromJson<StagesJson>(json);
            if (stages.stages.Count < 4) {
                UnityEngine.Debug.LogWarning($"[GameDataSystem] ParseStages failed. json: {json}");
                return;
            }

            game.Stages = new Dictionary<string, Component.GameData.Stage>(stages.stages.Count);
            for (int i = 0; i < stages.stages.Count; i++)
            {
                var stage = stages.stages[i];
                var gameStage = new Component.GameData.Stage
                {
                    Index = i,
                    Id = stage.Id,
                    Name = stage.Name,
                    UnlockGold = stage.UnlockGold,
                    UnlockGem = stage.UnlockGem,
                    MinPlayerLevel = stage.MinPlayerLevel,
                    RemindUnlockedLevel = stage.RemindUnlockedLevel,
                    Description = stage.Description
                };
                game.Stages.Add(gameStage.Id, gameStage);
            }
        }

        /// <summary>
        /// This is the JSON shape for player levels, read from the "levels" key.
        /// </summary>
        [Serializable]
        public class PlayerLevelsJson
        {
            [Serializable]
            public class Item
            {
                public int Xp;
                public int Gold;
                public int Gem;
            }

            public List<Item> levels = new List<Item>();
        }
        
        /// <summary>
        /// Fewer than twenty levels is treated as a failure and leaves game.PlayerLevels unchanged.
        /// A level's position in the list is its only ordering. Xp is copied as given, while gem
        /// and gold are multiplied and rounded up.
        /// </summary>
        public static void ParsePlayerLevels(string json, GameComponent game, RemoteConfig.GeneralData.GemGold rewardMultipliers)
        {
            var levels = UnityEngine.JsonUtility.FromJson<PlayerLevelsJson>(json);
            if (levels.levels.Count < 20)
            {
                UnityEngine.Debug.LogWarning($"[GameDataSystem] ParsePlayerLevels failed. json: {json}");
                return;
            }

            game.PlayerLevels = new List<Component.GameData.PlayerLevel>(levels.levels.Count);
            for (int i = 0; i < levels.levels.Count; i++)
            {
                var level = levels.levels[i];
                var gameLevel = new Component.GameData.PlayerLevel
                {
                    Xp = level.Xp,
                    Gem = Mathf.CeilToInt(level.Gem * rewardMultipliers.gem),
                    Gold = Mathf.CeilToInt(level.Gold * rewardMultipliers.gold)
                };
                game.PlayerLevels.Add(gameLevel);
            }
        }

        [Serializable]
        public class AchievementsJson
        {
            [Serializable]
            public class Item
            {
                public string Id;
                public int Xp;
                public int Gold;
                public int Gem;
            }

            public List<Item> achievements = new List<Item>();
        }

        /// <summary>
        /// This is the JSON shape for upgrades. There is one Restaurant per stage, named by its
        /// Stage id, and each restaurant has interior, equipment and food upgradables, each with an
        /// ordered list of tiers, plus a kitchen upgrade order.
        /// </summary>
        [Serializable]
        public class UpgradesJson
        {
            [Serializable]
            public class Restaurant
            {
                [Serializable]
                public class MainUpgradeProps
                {
                    public string Name;
                    public int Gold;
                    public int Gem;
                    public int Xp;
                }

                /// <summary>
                /// An interior tier extends the base cost fields with customer-related increases
                /// and an upgrade duration.
                /// </summary>
                [Serializable]
                public class InteriorUpgradeProps : MainUpgradeProps
                {
                    public int ExtraClientsIncrease;             // نفرات اضافه
                    public int CustomerWaitingTimeIncrease;      // مدت انتظار مشتری
                    public int TipTimeIncrease;                  // مدت فرصت نفرت کردن مشتری
                    public int UpgradeDuration;
                    public int TipAmountIncrease;
                }

                [Serializable]
                public class EquipmentUpgradeProps : MainUpgradeProps
                {
                    public int PortionAtOnce; // تعداد بیشینه دستگاه استفاده شده در موقع پخت
                    public int PrepTime;
                    public int BurnTime;
                    public int UnlockLevel;
                }

                [Serializable]
                public class FoodUpgradeProps : EquipmentUpgradeProps
                {
                    public int PricePerPortion;
                    public int XpPerPortion;
                    /// <summary>
                    /// Any value at or below zero, including this default of -1, means the food has
                    /// no refill, so a plain FoodStat is built.
                    /// </summary>
                    public int RefillGem = -1;
                }

                [Serializable]
                public class InteriorUpgrade
                {
                    public string Id;
                    public string Name;
                    public List<InteriorUpgradeProps> Upgrades;
                }

                [Serializable]
                public class EquipmentUpgrade
                {
                    public string Id;
                    public string Name;
                    public int MinStageLevel;
                    public List<EquipmentUpgradeProps> Upgrades;
                }

                [Serializable]
                public class FoodUpgrade
                {
                    public string Id;
                    public string Name;
                    public int MinStageLevel;
                    public List<FoodUpgradeProps> Upgrades;
                }

                /// <summary>
                /// This is one entry of a stage's kitchen upgrade sequence: an upgradable id and a
                /// numeric type.
                /// </summary>
                [Serializable]
                public class KitchenUpgradeOrderProps
                {
                    public string UpgradeId;
                    public int UpgradeType;
                }

                public string Stage;
                public List<InteriorUpgrade> Interior;
                public List<EquipmentUpgrade> Equipment;
                public List<FoodUpgrade> Food;
                public List<KitchenUpgradeOrderProps> KitchenUpgradeOrder;
            }

            public List<Restaurant> stages;
        }

        /// <summary>
        /// Fewer than four restaurants is treated as a failure and nothing is changed. Otherwise,
        /// for each restaurant it looks up the stage by id and replaces its interior, equipment and
        /// food upgradables and its kitchen upgrade order. Each upgradable holds one cost-and-stat
        /// pair per tier, in tier order.
        /// </summary>
        public static void ParseUpgrades(string json, GameComponent game, RemoteConfig.GeneralData.UpgradeCostsMultipliers costsMultipliers, RemoteConfig.GeneralData.Xp rewardMultipliers)
        {
            var restaurants = UnityEngine.JsonUtility.FromJson<UpgradesJson>(json).stages;
            if (restaurants.Count < 4) {
                UnityEngine.Debug.LogWarning($"[GameDataSystem] ParseUpgrades failed. json: {json}");
                return;
            }

            foreach (var restaurant in restaurants)
            {
                // Throws KeyNotFoundException when ParseStages did not load this stage id.
                var gameStage = game.Stages[restaurant.Stage];

                var jsonInterior = restaurant.Interior;
                // This accumulates, across all interior upgradables of the stage, the stats of
                // each one's final tier only.
                var gameInteriorStat = new Component.GameData.InteriorStat();
                gameStage.InteriorUpgradables = new Dictionary<string, Component.GameData.Upgradable>(jsonInterior.Count);
                foreach (var jsonInteriorUpgrade in jsonInterior)
                {
                    var jsonInteriorUpgrades = jsonInteriorUpgrade.Upgrades;
                    // Interior upgradables have no stage-level requirement, so MinStageLevel is
                    // fixed at 0.
                    var gameUpgradable = new Component.GameData.Upgradable
                    {
                        Id = jsonInteriorUpgrade.Id,
                        Name = jsonInteriorUpgrade.Name,
                        MinStageLevel = 0,
                        Upgrades = new KeyValuePair<Component.GameData.Upgrade, Component.GameData.Stat>[jsonInteriorUpgrades.Count],
                    };

                    for (int i = 0; i < jsonInteriorUpgrades.Count; i++)
                    {
                        var jsonInteriorProps = jsonInteriorUpgrades[i];
                        // Interior tiers use LazyUpgrade, which also carries UpgradeDuration, and
                        // their costs use the interior cost multipliers. For example, Gold 7 with
                        // a multiplier of 0.5 becomes 4.
                        var gameLazyUpgrade = new Component.GameData.LazyUpgrade
                        {
                            Name = jsonInteriorProps.Name,
                            Gold = Mathf.CeilToInt(jsonInteriorProps.Gold * costsMultipliers.interior.gold),
                            Gem = Mathf.CeilToInt(jsonInteriorProps.Gem * costsMultipliers.interior.gem),
                            Xp = Mathf.CeilToInt(jsonInteriorProps.Xp * rewardMultipliers.xp),
                            UpgradeDuration = jsonInteriorProps.UpgradeDuration
                        };
                        var gameTierStat = new Component.GameData.InteriorStat
                        {
                            ExtraClientsIncrease = jsonInteriorProps.ExtraClientsIncrease,
                            CustomerWaitingTimeIncrease = jsonInteriorProps.CustomerWaitingTimeIncrease,
                            TipAmountIncrease = jsonInteriorProps.TipAmountIncrease,
                            TipTimeIncrease = jsonInteriorProps.TipTimeIncrease
                        };
                        gameUpgradable.Upgrades[i] = new KeyValuePair<Component.GameData.Upgrade, Component.GameData.Stat>(gameLazyUpgrade, gameTierStat);

                        // Only the last tier is added to the aggregate. For example, two interior
                        // upgradables whose final tiers give ExtraClientsIncrease 2 and 3 produce
                        // an aggregate of 5, whatever the earlier tiers hold.
                        if (i == jsonInteriorUpgrades.Count - 1)
                        {
                            gameInteriorStat.ExtraClientsIncrease += gameTierStat.ExtraClientsIncrease;
                            gameInteriorStat.CustomerWaitingTimeIncrease += gameTierStat.CustomerWaitingTimeIncrease;
                            gameInteriorStat.TipAmountIncrease += gameTierStat.TipAmountIncrease;
                            gameInteriorStat.TipTimeIncrease += gameTierStat.TipTimeIncrease;
                        }
                    }

                    gameStage.InteriorUpgradables.Add(gameUpgradable.Id, gameUpgradable);
                }
                // The aggregate is replaced per restaurant, so a stage named by two restaurants
                // keeps only the later sum.
                gameStage.AggregateInteriorStat = gameInteriorStat;

                var jsonEquipments = restaurant.Equipment;
                gameStage.EquipmentUpgradables = new Dictionary<string, Component.GameData.Upgradable>(jsonEquipments.Count);
                foreach (var jsonEquipmentUpgrade in jsonEquipments)
                {
                    var jsonEquipmentUpgrades = jsonEquipmentUpgrade.Upgrades;
                    // Equipment carries its MinStageLevel from JSON, unlike interior upgradables.
                    var gameUpgradable = new Component.GameData.Upgradable
                    {
                        Id = jsonEquipmentUpgrade.Id,
                        Name = jsonEquipmentUpgrade.Name,
                        MinStageLevel = jsonEquipmentUpgrade.MinStageLevel,
                        Upgrades = new KeyValuePair<Component.GameData.Upgrade, Component.GameData.Stat>[jsonEquipmentUpgrades.Count],
                    };

                    for (int i = 0; i < jsonEquipmentUpgrades.Count; i++)
                    {
                        var jsonEquipmentProps = jsonEquipmentUpgrades[i];
                        // Equipment costs use the kitchen multipliers, not the interior ones. XP
                        // uses the same reward multiplier as interior tiers.
                        var gameUpgrade = new Component.GameData.Upgrade
                        {
                            Name = jsonEquipmentProps.Name,
                            Gold = Mathf.CeilToInt(jsonEquipmentProps.Gold * costsMultipliers.kitchen.gold),
                            Gem = Mathf.CeilToInt(jsonEquipmentProps.Gem * costsMultipliers.kitchen.gem),
                            Xp = Mathf.CeilToInt(jsonEquipmentProps.Xp * rewardMultipliers.xp),
                        };
                        // The equipment stat keeps only PortionAtOnce, PrepTime and BurnTime from
                        // the tier.
                        var gameUpgradableKitchen = new Component.GameData.EquipmentStat
                        {
                            PortionAtOnce = jsonEquipmentProps.PortionAtOnce,
                            PrepTime = jsonEquipmentProps.PrepTime,
                            BurnTime = jsonEquipmentProps.BurnTime,
                        };
                        gameUpgradable.Upgrades[i] = new KeyValuePair<Component.GameData.Upgrade, Component.GameData.Stat>(gameUpgrade, gameUpgradableKitchen);
                    }

                    gameStage.EquipmentUpgradables.Add(gameUpgradable.Id, gameUpgradable);
                }

                var jsonFoods = restaurant.Food;
                gameStage.FoodUpgradables = new Dictionary<string, Component.GameData.Upgradable>(jsonFoods.Count);
                foreach (var jsonFoodUpgrade in jsonFoods)
                {
                    var jsonFoodUpgrades = jsonFoodUpgrade.Upgrades;
                    var gameUpgradable = new Component.GameData.Upgradable
                    {
                        Id = jsonFoodUpgrade.Id,
                        Name = jsonFoodUpgrade.Name,
                        MinStageLevel = jsonFoodUpgrade.MinStageLevel,
                        Upgrades = new KeyValuePair<Component.GameData.Upgrade, Component.GameData.Stat>[jsonFoodUpgrades.Count],
                    };

                    for (int i = 0; i < jsonFoodUpgrades.Count; i++)
                    {
                        var jsonFoodProps = jsonFoodUpgrades[i];
                        // Food tiers share the kitchen cost multipliers with equipment.
                        var gameUpgrade = new Component.GameData.Upgrade
                        {
                            Name = jsonFoodProps.Name,
                            Gold = Mathf.CeilToInt(jsonFoodProps.Gold * costsMultipliers.kitchen.gold),
                            Gem = Mathf.CeilToInt(jsonFoodProps.Gem * costsMultipliers.kitchen.gem),
                            Xp = Mathf.CeilToInt(jsonFoodProps.Xp * rewardMultipliers.xp),
                        };

                        // A positive RefillGem selects RefillableFoodStat and stores the value;
                        // otherwise a FoodStat without refill data is built.
                        var hasRefillable = jsonFoodProps.RefillGem > 0;
                        var gameUpgradableFood = !hasRefillable ? new Component.GameData.FoodStat() : new Component.GameData.RefillableFoodStat();
                        gameUpgradableFood.PricePerPortion = jsonFoodProps.PricePerPortion;
                        gameUpgradableFood.XpPerPortion = jsonFoodProps.XpPerPortion;
                        if (hasRefillable)
                            ((Component.GameData.RefillableFoodStat)gameUpgradableFood).RefillGem = jsonFoodProps.RefillGem;
                        gameUpgradable.Upgrades[i] = new KeyValuePair<Component.GameData.Upgrade, Component.GameData.Stat>(gameUpgrade, gameUpgradableFood);
                    }

                    gameStage.FoodUpgradables.Add(gameUpgradable.Id, gameUpgradable);
                }

                var kitchenUpgradeOrder = restaurant.KitchenUpgradeOrder;
                gameStage.KitchenUpgradeOrders = new List<Component.GameData.KitchenUpgrade>(kitchenUpgradeOrder.Count);
                // Kitchen upgrades keep their JSON order, recorded as Order from 0, and their
                // numeric type is cast to KitchenUpgradeType.
                for (int i = 0; i < kitchenUpgradeOrder.Count; i++)
                {
                    var kitchenUpgradeOrderJson = kitchenUpgradeOrder[i];
                    var kitchenUpgrade = new Component.GameData.KitchenUpgrade
                    {
                        Order = i,
                        Type = (Component.GameData.KitchenUpgradeType)kitchenUpgradeOrderJson.UpgradeType,
                        Id = kitchenUpgradeOrderJson.UpgradeId
                    };
                    gameStage.KitchenUpgradeOrders.Add(kitchenUpgrade);
                }
            }
        }
    }
}
