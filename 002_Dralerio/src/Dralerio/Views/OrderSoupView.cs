/*
 * Sets the soup image to the sprite for the soup food level, with level 1 taking LevelSprites[0].
 */
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Views
{
	public class OrderSoupView : MonoBehaviour
	{
		public Image Image;
		public Sprite[] LevelSprites;

		public void SetData(Component.Material.Compound.SoupComponent soup)
		{
			var foodLevel = Utilities.StatHelper.GetFoodLevel(Constants.Food.Soup);
			Image.sprite = LevelSprites[foodLevel - 1];
		}
	}
}
