/*
 * Moves a draggable item's visual with the pointer and eases it home when it is put down, lifting
 * it to the On Air sorting layer while held. Awake chooses one layer strategy: the target's
 * SortingGroup if it has one, otherwise each child SpriteRenderer with its original layer saved.
 * OnFastInstantiate captures the home local position on each reuse, and OnFastDestroy puts the
 * target back there. Each draggable change applies layer and position, and plays a pick sound when
 * the item enters the air.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Entitas;
using Dralerio.Component.Placement;
using Dralerio.Component.Touch;
using UnityEngine;
using UnityEngine.Rendering;

namespace Dralerio.Views
{
    [RequireComponent (typeof (EntityLink))]
    public class DraggableFollower : MonoBehaviour, IDraggableVisualHandler, IFastPoolItem
    {
        /// <summary>
        /// The transform that moves; while dragged, its z is taken from the entity's view object so
        /// only x and y follow the pointer.
        /// </summary>
        public Transform DragTarget;
        public float     ReturnTweenTime = 0.25f;

        [Header ("Sound")]
        [SoundGroup]
        public string PickSound;

        private SpriteRenderer[]  _spriteRenderers;
        /// <summary>
        /// Index-matched with _spriteRenderers; both are filled only when DragTarget has no
        /// SortingGroup.
        /// </summary>
        private string[]          _defaultLayers;
        private SortingGroup _sortingGroup;
        private string _groupLayer;
        private const string OnAirLayerName   = "On Air";
        /// <summary>
        /// Last state seen, so the pick sound plays once per lift rather than on every drag update.
        /// </summary>
        private DragState    _prevDragState;
        
        private Vector3    _startingLocalPosition;
        /// <summary>
        /// Scratch vector filled field by field for the drag position.
        /// </summary>
        private Vector3    _cachedVector3 = Vector3.zero;
        /// <summary>
        /// Non-null while the return tween runs; OnKill clears it, which DOTween also triggers on
        /// completion under its default auto-kill.
        /// </summary>
        private Tweener    _backToBaseTweener;

        private void Awake ()
        {
            _sortingGroup = DragTarget.GetComponent<SortingGroup>();
            if (_sortingGroup != null)
            {
                _groupLayer = _sortingGroup.sortingLayerName;
            }
            else
            {
                _spriteRenderers = DragTarget.GetComponentsInChildren<SpriteRenderer>();
                _defaultLayers   = _spriteRenderers.Select (spriteRenderer => spriteRenderer.sortingLayerName).ToArray();
            }
        }

        public void OnFastInstantiate ()
        {
            _startingLocalPosition = DragTarget.localPosition;
            // Treats each reused item as starting on the table, so its first lift counts as a
            // transition and plays the pick sound.
            _prevDragState = DragState.OnTable;
        }

        public void OnFastDestroy ()
        {
            DragTarget.DOKill();
            // Back at home, so the next reuse captures the same home position.
            DragTarget.localPosition = _startingLocalPosition;
        }

        /// <summary>
        /// States other than OnTable and OnAir leave the layers unchanged.
        /// </summary>
        private void SetSortingGroup (DragState dragState)
        {
            if (_sortingGroup != null)
            {
                if (dragState == DragState.OnTable)
                {
                    _sortingGroup.sortingLayerName = _groupLayer;
                }
                else  if (dragState == DragState.OnAir)
                {
                    _sortingGroup.sortingLayerName = OnAirLayerName;
                }
            }
            else
            {
                if (dragState == DragState.OnTable)
                {
                    for (var i = 0; i < _spriteRenderers.Length; i++)
                    {
                        _spriteRenderers[i].sortingLayerName = _defaultLayers[i];
                    }
                }
                else  if (dragState == DragState.OnAir)
                {
                    foreach (var spriteRenderer in _spriteRenderers)
                    {
                        spriteRenderer.sortingLayerName = OnAirLayerName;
                    }
                }
            }
            
        }

        public void OnDraggableChanged (Entity entity)
        {
            var draggableComponent = entity.draggable;

            SetSortingGroup (draggableComponent.State);

            if (entity.draggable.State == DragState.OnTable)
            {
                // Started only when none is running, so repeated OnTable updates don't restart the
                // return from the item's current spot.
                if (_backToBaseTweener == null)
                {
                    _backToBaseTweener = DragTarget.DOLocalMove (_startingLocalPosition, ReturnTweenTime)
                                                   .OnKill (() => { _backToBaseTweener = null; });
                }
            }
            else if (entity.draggable.State == DragState.OnAir)
            {
                // Cancels any return still under way before snapping to the pointer; otherwise the
                // tween would keep pulling the item home.
                _backToBaseTweener?.Kill ();
                _cachedVector3.x = entity.draggable.Location.X;
                _cachedVector3.y = entity.draggable.Location.Y;
                _cachedVector3.z = entity.view.GameObject.transform.position.z;
                // Snaps the world position; x and y are the world-space pointer location that
                // DraggableRelay writes into the component.
                DragTarget.position = _cachedVector3;
            }

            var thisDragState = entity.draggable.State;
            if (_prevDragState != thisDragState)
            {
                if (thisDragState == DragState.OnAir)
                {
                    // An empty PickSound plays nothing.
                    if (!string.IsNullOrEmpty (PickSound))
                    {
                        MasterAudio.PlaySoundAndForget (PickSound);
                    }
                }
                
                _prevDragState = thisDragState;
            }
        }
    }
}
