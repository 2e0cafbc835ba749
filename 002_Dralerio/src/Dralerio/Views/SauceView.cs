/*
 * Serializable inspector records that pair topping, meal and sauce types with renderers or
 * sprites, plus a bread record with separate background and foreground renderers, each with a
 * sprite array.
 */
using System;
using Dralerio.Component.Material;
using UnityEngine;

namespace Dralerio.Views
{
    [Serializable]
    public class ExtrasSprite
    {
        public ExtrasType ExtrasType;
        public SpriteRenderer Renderer;
    }

    [Serializable]
    public class MealSprite
    {
        public MealType MealType;
        public Sprite[] Sprites;
    }

    [Serializable]
    public class SauceSprite
    {
        public SauceType SauceType;
        public Sprite Sprite;
    }

    [Serializable]
    public class BreadSprites
    {
        public SpriteRenderer BgRenderer;
        /// <summary>
        /// A sprite array for the background renderer, named per level, kept alongside the
        /// foreground pair below.
        /// </summary>
        public Sprite[] BgLevelSprites;
        public SpriteRenderer FgRenderer;
        public Sprite[] FgLevelSprites;
    }
}
