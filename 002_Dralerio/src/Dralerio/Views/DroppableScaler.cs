/*
 * Scales a drop target up while a dragged item hovers over it or is dropped on it, and back to
 * base scale once the item moves away.
 */
using DG.Tweening;
using Entitas;
using Dralerio.Component.Touch;
using UnityEngine;

namespace Dralerio.Views
{
    [RequireComponent (typeof (EntityLink))]
    public class DroppableScaler : MonoBehaviour, IDroppableVisualHandler
    {
        public Transform DropTarget;
        public float     ScaleTweenTime = 0.1f;

        /// <summary>
        /// Base scale is fixed at one, so targets tween to absolute scales rather than multiples of
        /// their authored scale.
        /// </summary>
        private Vector3 _startingScale = Vector3.one;

        public void OnDroppableChanged (Entity entity)
        {
            var scaleMult = 1f;
            switch (entity.droppable.State)
            {
                case DropState.Distant :
                    scaleMult = 1f;
                    break;
                case DropState.Hover :
                    scaleMult = 1.5f;
                    break;
                case DropState.Drop :
                    scaleMult = 1.5f;
                    break;
            }

            // Starts a new tween on every change; e.g. Hover tweens to scale 1.5 over the default
            // 0.1 s.
            DropTarget.DOScale (scaleMult * _startingScale, ScaleTweenTime);
        }
    }
}
