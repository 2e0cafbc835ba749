/*
 * Gameplay-pool Entitas components, one per composite dish, that record which parts a dish has so
 * far. Bool flags mark single parts, enum fields hold a one-of choice such as meal, sauce or base,
 * and HashSets hold parts that may be combined.
 */
using Entitas;
using Entitas.CodeGenerator;
using System.Collections.Generic;

namespace Dralerio.Component.Material.Compound
{
    [Pool("Gameplay")]
    public class FriesComponent : IComponent
    {
        public bool HasPotato;

        /// <summary>
        /// A HashSet, so adding the same sauce twice keeps one entry, and the order of adding is
        /// not kept.
        /// </summary>
        public HashSet<SauceType> Sauces;
    }

    [Pool("Gameplay")]
    public class SoupComponent : IComponent
    {
        public bool HasSoup;
    }

    [Pool("Gameplay")]
    public class FriedMushromComponent : IComponent
    {
        public bool HasMushroom;
    }

    [Pool("Gameplay")]
    public class SandwichComponent : IComponent
    {
        public MealType Meal;

        public SauceType Sauce;

        public HashSet<ExtrasType> Extras;
    }

    [Pool("Gameplay")]
    public class CholoComponent : IComponent
    {
        public CholoBase Base;

        public MealType Meal;

        public HashSet<ExtrasType> Extras;
    }

    [Pool("Gameplay")]
    public class CakeComponent : IComponent
    {
        public bool HasBase;

        public bool Cooked;

        public CakeType Type;

        public DressingType Dressing;

        /// <summary>
        /// Set semantics again: each fruit type appears at most once, however often it is added.
        /// </summary>
        public HashSet<FruitType> Fruits;
    }

    [Pool("Gameplay")]
    public class PizzaComponent : IComponent
    {
        public bool Cooked;

        public PizzaType Type;

        public HashSet<ExtrasType> Extras;
    }
}
