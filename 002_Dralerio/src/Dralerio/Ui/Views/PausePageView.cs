/*
 * Pauses gameplay while the pause page is visible by zeroing Time.timeScale, enabling the back
 * button and muting the in-game effects bus, and reverses all three on hide.
 */
using DarkTonic.MasterAudio;
using DoozyUI;
using Entitas;
using UnityEngine;

namespace Dralerio.Ui.Views
{
    public class PausePageView : MonoBehaviour
    {

        private const string SfxBusName = "IngameEffects";

        public static bool IsVisible { get; private set; }

        public void OnShow()
        {
            IsVisible = true;
            // Pause the game!
            Time.timeScale = 0f;
            UIManager.EnableBackButton();

            MasterAudio.MuteBus(SfxBusName);
        }

        public void OnHide()
        {
            IsVisible = false;
            // With no level in the gameplay pool, OnHide only clears IsVisible and leaves the time
            // scale, back button and mute as OnShow set them.
            if (!Pools.sharedInstance.gameplay.hasLevel)
                return;

            Time.timeScale = 1f;
            UIManager.DisableBackButton();

            MasterAudio.UnmuteBus(SfxBusName, true);
        }
    }
}
