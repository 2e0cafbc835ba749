/*
 * Inspector data for one cake variant, identified by its type and level, holding the renderers and
 * sprites for the preparation, oven and cooked phases. CakeView switches these roots and picks
 * sprites from the arrays, which it indexes by a 1-based level minus one. The nested serializable
 * classes pair a cooking stage or topping type with its level sprites or renderers.
 */
using System;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.Views
{
    public class CakeTypeView : MonoBehaviour
    {
        [Header("Properties")]
        public CakeType Type;
        public int GhalebLevel;

        [Header("Preparation")]
        public GameObject PreparationRoot;
        public SpriteRenderer PreparationEmptyRenderer;
        public SpriteRenderer PreparationFullRenderer;
        public Sprite[] PreparationFullLevelSprites;

        [Header("Oven")]
        public GameObject CookingRoot;
        /// <summary>
        /// Each entry's Renderer is shown only while the cake's cooking stage equals its
        /// CookingStage.
        /// </summary>
        public CookingCakeViewElements[] CookingElements;

        [Header("Cooked")]
        public GameObject CookedRoot;
        public SpriteRenderer CookedBaseRenderer;
        /// <summary>
        /// Needs exactly one entry per cooking stage that can be displayed, since CakeView selects
        /// it with Single.
        /// </summary>
        public CookedBaseSprite[] CookedBaseSprites;
        public DressingTypeRenderer[] CookedDressingTypeRenderers;
        public FruitTypeRenderer[] CookedFruitTypeRenderers;

        [Serializable]
        public class CookingCakeViewElements
        {
            public CookingStage CookingStage;
            public SpriteRenderer Renderer;
            public Sprite[] LevelSprites;
        }

        [Serializable]
        public class DressingTypeRenderer
        {
            public DressingType Type;
            /// <summary>
            /// Entry i is the renderer for dressing level i + 1.
            /// </summary>
            public SpriteRenderer[] LevelRenderers;
        }

        [Serializable]
        public class FruitTypeRenderer
        {
            public FruitType Type;
            public SpriteRenderer Renderer;
        }

        [Serializable]
        public class CookedBaseSprite
        {
            public CookingStage CookingStage;
            public Sprite[] LevelSprites;
        }
    }
}
