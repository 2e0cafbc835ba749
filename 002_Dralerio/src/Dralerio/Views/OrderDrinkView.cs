/*
 * Sets the single drink image to the sprite for the drink type's current food level.
 */
using System;
using System.Linq;
using Dralerio.Component.Material;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Views
{
    [Serializable]
    public class OrderDrinkImage
    {
        public DrinkType DrinkType;
        public Sprite[] LevelSprites;
    }

    public class OrderDrinkView : MonoBehaviour
    {
        public Image Image;
        public OrderDrinkImage[] DrinkImages;

        public void SetData(DrinkType drinkType)
        {
            var foodId = Constants.Food.GetFoodId(MaterialType.Drink, (int)drinkType);
            var foodLevel = StatHelper.GetFoodLevel(foodId);

            // Single throws unless exactly one entry has this drink type. Level n takes element
            // n-1.
            Image.sprite = DrinkImages.Single((image) => image.DrinkType == drinkType).LevelSprites[foodLevel - 1];
        }
    }
}
