/*
 * Draws a cholo order: the plate sprite from the plates equipment level, then the base, meal and
 * extras images. Meal and extras images are kept per base, so each shows only when its base
 * matches the order's base. The base and meal sprites each come from their own food level.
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
    /// <summary>
    /// One base image with one sprite per food level, indexed by level minus one.
    /// </summary>
    [Serializable]
    public class OrderCholoBaseImage
    {
        public CholoBase BaseType;
        public Image Image;
        public Sprite[] LevelSprites;
    }

    /// <summary>
    /// A meal image drawn on one base, so the same meal type can appear once per base.
    /// </summary>
    [Serializable]
    public class OrderCholoMealImage
    {
        public Dralerio.Component.Material.MealType MealType;
        public CholoBase BaseType;
        public Image Image;
        public Sprite[] LevelSprites;
    }

    /// <summary>
    /// An extras image tied to one base. It has no level sprites and is only toggled on or off.
    /// </summary>
    [Serializable]
    public class OrderCholoExtrasImage
    {
        public Dralerio.Component.Material.ExtrasType ExtrasType;
        public CholoBase BaseType;
        public Image Image;
    }

    public class OrderCholoView : MonoBehaviour
    {
        [Header("Plates")]
        public Image PlateImage;
        public Sprite[] PlateLevelSprites;

        [Space]
        public OrderCholoMealImage[] MealImages;
        public OrderCholoExtrasImage[] ExtrasImages;
        public OrderCholoBaseImage[] BaseImages;

        public void SetData(CholoComponent cholo)
        {
            var plateLevel = StatHelper.GetEquipmentLevel(Constants.Equipment.Plates);
            // Plates level 1 takes element 0.
            PlateImage.sprite = PlateLevelSprites[plateLevel - 1];

            var baseFoodId = Constants.Food.GetFoodId(MaterialType.CholoBase, (int)cholo.Base);
            var baseFoodLevel = StatHelper.GetFoodLevel(baseFoodId);
            foreach (var baseImg in BaseImages)
            {
                var match = (baseImg.BaseType == cholo.Base);
                baseImg.Image.enabled = match;
                if (!match)
                {
                    continue;
                }

                baseImg.Image.sprite = baseImg.LevelSprites[baseFoodLevel - 1];
            }

            foreach (var mealImg in MealImages)
            {
                // Both meal type and base must match, so the right meal on a different base stays
                // hidden.
                var match = (cholo.Meal == mealImg.MealType && cholo.Base == mealImg.BaseType);
                mealImg.Image.enabled = match;
                if (!match)
                {
                    continue;
                }

                // The food level is looked up only for the matching entry.
                var foodId = Constants.Food.GetFoodId(MaterialType.Meal, (int)cholo.Meal);
                var foodLevel = StatHelper.GetFoodLevel(foodId);

                var sprite = mealImg.LevelSprites[foodLevel - 1];
                mealImg.Image.sprite = sprite;
            }

            foreach (var extrasImg in ExtrasImages)
            {
                // Null extras hide every extras image.
                extrasImg.Image.enabled = (cholo.Extras != null && extrasImg.BaseType == cholo.Base && cholo.Extras.Contains(extrasImg.ExtrasType));
            }
        }
    }
}
