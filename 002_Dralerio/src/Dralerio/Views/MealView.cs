/*
 * Draws one meal (hotdog, burger or dralerio) while it cooks, is dragged and is kept warm, and
 * plays its sounds. Entity changes arrive through OnCookableMaterialChanged,
 * OnWarmableMaterialChanged and OnDraggableChanged. The drag handler reruns the cookable handler
 * before its own sound logic. Sprite sets are picked by the meal's food level, with level n taking
 * array element n-1. The handlers share the last seen cooking stage, the last drag state and the
 * handle of the looping cooking sound, so sounds fire only on transitions. OnFastInstantiate
 * resets that state when a pooled instance is reused, and OnFastDestroy stops the loop.
 */
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;

using UnityEngine;

namespace Dralerio.Views
{
    using Component.Cooking;
    using Component.Material;
    using Component.Touch;

    using Utilities;

    [RequireComponent(typeof(EntityLink))]
    public class MealView : MonoBehaviour, IDraggableVisualHandler, ICookableMaterialVisualHandler, IWarmableMaterialVisualHandler, IFastPoolItem
    {
        /// <summary>
        /// Shows a hotdog or burger in every position, and a dralerio only while it is dragged. It
        /// is hidden while a dralerio sits in oil and while the meal is warming.
        /// </summary>
        public SpriteRenderer MainSprite;
        /// <summary>
        /// One sprite set per food level, indexed by level minus one, so a hotdog at level 3 uses
        /// element 2.
        /// </summary>
        public PanMealSprites[] HotdogSprites;
        public PanMealSprites[] BurgerSprites;
        /// <summary>
        /// Uses the same level indexing as the pan arrays. Only the dragged and warming sprites are
        /// read from these, because the in-oil look comes from DralerioAnimator.
        /// </summary>
        public BasketMealSprites[] DralerioSprites;
        [Space]
        public SpriteRenderer DralerioRenderer;
        public Animator DralerioAnimator;
        [Space]
        public SpriteRenderer ParticleRenderer;
        public Animator ParticleAnimator;
        /// <summary>
        /// Faded in from transparent each time the instance is taken from the pool, and not touched
        /// anywhere else here.
        /// </summary>
        public SpriteRenderer SmokeRenderer;
        [Space]
        public SpriteRenderer WarmingHotdog;
        public SpriteRenderer WarmingBurger;
        public SpriteRenderer WarmingDralerio;

        [Header("Sound")]
        public MealSounds[] Sounds;

        /// <summary>
        /// Local position of the dralerio renderer for each oil spot, indexed by spot index; spot
        /// indices 0 to 3 are covered.
        /// </summary>
        private Vector3[] _dralerioRendererOffsets = new Vector3[]
        {
            new Vector3(0.000f, -0.092f, 0.0f),
            new Vector3(0.015f, -0.092f, 0.0f),
            new Vector3(0.027f, -0.036f, 0.0f),
            new Vector3(0.030f, -0.030f, 0.0f),
        };

        /// <summary>
        /// White with zero alpha, so assigning it hides a renderer while keeping a white tint for
        /// the next fade.
        /// </summary>
        private Color _transparentColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        /// <summary>
        /// The last stage handled. The new stage is compared with it so that stage sounds play once
        /// per transition.
        /// </summary>
        private CookingStage _prevCookingStage;
        private DragState _prevDragState;

        /// <summary>
        /// Handle of the looping cooking sound, kept so the loop can be stopped on pick-up, on
        /// warming and in OnFastDestroy. It is null when no loop is tracked.
        /// </summary>
        private PlaySoundResult _cookingSoundResult = null;

        /// <summary>
        /// Animator parameter ids, hashed once in Awake instead of on every SetInteger call.
        /// </summary>
        private int _cookingStageHash;
        private int _spotIndexHash;
        private int _exactTypeHash;

        private void Awake()
        {
            _cookingStageHash = Animator.StringToHash("CookingStage");
            _spotIndexHash = Animator.StringToHash("SpotIndex");
            _exactTypeHash = Animator.StringToHash("ExactType");

            // Starts invisible so that the first time the meal lands on the table the particles
            // fade in.
            ParticleRenderer.color = _transparentColor;
        }

        public void OnCookableMaterialChanged(Entitas.Entity entity)
        {
            // Clears any warming sprite that OnWarmableMaterialChanged turned on.
            WarmingHotdog.enabled = false;
            WarmingBurger.enabled = false;
            WarmingDralerio.enabled = false;

            var mealType = (MealType)entity.material.ExactType;
            var foodId = Constants.Food.GetFoodId(MaterialType.Meal, (int)mealType);
            var foodLevel = StatHelper.GetFoodLevel(foodId);

            // Expects the entity to sit on a spot. The spot index drives both animators and the
            // dralerio offset.
            var spotIndex = entity.placeable.Spot.spot.Index;
            ParticleAnimator.SetInteger(_exactTypeHash, (int)mealType);
            ParticleAnimator.SetInteger(_spotIndexHash, spotIndex);

            // Particles show for entities that can't be dragged and for draggables resting on the
            // table.
            var isParticleVisible = !entity.hasDraggable || entity.draggable.State == DragState.OnTable;
            ParticleRenderer.enabled = isParticleVisible;

            if (isParticleVisible)
            {
                // A fade starts only when the renderer is not yet opaque and no tween is running
                // on it, so repeated change events don't restart the 1.5 s ease.
                if (!Mathf.Approximately(ParticleRenderer.color.a, 1.0f) &&
                    !DOTween.IsTweening(ParticleRenderer))
                {
                    ParticleRenderer.DOFade(1.0f, 1.5f).SetEase(Ease.InCubic);
                }
            }
            else
            {
                // Kills the tween and resets to transparent, so the next time the meal becomes
                // visible it fades in again.
                ParticleRenderer.DOKill();
                ParticleRenderer.color = _transparentColor;
            }

            if (mealType == MealType.Dralerio)
            {
                // Dragged or over a drop zone, the meal shows a static sprite instead of the
                // in-oil animation.
                if (entity.hasDraggable && entity.draggable.State != DragState.OnTable)
                {
                    // DRALERIO AIR

                    MainSprite.enabled = true;
                    DralerioRenderer.enabled = false;

                    // Dralerio level 1 takes element 0; a level of 0 or above the array length
                    // throws.
                    var mealSprites = DralerioSprites[foodLevel - 1];

                    // Stays null for a raw dralerio, so MainSprite draws nothing at that stage.
                    Sprite sprite = null;
                    if (entity.cookable.Stage == CookingStage.Cooked)
                    {
                        sprite = mealSprites.DraggedCooked;
                    }
                    else if (entity.cookable.Stage == CookingStage.Burnt)
                    {
                        sprite = mealSprites.DraggedBurnt;
                    }

                    MainSprite.sprite = sprite;
                }
                else
                {
                    // DRALERIO ON OIL

                    MainSprite.enabled = false;
                    DralerioRenderer.enabled = true;

                    DralerioRenderer.transform.localPosition = _dralerioRendererOffsets[spotIndex];

                    DralerioAnimator.SetInteger(_spotIndexHash, spotIndex);
                    // The stage enum is passed as its integer value, and the animator picks its
                    // clip from the spot and stage.
                    DralerioAnimator.SetInteger(_cookingStageHash, (int)entity.cookable.Stage);
                }
            }
            else
            {
                MainSprite.enabled = true;
                DralerioRenderer.enabled = false;

                // Chosen by meal type, using the same level-minus-one indexing as the dralerio
                // set.
                PanMealSprites mealSprites = null;
                if (mealType == MealType.Burger)
                {
                    mealSprites = BurgerSprites[foodLevel - 1];
                }
                else if (mealType == MealType.Hotdog)
                {
                    mealSprites = HotdogSprites[foodLevel - 1];
                }

                Sprite sprite = null;
                // Off the table, only the OnAir state gets a dragged sprite. Any other state
                // leaves sprite null and MainSprite empty.
                if (entity.hasDraggable && entity.draggable.State != DragState.OnTable)
                {
                    if (entity.draggable.State == DragState.OnAir)
                    {
                        // PAN MEAT AIR

                        if (entity.cookable.Stage == CookingStage.Cooked)
                        {
                            // A raw pan meal in the air gets no sprite, because only cooked and
                            // burnt are mapped.
                            sprite = mealSprites.DraggedCooked;
                        }
                        else if (entity.cookable.Stage == CookingStage.Burnt)
                        {
                            sprite = mealSprites.DraggedBurnt;
                        }
                    }

                    // PAN MEAT DROPZONE
                }
                else
                {
                    // PAN MEAT ON PAN

                    if (entity.cookable.Stage == CookingStage.Raw)
                    {
                        // On the pan each of the three stages has its own sprite. Any other stage
                        // leaves sprite null.
                        sprite = mealSprites.CookingRaw;
                    }
                    else if (entity.cookable.Stage == CookingStage.Cooked)
                    {
                        sprite = mealSprites.CookingCooked;
                    }
                    else if (entity.cookable.Stage == CookingStage.Burnt)
                    {
                        sprite = mealSprites.CookingBurnt;
                    }
                }

                MainSprite.sprite = sprite;
            }

            var cookingStage = entity.cookable.Stage;
            // Runs once per stage transition. The stored stage is updated even when the meal is
            // off the table, so a stage change in the air stays silent and is not replayed on
            // landing.
            if (_prevCookingStage != cookingStage)
            {
                if (!entity.hasDraggable || entity.draggable.State == DragState.OnTable)
                {
                    // Single throws unless exactly one Sounds entry has this meal's type.
                    var sounds = Sounds.Single((elements) => (int)elements.MealType == entity.material.ExactType);
                    if (cookingStage == CookingStage.Raw)
                    {
                        // A raw stage marks a freshly placed meal: the add and splash sounds play
                        // once and the looping cooking sound starts.
                        MasterAudio.PlaySoundAndForget(sounds.AddSound);
                        MasterAudio.PlaySoundAndForget(sounds.OilSplashSound);
                        // The handle is kept so the loop can be stopped later.
                        _cookingSoundResult = MasterAudio.PlaySound(sounds.CookingSound);
                    }
                    else if (cookingStage == CookingStage.Cooked)
                    {
                        MasterAudio.PlaySoundAndForget(sounds.ReadySound);
                    }
                    else if (cookingStage == CookingStage.Burnt)
                    {
                        MasterAudio.PlaySoundAndForget(sounds.BurnSound);
                    }
                }

                _prevCookingStage = cookingStage;
            }
        }

        public void OnWarmableMaterialChanged(Entitas.Entity entity)
        {
            // Warming replaces the cooking look entirely, so the main, dralerio and particle
            // renderers are all turned off.
            MainSprite.enabled = false;
            DralerioRenderer.enabled = false;
            ParticleRenderer.enabled = false;

            var mealType = (MealType)entity.material.ExactType;
            // Only the renderer for this meal type is enabled. Its sprite is the Warming entry of
            // that type's level set, so a burger at level 2 uses BurgerSprites[1].Warming.
            WarmingHotdog.enabled = (mealType == MealType.Hotdog);
            WarmingBurger.enabled = (mealType == MealType.Burger);
            WarmingDralerio.enabled = (mealType == MealType.Dralerio);

            var foodId = Dralerio.Utilities.Constants.Food.GetFoodId(MaterialType.Meal, (int)mealType);
            var foodLevel = StatHelper.GetFoodLevel(foodId);
            if (mealType == MealType.Hotdog)
            {
                var sprite = HotdogSprites[foodLevel - 1].Warming;
                WarmingHotdog.sprite = sprite;
            }
            else if (mealType == MealType.Burger)
            {
                var sprite = BurgerSprites[foodLevel - 1].Warming;
                WarmingBurger.sprite = sprite;
            }
            else if (mealType == MealType.Dralerio)
            {
                var sprite = DralerioSprites[foodLevel - 1].Warming;
                WarmingDralerio.sprite = sprite;
            }

            // A warming meal no longer cooks, so the loop is stopped and the handle cleared.
            if (_cookingSoundResult != null)
            {
                _cookingSoundResult.ActingVariation.Stop();
                _cookingSoundResult = null;
            }
        }

        public void OnDraggableChanged(Entitas.Entity entity)
        {
            // Refreshes sprites and particles for the new drag state first. If the stage changed,
            // this may also play stage sounds and start the cooking loop.
            if (entity.hasCookable)
            {
                this.OnCookableMaterialChanged(entity);
            }

            // Expects a Draggable component. Sounds below play only on drag state transitions.
            var dragState = entity.draggable.State;
            if (_prevDragState != dragState)
            {
                var sounds = Sounds.Single((elements) => (int)elements.MealType == entity.material.ExactType);
                if (dragState == DragState.OnAir)
                {
                    // Picking the meal up plays the pick sound and stops the loop, so no cooking
                    // sound plays while it is in the air.
                    MasterAudio.PlaySound(sounds.PickSound);
                    if (_cookingSoundResult != null)
                    {
                        _cookingSoundResult.ActingVariation.Stop();
                        _cookingSoundResult = null;
                    }
                }
                else if (entity.hasCookable && _cookingSoundResult == null)
                {
                    // The loop may already have been started by the stage change above.
                    _cookingSoundResult = MasterAudio.PlaySound(sounds.CookingSound);
                }

                // Stored whether or not a sound played.
                _prevDragState = dragState;
            }
        }

        public void OnFastInstantiate()
        {
            // A pooled instance may still carry the previous meal's look, so every renderer stays
            // hidden until the first handler call.
            MainSprite.enabled = false;
            ParticleRenderer.enabled = false;
            DralerioRenderer.enabled = false;
            WarmingHotdog.enabled = false;
            WarmingBurger.enabled = false;
            WarmingDralerio.enabled = false;

            ParticleRenderer.DOKill();
            ParticleRenderer.color = _transparentColor;

            SmokeRenderer.DOKill();
            SmokeRenderer.color = _transparentColor;
            // The smoke goes from transparent to opaque over 1.5 s on an ease-in cubic curve.
            SmokeRenderer.DOFade(1.0f, 1.5f).SetEase(Ease.InCubic);

            // None makes the first real stage count as a change and play its sounds. OnTable means
            // a meal that starts on the table doesn't count as a drag change.
            _prevCookingStage = CookingStage.None;
            _prevDragState = DragState.OnTable;
            // Clears the handle for the new use. OnFastDestroy is where a running loop is stopped.
            _cookingSoundResult = null;
        }

        public void OnFastDestroy()
        {
            // Stops the loop so it doesn't keep playing after the meal is removed.
            if (_cookingSoundResult != null)
            {
                _cookingSoundResult.ActingVariation.Stop();
                _cookingSoundResult = null;
            }
        }
    }
}
