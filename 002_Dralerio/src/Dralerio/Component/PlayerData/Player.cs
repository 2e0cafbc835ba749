/*
 * Keeps the player's saved profile in a single data-pool component and converts it to and from
 * JSON. ToJson writes every field under a key equal to its name and passes nested objects and
 * collections to their own ToJson. FromJson reads the same keys back, so a key renamed on one side
 * no longer loads. The device fields, logins, totalTries, ShoppingInfo and playerLevelStats fall
 * back to defaults when their key is absent, while the other fields are read without a presence
 * check.
 */
using Entitas;
using Entitas.CodeGenerator;
using Dralerio.Utilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Dralerio.Component.PlayerData
{
    [Pool("Data"), SingleEntity]
    public class Player : IComponent, IJsonable
    {
        public int logins = 0;
        public string Id = string.Empty;
        public string Name = string.Empty;
        public int Gem = 0;
        public int Gold = 0;
        public int Xp = 0;
        public int Level = 0;
        public int totalTries = 0;
        public string Hash;

        /// <summary>
        /// FromJson overwrites all four of these; a missing source key gives an empty string there,
        /// not "Unity".
        /// </summary>
        public string deviceSerialNumber = "Unity";
        public string deviceID = "Unity";
        public string gameVersion = "Unity";
        public string source = "Unity";
        public int abTestSegment = -1;

        /// <summary>
        /// FromJson fills Stages, Achievements, Stats, TutorialProgress, DailyReward, VideoReward
        /// and ClaimedSpecialRewards in place instead of assigning them, so these initializers must
        /// keep them non-null before the first load.
        /// </summary>
        public Dictionary<string, Stage> Stages = new Dictionary<string, Stage>();
        public Dictionary<string, Achievement> Achievements = new Dictionary<string, Achievement>();
        public AchievementStats Stats = new AchievementStats();
        public SortedList<string, bool> TutorialProgress = new SortedList<string, bool>();
        public DailyReward DailyReward = new DailyReward();
        public VideoReward VideoReward = new VideoReward();
        public ShoppingInfo ShoppingInfo = new ShoppingInfo();
        public List<PlayerLevelStat> playerLevelStats = new List<PlayerLevelStat>();
        public bool PayingUser;
        public HashSet<string> ClaimedSpecialRewards = new HashSet<string>();

        public JSONObject ToJson()
        {
            return new JSONObject(delegate (JSONObject json)
            {
                json.AddField("deviceSerialNumber", deviceSerialNumber);
                json.AddField("deviceID", deviceID);
                json.AddField("gameVersion", gameVersion);
                json.AddField("source", source);

                json.AddField("abTestSegment", abTestSegment);
                json.AddField("logins", logins);
                json.AddField("Id", Id);
                json.AddField("Name", Name);
                json.AddField("Gem", Gem);
                json.AddField("Gold", Gold);
                json.AddField("Xp", Xp);
                json.AddField("Level", Level);
                json.AddField("totalTries", totalTries);
                json.AddField("Hash", Hash);
                json.AddField("Stages", Stages.ToJson());
                json.AddField("Achievements", Achievements.ToJson());
                json.AddField("Stats", Stats.ToJson());
                json.AddField("TutorialProgress", TutorialProgress.ToJson());
                json.AddField("DailyReward", DailyReward.ToJson());
                json.AddField("VideoReward", VideoReward.ToJson());
                json.AddField("ShoppingInfo", ShoppingInfo.ToJson());
                json.AddField("playerLevelStats", playerLevelStats.ToJson());
                json.AddField("ClaimedSpecialRewards", ClaimedSpecialRewards.ToJson());
                json.AddField("PayingUser", PayingUser);
            });
        }

        public void FromJson(JSONObject json)
        {
            // Without a stored serial, this reads the static SERIAL field of Android's
            // android.os.Build class through AndroidJavaObject; deviceID below falls back to
            // Unity's SystemInfo.deviceUniqueIdentifier instead.
            if (json.HasField("deviceSerialNumber"))
                deviceSerialNumber = json["deviceSerialNumber"].str;
            else
                deviceSerialNumber = new AndroidJavaObject("android.os.Build").GetStatic<string>("SERIAL");

            deviceID = json.HasField("deviceID") ? json["deviceID"].str : SystemInfo.deviceUniqueIdentifier;
            // The stored value is ignored and the running build's Application.version is always
            // taken, so the next ToJson writes the current version even for a save from another
            // build.
            gameVersion = Application.version;
            source = json.HasField("source") ? json["source"].str : "";
            // A missing key gives -1, the same value as the field's initializer.
            abTestSegment = json.HasField("abTestSegment") ? (int)json["abTestSegment"].i : -1;

            logins = json.HasField("logins") ? (int)json["logins"].i : 0;
            // Id, Name, Gem, Gold, Xp, Level and Hash have no HasField guard, unlike logins and
            // totalTries, which become 0 when missing.
            Id = json["Id"].str;
            Name = json["Name"].str;
            Gem = (int)json["Gem"].i;
            Gold = (int)json["Gold"].i;
            Xp = (int)json["Xp"].i;
            Level = (int)json["Level"].i;
            totalTries = json.HasField("totalTries") ? (int)json["totalTries"].i : 0;
            Hash = json["Hash"].str;
            Stages.FromJson(json["Stages"]);
            Achievements.FromJson(json["Achievements"]);
            Stats.FromJson(json["Stats"]);
            TutorialProgress.FromJson(json["TutorialProgress"]);
            DailyReward.FromJson(json["DailyReward"]);
            VideoReward.FromJson(json["VideoReward"]);

            // A missing ShoppingInfo or playerLevelStats key replaces the field with a new empty
            // instance, so loading older JSON into a Player that already holds data clears both.
            if (json.HasField("ShoppingInfo"))
                ShoppingInfo.FromJson(json["ShoppingInfo"]);
            else
                ShoppingInfo = new ShoppingInfo();

            if (json.HasField("playerLevelStats"))
                playerLevelStats.FromJson(json["playerLevelStats"]);
            else
                playerLevelStats = new List<PlayerLevelStat>();
            // Like the nested objects above, these two are read unconditionally and must be
            // present.
            ClaimedSpecialRewards.FromJson(json["ClaimedSpecialRewards"]);
            PayingUser = json["PayingUser"].b;
        }

    }

}
