/*
 * Shows a brazier's coals as lit while at least one of its spots is occupied. Init stage 0 must
 * run first: it creates the per-spot map and sets the coals to unlit at once. After that, each
 * spot change updates the map, computes the OR of all spots, and animates only when that merged
 * value flips.
 */
using System.Linq;
using DG.Tweening;
using Entitas;
using Dralerio.LevelDesign;
using UnityEngine;
using System.Collections.Generic;

namespace Dralerio.Views
{
    public class BrazierView : LevelDesignNode
    {
        public SpriteRenderer CoalOffRenderer, CoalOnRenderer;
        public ParticleSystem SparksParticle;

        Dictionary<int, bool> _occupationMap;  // key is spot.Index, value is IsOccupied
        bool _cachedAggregateOccupied;  // current merged value

        public void OnOccupableSpotChanged(Entity entity)
        {
            int spotIndex = entity.spot.Index;
            bool isOccupied = entity.occupable.IsOccupied;

            _occupationMap[spotIndex] = isOccupied;

            // Example: spots 0 and 1 are occupied and spot 0 empties; Any is still true, so
            // nothing animates. When spot 1 empties too, the value turns false and the coals fade
            // out.
            var aggregateOccupied = _occupationMap.Any(pair => pair.Value);

            // Comparing with the cached value keeps repeated updates from restarting the particles
            // and the fade tween.
            if (_cachedAggregateOccupied != aggregateOccupied)
            {
                SetCoalVisual(aggregateOccupied);
                _cachedAggregateOccupied = aggregateOccupied;
            }
        }

        public override void Init(int stage)
        {
            switch (stage)
            {
                case 0:
                    _occupationMap = new Dictionary<int, bool>(4);
                    _cachedAggregateOccupied = false;
                    // instant=true gives a zero-length fade, so the brazier starts unlit with no
                    // visible animation.
                    SetCoalVisual(false, true);
                    break;
            }
        }

        void SetCoalVisual(bool aggregateOccupied, bool instant = false)
        {
            if (aggregateOccupied)
            {
                SparksParticle.Play();
            }
            else
            {
                SparksParticle.Stop();
            }

            // Kills any running tween on the renderer first, so a fade still in progress does not
            // fight the new one.
            CoalOnRenderer.DOKill();
            // Fades the lit coal layer to alpha 1 or 0, over one second or instantly.
            CoalOnRenderer.DOFade(aggregateOccupied ? 1 : 0, instant ? 0 : 1).SetEase(Ease.InOutQuart);
        }
    }
}
