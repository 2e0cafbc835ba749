/*
 * Kitchen equipment kinds, numbered 0 (Fridge) to 10 (PizzaPlate).
 */
namespace Dralerio.LevelDesign {
    public enum EquipmentType {
        Fridge,
        FryingPan,
        TableTop,
        FoodWarmer,
        Fryer,
        AjilMaker,
        Pashmaker,
        Oven,
        Manghal,
        CakePlate,
        PizzaPlate
    }
}
