/*
 * Draws a pizza order by activating only the OrderPizzaTypeView for the pizza type. Its bread
 * sprite comes from that type's bread food level, and each extra listed in the order is shown with
 * the sprite for that extra's own level.
 */
using System;
using System.Linq;
using Dralerio.Component.Material.Compound;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.Views
{
	public class OrderPizzaView : MonoBehaviour
	{
        public OrderPizzaTypeView[] TypeViews;

		public void SetData(PizzaComponent pizza)
		{
            foreach (var typeView in TypeViews)
            {
                typeView.gameObject.SetActive(typeView.Type == pizza.Type);
            }

            // Single throws unless exactly one view has this pizza type.
            var pizzaTypeView = TypeViews.Single((elements) => (elements.Type == pizza.Type));

            var foodId = Constants.Food.GetFoodId(Component.Material.MaterialType.PizzaBread, (int)pizza.Type);
            var foodLevel = StatHelper.GetFoodLevel(foodId);

            pizzaTypeView.BreadImage.sprite = pizzaTypeView.BreadLevelSprites[foodLevel - 1];

            foreach (var extrasElement in pizzaTypeView.ExtrasElements)
            {
                // Null extras hide every element. Hidden elements keep their old sprite.
                var match = (pizza.Extras != null && pizza.Extras.Contains(extrasElement.Type));
                extrasElement.Image.enabled = match;

                if (match)
                {
                    var extrasFoodId = Constants.Food.GetFoodId(Component.Material.MaterialType.Extras, (int)extrasElement.Type);
                    var extrasFoodLevel = StatHelper.GetFoodLevel(extrasFoodId);

                    extrasElement.Image.sprite = extrasElement.LevelSprites[extrasFoodLevel - 1];
                }
            }
		}
	}
}
