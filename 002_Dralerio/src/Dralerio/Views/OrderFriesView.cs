/*
 * Shows a fries order using one root object per fries food level. Only the current level's root is
 * active, and within it the sauce images are enabled for the sauces in the order.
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
    public class OrderFriesLevelSprite
    {
        public GameObject RootGameObject;
        public OrderSauceImage[] SauceImages;
    }

	public class OrderFriesView : MonoBehaviour
	{
		public OrderFriesLevelSprite[] FriesLevelSprites;

		public void SetData(FriesComponent fries)
		{
            var foodLevel = StatHelper.GetFoodLevel(Constants.Food.Fries);
			for (int i = 0; i < FriesLevelSprites.Length; i++)
			{
                // Level 2 activates index 1 only. A level outside the array leaves every root
                // inactive.
                var match = (i == foodLevel - 1);
                FriesLevelSprites[i].RootGameObject.SetActive(match);

                if (!match)
                {
                    continue;
                }

                foreach (var sauceImage in FriesLevelSprites[i].SauceImages)
                {
                    // Sauce images under inactive levels keep their old state.
                    sauceImage.Image.enabled = fries.Sauces.Contains(sauceImage.SauceType);
                }
			}
		}
	}
}
