/*
 * Debug view showing a delayed order's remaining time as a fill bar and its id as text, refreshed
 * on each delay-order change.
 */
using DG.Tweening;
using Entitas;
using Dralerio.Component.Touch;
using Dralerio.LevelDesign;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Views
{
    [RequireComponent (typeof (EntityLink))]
    public class DelayOrderDebugView : MonoBehaviour, IDelayOrderVisualHandler
    {
        public Image TimerBarImage;
        public RTLTextMeshPro IdText;
        
        public void OnDelayOrderChanged (Entity entity)
        {
            // Fraction of time left; e.g. 3 s elapsed of a 12 s DelayTime gives 0.75.
            var multiplier = 1f - entity.delayOrder.TimeElapsed/entity.delayOrder.Data.DelayTime;
            TimerBarImage.fillAmount = multiplier;
            IdText.text = entity.delayOrder.Data.Id.ToString ();
        }
    }
}
