/*
 * Shows a mushroom fryer as on or off and plays a particle when filling ends. Init sets the off
 * look at level design stage 2. After that, OnFillablePotChanged mirrors the filler's Enabled flag
 * onto paired off and on renderers and toggles ReadyParticle only on transitions.
 */
using Dralerio.Component.Material;
using Dralerio.LevelDesign;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.Views
{
    [RequireComponent(typeof(EntityLink))]
    [RequireComponent(typeof(FillablePot))]
    public class MushroomFryerView : LevelDesignNode, IFillablePotVisualHandler
    {
        /// <summary>
        /// Paired by index with OnRenderers, which must be at least as long as this array.
        /// </summary>
        public SpriteRenderer[]     OffRenderers;
        public SpriteRenderer[]     OnRenderers;
        public ParticleSystem       ReadyParticle;

        private bool _cachedFilling;

        public override void Init(int stage)
        {
            // Any other stage leaves the renderers as they are.
            if (stage != 2)
            {
                return;
            }

            for(int i = 0; i < OffRenderers.Length; i++)
            {
                OffRenderers[i].enabled = true;
                OnRenderers[i].enabled = false;
            }

            _cachedFilling = false;
        }

        public void OnFillablePotChanged(Entitas.Entity entity)
        {
            var filling = entity.filler.Enabled;

            for (int i = 0; i < OffRenderers.Length; i++)
            {
                OffRenderers[i].enabled = !filling;
                OnRenderers[i].enabled = filling;
            }

            // ReadyParticle plays when filling stops. When filling starts again, it is stopped if
            // it is still playing.
            if (filling != _cachedFilling)
            {
                if (!filling)
                    ReadyParticle.Play();
                else if (ReadyParticle.isPlaying)
                    ReadyParticle.Stop();

                _cachedFilling = filling;
            }
        }
    }
}
