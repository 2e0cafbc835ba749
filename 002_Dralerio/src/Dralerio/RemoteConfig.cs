/*
 * Keeps remote-config values in static fields that the rest of the game reads. Awake fills them
 * from the last fetched copy or the bundled file, and only when all four server URLs are set does
 * it start the HTTP helper. Start then waits until the data pool has a player entity, which every
 * request and segment update reads. It posts a request for each of the six data files and for the
 * general data. Each good reply is saved to PlayerPrefs and applied over the current value.
 * OnGetGeneralData depends only on the general-data request, not on the six others, and fires
 * whether that request succeeds or fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using Dralerio.Utilities;
using Entitas;
using UnityEngine;

namespace Dralerio
{
    /// <summary>
    /// Holds the remote-config data the game reads (stage, upgrade, level, reward and shop JSON
    /// texts, and the general data). The values start from the copy kept from the last fetch, or
    /// from the bundled files in Resources/RemoteConfig, because GameDataSystem reads them before
    /// the fetch. Then the current files are fetched from the remote-config server and kept for the
    /// next launch, and OnGetGeneralData is raised, also when the server can't be reached.
    /// </summary>
    public class RemoteConfig : MonoBehaviour
    {
        [Serializable]
        public class GeneralData
        {
            // Every multiplier defaults to 1: a 0 would set every reward and cost to 0.
            [Serializable]
            public class GemGoldXp
            {
                public float gem = 1;
                public float gold = 1;
                public float xp = 1;
            }

            [Serializable]
            public class GemGold
            {
                public float gem = 1;
                public float gold = 1;
            }

            [Serializable]
            public class Xp
            {
                public float xp = 1;
            }

            [Serializable]
            public class UpgradeCostsMultipliers
            {
                public GemGold interior = new GemGold();
                public GemGold kitchen = new GemGold();
            }

            [Serializable]
            public class Rewards
            {
                public GemGoldXp achievement = new GemGoldXp();
                public GemGoldXp task = new GemGoldXp();
                public GemGold levelUp = new GemGold();
                public GemGold daily = new GemGold();
                public GemGold video = new GemGold();
                public Xp upgrade = new Xp();
            }
        }

        /// <summary>
        /// The shape of GeneralData.json. A segment below 0 means the file assigns none.
        /// </summary>
        [Serializable]
        public class GeneralDataFile
        {
            public GeneralData.Rewards RewardMultipliers = new GeneralData.Rewards();
            public GeneralData.UpgradeCostsMultipliers UpgradeCostsMultipliers = new GeneralData.UpgradeCostsMultipliers();
            public int InitialCoin;
            public int InitialGem;
            public int InitialXp;
            public bool RemoveExtraRewards;
            public int TaplighPriority;
            public int TapsellPriority;
            public int segment = -1;
        }

        /// <summary>
        /// Each file is kept under this prefix plus its name, so Stages is stored as
        /// RemoteConfig.Cache.Stages.
        /// </summary>
        private const string CacheKeyPrefix = "RemoteConfig.Cache.";
        private const string GeneralDataFileName = "GeneralData";
        /// <summary>
        /// These names must match the case labels in Apply; a name added here without a case would
        /// be fetched and kept but never applied.
        /// </summary>
        private static readonly string[] DataFileNames = { "Stages", "Upgrades", "PlayerLevels", "DailyRewards", "VideoRewards", "ShopItems" };

        // Base URLs of the game's servers, set in the scene by the host.
        public string VerificationServer;
        public string RemoteConfigServer;
        public string AnalyticsServer;
        public string SavesBackupServer;

        public static event Action OnGetGeneralData;

        public static string Stages;
        public static string Upgrades;
        public static string PlayerLevels;
        public static string DailyRewards;
        public static string VideoRewards;
        public static string ShopItems;

        /// <summary>
        /// These start at multipliers of 1 and zero initial values, so they are usable before Awake
        /// has run.
        /// </summary>
        public static GeneralData.Rewards RewardMultipliers = new GeneralData.Rewards();
        public static GeneralData.UpgradeCostsMultipliers UpgradeCostsMultipliers = new GeneralData.UpgradeCostsMultipliers();
        public static int InitialCoin;
        public static int InitialGem;
        public static int InitialXp;
        public static bool RemoveExtraRewards;
        public static int TaplighPriority;
        public static int TapsellPriority;
        /// <summary>
        /// Static, so it survives the instance and is cleared in Awake; it turns true once a
        /// segment parses, whether or not the player's segment was changed.
        /// </summary>
        public static bool RecievedSegment;

        private bool _serversSet;

        private void Awake()
        {
            // Runs before the server check, so the static values are filled even when the game
            // never contacts a server.
            LoadKept();
            RecievedSegment = false;

            if (string.IsNullOrEmpty(VerificationServer) || string.IsNullOrEmpty(RemoteConfigServer) ||
                string.IsNullOrEmpty(AnalyticsServer) || string.IsNullOrEmpty(SavesBackupServer))
            {
                Debug.LogWarning("[RemoteConfig] server addresses are not set, the game runs on its kept data");
                return;
            }

            HttpClientUtility.Init(VerificationServer, RemoteConfigServer, AnalyticsServer, SavesBackupServer);
            _serversSet = true;
        }

        private IEnumerator Start()
        {
            // The request carries the player's device id and segment. Kernel makes the player and
            // subscribes to OnGetGeneralData in its Start, in the first frame.
            yield return null;
            // GetFile and SetSegment both read the player through the data pool, so nothing is
            // sent until that entity exists.
            while (Pools.sharedInstance.data == null || Pools.sharedInstance.data.playerEntity == null)
                yield return null;

            if (!_serversSet)
            {
                // Without servers no request is made, but the event is still raised so its
                // subscribers go on with the kept data.
                RaiseGetGeneralData();
                yield break;
            }

            foreach (var fileName in DataFileNames)
                GetFile(fileName, res => Keep(fileName, res), () => { });

            GetFile(GeneralDataFileName, res =>
            {
                Keep(GeneralDataFileName, res);
                // The segment is read from the raw reply even when Keep has dropped it;
                // ReadGeneralData then gives null and the segment is skipped.
                var data = ReadGeneralData(res);
                if (data != null && data.segment >= 0)
                    SetSegment(data.segment.ToString(), false);
                RaiseGetGeneralData();
            }, RaiseGetGeneralData);
        }

        /// <summary>
        /// Keeps the segment the server or the developer panel gives. Without force it only fills
        /// a player that has none yet.
        /// </summary>
        public static void SetSegment(string segment, bool force)
        {
            int value;
            // Text that is no integer returns here without setting RecievedSegment and without
            // touching the player.
            if (!int.TryParse(segment, out value))
            {
                Debug.LogWarning($"[RemoteConfig] invalid segment: {segment}");
                return;
            }

            var player = Pools.sharedInstance.data.playerEntity.player;
            if (force || player.abTestSegment < 0)
            {
                player.abTestSegment = value;
                // The player is saved at once, so the new segment goes out with the next request
                // and is still set on the next launch.
                DataSerialization.SavePlayerData(player);
            }

            RecievedSegment = true;
        }

        private static void RaiseGetGeneralData()
        {
            // With no subscribers the event is null, and calling it would throw.
            if (OnGetGeneralData != null)
                OnGetGeneralData();
        }

        private static void GetFile(string fileName, Action<string> onSuccess, Action onFail)
        {
            var player = Pools.sharedInstance.data.playerEntity.player;
            // Besides the device id and segment, the form sends the app version.
            var config = new Dictionary<string, string>
            {
                {"u", player.deviceID},
                {"p", "REMOTE_CONFIG_PASSWORD"},
                {"s", player.abTestSegment.ToString()},
                {"v", Application.version},
            };
            var content = new FormUrlEncodedContent(config);
            // A test build asks the server for its test copy of the file instead of the live one.
            var url = @"babapaz/" + (Kernel.Instance.isTestVersion ? "test/" : string.Empty) + "remote_config/GetFile_v2.php?file=" + fileName + ".json";

            HttpClientUtility.PostToRemoteConfig(url, content, "[RemoteConfig] GetFile " + fileName, onSuccess, onFail);
        }

        /// <summary>
        /// A fetched file takes the place of the current one and is kept for the next launch; a
        /// reply that is no JSON object is dropped.
        /// </summary>
        private static void Keep(string fileName, string text)
        {
            // Leading whitespace is allowed, so a reply like "  {...}" passes, while one that
            // begins with "[" or with plain text is logged and ignored.
            if (string.IsNullOrEmpty(text) || !text.TrimStart().StartsWith("{"))
            {
                Debug.LogWarning($"[RemoteConfig] {fileName} returned no data: {text}");
                return;
            }

            // The copy is saved before it is applied, so the next launch starts from the same text
            // the game is now using.
            PlayerPrefs.SetString(CacheKeyPrefix + fileName, text);
            PlayerPrefs.Save();
            Apply(fileName, text);
        }

        private static void LoadKept()
        {
            Apply(GeneralDataFileName, LoadKept(GeneralDataFileName));
            foreach (var fileName in DataFileNames)
                Apply(fileName, LoadKept(fileName));
        }

        private static string LoadKept(string fileName)
        {
            // An empty kept string counts as none, so the bundled file is used.
            var kept = PlayerPrefs.GetString(CacheKeyPrefix + fileName, string.Empty);
            if (!string.IsNullOrEmpty(kept))
                return kept;

            var asset = Resources.Load<TextAsset>("RemoteConfig/" + fileName);
            if (asset == null)
            {
                Debug.LogWarning($"[RemoteConfig] no bundled {fileName}");
                // With neither a kept nor a bundled copy, null is applied: the matching text field
                // becomes null, and general data falls back to its defaults.
                return null;
            }
            return asset.text;
        }

        private static void Apply(string fileName, string text)
        {
            switch (fileName)
            {
                case "Stages": Stages = text; break;
                case "Upgrades": Upgrades = text; break;
                case "PlayerLevels": PlayerLevels = text; break;
                case "DailyRewards": DailyRewards = text; break;
                case "VideoRewards": VideoRewards = text; break;
                case "ShopItems": ShopItems = text; break;
                case GeneralDataFileName:
                    // Null or unreadable text becomes a new GeneralDataFile, so the multipliers
                    // reset to 1 and the initial coin, gem and xp reset to 0.
                    var data = ReadGeneralData(text) ?? new GeneralDataFile();
                    // Each section falls back to a new instance in case it is missing after
                    // reading, so callers never find a null multiplier set.
                    RewardMultipliers = data.RewardMultipliers ?? new GeneralData.Rewards();
                    UpgradeCostsMultipliers = data.UpgradeCostsMultipliers ?? new GeneralData.UpgradeCostsMultipliers();
                    InitialCoin = data.InitialCoin;
                    InitialGem = data.InitialGem;
                    InitialXp = data.InitialXp;
                    RemoveExtraRewards = data.RemoveExtraRewards;
                    TaplighPriority = data.TaplighPriority;
                    TapsellPriority = data.TapsellPriority;
                    break;
            }
        }

        private static GeneralDataFile ReadGeneralData(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            try
            {
                // JsonUtility throws on text that is not valid JSON, and the catch turns that into
                // null for both callers.
                return JsonUtility.FromJson<GeneralDataFile>(text);
            }
            catch (Exception e)
            {
                Debug.LogWarning($"[RemoteConfig] couldn't read general data: {e.Message}");
                return null;
            }
        }
    }
}
