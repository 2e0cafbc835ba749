/*
 * Tracks progress on per-stage tasks and unlocks each one once its target is met, running whenever
 * the Player component is added to an entity in the Data pool. Execute walks every unlocked stage
 * of the single player record and derives one number per task. The numbers come from sale, cook
 * and burn counters in the stage's TaskStats, from equipment, food and interior levels read
 * through StatHelper, or from star ratings. Execute hands each number to CheckUnlockIncremental,
 * which clamps it to the task's step count, stores it as progress and, on reaching the count,
 * marks the task unlocked and shows a notification. Only when at least one task changed does
 * Execute save the player data and re-announce the Player component, so that work happens once per
 * pass rather than once per task.
 */
using Entitas;
using System.Collections.Generic;
using Dralerio.Component.PlayerData;
using Dralerio.Utilities;
using System.Linq;
using Dralerio.Component;
using Dralerio.Component.GameData;
using Dralerio.LevelDesign;
using Dralerio.System.Wave;
using UnityEngine;

namespace Dralerio.System.Task
{
    /// <summary>
    /// Reactive Entitas system: SetPool must run before the system is used, because it builds the
    /// trigger that the reactive wrapper reads to decide which entities reach Execute.
    /// </summary>
    public class TaskUnlockSystem : ISetPool, IReactiveSystem
    {
        public TriggerOnEvent trigger { get; private set; }

        public void SetPool(Pool pool)
        {
            // Collects Data pool entities when the Player component is added. If Execute's own
            // TriggerComponentReplacement brings the entity back here, every progress value
            // already matches on that pass, so no save or further trigger follows and the cycle
            // stops.
            trigger = DataMatcher.Player.OnEntityAdded();
        }

        /// <summary>
        /// Rebuilds each task's progress from the current counters and levels on every run instead
        /// of adding deltas, so running it again on unchanged data changes nothing.
        /// </summary>
        public void Execute(List<Entity> entities)
        {
            // Only the first collected entity is read, so the code expects a single player entity
            // and at least one entry in the list; an empty list would throw here.
            var entity = entities[0];
            var player = entity.player;

            // Set once any task's progress changes; it gates the save and component replacement at
            // the end, so an unchanged pass writes nothing.
            var updated = false;
            // Stages the player has not unlocked are skipped, so their tasks keep whatever
            // progress they had; stage ids other than the four handled below fall through every
            // branch and contribute nothing.
            foreach (var stage in player.Stages.Values.Where(stage => stage.Unlocked))
            {
                var taskStats = stage.TaskStats;
                if (stage.Id == Constants.Stage.Dralerioi)
                {
                    int soldDrinkCola = 0;
                    // TryGetValue leaves soldDrinkCola at 0 when the food has no entry yet, so a
                    // never-sold item yields progress 0 instead of an exception.
                    taskStats.SoldItems.TryGetValue(Constants.Food.DrinkCola, out soldDrinkCola);
                    // The three tasks share one counter, and each clamps it against its own step
                    // total: with hypothetical totals 5, 10 and 20, twelve sales give progress 5
                    // (unlocked), 10 (unlocked) and 12. Bool `|=` evaluates both sides, so every
                    // check still runs after an earlier one has set updated, whereas `||` would
                    // skip the rest.
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_1_1", soldDrinkCola);
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_1_2", soldDrinkCola);
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_1_3", soldDrinkCola);

                    int cookedHotdog = 0;
                    taskStats.CookedItems.TryGetValue(Constants.Food.MealHotdog, out cookedHotdog);
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_2_1", cookedHotdog);

                    // Sums burns across every food; an empty BurntItems dictionary gives 0.
                    int burntFood = taskStats.BurntItems.Values.Sum();
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_3_1", burntFood);

                    int deepFryerLv = StatHelper.GetEquipmentLevel(Constants.Stage.Dralerioi, Constants.Equipment.DeepFryer);
                    // Equipment levels are reduced by one, so level 1 counts as no progress and
                    // level 4 gives 3; a level of 0 would give -1, which CheckUnlockIncremental
                    // clamps to 0.
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_6_1", deepFryerLv - 1);

                    int foodWarmerLv = StatHelper.GetEquipmentLevel(Constants.Stage.Dralerioi, Constants.Equipment.FoodWarmer);
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_7_1", foodWarmerLv - 1);

                    int drinkFridgeLv = StatHelper.GetEquipmentLevel(Constants.Stage.Dralerioi, Constants.Equipment.DrinkFridge);
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_8_1", drinkFridgeLv - 1);

                    int soldFries = 0;
                    taskStats.SoldItems.TryGetValue(Constants.Food.Fries, out soldFries);
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_9_1", soldFries);

                    // The levels are read again here rather than reusing the variables above, so
                    // the array holds fresh StatHelper values for all six pieces.
                    var levels = new int[]
                    {
                        StatHelper.GetEquipmentLevel(Constants.Stage.Dralerioi, Constants.Equipment.DrinkFridge),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Dralerioi, Constants.Equipment.FryingPan),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Dralerioi, Constants.Equipment.DeepFryer),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Dralerioi, Constants.Equipment.FoodWarmer),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Dralerioi, Constants.Equipment.FriesPlate),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Dralerioi, Constants.Equipment.SandwichPlate)
                    };
                    // Counts how many of the six pieces are at level 2 or higher: levels
                    // {3,1,2,1,1,5} give 3. DrinkFridge and DeepFryer also feed their own tasks
                    // above.
                    var buyCount = levels.Count(level => level >= 2);
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_10_1", buyCount);

                    int friesLv = StatHelper.GetFoodLevel(Constants.Stage.Dralerioi, Constants.Food.Fries);
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_13_1", friesLv - 1);

                    int plantsLv = StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.Plants);
                    // Interior levels are passed without subtracting one, unlike equipment, so
                    // level 1 already counts as one step of progress.
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_14_1", plantsLv);

                    int birdLv = StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.Bird);
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_15_1", birdLv);

                    int ceilingFanLv = StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.CeilingFan);
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_16_1", ceilingFanLv);

                    var opLevels17 = new int[]
                    {
                        StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.Vitrin)
                    };
                    // Max over a one-element array is just the Vitrin level; the array form
                    // matches the multi-item max checks in the other stages.
                    var maxLevel17 = opLevels17.Max();
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_17_1", maxLevel17);

                    var levels19 = new int[]
                    {
                        StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.Plants),
                        StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.Tv),
                        StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.Speakers),
                        StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.Chairs),
                        StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.Vitrin),
                        StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.CeilingFan),
                        StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.Bird),
                        StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.HandWash),
                        StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.Poster),
                        StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.SideChair)
                    };
                    // Counts the interior items at level 2 or more out of the ten listed: Plants
                    // 2, Tv 3 and the rest at 1 or 0 give 2.
                    var changeCount3 = levels19.Count(level => level >= 2);
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_19_1", changeCount3);

                    int tvLv = StatHelper.GetInteriorLevel(Constants.Stage.Dralerioi, Constants.Interior.Tv);
                    updated |= CheckUnlockIncremental(stage.Id, "task_dralerioi_20_1", tvLv);
                }
                else if (stage.Id == Constants.Stage.Kababi)
                {
                    // Kababi checks mix equipment, interior and food levels, a sale count and star
                    // ratings, each mapped to one task id.
                    int drinkFridgeLv = StatHelper.GetEquipmentLevel(Constants.Stage.Kababi, Constants.Equipment.DrinkFridge);
                    updated |= CheckUnlockIncremental(stage.Id, "task_kababi_1_1", drinkFridgeLv - 1);

                    int plateLv = StatHelper.GetEquipmentLevel(Constants.Stage.Kababi, Constants.Equipment.Plates);
                    updated |= CheckUnlockIncremental(stage.Id, "task_kababi_3_1", plateLv - 1);

                    int paintingLv = StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Paintngs);
                    // Unlike most interior checks, this one subtracts one from the painting level,
                    // so level 1 gives 0 progress.
                    updated |= CheckUnlockIncremental(stage.Id, "task_kababi_5_1", paintingLv - 1);

                    int soldDoogh = 0;
                    taskStats.SoldItems.TryGetValue(Constants.Food.DrinkDoogh, out soldDoogh);
                    updated |= CheckUnlockIncremental(stage.Id, "task_kababi_7_1", soldDoogh);

                    var opLevels9 = new int[]
                    {
                        StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Furniture1),
                        StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Furniture2)
                    };
                    // Takes the higher of the two furniture levels, so upgrading either one
                    // advances the task: levels 2 and 4 give 4.
                    var maxLevel9 = opLevels9.Max();
                    updated |= CheckUnlockIncremental(stage.Id, "task_kababi_9_1", maxLevel9);

                    // Counts the entries in this stage's LevelStars whose value is exactly 3;
                    // ratings of 1 or 2 add nothing.
                    var complete10 = stage.LevelStars.Values.Count(stars => stars == 3);
                    updated |= CheckUnlockIncremental(stage.Id, "task_kababi_10_1", complete10);

                    int baragLv = StatHelper.GetFoodLevel(Constants.Stage.Kababi, Constants.Food.MealBarg);
                    updated |= CheckUnlockIncremental(stage.Id, "task_kababi_11_1", baragLv - 1);

                    var levels12 = new int[]
                    {
                        StatHelper.GetFoodLevel(Constants.Stage.Kababi, Constants.Food.ExtrasTomato),
                        StatHelper.GetFoodLevel(Constants.Stage.Kababi, Constants.Food.ExtrasNarenj),
                        StatHelper.GetFoodLevel(Constants.Stage.Kababi, Constants.Food.ExtrasHerbs),
                        StatHelper.GetFoodLevel(Constants.Stage.Kababi, Constants.Food.DrinkDoogh),
                        StatHelper.GetFoodLevel(Constants.Stage.Kababi, Constants.Food.MealKoobideh),
                        StatHelper.GetFoodLevel(Constants.Stage.Kababi, Constants.Food.MealBarg),
                        StatHelper.GetFoodLevel(Constants.Stage.Kababi, Constants.Food.MealJooj),
                        StatHelper.GetFoodLevel(Constants.Stage.Kababi, Constants.Food.Soup),
                        StatHelper.GetFoodLevel(Constants.Stage.Kababi, Constants.Food.BaseBread),
                        StatHelper.GetFoodLevel(Constants.Stage.Kababi, Constants.Food.BaseRice),
                        StatHelper.GetFoodLevel(Constants.Stage.Kababi, Constants.Food.ConsumableSalad)
                    };
                    // For ints, "greater than one" means level 2 or more; this counts how many of
                    // the eleven foods are past level 1, so progress is at most 11.
                    var unlock12 = levels12.Count(level => level > 1);
                    updated |= CheckUnlockIncremental(stage.Id, "task_kababi_12_1", unlock12);

                    var levels13 = new int[]
                    {
                        StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Aquarium),
                        StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.PlantsKababi),
                        StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Menustand),
                        StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Fridge1),
                        StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Fridge2),
                        StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Furniture1),
                        StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Furniture2),
                        StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Mosquito),
                        StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Columns),
                        StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Speaker1),
                        StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Speaker2),
                        StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Paintngs)
                    };
                    // Counts the interior items with any level above zero, so this task measures
                    // purchases rather than upgrades; with twelve items, progress never exceeds
                    // 12.
                    var purchase13 = levels13.Count(level => level > 0);
                    updated |= CheckUnlockIncremental(stage.Id, "task_kababi_13_1", purchase13);

                    int manghalLv = StatHelper.GetEquipmentLevel(Constants.Stage.Kababi, Constants.Equipment.Manghal);
                    // The Manghal level minus one, like the other equipment checks.
                    updated |= CheckUnlockIncremental(stage.Id, "task_kababi_14_1", manghalLv - 1);

                    int mosquitoLv = StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.Mosquito);
                    updated |= CheckUnlockIncremental(stage.Id, "task_kababi_15_1", mosquitoLv);

                    int riceLv = StatHelper.GetFoodLevel(Constants.Stage.Kababi, Constants.Food.BaseRice);
                    updated |= CheckUnlockIncremental(stage.Id, "task_kababi_16_1", riceLv - 1);

                    int plantsLv = StatHelper.GetInteriorLevel(Constants.Stage.Kababi, Constants.Interior.PlantsKababi);
                    updated |= CheckUnlockIncremental(stage.Id, "task_kababi_21_1", plantsLv);
                }
                else if (stage.Id == Constants.Stage.Pastry)
                {
                    // Pastry checks follow the same pattern: equipment levels minus one, sale
                    // counts, interior levels as is, and counts of items past a threshold.
                    int ovenLv = StatHelper.GetEquipmentLevel(Constants.Stage.Pastry, Constants.Equipment.Oven);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pastry_1_1", ovenLv - 1);

                    int soldCake = 0;
                    taskStats.SoldItems.TryGetValue(Constants.Food.CakeBase, out soldCake);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pastry_2_1", soldCake);

                    int cakePlateLv = StatHelper.GetEquipmentLevel(Constants.Stage.Pastry, Constants.Equipment.CakePlate);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pastry_3_1", cakePlateLv - 1);

                    int ice1Lv = StatHelper.GetEquipmentLevel(Constants.Stage.Pastry, Constants.Equipment.AjilMakerFandogh);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pastry_4_1", ice1Lv - 1);

                    int soldIce1 = 0;
                    taskStats.SoldItems.TryGetValue(Constants.Food.AjilFandogh, out soldIce1);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pastry_5_1", soldIce1);

                    var opLevels6 = new int[]
                    {
                        StatHelper.GetInteriorLevel(Constants.Stage.Pastry, Constants.Interior.SpeakerPastry1),
                        StatHelper.GetInteriorLevel(Constants.Stage.Pastry, Constants.Interior.SpeakerPastry2)
                    };
                    // Higher of the two speaker levels; either speaker alone can complete the
                    // task.
                    var maxLevel6 = opLevels6.Max();
                    updated |= CheckUnlockIncremental(stage.Id, "task_pastry_6_1", maxLevel6);

                    var buyCount = new int[]
                    {
                        StatHelper.GetEquipmentLevel(Constants.Stage.Pastry, Constants.Equipment.AjilMakerFandogh),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Pastry, Constants.Equipment.AjilMakerBadoom),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Pastry, Constants.Equipment.AjilMakerPeste)
                    };
                    // Counts the three makers above level 1, giving progress 0 to 3; the same
                    // three also appear in the six-item count for task_pastry_20_1.
                    var count10 = buyCount.Count(level => level > 1);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pastry_10_1", count10);

                    int plants1Lv = StatHelper.GetInteriorLevel(Constants.Stage.Pastry, Constants.Interior.PlantsPastry1);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pastry_11_1", plants1Lv);

                    int balloonLv = StatHelper.GetInteriorLevel(Constants.Stage.Pastry, Constants.Interior.BaloonsPastry);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pastry_13_1", balloonLv);

                    int couchPastryLv = StatHelper.GetInteriorLevel(Constants.Stage.Pastry, Constants.Interior.CouchPastry);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pastry_15_1", couchPastryLv);

                    int ice2Lv = StatHelper.GetFoodLevel(Constants.Stage.Pastry, Constants.Food.AjilPeste);
                    // Reads the AjilPeste food level, not an equipment level, and subtracts one.
                    updated |= CheckUnlockIncremental(stage.Id, "task_pastry_16_1", ice2Lv - 1);

                    var buyCount20 = new int[]
                    {
                        StatHelper.GetEquipmentLevel(Constants.Stage.Pastry, Constants.Equipment.AjilMakerFandogh),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Pastry, Constants.Equipment.AjilMakerBadoom),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Pastry, Constants.Equipment.AjilMakerPeste),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Pastry, Constants.Equipment.Pashmaker),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Pastry, Constants.Equipment.Oven),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Pastry, Constants.Equipment.CakePlate)
                    };
                    // The threshold here is above level 2, so only pieces at level 3 or more
                    // count: levels {3,2,4,1,3,2} give 3.
                    var count20 = buyCount20.Count(level => level > 2);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pastry_20_1", count20);

                    var opLevels20 = new int[]
                    {
                        StatHelper.GetInteriorLevel(Constants.Stage.Pastry, Constants.Interior.FridgePastry1),
                        StatHelper.GetInteriorLevel(Constants.Stage.Pastry, Constants.Interior.FridgePastry2)
                    };
                    var maxLevel20 = opLevels20.Max();
                    // Higher of the two fridge levels.
                    updated |= CheckUnlockIncremental(stage.Id, "task_pastry_21_1", maxLevel20);
                }
                else if (stage.Id == Constants.Stage.Pizza)
                {
                    // Pizza checks reuse Oven, DeepFryer and DrinkFridge equipment ids, but read
                    // them for the Pizza stage, so they are separate from the same equipment in
                    // other stages.
                    int ovenLv = StatHelper.GetEquipmentLevel(Constants.Stage.Pizza, Constants.Equipment.Oven);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_1_1", ovenLv - 1);

                    int soldSquareBread = 0;
                    taskStats.SoldItems.TryGetValue(Constants.Food.PizzaBreadSquare, out soldSquareBread);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_2_1", soldSquareBread);

                    int pizzaPlateLv = StatHelper.GetEquipmentLevel(Constants.Stage.Pizza, Constants.Equipment.PizzaPlate);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_3_1", pizzaPlateLv - 1);

                    int deepFryerLv = StatHelper.GetEquipmentLevel(Constants.Stage.Pizza, Constants.Equipment.DeepFryer);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_4_1", deepFryerLv - 1);

                    int soldWhiteMushroom = 0;
                    taskStats.SoldItems.TryGetValue(Constants.Food.FriedMushroom, out soldWhiteMushroom);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_5_1", soldWhiteMushroom);

                    var opLevels6 = new int[]
                    {
                        StatHelper.GetInteriorLevel(Constants.Stage.Pizza, Constants.Interior.PizzaSpeaker1),
                        StatHelper.GetInteriorLevel(Constants.Stage.Pizza, Constants.Interior.PizzaSpeaker2)
                    };
                    var maxLevel6 = opLevels6.Max();
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_6_1", maxLevel6);

                    var chairLevels7 = new int[]
                    {
                        StatHelper.GetInteriorLevel(Constants.Stage.Pizza, Constants.Interior.PizzaChairs1),
                        StatHelper.GetInteriorLevel(Constants.Stage.Pizza, Constants.Interior.PizzaChairs2),
                        StatHelper.GetInteriorLevel(Constants.Stage.Pizza, Constants.Interior.PizzaChairs3)
                    };
                    // Counts the chairs with any level, giving progress 0 to 3.
                    var chairCount7 = chairLevels7.Count(level => level > 0);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_7_1", chairCount7);

                    var plantsLevels8 = new int[]
                    {
                        StatHelper.GetInteriorLevel(Constants.Stage.Pizza, Constants.Interior.PizzaPlants1),
                        StatHelper.GetInteriorLevel(Constants.Stage.Pizza, Constants.Interior.PizzaPlants2)
                    };
                    var maxLevel8 = plantsLevels8.Max();
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_8_1", maxLevel8);

                    int clockLv = StatHelper.GetInteriorLevel(Constants.Stage.Pizza, Constants.Interior.PizzaClock);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_9_1", clockLv);

                    int statueLv = StatHelper.GetInteriorLevel(Constants.Stage.Pizza, Constants.Interior.PizzaStatue);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_10_1", statueLv);

                    // Takes the garlic bread food level rather than a sales count, then subtracts
                    // one like the other food-level checks.
                    int soldGarlic = StatHelper.GetFoodLevel(Constants.Stage.Pizza, Constants.Food.ConsumableGarlicBread);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_11_1", soldGarlic - 1);

                    var buyCount12 = new int[]
                    {
                        StatHelper.GetEquipmentLevel(Constants.Stage.Pizza, Constants.Equipment.Oven),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Pizza, Constants.Equipment.PizzaPlate),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Pizza, Constants.Equipment.DrinkFridge),
                        StatHelper.GetEquipmentLevel(Constants.Stage.Pizza, Constants.Equipment.DeepFryer)
                    };
                    // Counts the four pieces at level 3 or more; DrinkFridge and DeepFryer here
                    // also feed their own tasks.
                    var count12 = buyCount12.Count(level => level > 2);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_12_1", count12);

                    int drinkLevel = StatHelper.GetEquipmentLevel(Constants.Stage.Pizza, Constants.Equipment.DrinkFridge);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_13_1", drinkLevel - 1);

                    int mushroomLv = StatHelper.GetFoodLevel(Constants.Stage.Pizza, Constants.Food.FriedMushroom);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_14_1", mushroomLv - 1);

                    var opLevels15 = new int[]
                    {
                        StatHelper.GetFoodLevel(Constants.Stage.Pizza, Constants.Food.PizzaBreadRound),
                        StatHelper.GetFoodLevel(Constants.Stage.Pizza, Constants.Food.DrinkSprite),
                        StatHelper.GetFoodLevel(Constants.Stage.Pizza, Constants.Food.ExtrasCheese),
                        StatHelper.GetFoodLevel(Constants.Stage.Pizza, Constants.Food.FriedMushroom),
                        StatHelper.GetFoodLevel(Constants.Stage.Pizza, Constants.Food.ExtrasSauce),
                        StatHelper.GetFoodLevel(Constants.Stage.Pizza, Constants.Food.ExtrasSausage),
                        StatHelper.GetFoodLevel(Constants.Stage.Pizza, Constants.Food.ExtrasMushroom),
                        StatHelper.GetFoodLevel(Constants.Stage.Pizza, Constants.Food.ExtrasPepper),
                        StatHelper.GetFoodLevel(Constants.Stage.Pizza, Constants.Food.PizzaBreadSquare),
                        StatHelper.GetFoodLevel(Constants.Stage.Pizza, Constants.Food.ExtrasOlives),
                        StatHelper.GetFoodLevel(Constants.Stage.Pizza, Constants.Food.ConsumableGarlicBread)
                    };
                    // Counts the eleven foods above level 1; FriedMushroom, PizzaBreadSquare and
                    // ConsumableGarlicBread here also feed their own tasks.
                    var unlockCount15 = opLevels15.Count(level => level > 1);
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_15_1", unlockCount15);

                    int soldRoundBread = 0;
                    taskStats.SoldItems.TryGetValue(Constants.Food.PizzaBreadRound, out soldRoundBread);
                    // A sale count from TaskStats, defaulting to 0 when the round bread has no
                    // entry.
                    updated |= CheckUnlockIncremental(stage.Id, "task_pizza_16_1", soldRoundBread);
                }
            }

            // One save and one replacement per pass, no matter how many tasks changed.
            if (updated)
            {
                // Persists the player record before the component is re-announced, so systems
                // reacting to the replacement run after the save.
                DataSerialization.SavePlayerData(player);
                // Re-raises the Player component without new values, so reactive systems watching
                // it pick up the changed task progress.
                entity.TriggerComponentReplacement(DataComponentIds.Player);
            }
        }

        /// <summary>
        /// Moves one task's progress to match current and reports whether anything changed. It
        /// returns false if the task is already unlocked or the clamped value equals the stored
        /// progress, and true otherwise, whether or not this call unlocked it.
        /// </summary>
        private bool CheckUnlockIncremental(string stageId, string id, int current)
        {
            // The player task holds the Progress and Unlocked values written below; the game task
            // supplies the fixed Steps and Description.
            var taskPlayer = StatHelper.GetPlayerTask(stageId, id);
            var taskGame = StatHelper.GetGameTask(stageId, id);

            // Once a task is unlocked it is frozen: later rises or drops in current no longer
            // touch its progress.
            if (taskPlayer.Unlocked)
            {
                return false;
            }

            // Clamps current into 0..Steps: with Steps 10, a current of -1 gives 0, 7 gives 7 and
            // 25 gives 10. Progress can also go down when current falls, because the old progress
            // is not kept as a floor.
            var updatedProgress = Mathf.Min(taskGame.Steps, Mathf.Max(0, current));
            // Equal progress means nothing to write. With Steps 0 and stored progress 0, this
            // returns before the unlock check, so such a task stays locked.
            if (updatedProgress == taskPlayer.Progress)
            {
                return false;
            }

            // The progress is written onto the task object returned by StatHelper.GetPlayerTask.
            taskPlayer.Progress = updatedProgress;
            // Unlocking happens only at exactly the step total, which the clamp above makes the
            // largest value progress can take.
            if (taskPlayer.Progress == taskGame.Steps)
            {
                taskPlayer.Unlocked = true;
                var stageGame = StatHelper.GetStage(stageId);
                // Shows a notification using the prefab and achievement icon from
                // PrefabRepository, with a title built from a fixed prefix and the stage's display
                // name, and the task description as the message.
                DoozyUI.UIManager.ShowNotification(
                    PrefabRepository.Instance.Notification,
                    4f,
                    true,
                    $"چالش {stageGame.Name}", taskGame.Description,
                    PrefabRepository.Instance.AchievementIcon,
                    null);
            }

            // True tells Execute to save and re-announce the Player component after the loop.
            return true;
        }
    }
}
