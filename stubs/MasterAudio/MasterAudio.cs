// Stand-in for Master Audio (DarkTonic.MasterAudio): sounds, buses, playlists and the persisted volume settings.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    /// <summary>
    /// Marks a string field that names a sound group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SoundGroupAttribute : Attribute
    {
    }

    /// <summary>
    /// One playing sound; Stop ends it.
    /// </summary>
    public class SoundGroupVariation
    {
        private readonly string _soundGroup;

        internal SoundGroupVariation(string soundGroup)
        {
            _soundGroup = soundGroup;
        }

        public void Stop()
        {
            Console.WriteLine($"[MasterAudio] stop {_soundGroup}");
        }
    }

    public class PlaySoundResult
    {
        public SoundGroupVariation ActingVariation { get; internal set; }
    }

    /// <summary>
    /// There is no audio device here: each sound, bus change and playlist is printed instead of
    /// heard. A sound without a group name plays nothing, as in Master Audio.
    /// </summary>
    public static class MasterAudio
    {
        private static readonly HashSet<string> MutedBuses = new HashSet<string>();
        private static string _playlist;

        static MasterAudio()
        {
            HostLoop.Resetting += () =>
            {
                MutedBuses.Clear();
                _playlist = null;
            };
        }

        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f)
        {
            if (string.IsNullOrEmpty(sType))
            {
                return null;
            }

            Console.WriteLine($"[MasterAudio] play {sType} at {volumePercentage:0.##}");
            return new PlaySoundResult { ActingVariation = new SoundGroupVariation(sType) };
        }

        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f)
        {
            return PlaySound(sType, volumePercentage) != null;
        }

        public static void MuteBus(string busName)
        {
            if (MutedBuses.Add(busName))
            {
                Console.WriteLine($"[MasterAudio] bus {busName} muted");
            }
        }

        public static void UnmuteBus(string busName, bool shouldCheckMute = true)
        {
            if (MutedBuses.Remove(busName))
            {
                Console.WriteLine($"[MasterAudio] bus {busName} unmuted");
            }
        }

        public static void StartPlaylist(string playlistName)
        {
            _playlist = playlistName;
            Console.WriteLine($"[MasterAudio] playlist {playlistName} started");
        }
    }

    /// <summary>
    /// The volumes the player chose, kept in PlayerPrefs so they survive a restart; null until
    /// first set.
    /// </summary>
    public static class PersistentAudioSettings
    {
        private const string MusicVolumeKey = "MasterAudio_MusicVolume";
        private const string BusVolumeKeyPrefix = "MasterAudio_BusVolume_";

        public static float? MusicVolume
        {
            get { return PlayerPrefs.HasKey(MusicVolumeKey) ? PlayerPrefs.GetFloat(MusicVolumeKey) : (float?)null; }
            set
            {
                if (value == null)
                {
                    PlayerPrefs.DeleteKey(MusicVolumeKey);
                    return;
                }

                PlayerPrefs.SetFloat(MusicVolumeKey, value.Value);
                PlayerPrefs.Save();
            }
        }

        public static float? GetBusVolume(string busName)
        {
            var key = BusVolumeKeyPrefix + busName;
            return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key) : (float?)null;
        }

        public static void SetBusVolume(string busName, float volume)
        {
            PlayerPrefs.SetFloat(BusVolumeKeyPrefix + busName, volume);
            PlayerPrefs.Save();
        }
    }
}
