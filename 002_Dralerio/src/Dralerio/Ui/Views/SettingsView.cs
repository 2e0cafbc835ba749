/*
 * Binds the sound and music sliders to persisted audio volumes. OnShow stores 1 for any unset
 * volume and loads the volumes into the sliders. The slider change handlers write each value back,
 * with the sound slider driving three buses at once, and the step buttons move a slider by 0.2
 * within 0 to 1. OnResetData replaces the player with a fresh, saved one.
 */
using DarkTonic.MasterAudio;
using DoozyUI;
using Entitas;
using Dralerio.Component.PlayerData;
using Dralerio.Utilities;
using Fabric.Answers;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Dralerio.Ui.Views
{
    public class SettingsView : MonoBehaviour
    {
        private const string SfxBusName = "IngameEffects";
        private const string MenuSfxBusName = "MenuSfx";
        private const string DialoguesBusName = "Dialogues";

        /// <summary>
        /// Each step moves a slider by a fifth of its 0 to 1 range.
        /// </summary>
        private const float ChangeStepSize = 0.2f;

        public Slider SfxSlider;
        public Slider MusicSlider;

        private Entity _playerEntity;
        private Player _player;

        public void OnMusicSliderChanged(float value)
        {
            // A null stored volume counts as unset, so the value is always written; a value that
            // matches within float tolerance is skipped.
            if (PersistentAudioSettings.MusicVolume != null)
            {
                if (Mathf.Approximately(PersistentAudioSettings.MusicVolume.Value, value))
                    return;
            }

            PersistentAudioSettings.MusicVolume = value;
        }

        public void OnSfxSliderChanged(float value)
        {
            var menuSfxVolume = PersistentAudioSettings.GetBusVolume(MenuSfxBusName);
            var sfxVolume = PersistentAudioSettings.GetBusVolume(SfxBusName);
            var dialoguesVolume = PersistentAudioSettings.GetBusVolume(DialoguesBusName);

            // The write is skipped only when all three buses are set and each one already matches.
            // One unset or differing bus rewrites all three, which keeps them equal.
            if (sfxVolume != null && Mathf.Approximately(sfxVolume.Value, value) &&
                menuSfxVolume != null && Mathf.Approximately(menuSfxVolume.Value, value) &&
                dialoguesVolume != null && Mathf.Approximately(dialoguesVolume.Value, value))
                return;

            PersistentAudioSettings.SetBusVolume(SfxBusName, value);
            PersistentAudioSettings.SetBusVolume(MenuSfxBusName, value);
            PersistentAudioSettings.SetBusVolume(DialoguesBusName, value);
        }

        public void IncreaseSfxVolume()
        {
            // Clamp01 keeps the result in range; for example, 0.9 plus 0.2 becomes 1. Assigning
            // Slider.value raises its onValueChanged event when the value changes.
            SfxSlider.value = Mathf.Clamp01((SfxSlider.value + ChangeStepSize));
        }

        public void DecreaseSfxVolume()
        {
            SfxSlider.value = Mathf.Clamp01((SfxSlider.value - ChangeStepSize));
        }

        public void IncreaseMusicVolume()
        {
            MusicSlider.value = Mathf.Clamp01((MusicSlider.value + ChangeStepSize));
        }

        public void DecreaseMusicVolume()
        {
            MusicSlider.value = Mathf.Clamp01((MusicSlider.value - ChangeStepSize));
        }

        public void OnShow()
        {
            var menuSfxVolume = PersistentAudioSettings.GetBusVolume(MenuSfxBusName);
            // Each missing bus volume is stored as 1 and read back, so the Value reads below never
            // see null.
            if (menuSfxVolume == null)
            {
                PersistentAudioSettings.SetBusVolume(MenuSfxBusName, 1f);
                menuSfxVolume = PersistentAudioSettings.GetBusVolume(MenuSfxBusName);
            }

            var sfxVolume = PersistentAudioSettings.GetBusVolume(SfxBusName);
            if (sfxVolume == null)
            {
                PersistentAudioSettings.SetBusVolume(SfxBusName, 1f);
                sfxVolume = PersistentAudioSettings.GetBusVolume(SfxBusName);
            }

            var dialoguesVolume = PersistentAudioSettings.GetBusVolume(DialoguesBusName);
            if (dialoguesVolume == null)
            {
                PersistentAudioSettings.SetBusVolume(DialoguesBusName, 1f);
                dialoguesVolume = PersistentAudioSettings.GetBusVolume(DialoguesBusName);
            }

            // The sound slider shows the in-game effects bus volume; the menu and dialogue buses
            // are only given defaults here.
            SfxSlider.value = (sfxVolume.Value);

            if (PersistentAudioSettings.MusicVolume == null)
            {
                PersistentAudioSettings.MusicVolume = 1f;
            }

            MusicSlider.value = (PersistentAudioSettings.MusicVolume.Value);
        }

        /// <summary>
        /// Replaces the player with a freshly initialised one of the same id, saves it, and resets all
        /// volumes to full.
        /// </summary>
        public void OnResetData()
        {
            var playerEntity = Pools.sharedInstance.data.playerEntity;
            var player = new Player();
            player.Initialize();
            // The old id is kept so the saved data and the replaced component still belong to the
            // same player; saving happens before the entity's component is swapped.
            player.Id = playerEntity.player.Id;
            DataSerialization.SavePlayerData(player);

            playerEntity.ReplaceComponent(DataComponentIds.Player, player);

            PersistentAudioSettings.MusicVolume = 1f;
            PersistentAudioSettings.SetBusVolume(MenuSfxBusName, 1f);
            PersistentAudioSettings.SetBusVolume(SfxBusName, 1f);
            PersistentAudioSettings.SetBusVolume(DialoguesBusName, 1f);
        }
    }
}
