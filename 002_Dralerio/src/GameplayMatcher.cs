/*
 * Provides one cached matcher for each of the fifty gameplay component indices in
 * GameplayComponentIds, each matching entities that have that single component. On first read, a
 * property builds its matcher with Matcher.AllOf, gives it the shared
 * GameplayComponentIds.componentNames table, and stores it in a private static field. Every later
 * read returns that same instance. The properties sit in separate partial declarations of
 * GameplayMatcher and are not in index order, so a property's position says nothing about its
 * index. Within each property, the field, the AllOf argument and the returned field must all name
 * the same component, or the property would hand out a matcher for something else.
 */
using Entitas;
public partial class GameplayMatcher {
    static IMatcher _matcherCookable;
    /// <summary>
    /// Matches entities holding Cookable, index 10. Every read after the first returns the instance
    /// built on that first read.
    /// </summary>
    public static IMatcher Cookable {
        get {
            // This null check alone decides whether to build; once the field is set, every read
            // skips straight to the return.
            if(_matcherCookable == null) {
                // AllOf yields an interface type; casting to the concrete Matcher is what allows
                // componentNames to be set on the next line.
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Cookable);
                // Assigns a reference to the one shared names array rather than a copy, so all
                // matchers read from the same table; with index 10 this matcher can show
                // "Cookable".
                matcher.componentNames = GameplayComponentIds.componentNames;
                // The field gets the matcher only after its names are attached, so the cached
                // instance always carries them.
                _matcherCookable = matcher;
            }

            return _matcherCookable;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherStove;
    /// <summary>
    /// Stove is index 46, whose componentTypes entry is Dralerio.Component.Cooking.StoveComponent.
    /// </summary>
    public static IMatcher Stove {
        get {
            if(_matcherStove == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Stove);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherStove = matcher;
            }

            return _matcherStove;
        }
    }
}
public partial class GameplayMatcher {
    /// <summary>
    /// Cache for the Warmable matcher (index 48); null until the property below is first read.
    /// </summary>
    static IMatcher _matcherWarmable;
    public static IMatcher Warmable {
        get {
            if(_matcherWarmable == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Warmable);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherWarmable = matcher;
            }

            return _matcherWarmable;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherWarmer;
    /// <summary>
    /// Warmer uses the highest index, 49, the last entry in both GameplayComponentIds tables.
    /// </summary>
    public static IMatcher Warmer {
        get {
            if(_matcherWarmer == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Warmer);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherWarmer = matcher;
            }

            return _matcherWarmer;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherGarbage;
    /// <summary>
    /// Selects entities with Garbage, index 22. AllOf ignores any other components the entity also
    /// has.
    /// </summary>
    public static IMatcher Garbage {
        get {
            if(_matcherGarbage == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Garbage);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherGarbage = matcher;
            }

            return _matcherGarbage;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherRadio;
    /// <summary>
    /// Radio is index 38; like Garbage, its type lives in the Dralerio.Component.Equipment
    /// namespace.
    /// </summary>
    public static IMatcher Radio {
        get {
            if(_matcherRadio == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Radio);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherRadio = matcher;
            }

            return _matcherRadio;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherCompleter;
    /// <summary>
    /// Completer, index 8, is separate from the Complete...Event indices 4 to 7 and 9. This matcher
    /// checks only slot 8, so an entity carrying just CompleteCakeEvent does not match.
    /// </summary>
    public static IMatcher Completer {
        get {
            if(_matcherCompleter == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Completer);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherCompleter = matcher;
            }

            return _matcherCompleter;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherCake;
    /// <summary>
    /// Index 0: the matcher checks only slot 0, the Cake component.
    /// </summary>
    public static IMatcher Cake {
        get {
            if(_matcherCake == null) {
                // Passing the constant rather than a literal 0 keeps this matcher right if the
                // indices in GameplayComponentIds are renumbered.
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Cake);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherCake = matcher;
            }

            return _matcherCake;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherCholo;
    /// <summary>
    /// Cholo is index 1, next to Cake in the alphabetical index order.
    /// </summary>
    public static IMatcher Cholo {
        get {
            if(_matcherCholo == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Cholo);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherCholo = matcher;
            }

            return _matcherCholo;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherFriedMushrom;
    /// <summary>
    /// FriedMushrom, index 20, is spelled as in GameplayComponentIds; the constant, the name string
    /// and this property must all change together if it is renamed.
    /// </summary>
    public static IMatcher FriedMushrom {
        get {
            if(_matcherFriedMushrom == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.FriedMushrom);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherFriedMushrom = matcher;
            }

            return _matcherFriedMushrom;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherFries;
    /// <summary>
    /// Fries, index 21, is a separate component from CompleteFriesEvent, index 6, which has its own
    /// matcher further down.
    /// </summary>
    public static IMatcher Fries {
        get {
            if(_matcherFries == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Fries);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherFries = matcher;
            }

            return _matcherFries;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherPizza;
    /// <summary>
    /// Pizza is index 33, typed as Dralerio.Component.Material.Compound.PizzaComponent.
    /// </summary>
    public static IMatcher Pizza {
        get {
            if(_matcherPizza == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Pizza);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherPizza = matcher;
            }

            return _matcherPizza;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherSandwich;
    /// <summary>
    /// Sandwich is index 40. An entity with both Sandwich and Material matches both this matcher
    /// and Material.
    /// </summary>
    public static IMatcher Sandwich {
        get {
            if(_matcherSandwich == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Sandwich);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherSandwich = matcher;
            }

            return _matcherSandwich;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherSoup;
    /// <summary>
    /// Soup is index 42; unlike Cake, Pizza and the others in its namespace, it has no matching
    /// Complete...Event index.
    /// </summary>
    public static IMatcher Soup {
        get {
            if(_matcherSoup == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Soup);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherSoup = matcher;
            }

            return _matcherSoup;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherFiller;
    /// <summary>
    /// Filler is index 19, typed as Dralerio.Component.Material.FillerComponent.
    /// </summary>
    public static IMatcher Filler {
        get {
            if(_matcherFiller == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Filler);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherFiller = matcher;
            }

            return _matcherFiller;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherMaterial;
    /// <summary>
    /// Material is index 27. Because AllOf ignores extra components, an entity that is also a Pizza
    /// or a Pot still matches here.
    /// </summary>
    public static IMatcher Material {
        get {
            if(_matcherMaterial == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Material);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherMaterial = matcher;
            }

            return _matcherMaterial;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherPot;
    /// <summary>
    /// Pot is index 37; it has its own static field, so building it leaves every other cached
    /// matcher untouched.
    /// </summary>
    public static IMatcher Pot {
        get {
            if(_matcherPot == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Pot);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherPot = matcher;
            }

            return _matcherPot;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherRegenator;
    /// <summary>
    /// Regenator, index 39, is used under that spelling in the constant, the name table and here
    /// alike.
    /// </summary>
    public static IMatcher Regenator {
        get {
            if(_matcherRegenator == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Regenator);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherRegenator = matcher;
            }

            return _matcherRegenator;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherSpawner;
    /// <summary>
    /// Spawner is index 43, distinct from SpawnMaterialEvent at 44 even though the two are
    /// adjacent.
    /// </summary>
    public static IMatcher Spawner {
        get {
            if(_matcherSpawner == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Spawner);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherSpawner = matcher;
            }

            return _matcherSpawner;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherOccupable;
    /// <summary>
    /// Occupable is index 28, one of the three Placement types, with Placeable and Spot.
    /// </summary>
    public static IMatcher Occupable {
        get {
            if(_matcherOccupable == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Occupable);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherOccupable = matcher;
            }

            return _matcherOccupable;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherPlaceable;
    /// <summary>
    /// Placeable is index 34.
    /// </summary>
    public static IMatcher Placeable {
        get {
            if(_matcherPlaceable == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Placeable);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherPlaceable = matcher;
            }

            return _matcherPlaceable;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherSpot;
    /// <summary>
    /// Spot is index 45; its type is Dralerio.Component.Placement.SpotComponent.
    /// </summary>
    public static IMatcher Spot {
        get {
            if(_matcherSpot == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Spot);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherSpot = matcher;
            }

            return _matcherSpot;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherClickable;
    /// <summary>
    /// Clickable is index 2. Only this component is checked, not the separate ClickEvent at index
    /// 3.
    /// </summary>
    public static IMatcher Clickable {
        get {
            if(_matcherClickable == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Clickable);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherClickable = matcher;
            }

            return _matcherClickable;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherDraggable;
    /// <summary>
    /// Draggable is index 16, with DragEvent at 15 just before it in the table.
    /// </summary>
    public static IMatcher Draggable {
        get {
            if(_matcherDraggable == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Draggable);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherDraggable = matcher;
            }

            return _matcherDraggable;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherDroppable;
    /// <summary>
    /// Droppable is index 18; DropEvent at 17 has its own matcher.
    /// </summary>
    public static IMatcher Droppable {
        get {
            if(_matcherDroppable == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Droppable);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherDroppable = matcher;
            }

            return _matcherDroppable;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherInstantiable;
    /// <summary>
    /// Instantiable is index 23, typed in the Dralerio.Component.View namespace together with View.
    /// </summary>
    public static IMatcher Instantiable {
        get {
            if(_matcherInstantiable == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Instantiable);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherInstantiable = matcher;
            }

            return _matcherInstantiable;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherView;
    /// <summary>
    /// View is index 47, which resolves to "View" in componentNames.
    /// </summary>
    public static IMatcher View {
        get {
            if(_matcherView == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.View);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherView = matcher;
            }

            return _matcherView;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherCustomer;
    /// <summary>
    /// Customer is index 12, the first of the Wave types in index order.
    /// </summary>
    public static IMatcher Customer {
        get {
            if(_matcherCustomer == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Customer);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherCustomer = matcher;
            }

            return _matcherCustomer;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherDelayOrder;
    /// <summary>
    /// DelayOrder is index 13.
    /// </summary>
    public static IMatcher DelayOrder {
        get {
            if(_matcherDelayOrder == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.DelayOrder);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherDelayOrder = matcher;
            }

            return _matcherDelayOrder;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherLevel;
    /// <summary>
    /// Level is index 24; Level, LevelResult and LevelSystemConfig occupy consecutive slots 24 to
    /// 26 but each has its own matcher.
    /// </summary>
    public static IMatcher Level {
        get {
            if(_matcherLevel == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Level);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherLevel = matcher;
            }

            return _matcherLevel;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherLevelResult;
    /// <summary>
    /// LevelResult is index 25, so this matcher does not select entities that carry only Level.
    /// </summary>
    public static IMatcher LevelResult {
        get {
            if(_matcherLevelResult == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.LevelResult);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherLevelResult = matcher;
            }

            return _matcherLevelResult;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherLevelSystemConfig;
    /// <summary>
    /// LevelSystemConfig is index 26.
    /// </summary>
    public static IMatcher LevelSystemConfig {
        get {
            if(_matcherLevelSystemConfig == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.LevelSystemConfig);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherLevelSystemConfig = matcher;
            }

            return _matcherLevelSystemConfig;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherOrder;
    /// <summary>
    /// Order is index 29, separate from OrderSatisfiedEvent at 30 and SatisfyOrderEvent at 41.
    /// </summary>
    public static IMatcher Order {
        get {
            if(_matcherOrder == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.Order);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherOrder = matcher;
            }

            return _matcherOrder;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherPickableGold;
    /// <summary>
    /// PickableGold is index 31; PickGoldEvent at 32 has its own matcher.
    /// </summary>
    public static IMatcher PickableGold {
        get {
            if(_matcherPickableGold == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.PickableGold);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherPickableGold = matcher;
            }

            return _matcherPickableGold;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherCookEvent;
    /// <summary>
    /// CookEvent is index 11, typed as Dralerio.Event.Cooking.CookEvent. Event matchers are built
    /// exactly like component matchers.
    /// </summary>
    public static IMatcher CookEvent {
        get {
            if(_matcherCookEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.CookEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherCookEvent = matcher;
            }

            return _matcherCookEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherPlaceInStoveEvent;
    /// <summary>
    /// PlaceInStoveEvent is index 35.
    /// </summary>
    public static IMatcher PlaceInStoveEvent {
        get {
            if(_matcherPlaceInStoveEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.PlaceInStoveEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherPlaceInStoveEvent = matcher;
            }

            return _matcherPlaceInStoveEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherCompleteCakeEvent;
    /// <summary>
    /// CompleteCakeEvent is index 4. It shares nothing with Cake at 0, so an entity needs this
    /// exact slot to match.
    /// </summary>
    public static IMatcher CompleteCakeEvent {
        get {
            if(_matcherCompleteCakeEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.CompleteCakeEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherCompleteCakeEvent = matcher;
            }

            return _matcherCompleteCakeEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherCompleteCholoEvent;
    /// <summary>
    /// CompleteCholoEvent is index 5.
    /// </summary>
    public static IMatcher CompleteCholoEvent {
        get {
            if(_matcherCompleteCholoEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.CompleteCholoEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherCompleteCholoEvent = matcher;
            }

            return _matcherCompleteCholoEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherCompleteFriesEvent;
    /// <summary>
    /// CompleteFriesEvent is index 6.
    /// </summary>
    public static IMatcher CompleteFriesEvent {
        get {
            if(_matcherCompleteFriesEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.CompleteFriesEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherCompleteFriesEvent = matcher;
            }

            return _matcherCompleteFriesEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherCompletePizzaEvent;
    /// <summary>
    /// CompletePizzaEvent is index 7.
    /// </summary>
    public static IMatcher CompletePizzaEvent {
        get {
            if(_matcherCompletePizzaEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.CompletePizzaEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherCompletePizzaEvent = matcher;
            }

            return _matcherCompletePizzaEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherCompleteSandwichEvent;
    /// <summary>
    /// CompleteSandwichEvent is index 9, placed after Completer (8) by the case-insensitive order.
    /// </summary>
    public static IMatcher CompleteSandwichEvent {
        get {
            if(_matcherCompleteSandwichEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.CompleteSandwichEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherCompleteSandwichEvent = matcher;
            }

            return _matcherCompleteSandwichEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherDestroyMaterialEvent;
    /// <summary>
    /// DestroyMaterialEvent is index 14, typed in Dralerio.Event.Material.
    /// </summary>
    public static IMatcher DestroyMaterialEvent {
        get {
            if(_matcherDestroyMaterialEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.DestroyMaterialEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherDestroyMaterialEvent = matcher;
            }

            return _matcherDestroyMaterialEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherOrderSatisfiedEvent;
    /// <summary>
    /// OrderSatisfiedEvent is index 30.
    /// </summary>
    public static IMatcher OrderSatisfiedEvent {
        get {
            if(_matcherOrderSatisfiedEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.OrderSatisfiedEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherOrderSatisfiedEvent = matcher;
            }

            return _matcherOrderSatisfiedEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherPickGoldEvent;
    /// <summary>
    /// PickGoldEvent is index 32.
    /// </summary>
    public static IMatcher PickGoldEvent {
        get {
            if(_matcherPickGoldEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.PickGoldEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherPickGoldEvent = matcher;
            }

            return _matcherPickGoldEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherPlaceInWarmerEvent;
    /// <summary>
    /// PlaceInWarmerEvent is index 36; unlike PlaceInStoveEvent, its type lives in
    /// Dralerio.Event.Material.
    /// </summary>
    public static IMatcher PlaceInWarmerEvent {
        get {
            if(_matcherPlaceInWarmerEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.PlaceInWarmerEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherPlaceInWarmerEvent = matcher;
            }

            return _matcherPlaceInWarmerEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherSatisfyOrderEvent;
    /// <summary>
    /// SatisfyOrderEvent is index 41.
    /// </summary>
    public static IMatcher SatisfyOrderEvent {
        get {
            if(_matcherSatisfyOrderEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.SatisfyOrderEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherSatisfyOrderEvent = matcher;
            }

            return _matcherSatisfyOrderEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherSpawnMaterialEvent;
    /// <summary>
    /// SpawnMaterialEvent is index 44.
    /// </summary>
    public static IMatcher SpawnMaterialEvent {
        get {
            if(_matcherSpawnMaterialEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.SpawnMaterialEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherSpawnMaterialEvent = matcher;
            }

            return _matcherSpawnMaterialEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherClickEvent;
    /// <summary>
    /// ClickEvent is index 3, typed as Dralerio.Event.Touch.ClickEvent.
    /// </summary>
    public static IMatcher ClickEvent {
        get {
            if(_matcherClickEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.ClickEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherClickEvent = matcher;
            }

            return _matcherClickEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherDragEvent;
    /// <summary>
    /// DragEvent is index 15.
    /// </summary>
    public static IMatcher DragEvent {
        get {
            if(_matcherDragEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.DragEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherDragEvent = matcher;
            }

            return _matcherDragEvent;
        }
    }
}
public partial class GameplayMatcher {
    static IMatcher _matcherDropEvent;
    /// <summary>
    /// DropEvent is index 17, the last of the fifty matchers here; together they cover every index
    /// from 0 to 49 exactly once.
    /// </summary>
    public static IMatcher DropEvent {
        get {
            if(_matcherDropEvent == null) {
                var matcher = (Matcher)Matcher.AllOf(GameplayComponentIds.DropEvent);
                matcher.componentNames = GameplayComponentIds.componentNames;
                _matcherDropEvent = matcher;
            }

            // Returns the cached matcher; from the second read on, this is the only step that
            // runs.
            return _matcherDropEvent;
        }
    }
}
