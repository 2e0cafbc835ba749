/*
 * Upgrade steps for the saved player JSON, one class per version step from 10004 up to 10018, each
 * reporting its source and target version and rewriting the player object it is given. The
 * serializer links the steps by matching one step's target to the next step's source and runs them
 * in that order. Each Convert may therefore rely on the fields added by every earlier step. Every
 * Convert changes the JSONObject in place and returns that same object. Some steps read live game
 * definitions from the shared Entitas pool or call the player controller, so that data has to be
 * ready before an old save is loaded.
 */
using System.Collections.Generic;
using System.Linq;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using JetBrains.Annotations;
using UnityEngine;
using Achievement = Dralerio.Component.GameData.Achievement;

namespace Dralerio.Utilities
{
    public class Converter10004To10005 : IConverter
    {
        /// <summary>
        /// The loader looks up a step by this value, so no two converters may report the same one.
        /// TargetVersion must equal the SourceVersion of the following step, or the chain stops
        /// there.
        /// </summary>
        public long SourceVersion()
        {
            return 10004;
        }

        public long TargetVersion()
        {
            return 10005;
        }

        public JSONObject Convert(JSONObject input)
        {
            // Reads achievement definitions from the shared pool, so game data must already be
            // loaded when this step runs.
            var gameComponent = Pools.sharedInstance.data.game;
            var achievements = gameComponent.Achievements;
            // Builds one fresh player entry per defined achievement, keyed as in the definitions
            // and holding only its Id. The result replaces whatever Achievements held, so earlier
            // progress is not kept.
            var playerAchievements = achievements.ToDictionary(pair => pair.Key, pair =>
            {
                Dralerio.Component.PlayerData.Achievement playerAchievement = new Dralerio.Component.PlayerData.Achievement();
                playerAchievement.Id = pair.Value.Id;
                return playerAchievement;
            });

            input["Achievements"] = playerAchievements.ToJson();
            return input;
        }
    }

    public class Converter10005To10006 : IConverter
    {
        public long SourceVersion()
        {
            return 10005;
        }

        public long TargetVersion()
        {
            return 10006;
        }

        public JSONObject Convert(JSONObject input)
        {
            input["Level"].SetField("Level", input["Level"].i - 1);

            return input;
        }
    }

    public class Converter10006To10007 : IConverter
    {
        public long SourceVersion()
        {
            return 10006;
        }

        public long TargetVersion()
        {
            return 10007;
        }

        public JSONObject Convert(JSONObject input)
        {
            // Lowers the stored Level by one.
            input.SetField("Level", input["Level"].i - 1);

            // Takes 500 gems off without going below zero: 1200 becomes 700, and 320 becomes 0.
            var gems = (int) input["Gem"].i;
            gems = Mathf.Max(0, gems - 500);
            input.SetField("Gem", gems);
            return input;
        }
    }

    public class Converter10007To10008 : IConverter
    {
        public long SourceVersion()
        {
            return 10007;
        }

        public long TargetVersion()
        {
            return 10008;
        }

        public JSONObject Convert(JSONObject input)
        {
            // Drops four entries from the player's achievement map; unlike the 10013 to 10014
            // step, there is no HasField check first.
            input["Achievements"].RemoveField("achievment_2_4");
            input["Achievements"].RemoveField("achievment_6_4");
            input["Achievements"].RemoveField("achievment_6_5");
            input["Achievements"].RemoveField("achievment_6_6");
            return input;
        }
    }
    
    public class Converter10008To10009 : IConverter
    {
        public long SourceVersion()
        {
            return 10008;
        }

        public long TargetVersion()
        {
            return 10009;
        }
        
        public JSONObject Convert(JSONObject input)
        {
            // Walks every stage and marks each upgradable in its interior, equipment and food
            // groups as not yet seen. Every stage is expected to hold all three groups.
            var stages = input["Stages"];
            using (var stageIds = stages.keys.GetEnumerator())
            {
                while (stageIds.MoveNext())
                {
                    var stageId = stageIds.Current;
                    var stage = stages[stageId];
                    var interiorUpgradables = stage["InteriorUpgradables"];
                    using (var upgradables = interiorUpgradables.keys.GetEnumerator())
                    {
                        while (upgradables.MoveNext())
                        {
                            var upgradableId = upgradables.Current;
                            var upgradable = interiorUpgradables[upgradableId];
                            // The field is added to the upgradable itself, not to the map whose
                            // keys are being enumerated, so that enumeration is not disturbed.
                            upgradable.AddField("Seen", false);
                        }
                    }

                    var equipmentUpgradables = stage["EquipmentUpgradables"];
                    using (var upgradables = equipmentUpgradables.keys.GetEnumerator())
                    {
                        while (upgradables.MoveNext())
                        {
                            var upgradableId = upgradables.Current;
                            var upgradable = equipmentUpgradables[upgradableId];
                            upgradable.AddField("Seen", false);
                        }
                    }

                    var foodUpgradables = stage["FoodUpgradables"];
                    using (var upgradables = foodUpgradables.keys.GetEnumerator())
                    {
                        while (upgradables.MoveNext())
                        {
                            var upgradableId = upgradables.Current;
                            var upgradable = foodUpgradables[upgradableId];
                            upgradable.AddField("Seen", false);
                        }
                    }
                }
            }

            return input;
        }
    }
    
    public class Converter10009To10010 : IConverter
    {
        public long SourceVersion()
        {
            return 10009;
        }

        public long TargetVersion()
        {
            return 10010;
        }
        
        public JSONObject Convert(JSONObject input)
        {
            var stages = input["Stages"];
            // Each stage is removed only if it is present, so saves without these stages pass
            // through unchanged.
            if (stages.HasField(Constants.Stage.Kababi))
            {
                stages.RemoveField(Constants.Stage.Kababi);
            }

            if (stages.HasField(Constants.Stage.Pastry))
            {
                stages.RemoveField(Constants.Stage.Pastry);
            }

            // Gem totals above 5000 are replaced by 666 rather than clamped: 6000 becomes 666,
            // while 5000 stays 5000.
            var gems = (int) input["Gem"].i;
            if (gems > 5000)
            {
                gems = 666;
            }
            input.SetField("Gem", gems);
            return input;
        }
    }
    
    public class Converter10010To10011 : IConverter
    {
        public long SourceVersion()
        {
            return 10010;
        }

        public long TargetVersion()
        {
            return 10011;
        }
        
        public JSONObject Convert(JSONObject input)
        {
            // Adds a DailyReward object whose timestamp and streak both start at zero.
            input.AddField("DailyReward", rewardObj =>
            {
                rewardObj.AddField("LastSessionTimestamp", 0);
                rewardObj.AddField("CurrentStreak", 0);
            });
            return input;
        }
    }
    
    public class Converter10011To10012 : IConverter
    {
        public long SourceVersion()
        {
            return 10011;
        }

        public long TargetVersion()
        {
            return 10012;
        }
        
        public JSONObject Convert(JSONObject input)
        {
            var rewardObj = input["DailyReward"];
            // The old timestamp value is not carried over; LastClaimTimestamp starts at zero.
            rewardObj.RemoveField("LastSessionTimestamp");
            rewardObj.AddField("LastClaimTimestamp", 0);
            
            return input;
        }
    }
    
    public class Converter10012To10013 : IConverter
    {
        public long SourceVersion()
        {
            return 10012;
        }

        public long TargetVersion()
        {
            return 10013;
        }

        public JSONObject Convert(JSONObject input)
        {
            // If the save already carries a Hash, gem, gold, xp and level are all reset to zero.
            // The hash is then recomputed from those zeros, so it matches the stored values.
            if (input.HasField("Hash"))
            {
                input.SetField("Gem", 0);
                input.SetField("Gold", 0);
                input.SetField("Xp", 0);
                input.SetField("Level", 0);
                var hash = global::Dralerio.Ui.Controllers.PlayerController.Instance.ComputeHash(0, 0, 0, 0);

                input.SetField("Hash", hash);
                Debug.LogError("Resetting critical stats");
            }
            else
            {
                // Otherwise the current stats are kept, with the same over-5000 gem cap as the
                // 10009 to 10010 step, and a hash over them is added.
                var gems = (int) input["Gem"].i;
                var gold = (int) input["Gold"].i;
                var xp = (int) input["Xp"].i;
                var level = (int) input["Level"].i;

                if (gems > 5000)
                {
                    gems = 666;
                }

                input.SetField("Gem", gems);

                // The hash is computed after the gem cap, so it covers the value actually stored.
                // The arguments go in gems, gold, xp, level order, as in the reset branch.
                var hash = global::Dralerio.Ui.Controllers.PlayerController.Instance.ComputeHash(gems, gold, xp, level);
                input.AddField("Hash", hash);
            }

            return input;
        }
    }
    
    public class Converter10013To10014 : IConverter
    {
        public long SourceVersion()
        {
            return 10013;
        }

        public long TargetVersion()
        {
            return 10014;
        }

        public JSONObject Convert(JSONObject input)
        {
            var achievements = input["Achievements"];
            // Each achievement is removed only if it is present.
            if (achievements.HasField("achievment_12_1"))
            {
                achievements.RemoveField("achievment_12_1");
            }
            
            if (achievements.HasField("achievment_13_1"))
            {
                achievements.RemoveField("achievment_13_1");
            }
            
            return input;
        }
    }
    
    public class Converter10014To10015 : IConverter
    {
        public long SourceVersion()
        {
            return 10014;
        }

        public long TargetVersion()
        {
            return 10015;
        }

        public JSONObject Convert(JSONObject input)
        {
            // An empty set, serialised, becomes the starting ClaimedSpecialRewards value.
            var claimedSpecialRewards = new HashSet<string>();
            input.AddField("ClaimedSpecialRewards", claimedSpecialRewards.ToJson());
            return input;
        }
    }
    
    public class Converter10015To10016 : IConverter
    {
        public long SourceVersion()
        {
            return 10015;
        }

        public long TargetVersion()
        {
            return 10016;
        }
        
        public JSONObject Convert(JSONObject input)
        {
            // VideoReward gets the same shape DailyReward has after the 10011 to 10012 step: a
            // zero claim timestamp and a zero streak.
            input.AddField("VideoReward", rewardObj =>
            {
                rewardObj.AddField("LastClaimTimestamp", 0);
                rewardObj.AddField("CurrentStreak", 0);
            });
            return input;
        }
    }

    public class Converter10016To10017 : IConverter
    {
        public long SourceVersion()
        {
            return 10016;
        }

        public long TargetVersion()
        {
            return 10017;
        }

        public JSONObject Convert(JSONObject input)
        {
            var gameComponent = Pools.sharedInstance.data.game;
            var stages = input["Stages"];
            // Iterates the stage values. Each one needs an Id string that exists in the game's
            // stage definitions, or the dictionary lookup throws KeyNotFoundException.
            foreach (var stage in stages.list)
            {
                // Each stage starts with default task stats.
                stage.AddField("TaskStats", new Dralerio.Component.PlayerData.TaskStats().ToJson());
                var stageId = stage["Id"].str;
                var tasks = gameComponent.Stages[stageId].Tasks;
                // Creates one player task per task defined for the stage, keyed as in the
                // definitions and holding only the Id.
                var playerTasks = tasks.ToDictionary(pair => pair.Key, pair =>
                {
                    Dralerio.Component.PlayerData.Task playerTask = new Dralerio.Component.PlayerData.Task();
                    playerTask.Id = pair.Value.Id;
                    return playerTask;
                });

                stage.AddField("Tasks", playerTasks.ToJson());
            }

            return input;
        }
    }

    public class Converter10017To10018 : IConverter
    {
        public long SourceVersion()
        {
            return 10017;
        }

        public long TargetVersion()
        {
            return 10018;
        }

        public JSONObject Convert(JSONObject input)
        {
            // Existing saves start out as non-paying users.
            input.AddField("PayingUser", false);

            return input;
        }
    }
}
