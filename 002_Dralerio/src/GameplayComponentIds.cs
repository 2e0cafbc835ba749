/*
 * Gives each gameplay component a fixed integer index and keeps two parallel tables,
 * componentNames and componentTypes, so that entry i of each describes the component with index i.
 * The constants run from 0 to 49 with no gaps, in alphabetical order of their names ignoring case,
 * and TotalComponents gives their count. GameplayMatcher passes these constants to Matcher.AllOf
 * and hands componentNames to each matcher it builds. Event types take indices from the same range
 * as ordinary components.
 */
using Entitas;
using Entitas.CodeGenerator;
/// <summary>
/// To add, remove or rename a component, change the constant, TotalComponents, both arrays at the
/// same position, and any matcher that uses that index. If any of these is left out, names and
/// types end up on the wrong index.
/// </summary>
public static class GameplayComponentIds {
    /// <summary>
    /// Cake at 0 lines up with componentNames[0], "Cake", and componentTypes[0], CakeComponent.
    /// </summary>
    public const int Cake = 0;
    public const int Cholo = 1;
    public const int Clickable = 2;
    /// <summary>
    /// ClickEvent (3) sits among plain components because the one alphabetical list mixes events
    /// and components; componentTypes[3] is Dralerio.Event.Touch.ClickEvent.
    /// </summary>
    public const int ClickEvent = 3;
    public const int CompleteCakeEvent = 4;
    public const int CompleteCholoEvent = 5;
    public const int CompleteFriesEvent = 6;
    public const int CompletePizzaEvent = 7;
    public const int Completer = 8;
    /// <summary>
    /// Completer (8) comes before CompleteSandwichEvent (9) because the order ignores case: after
    /// "Complete", 'r' sorts ahead of 's'. The same rule puts Cookable (10) before CookEvent (11).
    /// </summary>
    public const int CompleteSandwichEvent = 9;
    public const int Cookable = 10;
    public const int CookEvent = 11;
    public const int Customer = 12;
    public const int DelayOrder = 13;
    public const int DestroyMaterialEvent = 14;
    public const int DragEvent = 15;
    public const int Draggable = 16;
    public const int DropEvent = 17;
    public const int Droppable = 18;
    public const int Filler = 19;
    public const int FriedMushrom = 20;
    public const int Fries = 21;
    public const int Garbage = 22;
    public const int Instantiable = 23;
    public const int Level = 24;
    public const int LevelResult = 25;
    public const int LevelSystemConfig = 26;
    public const int Material = 27;
    public const int Occupable = 28;
    public const int Order = 29;
    public const int OrderSatisfiedEvent = 30;
    public const int PickableGold = 31;
    public const int PickGoldEvent = 32;
    public const int Pizza = 33;
    public const int Placeable = 34;
    public const int PlaceInStoveEvent = 35;
    public const int PlaceInWarmerEvent = 36;
    public const int Pot = 37;
    public const int Radio = 38;
    public const int Regenator = 39;
    public const int Sandwich = 40;
    public const int SatisfyOrderEvent = 41;
    public const int Soup = 42;
    public const int Spawner = 43;
    public const int SpawnMaterialEvent = 44;
    public const int Spot = 45;
    public const int Stove = 46;
    public const int View = 47;
    public const int Warmable = 48;
    public const int Warmer = 49;

    /// <summary>
    /// Equals the number of constants above, one more than the highest index, 49. It must grow with
    /// every new component.
    /// </summary>
    public const int TotalComponents = 50;

    /// <summary>
    /// Indexed by component index: componentNames[GameplayComponentIds.Cookable] is
    /// componentNames[10], "Cookable". It holds 50 entries, matching TotalComponents, and
    /// GameplayMatcher attaches this same array to every matcher it builds.
    /// </summary>
    public static readonly string[] componentNames = {
        "Cake",
        "Cholo",
        "Clickable",
        "ClickEvent",
        "CompleteCakeEvent",
        "CompleteCholoEvent",
        "CompleteFriesEvent",
        "CompletePizzaEvent",
        "Completer",
        "CompleteSandwichEvent",
        "Cookable",
        "CookEvent",
        "Customer",
        "DelayOrder",
        "DestroyMaterialEvent",
        "DragEvent",
        "Draggable",
        "DropEvent",
        "Droppable",
        "Filler",
        "FriedMushrom",
        "Fries",
        "Garbage",
        "Instantiable",
        "Level",
        "LevelResult",
        "LevelSystemConfig",
        "Material",
        "Occupable",
        "Order",
        "OrderSatisfiedEvent",
        "PickableGold",
        "PickGoldEvent",
        "Pizza",
        "Placeable",
        "PlaceInStoveEvent",
        "PlaceInWarmerEvent",
        "Pot",
        "Radio",
        "Regenator",
        "Sandwich",
        "SatisfyOrderEvent",
        "Soup",
        "Spawner",
        "SpawnMaterialEvent",
        "Spot",
        "Stove",
        "View",
        "Warmable",
        "Warmer"
    };

    /// <summary>
    /// Parallel to componentNames, so Stove = 46 gives componentTypes[46], StoveComponent. Classes
    /// from the Dralerio.Component and Dralerio.Event namespaces share the one index range, so a
    /// new type has to be inserted at the same position as its name.
    /// </summary>
    public static readonly System.Type[] componentTypes = {
        typeof(Dralerio.Component.Material.Compound.CakeComponent),
        typeof(Dralerio.Component.Material.Compound.CholoComponent),
        typeof(Dralerio.Component.Touch.ClickableComponent),
        typeof(Dralerio.Event.Touch.ClickEvent),
        typeof(Dralerio.Event.Material.CompleteCakeEvent),
        typeof(Dralerio.Event.Material.CompleteCholoEvent),
        typeof(Dralerio.Event.Material.CompleteFriesEvent),
        typeof(Dralerio.Event.Material.CompletePizzaEvent),
        typeof(Dralerio.Component.Material.CompleterComponent),
        typeof(Dralerio.Event.Material.CompleteSandwichEvent),
        typeof(Dralerio.Component.Cooking.CookableComponent),
        typeof(Dralerio.Event.Cooking.CookEvent),
        typeof(Dralerio.Component.Wave.CustomerComponent),
        typeof(Dralerio.Component.Wave.DelayOrderComponent),
        typeof(Dralerio.Event.Material.DestroyMaterialEvent),
        typeof(Dralerio.Event.Touch.DragEvent),
        typeof(Dralerio.Component.Touch.DraggableComponent),
        typeof(Dralerio.Event.Touch.DropEvent),
        typeof(Dralerio.Component.Touch.DroppableComponent),
        typeof(Dralerio.Component.Material.FillerComponent),
        typeof(Dralerio.Component.Material.Compound.FriedMushromComponent),
        typeof(Dralerio.Component.Material.Compound.FriesComponent),
        typeof(Dralerio.Component.Equipment.GarbageComponent),
        typeof(Dralerio.Component.View.InstantiableComponent),
        typeof(Dralerio.Component.Wave.LevelComponent),
        typeof(Dralerio.Component.Wave.LevelResultComponent),
        typeof(Dralerio.Component.Wave.LevelSystemConfigComponent),
        typeof(Dralerio.Component.Material.MaterialComponent),
        typeof(Dralerio.Component.Placement.OccupableComponent),
        typeof(Dralerio.Component.Wave.OrderComponent),
        typeof(Dralerio.Event.Material.OrderSatisfiedEvent),
        typeof(Dralerio.Component.Wave.PickableGoldComponent),
        typeof(Dralerio.Event.Material.PickGoldEvent),
        typeof(Dralerio.Component.Material.Compound.PizzaComponent),
        typeof(Dralerio.Component.Placement.PlaceableComponent),
        typeof(Dralerio.Event.Cooking.PlaceInStoveEvent),
        typeof(Dralerio.Event.Material.PlaceInWarmerEvent),
        typeof(Dralerio.Component.Material.PotComponent),
        typeof(Dralerio.Component.Equipment.RadioComponent),
        typeof(Dralerio.Component.Material.RegenatorComponent),
        typeof(Dralerio.Component.Material.Compound.SandwichComponent),
        typeof(Dralerio.Event.Material.SatisfyOrderEvent),
        typeof(Dralerio.Component.Material.Compound.SoupComponent),
        typeof(Dralerio.Component.Material.SpawnerComponent),
        typeof(Dralerio.Event.Material.SpawnMaterialEvent),
        typeof(Dralerio.Component.Placement.SpotComponent),
        typeof(Dralerio.Component.Cooking.StoveComponent),
        typeof(Dralerio.Component.View.ViewComponent),
        typeof(Dralerio.Component.Cooking.WarmableComponent),
        typeof(Dralerio.Component.Cooking.WarmerComponent)
    };
}
