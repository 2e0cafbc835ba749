/*
 * Draws a cake by turning on the one CakeTypeView that matches the cake's type and level, then
 * choosing its preparation, oven or cooked look. Cake and cookable changes both lead to the same
 * refresh, which rebuilds the whole visual from the entity's current state. Levels from StatHelper
 * are 1-based and become array indexes by subtracting one, so level 0 would index -1.
 */
using System;
using System.Linq;
using Entitas;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Component.Material.Compound;
using Dralerio.Component.Touch;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralerio.Views
{
    public class CakeView : MonoBehaviour, ICakeVisualHandler, ICookableVisualHandler
    {
        public CakeTypeView[] TypeViewElements;

        void OnChanged(Entity entity)
        {
            CakeComponent cake = entity.cake;

            var foodId = Constants.Food.GetFoodId(MaterialType.CakeGhaleb, (int)cake.Type);
            // None gets level 0, so only a type view configured as None with level 0 stays active.
            var ghalebLevel = cake.Type != CakeType.None ? StatHelper.GetFoodLevel(foodId) : 0;

            foreach (CakeTypeView elements in TypeViewElements)
            {
                // Every type view is set on each refresh, which turns off the view left from the
                // previous type or level.
                elements.gameObject.SetActive(elements.Type == cake.Type && elements.GhalebLevel == ghalebLevel);
            }

            if (cake.Type == CakeType.None)
            {
                return;
            }

            // Single throws unless exactly one configured view matches both type and level.
            CakeTypeView element = TypeViewElements.Single(elements => elements.Type == cake.Type && elements.GhalebLevel == ghalebLevel);

            // A cake without the draggable component counts as not picked.
            var isPicked = entity.hasDraggable && entity.draggable.State == DragState.OnAir;

            var baseLevel = StatHelper.GetFoodLevel(Constants.Food.CakeBase);

            // While in the oven and not held, the cake shows the oven sprite for its current stage
            // and base level.
            if (entity.hasCookable && !isPicked)
            {
                element.PreparationRoot.SetActive(false);
                element.CookingRoot.SetActive(true);
                element.CookedRoot.SetActive(false);

                CookableComponent cookable = entity.cookable;
                foreach (CakeTypeView.CookingCakeViewElements cookingElements in element.CookingElements)
                {
                    var valid = cookingElements.CookingStage == cookable.Stage;
                    cookingElements.Renderer.enabled = valid;
                    if (!valid) continue;
                    // Example: base level 2 uses LevelSprites[1].
                    cookingElements.Renderer.sprite = cookingElements.LevelSprites[baseLevel - 1];
                }
            }
            else if (cake.Cooked || entity.hasCookable)
            {
                element.PreparationRoot.SetActive(false);
                element.CookingRoot.SetActive(false);
                element.CookedRoot.SetActive(true);

                // A finished cake always uses the Cooked stage; a held cake still in the oven
                // uses its current stage.
                var cookingStage = cake.Cooked ? CookingStage.Cooked : entity.cookable.Stage;

                CakeTypeView.CookedBaseSprite baseSprite = element.CookedBaseSprites.Single(sprite => sprite.CookingStage == cookingStage);
                element.CookedBaseRenderer.sprite = baseSprite.LevelSprites[baseLevel - 1];

                var dressingId = Constants.Food.GetFoodId(MaterialType.Dressing, (int)cake.Dressing);
                // Without a dressing the level is 0, so the index check below matches no renderer
                // and all dressing layers stay hidden.
                var dressingLevel = cake.Dressing != DressingType.None ? StatHelper.GetFoodLevel(dressingId) : 0;

                foreach (CakeTypeView.DressingTypeRenderer dressingTypeRenderer in element.CookedDressingTypeRenderers)
                {
                    for (int i = 0; i < dressingTypeRenderer.LevelRenderers.Length; i++)
                    {
                        // Example: dressing level 2 turns on only LevelRenderers[1] of the
                        // matching dressing type.
                        dressingTypeRenderer.LevelRenderers[i].enabled = dressingTypeRenderer.Type == cake.Dressing && i == dressingLevel - 1;
                    }
                }

                foreach (CakeTypeView.FruitTypeRenderer fruitTypeRenderer in element.CookedFruitTypeRenderers)
                {
                    // A null fruit list hides every fruit renderer.
                    var valid = cake.Fruits != null && cake.Fruits.Contains(fruitTypeRenderer.Type);
                    fruitTypeRenderer.Renderer.enabled = valid;
                }
            }
            else
            {
                // A cake that is not cooked and has no cookable component is still being prepared:
                // an empty base or a full base at its level.
                element.PreparationRoot.SetActive(true);
                element.CookingRoot.SetActive(false);
                element.CookedRoot.SetActive(false);

                element.PreparationEmptyRenderer.enabled = !cake.HasBase;
                element.PreparationFullRenderer.enabled = cake.HasBase;

                if (cake.HasBase)
                {
                    element.PreparationFullRenderer.sprite = element.PreparationFullLevelSprites[baseLevel - 1];
                }
            }
        }

        public void OnCakeChanged(Entity entity)
        {
            OnChanged(entity);
        }

        public void OnCookableChanged(Entity entity)
        {
            OnChanged(entity);
        }
    }
}
