/*
 * Holds the inspector data for one pizza type: which type it represents, and two sets of renderers
 * and sprites, one for the preparation table and one for the oven. PizzaView turns the matching
 * object on and fills these renderers from the pizza's stage, extras and food level.
 */
using DarkTonic.MasterAudio;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using System;
using UnityEngine;

namespace Dralerio.Views
{
    public class PizzaTypeView : MonoBehaviour
    {
        [Header("Properties")]
        public PizzaType Type;

        [Header("Preparation")]
        public PizzaViewElements PreparationElements;

        [Header("Oven")]
        public PizzaViewElements CookingElements;

        [Serializable]
        public class PizzaExtrasSprite
        {
            /// <summary>
            /// PizzaView picks the single entry whose stage equals the pizza's current stage; there
            /// must be exactly one per stage.
            /// </summary>
            public CookingStage CookingStage;
            /// <summary>
            /// Indexed by food level minus one, so level 1 uses element 0.
            /// </summary>
            public Sprite[] LevelSprites;
        }

        [Serializable]
        public class PizzaExtrasViewElement
        {
            public ExtrasType Type;
            public SpriteRenderer Renderer;
            /// <summary>
            /// One entry per cooking stage, each holding sprites per food level for this topping.
            /// </summary>
            public PizzaExtrasSprite[] LevelSprites;
        }

        [Serializable]
        public class PizzaBreadSprite
        {
            public CookingStage CookingStage;
            public Sprite[] LevelSprites;
        }

        [Serializable]
        public class PizzaViewElements
        {
            public GameObject Root;
            /// <summary>
            /// Optional. When set, it is shown and pulses only while the pizza is cooked.
            /// </summary>
            public SpriteRenderer ReadyRenderer;

            [Header("Bread")]
            public SpriteRenderer BreadRenderer;
            public PizzaBreadSprite[] BreadSprites;

            [Header("Extras")]
            public PizzaExtrasViewElement[] ExtrasElements;
        }
    }
}
