// Stands in for the Unity stage scenes (dralerioi, kababi, pastry, pizza): GameKernel with its preload prefabs,
// the level-design nodes the shipped levels' orders need (customer and food spots, spawners, stoves, pots, the
// garbage bin, the stage's equipment) with the data files' equipment and food ids, and the in-level tutorial spots.
// A running level's board is printed as it changes, so a player of the host sees each step.
using System;
using System.Collections.Generic;
using System.Linq;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Component.Placement;
using Dralerio.Component.Wave;
using Dralerio.LevelDesign;
using Dralerio.Views;
using Entitas;
using UnityEngine;
using static Dralerio.Host.Make;

namespace Dralerio.Host
{
    using Component = UnityEngine.Component;

    /// <summary>
    /// Builds each stage scene with the same sequence: Kernel first, which adds GameKernel, Board
    /// and an optional debug view, then the customer spots, spawners, equipment spots, pots, fridge
    /// and garbage the stage's orders use.
    /// </summary>
    public static class StageScenes
    {
        /// <summary>Registers the stage scenes, each under its stage id (the scene name Kernel loads).</summary>
        public static void Register()
        {
            // The names match Scenes.StageIds, and the indexes 3 to 6 follow the Manager scene's
            // 2.
            HostLoop.RegisterScene("dralerioi", 3, Dralerioi);
            HostLoop.RegisterScene("kababi", 4, Kababi);
            HostLoop.RegisterScene("pastry", 5, Pastry);
            HostLoop.RegisterScene("pizza", 6, Pizza);
        }

        // Sandwich (bread + cooked dralerio from the pan), fries (potato from the fryer into a box), cola.
        private static void Dralerioi()
        {
            // This reads the repository that the Manager scene created and filled.
            var repository = PrefabRepository.Instance;
            // These food views are added to GameKernel.PreloadPrefabs through
            // Prefabs.LevelPrefabs.
            var kernel = Kernel(repository.SandwichView, repository.MealView, repository.PotatoView, repository.FriesView);
            Customers("sandwich_customer", "sandwich_order", "sandwich_gold");
            Spawner("BreadSpawner", MaterialType.Bread, 0, SpotType.Sandwich, "sandwich_bread");
            Spots("Sandwich", SpotType.Sandwich, EquipmentType.TableTop, null, "sandwich_plate");
            // The exact type is stored as an int because MaterialExactType serves every material
            // kind. Board.Material casts it back according to the MaterialType.
            Spawner("MealSpawner", MaterialType.Meal, (int)MealType.Dralerio, SpotType.Pan, "sandwich_meal");
            Spots("Pan", SpotType.Pan, EquipmentType.FryingPan, StoveType.Pan, "sandwich_pan");
            Spawner("PotatoSpawner", MaterialType.Potato, 0, SpotType.Basket);
            Spots("Basket", SpotType.Basket, EquipmentType.Fryer, StoveType.Basket);
            // With no equipment and no stove, this gives three plain Fries spots and no
            // UpgradableEquipment objects.
            Spots("Fries", SpotType.Fries, null, null);
            Fridge(DrinkType.Cola, "sandwich_drink");
            // The samosas pot is built like a drink fridge, but it carries the Consumable material
            // and gets no blank view.
            var samosas = Add<RegenablePot>("Samosas");
            samosas.MaterialType = MaterialType.Consumable;
            samosas.MaterialExactType = (int)ConsumableType.Samosas;
            samosas.gameObject.AddComponent<BoxCollider2D>();
            Spot("samosas", samosas);
            // The three burn tutorial spots are all pinned on the garbage bin.
            Garbage("burn_1", "burn_2", "burn_2_1");
            // These three tutorial spots are pinned on the GameKernel object, since this stage has
            // no node of their own for them.
            foreach (var id in new[] { "extras", "warmer", "sauce" })
                Spot(id, kernel);
        }

        // Cholo: bread from the furnace (tap it, then drag it on the plate) and koobideh from the brazier; doogh.
        private static void Kababi()
        {
            var repository = PrefabRepository.Instance;
            Kernel(repository.CholoView, repository.MealKababView);
            Customers("cholo_customer", "rice_customer");
            Spawner("MealSpawner", MaterialType.Meal, (int)MealType.Koobideh, SpotType.Manghal, "cholo_meal");
            Spots("Manghal", SpotType.Manghal, EquipmentType.Manghal, StoveType.Manghal, "cholo_manghal");
            // The furnace is a FillablePot that holds CholoBase bread. It gets a collider and a
            // blank FillablePotView.
            var furnace = Add<FillablePot>("Furnace");
            furnace.MaterialType = MaterialType.CholoBase;
            furnace.MaterialExactType = (int)CholoBase.Bread;
            furnace.gameObject.AddComponent<BoxCollider2D>();
            Blank(furnace.gameObject.AddComponent<FillablePotView>());
            Spot("cholo_furnace", furnace);
            Spots("Cholo", SpotType.Cholo, null, null, "cholo_plate");
            // Besides the drink, the fridge carries three tutorial spots that belong to other
            // dishes.
            Fridge(DrinkType.Doogh, "rice_pot", "kababi_extras", "kababi_soup");
            Garbage();
        }

        // Cake: a mold from its spawner into the empty cake, dough from the dough table, baked in the oven; cola.
        private static void Pastry()
        {
            var repository = PrefabRepository.Instance;
            Kernel(repository.CakeView);
            Customers("cake_customer");
            Spawner("MoldSpawner", MaterialType.CakeGhaleb, (int)CakeType.Cake, SpotType.Cake, "cake_mold");
            Spots("Cake", SpotType.Cake, EquipmentType.CakePlate, null);
            // The dough table: a spot the pot's view (a prefab, as the pot node wants one) is put on.
            var table = Node<Spot>("CakeBase", SpotType.None, 0);
            var dough = table.gameObject.AddComponent<Pot>();
            dough.MaterialType = MaterialType.CakeBase;
            // The dough pot holds one portion and starts full.
            dough.Capacity = dough.Remaining = 1;
            dough.ViewPrefab = Prefab("CakeBaseView");
            // The view prefab gets an EntityLink and a BoxCollider2D.
            dough.ViewPrefab.AddComponent<EntityLink>();
            dough.ViewPrefab.AddComponent<BoxCollider2D>();
            Spot("cake_base", table);
            Spots("Oven", SpotType.Oven, EquipmentType.Oven, StoveType.Oven, "cake_oven");
            Fridge(DrinkType.Cola, "pastry_dressing", "pastry_fruits", "cupcake");
            Garbage();
        }

        // Pizza: the dough from its spawner into the empty pizza, baked in the oven; sprite.
        private static void Pizza()
        {
            var repository = PrefabRepository.Instance;
            Kernel(repository.PizzaView);
            // Called with no tutorial spots, this still builds all four customer spots.
            Customers();
            Spawner("DoughSpawner", MaterialType.PizzaBread, (int)PizzaType.Round, SpotType.Pizza);
            Spots("Pizza", SpotType.Pizza, EquipmentType.PizzaPlate, null);
            Spots("Oven", SpotType.Oven, EquipmentType.Oven, StoveType.Oven);
            Fridge(DrinkType.Sprite);
            Garbage();
        }

        /// <summary>
        /// Adds the GameKernel with its preload list and a Board. A LevelDebugView is added only
        /// when Prefabs.DebugOverlays is set. The kernel is returned so callers can pin tutorial
        /// spots on it.
        /// </summary>
        private static GameKernel Kernel(params GameObject[] food)
        {
            var kernel = Add<GameKernel>("GameKernel");
            kernel.PreloadPrefabs = Prefabs.LevelPrefabs(PrefabRepository.Instance, food);
            Add<Board>("Board");
            if (Prefabs.DebugOverlays)
                Add<LevelDebugView>("LevelDebug");
            return kernel;
        }

        /// <summary>Customer0..3, the spots customers (and the delays between them) take; the tutorials pin the first to 1.</summary>
        private static void Customers(params string[] tutorialSpots)
        {
            // This gives Customer0 to Customer3 with Index 0 to 3.
            for (var i = 0; i < 4; i++)
            {
                var spot = Node<Spot>("Customer" + i, SpotType.Customer, i);
                // Only Customer1 carries the tutorial spots, so every id given is pinned on that
                // one node.
                if (i == 1)
                    foreach (var id in tutorialSpots)
                        Spot(id, spot);
            }
        }

        /// <summary>
        /// Adds a spawner that hands out the given material and exact type to spots of the target
        /// type. If a tutorial spot is given, it is pinned on the spawner.
        /// </summary>
        private static void Spawner(string name, MaterialType material, int exact, SpotType target, string tutorialSpot = null)
        {
            var spawner = Add<Spawner>(name);
            spawner.MaterialType = material;
            spawner.MaterialExactType = exact;
            spawner.TargetSpotType = target;
            if (tutorialSpot != null)
                Spot(tutorialSpot, spawner);
        }

        /// <summary>
        /// The spots of a piece of equipment, NAME0..2: tier 1 (2 portions) makes the first two, tier 2 the third;
        /// with a stove the spots cook what sits on them; with equipment scenery, one object per tier.
        /// </summary>
        private static void Spots(string name, SpotType type, EquipmentType? equipment, StoveType? stove, string tutorialSpot = null)
        {
            for (var i = 0; i < 3; i++)
            {
                var spot = Node<Spot>(name + i, type, i);
                if (stove != null)
                {
                    var node = spot.gameObject.AddComponent<Stove>();
                    node.StoveType = stove.Value;
                    node.IsOn = true;
                    // Of the stove kinds used here, only the Oven makes its spots droppable. Pan,
                    // Basket and Manghal spots get false.
                    node.IsDroppable = stove == StoveType.Oven;
                }
                // Only the first spot, NAME0, carries the tutorial spot.
                if (i == 0 && tutorialSpot != null)
                    Spot(tutorialSpot, spot);
            }
            if (equipment == null)
                return;
            // Concatenating the nullable enum gives its value's name, so a FryingPan makes
            // "FryingPan_2" with portions 2..2 and "FryingPan_3" with portions 3..3.
            for (var portions = 2; portions <= 3; portions++)
            {
                var scenery = Add<UpgradableEquipment>(equipment + "_" + portions);
                scenery.EquipmentType = equipment.Value;
                scenery.MinPortions = scenery.MaxPortion = portions;
            }
        }

        /// <summary>
        /// Adds a node of type T under the name and sets its SpotType and Index. Every node made
        /// here is occupable.
        /// </summary>
        private static T Node<T>(string name, SpotType type, int index) where T : Spot
        {
            var spot = Add<T>(name);
            spot.SpotType = type;
            spot.Index = index;
            spot.IsOccupable = true;
            return spot;
        }

        /// <summary>
        /// Unlike Spots, the fridge gets a single UpgradableEquipment covering portions 2 to 3
        /// rather than one object per tier.
        /// </summary>
        private static void Fridge(DrinkType drink, params string[] tutorialSpots)
        {
            var fridge = Add<RegenablePot>("DrinkFridge");
            fridge.MaterialType = MaterialType.Drink;
            fridge.MaterialExactType = (int)drink;
            fridge.gameObject.AddComponent<BoxCollider2D>();
            Blank(fridge.gameObject.AddComponent<RegenablePotView>());
            foreach (var id in tutorialSpots)
                Spot(id, fridge);
            var scenery = Add<UpgradableEquipment>("Fridge");
            scenery.EquipmentType = EquipmentType.Fridge;
            scenery.MinPortions = 2;
            scenery.MaxPortion = 3;
        }

        /// <summary>
        /// Adds the stage's garbage bin and pins each given tutorial spot on it. With no ids, it is
        /// just the bin.
        /// </summary>
        private static void Garbage(params string[] tutorialSpots)
        {
            var garbage = Add<Garbage>("Garbage");
            foreach (var id in tutorialSpots)
                Spot(id, garbage);
        }

        private static T Blank<T>(T view) where T : Component
        {
            return Prefabs.Blank(view);
        }

        /// <summary>What a running level shows: the board, the level's time and gold, and the debug window when placed.</summary>
        public static void Describe()
        {
            var pool = Pools.sharedInstance.gameplay;
            // Nothing is printed while no level is running, because there is no GameKernel, no
            // gameplay pool or no level component.
            if (GameKernel.Instance == null || pool == null || !pool.hasLevel)
                return;
            var level = pool.level;
            // Both times are rounded to whole seconds. For example, 12.6 s elapsed with Time 90
            // and ExtraTime 10 prints "13/100 s".
            Console.WriteLine($"level {level.Data.Id}: {level.TimeElapsed:0}/{level.Data.Time + level.ExtraTime:0} s" + (level.Ended ? ", ended" : ""));
            // Passing true adds each waiting customer's remaining seconds, which the change-only
            // print in LateUpdate leaves out.
            foreach (var line in Board.Lines(pool, true))
                Console.WriteLine("  " + line.Value);
            foreach (var order in UnityEngine.Object.FindObjectsOfType<OrderDebugView>())
                Console.WriteLine("  order debug view on " + order.GetComponent<EntityLink>().Entity.placeable.Spot.spot.Id + ": " + order.IdText.text);
            var debug = UnityEngine.Object.FindObjectOfType<LevelDebugView>();
            if (debug != null)
            {
                GUI.output = Console.Out;
                // SendMessage calls OnGUI on the debug object's components while GUI.output points
                // at the console. Resetting output to null afterwards limits the redirect to this
                // one call.
                debug.gameObject.SendMessage("OnGUI");
                GUI.output = null;
            }
        }
    }

    /// <summary>Prints each change of a running level's board, one line per spot, pot, customer or result.</summary>
    public class Board : MonoBehaviour
    {
        /// <summary>
        /// Holds the text last printed per line key. A line is printed again only when its text for
        /// that key changes.
        /// </summary>
        private readonly Dictionary<string, string> _shown = new Dictionary<string, string>();

        /// <summary>
        /// LateUpdate runs after every Update of the frame, so the lines reflect that frame's
        /// changes.
        /// </summary>
        private void LateUpdate()
        {
            var pool = Pools.sharedInstance.gameplay;
            if (GameKernel.Instance == null || pool == null || !pool.hasLevel)
                return;
            // Timers are off here because a countdown changes every second and would reprint each
            // waiting customer's line.
            foreach (var line in Lines(pool, false))
            {
                if (_shown.TryGetValue(line.Key, out var shown) && shown == line.Value)
                    continue;
                _shown[line.Key] = line.Value;
                Console.WriteLine("[level] " + line.Value);
            }
            // The in-level tutorial's text as each step shows it (a tap counts only 1.5 s after the step shows).
            var tutorial = Dralerio.Tutorial.TutorialManager.Instance;
            // The text is empty when there is no tutorial manager, no running tutorial, or when
            // the view's text is inactive.
            var text = tutorial != null && tutorial.IsTutorialRunning() && tutorial.View.Text.isActiveAndEnabled ? tutorial.View.Text.text : "";
            // An empty text is stored too, so a step whose text hides and then shows again is
            // printed a second time.
            if (!_shown.TryGetValue("tutorial", out var said) || said != text)
            {
                _shown["tutorial"] = text;
                if (text != "")
                    Console.WriteLine("[tutorial] " + text);
            }
        }

        /// <summary>Lines by key; with timers, the customers' patience left is added.</summary>
        public static List<KeyValuePair<string, string>> Lines(Pool pool, bool timers)
        {
            // Builds one keyed line per occupable spot, per unplaced spawner or pot, for the level
            // totals, and for the result once one exists. The same list serves LateUpdate and
            // Describe.
            var lines = new List<KeyValuePair<string, string>>();
            var placed = pool.GetEntities(GameplayMatcher.Placeable);
            // Spots are sorted by id so that the lines keep a stable order from frame to frame.
            foreach (var spot in pool.GetEntities(Matcher.AllOf(GameplayMatcher.Spot, GameplayMatcher.View, GameplayMatcher.Occupable)).OrderBy(s => s.spot.Id))
            {
                // Every placed entity on this spot is described. Entities that OnSpot skips (null)
                // are dropped, and several items are joined with "; ".
                var on = placed.Where(e => e.placeable.Spot == spot).Select(e => OnSpot(spot.spot.Id, e, timers)).Where(text => text != null).ToList();
                lines.Add(new KeyValuePair<string, string>(spot.spot.Id, on.Count == 0 ? spot.spot.Id + ": free" : string.Join("; ", on)));
            }
            // Material entities with a view but no placement, such as spawners and pots, are keyed
            // by their GameObject's name. Entities whose object was destroyed are skipped.
            foreach (var node in pool.GetEntities(Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Material)).Where(e => !e.hasPlaceable && e.view.GameObject != null))
            {
                var name = node.view.GameObject.name;
                var text = node.hasSpawner ? "tap to take " + Material(node.material.Type, node.material.ExactType) : Item(node);
                lines.Add(new KeyValuePair<string, string>(name, name + ": " + text));
            }
            var level = pool.level;
            // The tip is cast to int, which truncates it, so 7.8 tip gold prints as 7.
            lines.Add(new KeyValuePair<string, string>("level", $"gold {level.GoldGained} + tip {(int)level.TipGoldGained}, xp {level.XpGained}, served {level.CustomersServed}, lost {level.CustomersLost}"));
            if (pool.hasLevelResult)
            {
                var result = pool.levelResult;
                // The first-clear part is added only when the reward gems plus the reward gold
                // exceed zero.
                lines.Add(new KeyValuePair<string, string>("result", $"result: {(result.Success ? "success" : "failed")}, {result.StarsGained} stars, gold {result.TotalGoldGained}, xp {result.XpGained}"
                    + (result.RewardGem + result.RewardGold > 0 ? $", first-clear reward {result.RewardGem} gems {result.RewardGold} gold" : "")));
            }
            return lines;
        }

        /// <summary>
        /// Describes one entity on a spot: a customer with its order, gold to pick up, or an item.
        /// It returns null for a destroyed view, a delayed order, or an entity with no view.
        /// </summary>
        private static string OnSpot(string spot, Entity entity, bool timers)
        {
            // Unity's null check is also true for a destroyed GameObject, so items that are
            // already gone are skipped.
            if (entity.hasView && entity.view.GameObject == null)
                return null;
            // The handle joins the spot id with the object name minus "(Clone)". For example,
            // "Customer(Clone)" on Customer1 becomes "Customer1/Customer".
            var handle = entity.hasView ? spot + "/" + entity.view.GameObject.name.Replace("(Clone)", "") : spot;
            if (entity.hasCustomer)
            {
                var customer = entity.customer;
                var order = customer.Order.order;
                var text = $"{handle}: {customer.Data.Id} {customer.State.ToString().ToLower()}, {customer.Mood.ToString().ToLower()}, wants {Order(order)}";
                // Only a waiting customer gets the drop hint, plus the seconds left when timers
                // are on.
                if (customer.State == CustomerState.Waiting)
                    text += (timers ? $", {order.Data.TotalTime - order.TimeElapsed:0} s left" : "") + " (drop on " + spot + "/OrderView)";
                return text;
            }
            if (entity.hasDelayOrder)
                return null;
            if (entity.hasPickableGold)
            {
                var gold = entity.pickableGold;
                return $"{handle}: {gold.Gold} gold, {(int)gold.Tip} tip, {gold.Xp} xp (tap)";
            }
            return entity.hasView ? handle + ": " + Item(entity) : null;
        }

        /// <summary>
        /// The food components are checked in a fixed order and the first match gives the text. An
        /// entity with none of them is named by its material. The cooking stage, pot fill, baking
        /// state and drag hint are appended after that.
        /// </summary>
        private static string Item(Entity e)
        {
            string text;
            if (e.hasSandwich)
                text = "sandwich " + (e.sandwich.Meal == MealType.None ? "bread" : "bread + " + e.sandwich.Meal) + Extras(e.sandwich.Extras, e.sandwich.Sauce);
            else if (e.hasCholo)
                text = "cholo " + e.cholo.Base + " + " + e.cholo.Meal + Extras(e.cholo.Extras, SauceType.None);
            else if (e.hasCake)
                text = "cake " + e.cake.Type + (e.cake.HasBase ? " with base" : " no base") + (e.cake.Cooked ? ", baked" : "");
            else if (e.hasPizza)
                text = "pizza " + e.pizza.Type + Extras(e.pizza.Extras, SauceType.None) + (e.pizza.Cooked ? ", baked" : "");
            else if (e.hasFries)
                text = e.fries.HasPotato ? "fries" + Extras(null, e.fries.Sauces.FirstOrDefault()) : "empty fries box";
            else
                text = Material(e.material.Type, e.material.ExactType);
            if (e.hasCookable && e.cookable.Stage != CookingStage.None)
                text += ", " + e.cookable.Stage.ToString().ToLower();
            // The capacity is shown only when it is above zero. Remaining 2 of capacity 3 gives "
            // 2/3", and capacity 0 gives just " 2".
            if (e.hasPot)
                text += " " + e.pot.Remaining + (e.pot.Capacity > 0 ? "/" + e.pot.Capacity : "");
            // A filler that is running prints "(baking)". An idle one prints "(tap to bake)" only
            // when its pot's Remaining is zero.
            if (e.hasFiller)
                text += e.filler.Enabled ? " (baking)" : e.pot.Remaining == 0 ? " (tap to bake)" : "";
            return text + (e.hasDraggable ? " (drag)" : "");
        }

        private static string Order(OrderComponent order)
        {
            // The order lists sandwiches, then choloes, cakes, pizzas, fries, drinks, soups, fried
            // mushrooms, pashmaks and ajils, joined with " + ". An order with nothing left prints
            // "nothing more".
            var items = order.Sandwiches.Select(s => "sandwich(" + s.Meal + Extras(s.Extras, s.Sauce) + ")")
                .Concat(order.Choloes.Select(c => "cholo(" + c.Base + " + " + c.Meal + Extras(c.Extras, SauceType.None) + ")"))
                .Concat(order.Cakes.Select(c => "cake(" + c.Type + ")"))
                .Concat(order.Pizzas.Select(p => "pizza(" + p.Type + Extras(p.Extras, SauceType.None) + ")"))
                .Concat(order.Fries.Select(f => "fries" + Extras(null, f.Sauces.FirstOrDefault())))
                .Concat(order.Drinks.Select(d => "drink " + d))
                .Concat(order.Soups.Select(s => "soup"))
                .Concat(order.FriedMushrooms.Select(m => "fried mushrooms"))
                .Concat(order.Pashmaks.Select(p => "pashmak " + p))
                .Concat(order.Ajils.Select(a => "ajil " + a)).ToList();
            return items.Count == 0 ? "nothing more" : string.Join(" + ", items);
        }

        private static string Extras(IEnumerable<ExtrasType> extras, SauceType sauce)
        {
            // A null extras list counts as empty, so fries, which pass null, show only their
            // sauce.
            var all = (extras ?? Enumerable.Empty<ExtrasType>()).Select(x => x.ToString()).ToList();
            if (sauce != SauceType.None)
                all.Add(sauce.ToString());
            // A sauce other than None is added after the extras. With one extra X and sauce Y the
            // suffix is " with X, Y", and with neither it is empty.
            return all.Count == 0 ? "" : " with " + string.Join(", ", all);
        }

        private static string Material(MaterialType type, int exact)
        {
            // The int exact type is cast back to the enum that belongs to its MaterialType. Types
            // not listed here print only the MaterialType name.
            switch (type)
            {
                case MaterialType.Meal: return ((MealType)exact).ToString();
                case MaterialType.Drink: return ((DrinkType)exact).ToString();
                case MaterialType.CholoBase: return "bread (" + (CholoBase)exact + ")";
                case MaterialType.CakeGhaleb: return "cake mold (" + (CakeType)exact + ")";
                case MaterialType.PizzaBread: return "pizza dough (" + (PizzaType)exact + ")";
                case MaterialType.Extras: return ((ExtrasType)exact).ToString();
                case MaterialType.Consumable: return ((ConsumableType)exact).ToString();
                case MaterialType.Sauce: return ((SauceType)exact).ToString();
                default: return type.ToString();
            }
        }
    }
}
