/*
 * Switches an oven's door sprites, cooking light and particles between an empty look and an
 * occupied look. While the oven is empty, the droppable state picks open or closed door sprites.
 * Once a spot occupant is recorded, drop notifications are ignored and the occupant's cookable
 * stage drives the visuals. The oven subscribes to the occupant's component replacements, so
 * cooking stage changes redraw it without a new occupancy event.
 */
using Entitas;
using Dralerio.Component.Cooking;
using Dralerio.Component.Placement;
using Dralerio.Component.Touch;
using Dralerio.LevelDesign;
using UnityEngine;

namespace Dralerio.Views
{
    public class OvenView : LevelDesignNode, IDroppableVisualHandler, IOccupableSpotVisualHandler
    {
        /// <summary>
        /// Door sprite sets: open shows while an item hovers over an empty oven, half shows while
        /// something cooked or burnt is inside, and close shows otherwise.
        /// </summary>
        public SpriteRenderer[] OpenRenderers;
        public SpriteRenderer[] HalfRenderers;
        public SpriteRenderer[] CloseRenderers;

        public SpriteRenderer CookingLightRenderer;
        public ParticleSystem CookingParticle;
        public ParticleSystem CookedSmokeParticle;
        public ParticleSystem BurntSmokeParticle;

        /// <summary>
        /// Occupant whose OnComponentReplaced event this view is subscribed to; null means the oven
        /// shows the empty look.
        /// </summary>
        private Entity _cachedOccupingEntity;

        /// <summary>
        /// Resets to the empty, closed look; the stage number is not checked.
        /// </summary>
        public override void Init(int stage)
        {
            _cachedOccupingEntity = null;

            OnEmptyVisualChanged(DropState.Distant);
        }

        /// <summary>
        /// Empty look: the light, all particles and the half sprites are off. Open sprites show
        /// only for Hover and close sprites only for Distant, so any other drop state shows
        /// neither.
        /// </summary>
        private void OnEmptyVisualChanged(DropState dropState)
        {
            CookingLightRenderer.enabled = false;
            CookingParticle.Stop();
            CookedSmokeParticle.Stop();
            BurntSmokeParticle.Stop();

            for (int i = 0; i < OpenRenderers.Length; i++)
            {
                OpenRenderers[i].enabled = dropState == DropState.Hover;
            }

            for (int i = 0; i < HalfRenderers.Length; i++)
            {
                HalfRenderers[i].enabled = false;
            }

            for (int i = 0; i < CloseRenderers.Length; i++)
            {
                CloseRenderers[i].enabled = dropState == DropState.Distant;
            }
        }

        private void OnFullVisualChanged(CookingStage cookingStage)
        {
            // A stage of None is drawn as Raw.
            if (cookingStage == CookingStage.None)
                cookingStage = CookingStage.Raw;

            CookingLightRenderer.enabled = true;

            // Raw keeps the door closed with the cooking particle, while Cooked and Burnt use the
            // half sprites with their own smoke particle.
            if (cookingStage == CookingStage.Raw)
            {
                CookingParticle.Play();
                CookedSmokeParticle.Stop();
                BurntSmokeParticle.Stop();
            }
            else if (cookingStage == CookingStage.Cooked)
            {
                CookingParticle.Stop();
                CookedSmokeParticle.Play();
                BurntSmokeParticle.Stop();
            }
            else if (cookingStage == CookingStage.Burnt)
            {
                CookingParticle.Stop();
                CookedSmokeParticle.Stop();
                BurntSmokeParticle.Play();
            }

            for (int i = 0; i < OpenRenderers.Length; i++)
            {
                OpenRenderers[i].enabled = false;
            }

            for (int i = 0; i < HalfRenderers.Length; i++)
            {
                HalfRenderers[i].enabled = cookingStage != CookingStage.Raw;
            }

            for (int i = 0; i < CloseRenderers.Length; i++)
            {
                CloseRenderers[i].enabled = cookingStage == CookingStage.Raw;
            }
        }
#region IDroppableVisualHandler
        public void OnDroppableChanged(Entity entity)
        {
            // While the oven is occupied, drop state changes are ignored so a hover cannot replace
            // the cooking visuals.
            if (_cachedOccupingEntity != null)
                return;

            DroppableComponent droppable = entity.droppable;
            DropState state = droppable.State;

            OnEmptyVisualChanged(state);
        }
#endregion

#region IOccupableSpotVisualHander
        public void OnOccupableSpotChanged(Entity entity)
        {
            OccupableComponent occupable = entity.occupable;

            // The same occupant, or still empty, means nothing changed; returning here also keeps
            // the handler from being subscribed twice.
            if (occupable.OccupingEntity == _cachedOccupingEntity)
                return;

            if (occupable.IsOccupied)
            {
                // A spot can change occupant with no empty notification between them.
                if (_cachedOccupingEntity != null)
                    _cachedOccupingEntity.OnComponentReplaced -= OccupingEntityOnComponentReplaced;
                _cachedOccupingEntity = occupable.OccupingEntity;
                // Subscribing here lets stage changes reach the oven without another occupancy
                // event; the handler is removed when the spot empties or changes occupant.
                _cachedOccupingEntity.OnComponentReplaced += OccupingEntityOnComponentReplaced;
                OnFullVisualChanged(_cachedOccupingEntity.cookable.Stage);
            }
            else
            {
                if (_cachedOccupingEntity != null)
                {
                    _cachedOccupingEntity.OnComponentReplaced -= OccupingEntityOnComponentReplaced;
                    _cachedOccupingEntity = null;
                }
                OnEmptyVisualChanged(DropState.Distant);
            }
        }

        private void OccupingEntityOnComponentReplaced(Entity entity,
            int index,
            IComponent oldComponent,
            IComponent newComponent)
        {
            // Only replacements of the cookable component matter. Its old and new values are
            // compared, so changes to its other fields do not restart particles.
            if (index != GameplayComponentIds.Cookable)
                return;

            CookableComponent oldCookable = (CookableComponent) oldComponent;
            CookableComponent newCookable = (CookableComponent) newComponent;

            if (newCookable.Stage != oldCookable.Stage)
                OnFullVisualChanged(newCookable.Stage);
        }
#endregion
    }
}
