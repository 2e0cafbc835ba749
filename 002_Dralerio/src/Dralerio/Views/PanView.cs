/*
 * Serializable data for meals: sprites for a meal in the pan and in the basket by cooking state,
 * and, per meal type, the MasterAudio sound groups played for its cooking events.
 */
using DarkTonic.MasterAudio;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Utilities;
using UnityEngine;
using static Dralerio.Utilities.Constants;

namespace Dralerio.Views
{
    [global::System.Serializable]
    public class PanMealSprites
    {
        public Sprite CookingRaw;
        public Sprite CookingCooked;
        public Sprite CookingBurnt;

        [Space] public Sprite DraggedCooked;
        public Sprite DraggedBurnt;

        [Space] public Sprite Warming;
    }

    [global::System.Serializable]
    public class BasketMealSprites
    {
        public Sprite DraggedCooked;
        public Sprite DraggedBurnt;

        [Space] public Sprite Warming;
    }

    [global::System.Serializable]
    public class MealSounds
    {
        public MealType MealType;

        /// <summary>
        /// SoundGroup lets each field pick a MasterAudio sound group name in the inspector.
        /// </summary>
        [SoundGroup] public string AddSound;
        [SoundGroup] public string OilSplashSound;
        [SoundGroup] public string CookingSound;
        [SoundGroup] public string ReadySound;
        [SoundGroup] public string BurnSound;
        [SoundGroup] public string PickSound;
    }
}
