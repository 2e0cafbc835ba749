namespace Dralerio.Component.Material {
    /// <summary>
    /// Twelve members numbered 0 to 11, Tomato first and Fish last.
    /// </summary>
    public enum ExtrasType {
        Tomato,
        Pickles,
        Lettuce,
        Narenj,
        Herbs,
        Pepper,
        Olives,
        Mushroom,
        Cheese,
        Sausage,
        Sauce,
        Fish
    }
}
