/*
 * Drives a cooking pot's sprites, animator flag and particles from its entity's pot and filler
 * data. Init resets the look only at stage 2, hiding material and lid and clearing the cooking
 * flag. After that, both the fillable-pot and the draggable callbacks call one refresh, which
 * rebuilds the whole look from the entity's current state rather than from what changed.
 */
using Entitas;
using UnityEngine;

namespace Dralerio.Views
{
    [RequireComponent (typeof (EntityLink))]
    [RequireComponent (typeof (LevelDesign.FillablePot))]
    public class CookingPotView : LevelDesign.LevelDesignNode, IFillablePotVisualHandler, IDraggableVisualHandler
    {
        public SpriteRenderer MaterialRenderer;
        public SpriteRenderer LidRenderer;

        [Header ("VFX")]
        public Animator      Animator;
        public ParticleSystem CookingParticle;

        private const string CookingParameterName = "IsCooking";
        /// <summary>
        /// Hash of the animator bool, computed once in Awake and reused by every SetBool call.
        /// </summary>
        private       int    _cookingParameterHash;
        
        private Color _transparent = new Color (1f, 1f, 1f, 0.5f);

        private void Awake ()
        {
            _cookingParameterHash = Animator.StringToHash (CookingParameterName);
        }

        public override void Init (int stage)
        {
            if (stage != 2)
            {
                return;
            }
            MaterialRenderer.enabled = false;
            LidRenderer.enabled      = false;
            Animator.SetBool(_cookingParameterHash, false);
        }

        private void UpdateVisuals (Entity entity)
        {
            var remaining = entity.pot.Remaining;
            var enabled   = entity.filler.Enabled;
            LidRenderer.enabled = enabled;
            // Material stays visible while anything remains or the filler is on; e.g. Remaining 0
            // with the filler off hides it, while Remaining 3 keeps it shown.
            MaterialRenderer.enabled = remaining > 0 || enabled;
            
            Animator.SetBool(_cookingParameterHash, enabled);

            // Play and Stop run only when the particle state has to change, so repeated refreshes
            // don't restart the particle system.
            if (CookingParticle.isPlaying && !enabled)
            {
                CookingParticle.Stop();
            }
            else if (!CookingParticle.isPlaying && enabled)
            {
                CookingParticle.Play();
            }
        }

        public void OnFillablePotChanged (Entity entity)
        {
            UpdateVisuals (entity);
        }

        public void OnDraggableChanged (Entity entity)
        {
            UpdateVisuals (entity);
        }
    }
}
