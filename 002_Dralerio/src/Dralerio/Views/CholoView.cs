/*
 * Draws a plate of food and what is on it from the entity's cholo component: the plate, a bread or
 * rice base, a meal, and extras. Each change re-sets every renderer from the current state and
 * levels. Plate art depends on the equipment level and on the table spot the entity occupies, so
 * the entity must be placed on a spot. Food sprites are chosen by 1-based food levels.
 */
using System;
using System.Linq;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.Component.Material.Compound;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralerio.Views
{
    [Serializable]
    public class CholoBaseSprite
    {
        public CholoBase Type;
        public Sprite[] LevelSprites;
    }

    [Serializable]
    public class CholoMealSprite
    {
        public MealType MealType;
        public CholoBase BaseType;
        public Sprite[] Sprites;
    }

    [Serializable]
    public class CholoPlateLevelSprites
    {
        public int Level;
        /// <summary>
        /// Entry i is the plate sprite for table spot i.
        /// </summary>
        public Sprite[] SpotSprites;
    }

    [RequireComponent(typeof(EntityLink))]
    public class CholoView : MonoBehaviour, ICholoVisualHandler
    {
        [Header("Plate")]
        public SpriteRenderer PlateRenderer;
        public CholoPlateLevelSprites[] PlateLevelSprites;

        [Header("Base")]
        public SpriteRenderer BaseRenderer;
        public CholoBaseSprite[] BaseSprites;
        public SpriteRenderer RiceTahchinRenderer;
        public SpriteRenderer RicePesteRenderer;

        [Header("Meal")]
        public SpriteRenderer MealBreadRenderer;
        public SpriteRenderer MealRiceRenderer;
        public CholoMealSprite[] MealSprites;

        [Header("Extras")]
        public ExtrasSprite[] ExtrasRiceSprites;
        public ExtrasSprite[] ExtrasBreadSprites;

        public void OnCholoChanged(Entity entity)
        {
            CholoComponent cholo = entity.cholo;

            {   // Plate
                var plateLevel = StatHelper.GetEquipmentLevel(Constants.Equipment.Plates);
                // Reads the spot through the placeable component, so it must exist whenever this
                // view refreshes.
                int spotIndex = entity.placeable.Spot.spot.Index;
                PlateRenderer.sprite = PlateLevelSprites.Single(levelSprites => levelSprites.Level == plateLevel).SpotSprites[spotIndex];
            }

            BaseRenderer.enabled = cholo.Base != CholoBase.None;

            if (cholo.Base != CholoBase.None)
            {   // Base
                var foodId = Constants.Food.GetFoodId(MaterialType.CholoBase, (int)cholo.Base);
                var baseLevel = StatHelper.GetFoodLevel(foodId);

                BaseRenderer.sprite = BaseSprites.Single(baseSprite => baseSprite.Type == cholo.Base).LevelSprites[baseLevel - 1];

                // Extra rice layers build up with level: the first appears from level 3, the
                // second from level 4, and neither appears for other bases.
                RiceTahchinRenderer.enabled = cholo.Base == CholoBase.Rice && baseLevel >= 3;
                RicePesteRenderer.enabled = cholo.Base == CholoBase.Rice && baseLevel >= 4;
            }
            else
            {
                RiceTahchinRenderer.enabled = false;
                RicePesteRenderer.enabled = false;
            }

            if (cholo.Meal != MealType.None)
            {
                // A meal with no base is drawn on the bread renderer. With any base other than
                // None, Bread or Rice, both meal renderers stay off.
                MealBreadRenderer.enabled = cholo.Base == CholoBase.None || cholo.Base == CholoBase.Bread;
                MealRiceRenderer.enabled = cholo.Base == CholoBase.Rice;

                var foodId = Constants.Food.GetFoodId(MaterialType.Meal, (int)cholo.Meal);
                var mealLevel = StatHelper.GetFoodLevel(foodId);

                // MealSprites needs exactly one entry for each meal and base pair that can occur,
                // including base None, or Single throws.
                CholoMealSprite mealSprite = MealSprites.Single(candidate => candidate.MealType == cholo.Meal && candidate.BaseType == cholo.Base);
                Sprite sprite = mealSprite.Sprites[mealLevel - 1];

                // The same sprite goes to both renderers; the enabled flags above decide which one
                // is visible.
                MealBreadRenderer.sprite = sprite;
                MealRiceRenderer.sprite = sprite;
            }
            else
            {
                MealBreadRenderer.enabled = false;
                MealRiceRenderer.enabled = false;
            }

            foreach (ExtrasSprite extrasSprite in ExtrasRiceSprites)
            {
                // Rice extras show only on a rice base; a null extras list hides all of them.
                var valid = cholo.Base == CholoBase.Rice && cholo.Extras != null && cholo.Extras.Contains(extrasSprite.ExtrasType);
                extrasSprite.Renderer.enabled = valid;
            }

            foreach (ExtrasSprite extrasSprite in ExtrasBreadSprites)
            {
                // Bread extras show on a bread base or with no base, mirroring the bread meal
                // renderer.
                var valid = (cholo.Base == CholoBase.None || cholo.Base == CholoBase.Bread) && cholo.Extras != null && cholo.Extras.Contains(extrasSprite.ExtrasType);
                extrasSprite.Renderer.enabled = valid;
            }
        }
    }
}
