/*
 * Draws a cake order by activating the single OrderCakeTypeView whose cake type and ghaleb level
 * both match. That view gets its base sprite from the cake base level, its dressing image from the
 * dressing type and level, and its fruit images from membership in the cake's fruit list.
 */
using System;
using System.Linq;
using Dralerio.Component.Material.Compound;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.Views
{
    public class OrderCakeView : MonoBehaviour
    {
        public OrderCakeTypeView[] CakeTypeViews;

        public void SetData(CakeComponent cake)
        {
            var ghalebFoodId = Constants.Food.GetFoodId(Component.Material.MaterialType.CakeGhaleb, (int)cake.Type);
            var ghalebLevel = StatHelper.GetFoodLevel(ghalebFoodId);

            var baseFoodLevel = StatHelper.GetFoodLevel(Constants.Food.CakeBase);

            foreach (var cakeTypeView in CakeTypeViews)
            {
                cakeTypeView.gameObject.SetActive(cakeTypeView.Type == cake.Type && cakeTypeView.GhalebLevel == ghalebLevel);
            }

            // Single throws unless exactly one view has both this type and this ghaleb level.
            var typeView = CakeTypeViews.Single((elements) => (elements.Type == cake.Type && elements.GhalebLevel == ghalebLevel));
            typeView.BaseImage.sprite = typeView.BaseLevelSprites[baseFoodLevel - 1];

            var dressingFoodId = Constants.Food.GetFoodId(Component.Material.MaterialType.Dressing, (int)cake.Dressing);
            // No dressing gives level 0, so levelIndex never equals -1 and every dressing image is
            // hidden. With dressing level 2, only LevelImages[1] of the matching type shows.
            int dressingLevel = ((cake.Dressing != Component.Material.DressingType.None) ? StatHelper.GetFoodLevel(dressingFoodId) : 0);

            foreach (var dressingTypeImage in typeView.DressingTypeImages)
            {
                for (int levelIndex = 0; levelIndex < dressingTypeImage.LevelImages.Length; ++levelIndex)
                {
                    dressingTypeImage.LevelImages[levelIndex].enabled = (dressingTypeImage.Type == cake.Dressing && levelIndex == (dressingLevel - 1));

                }
            }

            foreach (var fruitTypeImage in typeView.FruitTypeImages)
            {
                // A null fruit list hides every fruit.
                bool match = (cake.Fruits != null && cake.Fruits.Contains(fruitTypeImage.Type));
                fruitTypeImage.Image.enabled = match;
            }
        }
    }
}
