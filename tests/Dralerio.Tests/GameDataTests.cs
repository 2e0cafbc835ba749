using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Dralerio.System.GameData;
using Dralerio.Tutorial;
using Dralerio.Utilities;
using Entitas;
using UnityEngine;
using Xunit;

namespace Dralerio.Tests
{
    // The shipped game data (Data/GameData) read by GameDataSystem as Kernel builds it.
    [Collection("game")]
    public class GameDataTests
    {
        private static string[] IdsInSource(string file, string pattern) =>
            Regex.Matches(File.ReadAllText(Path.Combine(Repo.Root, "002_Dralerio", "src", "Dralerio", "System", file)), pattern)
                .Select(m => m.Groups[1].Value).Distinct().ToArray();

        [Fact]
        public void ShippedDatabaseHoldsEveryIdTheCodeLooksUp()
        {
            var game = DataLaunch.Start().Data.game;

            foreach (var stage in game.Stages.Values)
            {
                Assert.True(stage.Levels.Count >= 2, stage.Id);
                foreach (var level in stage.Levels.Values.Where(l => !string.IsNullOrEmpty(l.ExtraLevelId)))
                    Assert.Contains(level.ExtraLevelId, stage.Levels.Keys);
            }

            var achievements = IdsInSource(Path.Combine("Achievements", "AchievementUnlockSystem.cs"), "\"(achievment_[0-9_]+)\"");
            Assert.Equal(40, achievements.Length);
            foreach (var id in achievements)
                Assert.Equal(id, StatHelper.GetGameAchievement(id).Id);

            var tasks = IdsInSource(Path.Combine("Task", "TaskUnlockSystem.cs"), "\"(task_[a-z]+_[0-9_]+)\"");
            Assert.Equal(59, tasks.Length);
            foreach (var id in tasks)
                Assert.Equal(id, StatHelper.GetGameTask(id.Split('_')[1], id).Id);

            var textIds = Directory.GetFiles(Path.Combine(Repo.Root, "002_Dralerio", "Data", "Tutorials"), "*.json")
                .SelectMany(file => JsonUtility.FromJson<TutorialData>(File.ReadAllText(file)).Steps)
                .Where(step => !step.Hidden).Select(step => step.TextId).Distinct().ToArray();
            Assert.NotEmpty(textIds);
            foreach (var id in textIds)
                Assert.False(string.IsNullOrEmpty(StatHelper.GetTutorialText(id)), id);
        }

        [Fact]
        public void ChangedByteFailsTheHashCheck()
        {
            var text = File.ReadAllText(Path.Combine(DataLaunch.GameDataFolder, "Database.json"));
            var at = text.IndexOf("\"Steps\": 5", StringComparison.Ordinal) + "\"Steps\": ".Length;
            var changed = text.Substring(0, at) + "6" + text.Substring(at + 1);

            var data = Pools.CreateDataPool();
            var systems = new Feature("Data Systems").Add(data.CreateSystem(new GameDataSystem(DataLaunch.ShippedGameData(changed))));
            Assert.Throws<InvalidProgramException>(() => systems.Initialize());
            Assert.False(data.hasGame);
        }
    }
}
