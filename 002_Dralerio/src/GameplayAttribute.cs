/*
 * Marks component classes for the Entitas pool named "Gameplay".
 */
using Entitas.CodeGenerator;

public class GameplayAttribute : PoolAttribute {
    public GameplayAttribute() : base("Gameplay") {
    }
}
