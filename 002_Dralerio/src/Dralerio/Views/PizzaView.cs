/*
 * Renders a pizza entity by activating the PizzaTypeView that matches its type and filling in that
 * view's bread, topping and "ready" renderers. Both pizza and cookable changes go through
 * OnChanged, which chooses the oven set while the entity is cookable and not held in the air, and
 * the preparation set otherwise. The sprites are chosen by cooking stage and by the food level
 * returned by StatHelper.
 */
using DG.Tweening;
using Entitas;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Component.Material.Compound;
using Dralerio.Component.Touch;
using Dralerio.Utilities;
using System;
using System.Linq;
using UnityEngine;

namespace Dralerio.Views
{
    public class PizzaView : MonoBehaviour, IPizzaVisualHandler, ICookableVisualHandler
    {
        public PizzaTypeView[] TypeViewElements;

        private void SetViewElements(Entity pizzaEntity, PizzaTypeView.PizzaViewElements elements)
        {
            PizzaComponent pizzaComp = pizzaEntity.pizza;
            CookingStage cookingStage;
            // A cookable entity's own stage is preferred. Otherwise the pizza's Cooked flag maps
            // to Cooked or Raw, so a pizza taken out of the oven keeps its baked look.
            if (pizzaEntity.hasCookable)
                cookingStage = pizzaEntity.cookable.Stage;
            else
                cookingStage = pizzaComp.Cooked ? CookingStage.Cooked : CookingStage.Raw;

            // A None stage leaves every renderer as it was.
            if (cookingStage == CookingStage.None)
                return;

            foreach (var extrasElement in elements.ExtrasElements)
            {
                // A topping renderer is shown only if the pizza lists that extras type; a null
                // Extras list hides every topping.
                bool visible = pizzaComp.Extras != null && pizzaComp.Extras.Contains(extrasElement.Type);
                extrasElement.Renderer.enabled = visible;
                if (!visible)
                    continue;

                string id = Constants.Food.GetFoodId(MaterialType.Extras, (int)extrasElement.Type);
                int level = StatHelper.GetFoodLevel(id);
                // Single throws unless exactly one stage entry matches, so each topping needs one
                // entry per stage that can appear.
                var sprite = extrasElement.LevelSprites.Single(sprite => sprite.CookingStage == cookingStage);
                // Example: food level 2 selects LevelSprites[1] from the entry for the current
                // stage.
                extrasElement.Renderer.sprite = sprite.LevelSprites[level - 1];
            }

            {
                bool ready = false;
                string id = Constants.Food.GetFoodId(MaterialType.PizzaBread, (int)pizzaComp.Type);
                int level = StatHelper.GetFoodLevel(id);
                var sprite = elements.BreadSprites.Single(sprite => sprite.CookingStage == cookingStage);
                elements.BreadRenderer.sprite = sprite.LevelSprites[level - 1];

                ready = cookingStage == CookingStage.Cooked;
                // The renderer is touched only when readiness flips, so repeated updates on a
                // cooked pizza do not restart the pulse.
                if (elements.ReadyRenderer != null && elements.ReadyRenderer.enabled != ready)
                {
                    elements.ReadyRenderer.DOKill();
                    elements.ReadyRenderer.enabled = ready;

                    if (ready)
                    {
                        elements.ReadyRenderer.color = Color.white;
                        // Starts from opaque white and fades to transparent and back every 0.55 s,
                        // looping until the DOKill above runs on the next flip.
                        elements.ReadyRenderer.DOFade(0f, .55f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
                    }
                }
            }
        }

        private void OnChanged(Entity entity)
        {
            PizzaComponent pizzaComp = entity.pizza;
            // Deactivates every type view except the matching one; for type None all of them end
            // up off.
            foreach (var typeElements in TypeViewElements)
                typeElements.gameObject.SetActive(typeElements.Type == pizzaComp.Type);

            if (pizzaComp.Type == PizzaType.None)
                return;

            // Single requires exactly one PizzaTypeView per pizza type in TypeViewElements.
            var viewElements = TypeViewElements.Single(elements => elements.Type == pizzaComp.Type);
            bool dragging = entity.hasDraggable && entity.draggable.State == DragState.OnAir;
            // While the pizza is dragged it shows the preparation look even if it is cookable, and
            // switches to the oven look when it is put down.
            if (entity.hasCookable && !dragging)
            {
                viewElements.PreparationElements.Root.SetActive(false);
                viewElements.CookingElements.Root.SetActive(true);

                SetViewElements(entity, viewElements.CookingElements);
            }
            else
            {
                viewElements.PreparationElements.Root.SetActive(true);
                viewElements.CookingElements.Root.SetActive(false);

                SetViewElements(entity, viewElements.PreparationElements);
            }
        }

        public void OnPizzaChanged(Entity entity)
        {
            OnChanged(entity);
        }

        public void OnCookableChanged(Entity entity)
        {
            OnChanged(entity);
        }
    }
}
