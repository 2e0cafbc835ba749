/*
 * Draws a sandwich order: the bread background and foreground from the bread food level, the meal
 * image for the sandwich's meal with its level sprite, one sauce image and any listed extras. The
 * small serializable classes here pair a type with an Image, giving one inspector entry per type.
 */
using System;
using System.Linq;
using Dralerio.Component.Material;
using Dralerio.Component.Material.Compound;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Views
{
    [Serializable]
    public class OrderMealImage
    {
        public MealType MealType;
        public Image Image;
        public Sprite[] LevelSprites;
    }

    /// <summary>
    /// Extras images are only toggled on or off and have no level sprites.
    /// </summary>
    [Serializable]
    public class OrderExtrasImage
    {
        public ExtrasType ExtrasType;
        public Image Image;
    }

    /// <summary>
    /// Also used by the fries view for its per-level sauce images.
    /// </summary>
    [Serializable]
    public class OrderSauceImage
    {
        public SauceType SauceType;
        public Image Image;
    }

    /// <summary>
    /// Background and foreground are indexed by the same bread level, so both arrays need an entry
    /// for every level.
    /// </summary>
    [Serializable]
    public class OrderBreadImage
    {
        public Image BgImage;
        public Sprite[] BgLevelSprites;

        public Image FgImage;
        public Sprite[] FgLevelSprites;
    }

    public class OrderSandwichView : MonoBehaviour
    {
        public OrderMealImage[] MealImages;
        public OrderExtrasImage[] ExtrasImages;
        public OrderSauceImage[] SauceImages;

        public OrderBreadImage BreadImage;

        public void SetData(SandwichComponent sandwich)
        {
            var breadFoodLevel = StatHelper.GetFoodLevel(Constants.Food.Bread);
            BreadImage.BgImage.sprite = BreadImage.BgLevelSprites[breadFoodLevel - 1];
            BreadImage.FgImage.sprite = BreadImage.FgLevelSprites[breadFoodLevel - 1];

            foreach (var mealImage in MealImages)
            {
                var match = (sandwich.Meal == mealImage.MealType);
                mealImage.Image.enabled = match;
                if (!match)
                {
                    continue;
                }

                var foodId = Constants.Food.GetFoodId(MaterialType.Meal, (int)sandwich.Meal);
                var foodLevel = StatHelper.GetFoodLevel(foodId);

                var sprite = mealImage.LevelSprites[foodLevel - 1];
                mealImage.Image.sprite = sprite;
            }

            foreach (var sauceImage in SauceImages)
            {
                // The sauce is a single value compared directly, and entries of any other type are
                // hidden.
                sauceImage.Image.enabled = (sandwich.Sauce == sauceImage.SauceType);
            }

            foreach (var extrasImage in ExtrasImages)
            {
                // Null extras hide every extras image.
                extrasImage.Image.enabled = (sandwich.Extras != null && sandwich.Extras.Contains(extrasImage.ExtrasType));
            }
        }
    }
}
