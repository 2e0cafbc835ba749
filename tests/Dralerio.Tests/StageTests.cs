// A level of each stage played through the host's stage scenes and the game's own systems (with the in-level
// tutorials), by the host's commands for a player's touches, and the rules that play rests on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DoozyUI;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Component.Touch;
using Dralerio.Component.Wave;
using Dralerio.Host;
using Dralerio.Tutorial;
using Dralerio.Ui.Controllers;
using Dralerio.Ui.Views;
using Dralerio.Utilities;
using Entitas;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using Xunit;

namespace Dralerio.Tests
{
    /// <summary>A level started from the level list, and a player's taps and drags on its board, through the host's commands.</summary>
    public static class Level
    {
        /// <summary>
        /// Every helper reads entities from the gameplay pool of the shared Pools instance, so it
        /// sees only the level that is running at the time.
        /// </summary>
        public static Pool Pool => Pools.sharedInstance.gameplay;

        /// <summary>The in-level tutorials a dralerioi level may start, marked watched when a test is not about them.</summary>
        public static readonly string[] DralerioiTutorials = { "sandwich", "burn", "samosas" };

        /// <summary>A new game (the menu's intro tutorial closed), the stage unlocked, and its first level played from the menu.</summary>
        public static string Play(string stage, params string[] tutorialsDone)
        {
            // HostGame.Launch returns the save folder, which Play passes back so tests can read
            // saved stars from it.
            var folder = HostGame.Launch();
            // Setting terminate and calling Skip(1) close the menu's intro tutorial, so the
            // presses below reach their buttons.
            TutorialManager.Instance.terminate = true;
            TutorialManager.Instance.Skip(1);
            foreach (var id in tutorialsDone)
                StatHelper.SetTutorialDone(id);
            // UnlockStage runs only for a stage the new player lacks, so a stage that is already
            // there keeps its state.
            if (!HostGame.Player.Stages.ContainsKey(stage))
                StageController.Instance.UnlockStage(stage);
            // The presses follow the menu path: back, the stage's Play button, the level list,
            // then Play on the first level.
            HostGame.Do("back", "press Play_" + stage, "press Levels", "press PlayLevel");
            Started();
            return folder;
        }

        public static void Started()
        {
            // Waits up to 20 seconds for the in-game HUD, then lets 0.6 seconds run before the
            // first command.
            Assert.True(HostLoop.RunUntil(() => HostGame.Visible("hud_ingame"), 20f));
            Run(0.6f);
        }

        /// <summary>
        /// Both run the host loop with Game.Step. Run lasts a fixed span. RunUntil stops once the
        /// condition holds or the time runs out, and returns whether the condition held.
        /// </summary>
        public static void Run(float seconds) => HostLoop.Run(seconds, Game.Step);

        public static bool RunUntil(Func<bool> condition, float seconds = 30f) => HostLoop.RunUntil(condition, seconds, Game.Step);

        public static void Tap(string path) => HostGame.Do("tap " + path);

        public static void Drag(string from, string to) => HostGame.Do("drag " + from + " " + to);

        /// <summary>
        /// The wait comes before the press, so a call made just as a tutorial step starts still
        /// finds its tap button.
        /// </summary>
        public static void TutorialTap()
        {
            Run(1.6f);
            HostGame.Do("press TutorialTap");
        }

        /// <summary>The spot of the first customer waiting for an order that has the item, once one waits.</summary>
        public static string Customer(Func<OrderComponent, bool> wants)
        {
            Entity customer = null;
            // The customer is captured inside the lambda, so the entity matched on the last check
            // is the one returned. Only waiting customers that have a spot and whose order passes
            // wants are counted.
            Assert.True(RunUntil(() => (customer = Pool.GetEntities(GameplayMatcher.Customer).FirstOrDefault(c =>
                c.customer.State == CustomerState.Waiting && c.hasPlaceable && wants(c.customer.Order.order))) != null));
            // Another 0.2 seconds run after the customer is first seen waiting, before its spot id
            // is returned.
            Run(0.2f);
            return customer.placeable.Spot.spot.Id;
        }

        /// <summary>
        /// Single throws if no customer, or more than one, sits at the spot.
        /// </summary>
        public static OrderComponent OrderAt(string spot) => Pool.GetEntities(GameplayMatcher.Customer)
            .Single(c => c.hasPlaceable && c.placeable.Spot.spot.Id == spot).customer.Order.order;

        /// <summary>
        /// Customers are excluded, so only board items match. The result is null when nothing but a
        /// customer, or nothing at all, is on that spot.
        /// </summary>
        public static Entity On(string spot) => Pool.GetEntities(GameplayMatcher.Placeable).FirstOrDefault(e => e.placeable.Spot.hasView && e.placeable.Spot.spot.Id == spot && !e.hasCustomer);

        /// <summary>Serves the order at the spot and picks up the gold the customer leaves.</summary>
        public static void Serve(string item, string spot)
        {
            // The order view is found under the customer's spot path. After the drop, the
            // customer's gold appears at spot/PickableGold and a tap collects it.
            Drag(item, spot + "/OrderView");
            Tap(spot + "/PickableGold");
        }

        public static LevelResultComponent Result()
        {
            // 150 seconds is enough to cover a whole level, which may end only when its time runs
            // out.
            Assert.True(RunUntil(() => Pool.hasLevelResult, 150f));
            return Pool.levelResult;
        }

        /// <summary>
        /// Reads stars from the save file through HostGame.Save, not from HostGame.Player.
        /// GetProperty throws if the level was never saved.
        /// </summary>
        public static int SavedStars(string folder, string stage, string level) => HostGame.Save(folder).GetProperty("Stages")
            .GetProperty(stage).GetProperty("LevelStars").GetProperty(level).GetInt32();
    }

    [Collection("Game")]
    public class StageTests
    {
        [Fact]
        public void Dralerioi_SandwichAndColaServed_ResultSaved_BackToTheMenu_NextLevelStartsClean()
        {
            // With the dralerioi tutorials marked done, the test waits for a sandwich customer
            // before any cooking starts.
            var folder = Level.Play("dralerioi", Level.DralerioiTutorials);
            var spot = Level.Customer(order => order.Sandwiches.Count > 0);
            Level.Tap("BreadSpawner");
            Level.Tap("MealSpawner");
            // 4.2 seconds cook the meal in the pan. FoodCooksThenBurns shows that 6 more seconds
            // burn it.
            Level.Run(4.2f);
            // The cooked meal goes from Pan0 onto the bread at Sandwich0, and that sandwich is
            // then served.
            Level.Drag("Pan0/MealView", "Sandwich0/SandwichView");
            Level.Serve("Sandwich0/SandwichView", spot);
            Level.Serve("DrinkFridge", Level.Customer(order => order.Drinks.Count > 0));

            var result = Level.Result();
            Assert.True(result.Success);
            Assert.Equal(2, result.CustomersServed);
            // Serving both customers gives the full three stars here.
            Assert.Equal(3, result.StarsGained);
            Level.Run(3f);
            Assert.True(HostGame.Visible("PostGamePage"));
            Assert.Equal(3, Level.SavedStars(folder, "dralerioi", "level_g01"));
            // 300 is the new player's starting gold. The expected total adds the gold picked up in
            // the level and the level's reward gold.
            Assert.Equal(300 + result.TotalGoldGained + result.RewardGold, HostGame.Player.Gold);

            HostGame.Do("press Continue");
            // After Continue the GameKernel instance is gone, so nothing of the finished level
            // keeps running.
            Assert.Null(GameKernel.Instance);
            Assert.True(HostGame.Visible("KitchenUpgradePage"));
            HostGame.Do("press Levels", "press NextLevel");
            Level.Started();
            // The next level has a zero served count, no result and an empty pan, so no state from
            // the previous level carried over.
            Assert.Equal("level_g02", Level.Pool.level.Data.Id);
            Assert.Equal(0, Level.Pool.level.CustomersServed);
            Assert.False(Level.Pool.hasLevelResult);
            Assert.Null(Level.On("Pan0"));
        }

        [Fact]
        public void Kababi_CholoTutorialRunsToItsEnd_CholoAndDooghServed()
        {
            // No tutorials are marked done, so the cholo tutorial runs inside the level.
            var folder = Level.Play("kababi");
            // Waits until the tutorial is running and its first step is shown.
            Assert.True(Level.RunUntil(() => TutorialManager.Instance.IsTutorialRunning() && HostGame.Visible("Tutorial_1")));
            Level.TutorialTap();
            Level.Tap("Furnace");
            Level.Tap("MealSpawner");
            Level.Run(4.2f);
            // The Furnace's item and then the kabab from Manghal0 are both dropped on Cholo0,
            // building the cholo the tutorial walks through.
            Level.Drag("Furnace", "Cholo0/CholoView");
            Level.Drag("Manghal0/MealKababView", "Cholo0/CholoView");
            Level.TutorialTap();
            // The last tutorial tap ends the tutorial and stores its progress under cholo.
            Assert.False(TutorialManager.Instance.IsTutorialRunning());
            Assert.True(StatHelper.GetTutorialProgress("cholo"));

            // Customer1 is served directly by spot, without waiting through Level.Customer.
            Level.Serve("Cholo0/CholoView", "Customer1");
            Level.Serve("DrinkFridge", Level.Customer(order => order.Drinks.Count > 0));
            var result = Level.Result();
            Assert.True(result.Success);
            Assert.Equal(0, result.CustomersLost);
            Assert.Equal(result.StarsGained, Level.SavedStars(folder, "kababi", "level_k01"));
        }

        [Fact]
        public void Pastry_CakeBakedInTheOvenAndServed()
        {
            // The cake tutorial is marked done, so only the level itself runs.
            var folder = Level.Play("pastry", "cake");
            var spot = Level.Customer(order => order.Cakes.Count > 0);
            Level.Tap("MoldSpawner");
            Level.Drag("CakeBase/CakeBaseView", "Cake0/CakeView");
            Level.Drag("Cake0/CakeView", "Oven0");
            // The cake is raw right after going into the oven, and 5.2 seconds later it is cooked.
            Assert.Equal(CookingStage.Raw, Level.On("Oven0").cookable.Stage);
            Level.Run(5.2f);
            Assert.True(Level.On("Oven0").cake.Cooked);
            // The cake is taken from the oven's own CakeView path.
            Level.Serve("Oven0/CakeView", spot);
            Assert.Equal(1, Level.Pool.level.CustomersServed);
            Assert.True(Level.Pool.level.GoldGained > 0);
        }

        [Fact]
        public void Pizza_PizzaBakedAndSpriteServed_LevelWon()
        {
            var folder = Level.Play("pizza");
            var spot = Level.Customer(order => order.Pizzas.Count > 0);
            Level.Tap("DoughSpawner");
            // The pizza at Pizza0 goes straight into Oven0, and 5.2 seconds bake it before it is
            // served.
            Level.Drag("Pizza0/PizzaView", "Oven0");
            Level.Run(5.2f);
            Level.Serve("Oven0/PizzaView", spot);
            Level.Serve("DrinkFridge", Level.Customer(order => order.Drinks.Count > 0));
            var result = Level.Result();
            Assert.True(result.Success);
            Assert.Equal(result.StarsGained, Level.SavedStars(folder, "pizza", "level_pi01"));
        }
    }

    [Collection("Game")]
    public class LevelRuleTests
    {
        [Fact]
        public void FoodCooksThenBurns_BurntFoodIsRefusedAndGoesToTheGarbage()
        {
            Level.Play("dralerioi", Level.DralerioiTutorials);
            Level.Tap("BreadSpawner");
            Level.Tap("MealSpawner");
            // The meal is raw at once, cooked by 4.2 seconds, and burnt 6 seconds after that.
            Assert.Equal(CookingStage.Raw, Level.On("Pan0").cookable.Stage);
            Level.Run(4.2f);
            Assert.Equal(CookingStage.Cooked, Level.On("Pan0").cookable.Stage);
            Level.Run(6f);
            Assert.Equal(CookingStage.Burnt, Level.On("Pan0").cookable.Stage);
            Level.Drag("Pan0/MealView", "Sandwich0/SandwichView");
            // Burnt food dropped on bread is refused: the sandwich still has no meal and the food
            // stays in the pan.
            Assert.Equal(MealType.None, Level.On("Sandwich0").sandwich.Meal);
            // The garbage takes the burnt meal, empties Pan0 and adds one burnt dish to the
            // player's stats.
            Level.Drag("Pan0/MealView", "Garbage");
            Assert.Null(Level.On("Pan0"));
            Assert.Equal(1, HostGame.Player.Stats.TotalBurntDishes);
        }

        [Fact]
        public void TheBurnTutorialStopsTheLevelUntilTheBurntMealIsThrownAway()
        {
            // burn is left out of the done list so its tutorial starts when the meal burns.
            // achievement is marked done as well.
            Level.Play("dralerioi", "sandwich", "samosas", "achievement");
            var exceptions = new List<string>();
            // Exceptions are gathered from Unity's log, because they appear there rather than
            // failing the test.
            Application.logMessageReceived += (condition, stackTrace, type) => { if (type == LogType.Exception) exceptions.Add(condition); };
            Level.Tap("BreadSpawner");
            Level.Tap("MealSpawner");
            Assert.True(Level.RunUntil(() => TutorialManager.Instance.IsTutorialRunning()));
            // Level time is held while the tutorial runs.
            Assert.False(Level.Pool.levelSystemConfig.EnableLevelTimeAdvance);
            Level.TutorialTap();
            Level.TutorialTap();
            // Thrown away while the hint still moves onto its spot: the tutorial ends at once.
            Level.Drag("Pan0/MealView", "Garbage");
            // One second lets the tutorial end and time resume. The log check covers an ending
            // that happens while the hint is still moving.
            Level.Run(1f);
            Assert.False(TutorialManager.Instance.IsTutorialRunning());
            Assert.True(Level.Pool.levelSystemConfig.EnableLevelTimeAdvance);
            Assert.DoesNotContain(exceptions, condition => condition.StartsWith("NullReferenceException"));
        }

        [Fact]
        public void AnOrderTakesOnlyTheMatchingItem_ExtrasAndSaucesCount()
        {
            Level.Play("dralerioi", Level.DralerioiTutorials);
            var spot = Level.Customer(order => order.Sandwiches.Count > 0);
            Level.Tap("BreadSpawner");
            // Plain bread does not match the ordered sandwich, so the drop is refused: the bread
            // stays on Sandwich0 and the order is unchanged.
            Level.Drag("Sandwich0/SandwichView", spot + "/OrderView");
            Assert.NotNull(Level.On("Sandwich0"));
            Assert.Single(Level.OrderAt(spot).Sandwiches);

            Level.Tap("MealSpawner");
            Level.Run(4.2f);
            Level.Drag("Pan0/MealView", "Sandwich0/SandwichView");
            // A material entity and a DropEvent naming the sandwich are created directly in the
            // pool, so ketchup reaches the sandwich without a touch command.
            var sauce = Level.Pool.CreateEntity().AddMaterial(MaterialType.Sauce, (int)SauceType.Ketchup);
            Level.Pool.CreateEntity().AddDropEvent(Level.On("Sandwich0"), DropState.Drop, sauce, DropType.None);
            Level.Run(0.2f);
            Assert.Equal(SauceType.Ketchup, Level.On("Sandwich0").sandwich.Sauce);
            // The sandwich with ketchup no longer matches the order, so it is refused as well.
            Level.Drag("Sandwich0/SandwichView", spot + "/OrderView");
            Assert.NotNull(Level.On("Sandwich0"));

            Level.Tap("BreadSpawner");
            Level.Tap("MealSpawner");
            Level.Run(4.2f);
            // A second sandwich, without sauce, is built on Sandwich1 and is accepted.
            Level.Drag("Pan0/MealView", "Sandwich1/SandwichView");
            Level.Serve("Sandwich1/SandwichView", spot);
            Assert.Equal(1, Level.Pool.level.CustomersServed);
        }

        [Fact]
        public void ACustomerGrowsImpatientAndLeavesWhenTheOrderRunsOut()
        {
            Level.Play("dralerioi", Level.DralerioiTutorials);
            var spot = Level.Customer(order => order.Sandwiches.Count > 0);
            var customer = Level.Pool.GetEntities(GameplayMatcher.Customer).Single(c => c.hasPlaceable && c.placeable.Spot.spot.Id == spot);
            // The customer is still normal at 20 seconds, angry by 47, and lost by 60.5 with its
            // state at Outro.
            Level.Run(20f);
            Assert.Equal(CustomerMood.Normal, customer.customer.Mood);
            Level.Run(27f);
            Assert.Equal(CustomerMood.Angry, customer.customer.Mood);
            Level.Run(13.5f);
            Assert.Equal(1, Level.Pool.level.CustomersLost);
            Assert.Equal(CustomerState.Outro, customer.customer.State);
            Level.Run(3f);
            // Commands.Run is used so the failure can be read from Commands.LastError. The
            // ArgumentException shows the order view is gone 3 seconds after the customer leaves.
            Commands.Run("drag DrinkFridge " + spot + "/OrderView");
            Assert.IsType<ArgumentException>(Commands.LastError);
        }

        [Fact]
        public void ServingRewindsTheOrderClock_StarsFollowTheGoldTargets_TheLevelEndsOnTime()
        {
            var folder = Level.Play("pastry", "cake");
            // The second customer wants a cake and a cola: the cola alone rewinds the order by the level's overtime.
            var spot = Level.Customer(order => order.Cakes.Count > 0 && order.Drinks.Count > 0);
            var order = Level.OrderAt(spot);
            Level.Run(12f);
            // waited holds the order clock before the cola is dropped.
            var waited = order.TimeElapsed;
            Level.Drag("DrinkFridge", spot + "/OrderView");
            Assert.Empty(order.Drinks);
            // The order clock falls back by the level's OvertimeExtension, with 0.5 seconds
            // allowed for time that passes while the drag is handled.
            Assert.InRange(order.TimeElapsed, waited - Level.Pool.level.Data.OvertimeExtension, waited - Level.Pool.level.Data.OvertimeExtension + 0.5f);

            // With the customers' patience held (as the tutorials hold it), the level runs to its time and the
            // customers still waiting are lost; the cola alone (3 gold and its tip) is under the first gold target.
            Level.Pool.levelSystemConfig.EnableOrderTimeElapse = false;
            // Result waits past the level's time plus any extra time before the level ends.
            var result = Level.Result();
            Assert.True(Level.Pool.level.TimeElapsed > Level.Pool.level.Data.Time + Level.Pool.level.ExtraTime);
            Assert.Equal(2, result.CustomersLost);
            // The cola earns at least 1 gold but stays below the first target, which gives zero
            // stars and a failed level.
            Assert.InRange(result.TotalGoldGained, 1, Level.Pool.level.Data.GoldTargets[0] - 1);
            Assert.Equal(0, result.StarsGained);
            Assert.False(result.Success);
            // A failed level writes no stars for level_pa01 into the save.
            Assert.False(HostGame.Save(folder).GetProperty("Stages").GetProperty("pastry").GetProperty("LevelStars").TryGetProperty("level_pa01", out _));
        }

        [Fact]
        public void LosingFocusPausesTheLevel_ThePausePageCoversTheBoard_ResumeGoesOn()
        {
            Level.Play("pizza");
            // The pause command shows the pause page and sets Unity's time scale to 0.
            HostGame.Do("pause");
            Assert.True(HostGame.Visible("PausePage"));
            Assert.Equal(0f, Time.timeScale);
            var time = Level.Pool.level.TimeElapsed;
            // The pause page covers the board, so the tap fails with an ArgumentException and no
            // pizza is started.
            Commands.Run("tap DoughSpawner");
            Assert.IsType<ArgumentException>(Commands.LastError);
            Level.Run(2f);
            // Two seconds of the host loop leave level time unchanged while the time scale is 0.
            Assert.Equal(time, Level.Pool.level.TimeElapsed);
            Assert.Equal(PizzaType.None, Level.On("Pizza0").pizza.Type);
            // The host's resume and the page's Resume button bring the time scale back to 1, and
            // level time moves on.
            HostGame.Do("resume", "press Resume");
            Level.Run(1f);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Level.Pool.level.TimeElapsed > time);
        }

        [Fact]
        public void DebugOverlaysShowTheWaveWindowAndOrderIds()
        {
            // The overlay flag is static and shared, so the finally block resets it along with the
            // console to keep it out of later tests.
            Prefabs.DebugOverlays = true;
            var look = new StringWriter();
            var console = Console.Out;
            string spot;
            try
            {
                Level.Play("pizza");
                spot = Level.Customer(order => order.Pizzas.Count > 0);
                // Console output is captured only around the look command, whose printed text
                // carries the overlays' labels.
                Console.SetOut(look);
                HostGame.Do("look");
            }
            finally
            {
                Console.SetOut(console);
                Prefabs.DebugOverlays = false;
            }
            // The look output must name the order debug view on the spot with 0, the wave debug
            // label and the level id. The full output serves as the failure message.
            Assert.True(look.ToString().Contains("order debug view on " + spot + ": 0"), look.ToString());
            Assert.Contains("[Wave Debug]", look.ToString());
            Assert.Contains("level_pi01", look.ToString());
        }
    }
}
