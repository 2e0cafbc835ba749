/*
 * Drives the pizza oven's visuals from entity events: whether the spot is empty or occupied, the
 * occupant's cooking stage, and the occupant's placement on the plate. OnOccupableSpotChanged
 * caches the occupying entity and subscribes to its component replacements, so later cooking-stage
 * changes reach OnFullVisualChanged without another spot event. While an entity is cached,
 * OnDroppableChanged is ignored, and Update pins that entity's GameObject to the plate every
 * frame. The sorting layer captured in Init is needed before Update can layer the occupant above
 * the plate.
 */
using DG.Tweening;
using DarkTonic.MasterAudio;
using Entitas;
using Dralerio.Component.Cooking;
using Dralerio.Component.Placement;
using Dralerio.Component.Touch;
using Dralerio.LevelDesign;
using Dralerio.Utilities;
using UnityEngine;
using Transform = UnityEngine.Transform;

namespace Dralerio.Views
{
    public class PizzaOvenView : LevelDesignNode, IDroppableVisualHandler, IOccupableSpotVisualHandler
    {
        public SpriteRenderer CookingLightRenderer;
        public ParticleSystem CookedSmokeParticle;
        public ParticleSystem BurntSmokeParticle;

        [Header("Plate")]
        public Transform PlateTransform;
        public Vector3 PlatePositionIn;
        public Vector3 PlatePositionOut;

        /// <summary>
        /// The entity currently sitting in the oven, or null when the spot is empty; it also gates
        /// OnDroppableChanged and Update.
        /// </summary>
        private Entity _cachedOccupingEntity;

        /// <summary>
        /// Captured from the plate's renderer in Init. Update uses it to place the occupant's
        /// sorting group one order above the plate.
        /// </summary>
        private string _plateLayerName;
        private int _plateLayerOrder;

        public override void Init(int stage)
        {
            // Only initialisation stage 5 does any work; every other stage returns at once.
            if (stage != 5)
                return;

            var plateRenderer = PlateTransform.GetComponent<SpriteRenderer>();
            _plateLayerName = plateRenderer.sortingLayerName;
            _plateLayerOrder = plateRenderer.sortingOrder;

            _cachedOccupingEntity = null;
            // Starts every oven in the empty look, with the light off, no smoke and the plate slid
            // out.
            OnEmptyVisualChanged(DropState.Distant);
        }

        private void SetPlatePosition(bool inside)
        {
            // Kills any running plate tween first, so a quick in/out toggle retargets the plate
            // instead of running two moves on the same transform.
            PlateTransform.DOKill();
            PlateTransform.DOLocalMove(inside ? PlatePositionIn : PlatePositionOut, .5f).SetEase(Ease.InOutQuart);
        }

        private void OnEmptyVisualChanged(DropState dropState)
        {
            // The drop state is not read here, so every empty state shows the same look.
            CookingLightRenderer.enabled = false;
            CookedSmokeParticle.Stop();
            BurntSmokeParticle.Stop();

            SetPlatePosition(false);
        }

        private void OnFullVisualChanged(CookingStage cookingStage)
        {
            // An occupant with no stage yet is shown as raw: light on, no smoke, plate inside.
            if (cookingStage == CookingStage.None)
                cookingStage = CookingStage.Raw;

            CookingLightRenderer.enabled = true;
            if (cookingStage == CookingStage.Raw)
            {
                CookedSmokeParticle.Stop();
                BurntSmokeParticle.Stop();
            }
            else if (cookingStage == CookingStage.Cooked)
            {
                CookedSmokeParticle.Play();
                BurntSmokeParticle.Stop();
            }
            else if (cookingStage == CookingStage.Burnt)
            {
                CookedSmokeParticle.Stop();
                BurntSmokeParticle.Play();
            }

            // The plate is inside only while raw; cooked or burnt slides it out over the same 0.5
            // s InOutQuart move.
            SetPlatePosition(cookingStage == CookingStage.Raw);
        }

        public void OnDroppableChanged(Entity entity)
        {
            // While something is in the oven, drag-and-drop hover changes must not reset the
            // occupied visuals.
            if (_cachedOccupingEntity != null)
                return;

            var dropState = entity.droppable.State;
            OnEmptyVisualChanged(dropState);
        }

        public void OnOccupableSpotChanged(Entity entity)
        {
            OccupableComponent comp = entity.occupable;
            // Repeated notifications for the same occupant, including null to null, change nothing
            // and do not subscribe twice.
            if (comp.OccupingEntity == _cachedOccupingEntity)
                return;

            if (comp.IsOccupied)
            {
                _cachedOccupingEntity = comp.OccupingEntity;
                // Subscribing here lets stage changes on the occupant (raw to cooked to burnt)
                // update smoke and plate without a new spot event.
                _cachedOccupingEntity.OnComponentReplaced += OccupingEntityOnComponentReplaced;

                var cookingStage = _cachedOccupingEntity.cookable.Stage;
                OnFullVisualChanged(cookingStage);
            }
            else
            {
                if (_cachedOccupingEntity != null)
                {
                    // Unsubscribing on leave stops a departed entity's later cooking changes from
                    // driving this oven's visuals.
                    _cachedOccupingEntity.OnComponentReplaced -= OccupingEntityOnComponentReplaced;
                    _cachedOccupingEntity = null;
                }

                OnEmptyVisualChanged(DropState.Distant);
            }
        }

        private void OccupingEntityOnComponentReplaced(Entity entity, int index, IComponent oldComponent, IComponent newComponent)
        {
            // Only the cookable component is handled; it is cast to CookableComponent.
            if (index != GameplayComponentIds.Cookable)
                return;

            CookableComponent oldCookable = (CookableComponent)oldComponent;
            CookableComponent newCookable = (CookableComponent)newComponent;
            // Replacing the component with the same stage, for example on a timer tick, does not
            // restart the particles.
            if (newCookable.Stage != oldCookable.Stage)
                OnFullVisualChanged(newCookable.Stage);
        }

        private void Update()
        {
            // Nothing is done for an empty oven or for an occupant without a view GameObject.
            if (_cachedOccupingEntity == null || !_cachedOccupingEntity.hasView)
                return;

            GameObject occupedGo = _cachedOccupingEntity.view.GameObject;
            if (_cachedOccupingEntity.hasDraggable &&
                _cachedOccupingEntity.draggable.State == DragState.OnAir)
            {
                // While the player holds the occupant in the air it follows the drag, so only its
                // scale is reset from the plate's scale.
                occupedGo.transform.localScale = Vector3.one;
                return;
            }

            // Running tweens on the occupant are killed so they cannot pull it off the plate
            // position and scale set just below.
            occupedGo.transform.DOKill();
            occupedGo.transform.position = PlateTransform.position;
            occupedGo.transform.localScale = PlateTransform.localScale;

            var group = occupedGo.GetComponent<UnityEngine.Rendering.SortingGroup>();
            group.sortingLayerName = _plateLayerName;
            // One above the plate's order, so the occupant draws on top of the plate in the same
            // layer.
            group.sortingOrder = _plateLayerOrder + 1;
        }
    }
}
