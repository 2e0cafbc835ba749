/*
 * Shows the ajil of an order. Only the image for the requested type is enabled, and it gets the
 * sprite for that ajil's current food level.
 */
using System;
using Dralerio.Component.Material;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Views
{
    [Serializable]
    public class OrderAjilImage
    {
        public AjilType Type;
        public Image Image;
        public Sprite[] LevelSprites;
    }

    public class OrderAjilView : MonoBehaviour
    {
        public OrderAjilImage[] AjilImages;

        public void SetData(AjilType ajil)
        {
            var foodId = Constants.Food.GetFoodId(MaterialType.Ajil, (int)ajil);
            var foodLevel = StatHelper.GetFoodLevel(foodId);

            foreach (var ajilImage in AjilImages)
            {
                var match = (ajilImage.Type == ajil);
                ajilImage.Image.enabled = match;
                if (!match)
                {
                    continue;
                }

                // Level 1 takes element 0, so level 3 uses LevelSprites[2].
                var sprite = ajilImage.LevelSprites[foodLevel - 1];
                ajilImage.Image.sprite = sprite;
            }
        }
    }
}
