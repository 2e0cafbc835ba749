/*
 * Sets the mushroom image from the fried mushroom food level, with level 1 taking LevelSprites[0].
 */
using Dralerio.Component.Material;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Views
{
	public class OrderFriedMushroomView : MonoBehaviour
	{
		public Image MushroomImage;
		public Sprite[] LevelSprites;

		public void SetData(Component.Material.Compound.FriedMushromComponent mushroom)
		{
			var foodLevel = StatHelper.GetFoodLevel(Constants.Food.FriedMushroom);
			MushroomImage.sprite = LevelSprites[foodLevel - 1];
		}
	}
}
