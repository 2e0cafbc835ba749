/*
 * Saves and loads the player as UTF-8 JSON in a single file, wrapping the player object together
 * with the data version it was written at. Init must run first: it settles the file path and
 * registers the upgrade steps that CreateConverterChain links together. On load,
 * ValidSaveDataFound checks that the file parses and can be upgraded, and LoadPlayerData runs any
 * needed steps in version order before filling the player. SavePlayerData always writes the
 * current version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using UnityEngine;
using IO = System.IO;

namespace Dralerio.Utilities
{
    public static class DataSerialization
    {
        /// <summary>
        /// The version stamped on every save; a chain is complete once it reaches this value.
        /// </summary>
        private const long DataVersion = 10018;
        private const string VersionKey = "Version";
        private const string PlayerKey = "Player";

        private const string SaveDataFileName = "player.dat";

        private static string _saveDataPath;

        /// <summary>
        /// Filled by Init; building a chain fails if Init has not run.
        /// </summary>
        public static List<IConverter> Converters;

        public static void Init()
        {
            // Prefers the path SavePathUtility reports. If that is empty, it falls back to its
            // persistent directory plus the file name, and throws when neither is available.
            _saveDataPath = SavePathUtility.GetPersistentFile(SaveDataFileName);
            if (string.IsNullOrEmpty(_saveDataPath))
            {
                var persistentPath = SavePathUtility.persistentDataPath;
                if (string.IsNullOrEmpty(persistentPath))
                {
                    throw new DirectoryNotFoundException("Failed to found a path to save player data");
                }
                
                _saveDataPath = IO.Path.Combine(persistentPath, SaveDataFileName);
            }
            
            //For log
            var defaultSavePath = IO.Path.Combine(global::UnityEngine.Application.persistentDataPath, SaveDataFileName);
            // A differing path is logged at error level, but the custom path is still the one
            // used.
            if (defaultSavePath != _saveDataPath)
            {
                Debug.LogErrorFormat("Using a custom save location [{0}] instead of the default one [{1}]", _saveDataPath, defaultSavePath);
            }
            
            //Init converters
            var converters = new List<IConverter>();
            // Order here does not matter, since steps are found by source version, but each source
            // version must appear only once.
            converters.Add(new Converter10002To10003());
            converters.Add(new Converter10003To10004());
            converters.Add(new Converter10004To10005());
            converters.Add(new Converter10005To10006());
            converters.Add(new Converter10006To10007());
            converters.Add(new Converter10007To10008());
            converters.Add(new Converter10008To10009());
            converters.Add(new Converter10009To10010());
            converters.Add(new Converter10010To10011());
            converters.Add(new Converter10011To10012());
            converters.Add(new Converter10012To10013());
            converters.Add(new Converter10013To10014());
            converters.Add(new Converter10014To10015());
            converters.Add(new Converter10015To10016());
            converters.Add(new Converter10016To10017());
            converters.Add(new Converter10017To10018());
            Converters = converters;
        }

        public static List<IConverter> CreateConverterChain(long sourceVersion)
        {
            var head = sourceVersion;
            var converterChain = new List<IConverter>();
            // Follows target versions from the given source until DataVersion: starting at 10015,
            // it picks the 10015, 10016 and 10017 steps and stops at 10018. A source already at
            // DataVersion gives an empty list. A gap, or a version with no step (such as one newer
            // than 10018), gives null.
            while (head != DataVersion)
            {
                // SingleOrDefault throws if two converters report the same source version.
                var nextConverter = Converters.SingleOrDefault(converter => converter.SourceVersion() == head);
                if (nextConverter == null)
                {
                    return null;
                }

                head = nextConverter.TargetVersion();
                converterChain.Add(nextConverter);
            }

            return converterChain;
        }

        public static string ValidSaveDataFound()
        {
            // Returns the raw file text only when it parses and its version is current or
            // upgradable; otherwise it returns null.
            if (!File.Exists(_saveDataPath))
            {
                return null;
            }

            var data = ReadPlayerData(true);
            var version = -1;
            try
            {
                var json = new JSONObject(data);
                // Any exception here, such as a missing Version field, counts as no valid save.
                version = (int) json[VersionKey].i;
            }
            catch (Exception exception)
            {
                Debug.LogErrorFormat("Failed to parse player data : {0}.\n data : [{1}]", exception.Message, data);
                Debug.LogException(exception);
                return null;
            }
            
            if (version == DataVersion)
            {
                return data;
            }

            var converterChain = CreateConverterChain(version);
            // The chain is built only to prove one exists; the conversion itself happens later in
            // LoadPlayerData.
            return converterChain != null ? data : null;
        }
        
        public static void LoadPlayerId(this Component.PlayerData.Player player, string data)
        {
            // Reads only the player Id, with no version check or conversion.
            var jPayload = new JSONObject(data);
            var jPlayer = jPayload[PlayerKey];
            player.Id = jPlayer["Id"].str;
        }

        /// <summary>
        /// Returns false only for a version that cannot be converted; the converted save is not
        /// written back here, the caller saves it.
        /// </summary>
        public static bool LoadPlayerData(this Component.PlayerData.Player player, string data)
        {
            var jPayload = new JSONObject(data);
            // The version comes from the outer wrapper, while the converters work on the inner
            // Player object only.
            var version = jPayload[VersionKey].i;
            var jPlayer = jPayload[PlayerKey];
            if (version == DataVersion)
            {
                player.FromJson(jPlayer);
            }
            else
            {
                var converterChain = CreateConverterChain(version);
                if (converterChain == null)
                {
                    Debug.LogErrorFormat("Data version [{0}] is not supported", version);
                    return false;
                }
                
                Debug.LogFormat("Found a converter from version [{0}]", version);
                var converterPayload = jPlayer;
                // Each step receives the output of the previous one, in chain order.
                foreach (var converter in converterChain)
                {
                    Debug.LogFormat("Converting from version [{0}] to version [{1}]", converter.SourceVersion(), converter.TargetVersion());
                    converterPayload = converter.Convert(converterPayload);
                }
                
                player.FromJson(converterPayload);
            }

            return true;
        }

        private static readonly Encoding SaveDataEncoding = Encoding.UTF8;
        
        private static string ReadPlayerData(bool checkHash = false)
        {
            var bytes = File.ReadAllBytes(_saveDataPath);
            return SaveDataEncoding.GetString(bytes);
        }

        public static void SavePlayerData(this Dralerio.Component.PlayerData.Player player)
        {
            var payload = new JSONObject(json =>
            {
                json.AddField(VersionKey, DataVersion);
                json.AddField(PlayerKey, player.ToJson());
            });
            // The flag passed to ToString is true only in the editor.
            var data = payload.ToString(Application.isEditor);
            // Replaces the whole file each time.
            File.WriteAllText(_saveDataPath, data, SaveDataEncoding);
        }
    }
}
