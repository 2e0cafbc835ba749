namespace Dralerio.Component.Material {
    /// <summary>
    /// Eleven members numbered 0 to 10, Tomato first and Sauce last.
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
        Sauce
    }
}
