// Stands in for the Unity prefabs of a level that PrefabRepository holds: the food and dish views, the order
// bubble and its item views, the customers and the gold a served customer leaves. Each is a GameObject with the
// components the code looks up (its view, EntityLink for the relays, a collider for dragging) and blank art.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Dralerio.LevelDesign;
using Dralerio.Views;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;
using static Dralerio.Host.Make;

namespace Dralerio.Host
{
    using Component = UnityEngine.Component;
    using Object = UnityEngine.Object;

    public static partial class Prefabs
    {
        /// <summary>Set (DRALERIO_DEBUG_OVERLAYS=1) to put the debug overlays in the level: order ids, the wave window.</summary>
        public static bool DebugOverlays = Environment.GetEnvironmentVariable("DRALERIO_DEBUG_OVERLAYS") == "1";

        /// <summary>
        /// Every prefab and sound name of the level is set here. Foods and dishes come from Item,
        /// order item views are Blank over a bare prefab, the gold gets a collider of its own, and
        /// one customer is made for each id in the database. The sound fields hold plain names.
        /// </summary>
        static partial void FillLevelPrefabs(PrefabRepository repository)
        {
            repository.MealView = Item<MealView>("MealView");
            repository.MealKababView = Item<MealKababView>("MealKababView");
            // Passing EntityLink as the view type makes Item add only the link and the collider,
            // with no view component and no blank art.
            repository.SandwichView = Item<EntityLink>("SandwichView");
            repository.CholoView = Item<CholoView>("CholoView");
            repository.CakeView = Item<CakeView>("CakeView");
            repository.PizzaView = Item<PizzaView>("PizzaView");
            repository.CookingExtrasView = Item<CookingExtrasView>("CookingExtrasView");
            repository.CookedBreadView = Item<CookedBreadView>("CookedBreadView");
            repository.FriesView = Item<FriesView>("FriesView");
            repository.FriedMushroomView = Item<FriedMushroomView>("FriedMushroomView");
            repository.SoupView = Item<EntityLink>("SoupView");
            repository.PotatoView = Item<PotatoView>("PotatoView");
            repository.AjilPesteView = Item<EntityLink>("AjilPesteView");
            repository.AjilFandoghView = Item<EntityLink>("AjilFandoghView");
            repository.AjilBadoomView = Item<EntityLink>("AjilBadoomView");

            repository.OrderView = OrderBubble();
            // Order item views get blank art but neither an EntityLink nor a collider.
            // DelayOrderDebugView below is left unblanked.
            repository.OrderSandwichView = Blank(Prefab<OrderSandwichView>("OrderSandwichView")).gameObject;
            repository.OrderCholoView = Blank(Prefab<OrderCholoView>("OrderCholoView")).gameObject;
            repository.OrderCakeView = Blank(Prefab<OrderCakeView>("OrderCakeView")).gameObject;
            repository.OrderPizzaView = Blank(Prefab<OrderPizzaView>("OrderPizzaView")).gameObject;
            repository.OrderFriesView = Blank(Prefab<OrderFriesView>("OrderFriesView")).gameObject;
            repository.OrderFriedMushroomView = Blank(Prefab<OrderFriedMushroomView>("OrderFriedMushroomView")).gameObject;
            repository.OrderSoupView = Blank(Prefab<OrderSoupView>("OrderSoupView")).gameObject;
            repository.OrderDrinkView = Blank(Prefab<OrderDrinkView>("OrderDrinkView")).gameObject;
            repository.OrderPashmakView = Blank(Prefab<OrderPashmakView>("OrderPashmakView")).gameObject;
            repository.OrderAjilView = Blank(Prefab<OrderAjilView>("OrderAjilView")).gameObject;
            repository.DelayOrderDebugView = Prefab<DelayOrderDebugView>("DelayOrderDebugView").gameObject;

            // The gold needs a collider so it can be picked like a board item, but it gets no
            // EntityLink.
            var gold = Blank(Prefab<PickableGoldView>("PickableGold"));
            gold.gameObject.AddComponent<BoxCollider2D>();
            repository.PickableGold = gold.gameObject;
            // Customers follow the order of the lines in the Customers sheet, one CustomerPrefab
            // per id.
            repository.Customers = CustomerIds().Select(id => new PrefabRepository.CustomerPrefab { CustomerId = id, Prefab = Customer(id) }).ToArray();
            repository.CustomerQuickDeliverySound = "CustomerQuickDelivery";
            repository.CustomerQuickDeliveryDrinkSound = "CustomerQuickDeliveryDrink";
            repository.CustomerNormalDeliverySound = "CustomerNormalDelivery";
            repository.CustomerLateDeliverySound = "CustomerLateDelivery";
        }

        /// <summary>The prefabs a stage's GameKernel preloads: what its level instantiates.</summary>
        public static GameObject[] LevelPrefabs(PrefabRepository repository, params GameObject[] food)
        {
            // The order bubble and the gold come first, then the given food, then every customer
            // prefab. Duplicates are kept.
            return new[] { repository.OrderView, repository.PickableGold }.Concat(food)
                .Concat(repository.Customers.Select(customer => customer.Prefab)).ToArray();
        }

        // A food or dish on the board: its view, the entity link the relays need and a collider to drag it by.
        private static GameObject Item<T>(string name) where T : Component
        {
            var item = Prefab(name);
            // The link and the collider come before the view. When T is EntityLink, the check
            // below keeps a second EntityLink from being added.
            item.AddComponent<EntityLink>();
            item.AddComponent<BoxCollider2D>();
            if (typeof(T) != typeof(EntityLink))
                Blank(item.AddComponent<T>());
            return item;
        }

        private static GameObject OrderBubble()
        {
            // The bubble is not blanked: only its timer bar and orders root are set. DebugOverlays
            // is read from the environment once, but it is public, so it can be changed before
            // this runs.
            var order = Prefab<OrderView>("OrderView");
            order.TimerBarImage = Img("TimerBar", order);
            order.OrdersRoot = Obj("Orders", order).GetComponent<RectTransform>();
            if (DebugOverlays)
                order.gameObject.AddComponent<OrderDebugView>().IdText = Txt("Id", order);
            return order.gameObject;
        }

        private static GameObject Customer(string id)
        {
            var customer = Blank(Prefab<CustomerView>(id));
            // These assignments come after Blank, so they replace whatever Blank may have put in
            // these fields.
            customer.OrderParent = Obj("OrderParent", customer).transform;
            customer.IntroDialogue = "CustomerIntro";
            return customer.gameObject;
        }

        private static string[] CustomerIds()
        {
            // The whole array is built inside the using block because JsonElements stop being
            // valid once the JsonDocument is disposed. If no sheet is named Customers, First
            // throws. A missing property makes GetProperty throw.
            using (var json = JsonDocument.Parse(File.ReadAllText(Path.Combine(Settings.Data, "GameData", "Database.json"))))
            {
                return json.RootElement.GetProperty("sheets").EnumerateArray().First(sheet => sheet.GetProperty("name").GetString() == "Customers")
                    .GetProperty("lines").EnumerateArray().Select(line => line.GetProperty("Id").GetString()).ToArray();
            }
        }

        /// <summary>
        /// Blank art for a view: each art reference and list the view reads that is still empty gets blank
        /// sprites, images or child objects; a list whose entries are keyed by a type gets one entry per type,
        /// any other list one entry per upgrade level (3).
        /// </summary>
        public static T Blank<T>(T view) where T : class
        {
            // A component's transform becomes the owner of the children that get created. A plain
            // object has no owner, so it only receives sprites, because BlankOne returns null for
            // everything else when the owner is null.
            Fill(view, (view as Component)?.transform, 0);
            return view;
        }

        private static void Fill(object target, Transform owner, int depth)
        {
            const BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // The walk climbs the base types but stops at UnityEngine's own assembly and at
            // object, so only fields declared by game types are filled.
            for (var type = target.GetType(); type != null && type.Assembly != typeof(Object).Assembly && type != typeof(object); type = type.BaseType)
            {
                // DeclaredOnly makes each level list only its own fields, so an inherited field is
                // not visited twice.
                foreach (var field in type.GetFields(fields | BindingFlags.DeclaredOnly))
                {
                    // This follows Unity's serialization rule: only public fields or fields marked
                    // SerializeField.
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    var value = field.GetValue(target);
                    // An array is replaced when it is null or empty. Any other field is replaced
                    // when it is null or is a UnityEngine.Object that equals null through its
                    // overloaded ==. Value-type fields are never null, so they are skipped.
                    if (field.FieldType.IsArray && (value == null || ((Array)value).Length == 0))
                        field.SetValue(target, BlankArray(field.FieldType.GetElementType(), field.Name, owner, depth));
                    else if (value == null || value is Object o && o == null)
                        field.SetValue(target, BlankOne(field.FieldType, field.Name, owner, depth));
                }
            }
        }

        private static Array BlankArray(Type element, string name, Transform owner, int depth)
        {
            // Entries keyed by types get one entry per combination of their enum fields (e.g. meal and base).
            var keys = element.GetFields().Where(f => f.FieldType.IsEnum).ToArray();
            // The result is the cartesian product of the enum values, starting from one empty
            // combination. For example, enum fields with 3 and 2 values give 3 and then 6
            // combinations.
            var combinations = keys.Aggregate(new[] { new object[0] }.AsEnumerable(),
                (all, key) => all.SelectMany(c => Enum.GetValues(key.FieldType).Cast<object>().Select(v => c.Append(v).ToArray()))).ToArray();
            // Keyed entries that also name an upgrade level (e.g. a cake type's mold level) get one per level too.
            var keyedLevel = keys.Length > 0 ? element.GetFields().FirstOrDefault(f => f.FieldType == typeof(int) && f.Name.EndsWith("Level")) : null;
            var levels = keyedLevel != null ? 3 : 1;
            // A keyed element gets combinations times levels entries (6 × 3 = 18). An unkeyed one
            // gets 3. An enum with no values makes the count 0.
            var count = keys.Length > 0 ? combinations.Length * levels : 3;
            var array = Array.CreateInstance(element, count);
            for (var i = 0; i < count; i++)
            {
                // Each entry's name gets its index appended, so the children are told apart.
                var entry = BlankOne(element, name + i, owner, depth);
                // Entry i takes combination i / levels. With 3 levels, entries 0–2 share
                // combination 0, and the level below sets them to i % 3 + 1, which is 1, 2, 3.
                for (var k = 0; entry != null && k < keys.Length; k++)
                    keys[k].SetValue(entry, combinations[i / levels][k]);
                if (entry != null && keyedLevel != null)
                    keyedLevel.SetValue(entry, i % levels + 1);
                // An unkeyed element with an int field named Level is numbered 1 to 3. An entry
                // that comes back null leaves its slot null.
                if (entry != null && keys.Length == 0 && element.GetField("Level") is FieldInfo level && level.FieldType == typeof(int))
                    level.SetValue(entry, i + 1);
                array.SetValue(entry, i);
            }
            return array;
        }

        private static object BlankOne(Type type, string name, Transform owner, int depth)
        {
            // Sprites are made whatever the owner or depth, always 64 by 64.
            if (type == typeof(Sprite))
                return new Sprite(name, new Rect(0, 0, 64, 64));
            // The depth cap stops the recursion through nested components and serializable
            // classes. Without an owner, nothing could be parented.
            if (owner == null || depth > 3)
                return null;
            if (type == typeof(GameObject))
                return Obj(name, owner).gameObject;
            if (type == typeof(Transform) || type == typeof(RectTransform))
                return Obj(name, owner).transform;
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                // Each component sits on a new child of the owner. Only game components are filled
                // in turn; UnityEngine's own are left as they are.
                var component = Obj(name, owner).AddComponent(type);
                if (type.Assembly != typeof(Object).Assembly)
                    Fill(component, component.transform, depth + 1);
                return component;
            }
            // A plain [Serializable] class is created through its parameterless constructor, which
            // must exist or Activator throws. It is filled with the same owner, so its children
            // also go under the view.
            if (type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && type.GetCustomAttribute<SerializableAttribute>() != null)
            {
                var entry = Activator.CreateInstance(type);
                Fill(entry, owner, depth + 1);
                return entry;
            }
            // Strings, interfaces, abstract components and other types stay null.
            return null;
        }
    }
}
