/*
 * Renders a pooled fries dish. On pool instantiate it activates only the sprite set for the
 * player's fries level and resets the sauce and smoke state. Each ready-fries change then shows
 * the entity's spot, either the plate or the fries, and the sauces present. It also plays a sound
 * when the sauce count changes and fades the smoke in once potatoes are in. The change handler
 * relies on OnFastInstantiate having run first, since it reads the level set chosen there.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.Event;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.Views
{
    [RequireComponent(typeof(EntityLink))]
    public class FriesView : MonoBehaviour, IReadyFriesVisualHandler, IFastPoolItem
    {
        public FriesLevelSprite[] LevelSprites;

        [Header("Sound"), SoundGroup]
        public string SauceAddSound;

        [Space]
        public SpriteRenderer SmokeRenderer;
        /// <summary>
        /// Last sauce count seen; each change is compared against it, so the sound plays once per
        /// count change, whether up or down.
        /// </summary>
        private int _prevSaucesCount;

        private FriesLevelSprite _currentLevelSprite;

        private Color _transparentColor = new Color(1, 1, 1, 0.0f);

        public void OnReadyFriesChanged(Entity entity)
        {
            int spotIdx = entity.placeable.Spot.spot.Index;

            for (int i = 0; i < _currentLevelSprite.SpotSprites.Length; i++)
            {
                if (i != spotIdx)
                {
                    _currentLevelSprite.SpotSprites[i].RootGameObject.SetActive(false);
                }
            }
            _currentLevelSprite.SpotSprites[spotIdx].RootGameObject.SetActive(true);

            // Plate and fries are mutually exclusive: the empty plate shows until a potato is
            // added.
            _currentLevelSprite.SpotSprites[spotIdx].Plate.enabled = !entity.fries.HasPotato;
            _currentLevelSprite.SpotSprites[spotIdx].Fries.enabled = entity.fries.HasPotato;

            if (entity.fries.Sauces != null && entity.fries.Sauces.Count != _prevSaucesCount)
            {
                MasterAudio.PlaySoundAndForget(SauceAddSound);
                _prevSaucesCount = entity.fries.Sauces.Count;
            }

            for (int i = 0; i < _currentLevelSprite.SpotSprites[spotIdx].SauceSprites.Length; i++)
            {
                FriesSauceSprite sauceSprite = _currentLevelSprite.SpotSprites[spotIdx].SauceSprites[i];
                // A null sauce list hides every sauce sprite.
                sauceSprite.Sprite.enabled = entity.fries.Sauces != null && entity.fries.Sauces.Contains(sauceSprite.SauceType);
            }

            if (entity.fries.HasPotato)
            {
                // Skips starting a new fade when the smoke is already opaque or a fade is still
                // running, so repeated changes don't restart it.
                if (!Mathf.Approximately(SmokeRenderer.color.a, 1) && !DOTween.IsTweening(SmokeRenderer))
                {
                    SmokeRenderer.DOFade(1, 1.5f).SetEase(Ease.InCubic);
                }
            }
        }

        public void OnFastInstantiate()
        {
            int level = StatHelper.GetFoodLevel(Constants.Food.Fries);

            _currentLevelSprite = LevelSprites[level - 1];
            for (int i = 0; i < LevelSprites.Length; i++)
            {
                LevelSprites[i].RootGameObject.SetActive(i == level - 1);
            }

            // Reset so a reused pooled item doesn't compare against a previous dish's sauce count.
            _prevSaucesCount = 0;

            SmokeRenderer.DOKill();
            // Smoke starts fully transparent and only fades in once potatoes are present.
            SmokeRenderer.color = _transparentColor;
        }

        public void OnFastDestroy()
        {
        }
    }

    [global::System.Serializable]
    public class FriesSauceSprite
    {
        public SauceType SauceType;
        public SpriteRenderer Sprite;
    }

    [global::System.Serializable]
    public class FriesSpotSprite
    {
        public GameObject RootGameObject;
        public SpriteRenderer Plate;
        public SpriteRenderer Fries;
        public FriesSauceSprite[] SauceSprites;
    }

    [global::System.Serializable]
    public class FriesLevelSprite
    {
        public GameObject RootGameObject;
        public FriesSpotSprite[] SpotSprites;
    }
}
