/*
 * Shows the pashmak of an order. Each image entry is enabled only for its own type, and the
 * matching one gets the sprite for that pashmak's food level.
 */
using System;
using Dralerio.Component.Material;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Views
{
    [Serializable]
    public class OrderPashmakImage
    {
        public PashmakType Type;
        public Image Image;
        public Sprite[] LevelSprites;
    }

    public class OrderPashmakView : MonoBehaviour
    {
        public OrderPashmakImage[] PashmakImages;

        public void SetData(PashmakType pashmak)
        {
            var foodId = Constants.Food.GetFoodId(MaterialType.Pashmak, (int)pashmak);
            var foodLevel = StatHelper.GetFoodLevel(foodId);

            foreach (var pashmakImage in PashmakImages)
            {
                var match = (pashmakImage.Type == pashmak);
                pashmakImage.Image.enabled = match;
                if (!match)
                {
                    continue;
                }

                // Level 1 takes element 0. A level of 0 or beyond the array length throws.
                var sprite = pashmakImage.LevelSprites[foodLevel - 1];
                pashmakImage.Image.sprite = sprite;
            }
        }
    }
}
