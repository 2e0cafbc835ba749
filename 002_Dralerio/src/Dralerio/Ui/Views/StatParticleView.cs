/*
 * Pooled reward particle: each time it is taken from the pool, it flies along a curve to a fixed
 * target, stops emitting partway through, and returns itself to its pool when the tween sequence
 * completes.
 */
using DG.Tweening;
using UnityEngine;

namespace Dralerio.Ui.Views
{
    public class StatParticleView : MonoBehaviour, IFastPoolItem
    {
        /// <summary>
        /// Identifies the pool this instance returns to.
        /// </summary>
        public int PrefabId;
        /// <summary>
        /// Seconds from the start of the sequence at which emission stops. The path takes 1.5 s, so
        /// emission stops during the flight, and the whole sequence lasts 1.5 + 0.7 = 2.2 s.
        /// </summary>
        public const float Duration = 1.1f;
        public Vector3 TargetIngamePosition;
        public Vector3 TargetMenuPosition;

        private ParticleSystem _particle;

        private void Awake()
        {
            // Cached once, because OnFastInstantiate runs again on every reuse.
            _particle = GetComponent<ParticleSystem>();
        }

        public void OnFastInstantiate()
        {
            // Turned back on because the previous use ended with emission off.
            _particle.enableEmission = true;

            // Two points: one unit above the spawn position, then the in-game target when
            // GameKernel.Instance exists, else the menu target.
            var particlePath = new[] { transform.position + Vector3.up, GameKernel.Instance != null ? TargetIngamePosition : TargetMenuPosition };
            Sequence sequence = DOTween.Sequence()
                .Append(transform.DOPath(particlePath, 1.5f, PathType.CatmullRom, PathMode.Sidescroller2D, 5).SetEase(Ease.InOutCubic))
                .AppendInterval(0.7f)
                .InsertCallback(Duration, () =>
                {
                    _particle.enableEmission = false;
                })
                .OnComplete(() =>
                {
                    // Returns to the pool only after the trailing 0.7 s interval, so the remaining
                    // particles can fade out first.
                    FastPoolManager.GetPool(PrefabId).FastDestroy(gameObject);
                });
        }

        /// <summary>
        /// No cleanup on release; OnFastInstantiate resets emission on the next use.
        /// </summary>
        public void OnFastDestroy()
        {
        }
    }
}
