/*
 * Checks the game data shipped in the repo. A full launch must load stages whose extra-level ids
 * exist and a text for each visible tutorial step, and a database with one changed character must
 * be refused before anything reaches the pool. The second test builds its own data pool and
 * systems instead of launching, so the failed load affects only that pool.
 */
using System;
using System.IO;
using System.Linq;
using Dralerio.Host;
using Dralerio.System.GameData;
using Dralerio.Tutorial;
using Dralerio.Utilities;
using Entitas;
using UnityEngine;
using Xunit;

namespace Dralerio.Tests
{
    // The shipped game data (Data/GameData) read by GameDataSystem as the host's start builds it.
    [Collection("Game")]
    public class GameDataTests
    {
        private static string GameDataFolder => Path.Combine(Repo.Root, "002_Dralerio", "Data", "GameData");

        [Fact]
        public void ShippedDatabaseHoldsTheLevelsAndTutorialTextsTheGameShows()
        {
            HostGame.Launch();
            foreach (var stage in Pools.sharedInstance.data.game.Stages.Values)
            {
                // The stage id serves as the failure message.
                Assert.True(stage.Levels.Count >= 2, stage.Id);
                // When an ExtraLevelId is set, it must name a level of the same stage.
                foreach (var level in stage.Levels.Values.Where(l => !string.IsNullOrEmpty(l.ExtraLevelId)))
                    Assert.Contains(level.ExtraLevelId, stage.Levels.Keys);
            }

            // Hidden steps show no text, so only visible steps need one; Distinct checks each id
            // once.
            var textIds = TutorialManager.Instance.Tutorials.SelectMany(tutorial => tutorial.Steps)
                .Where(step => !step.Hidden).Select(step => step.TextId).Distinct().ToArray();
            Assert.NotEmpty(textIds);
            foreach (var id in textIds)
                Assert.False(string.IsNullOrEmpty(StatHelper.GetTutorialText(id)), id);
        }

        [Fact]
        public void ChangedByteFailsTheHashCheck()
        {
            var text = File.ReadAllText(Path.Combine(GameDataFolder, "Database.json"));
            // Points at the digit after "Steps": 5, and swapping that one character for 6 keeps
            // the JSON valid while changing its content, so only the hash can catch it.
            var at = text.IndexOf("\"Steps\": 5", StringComparison.Ordinal) + "\"Steps\": ".Length;
            var file = new Kernel.GameDataFile
            {
                DatabaseAsset = new TextAsset(text.Substring(0, at) + "6" + text.Substring(at + 1)),
                Hash = File.ReadAllText(Path.Combine(GameDataFolder, "Database.hash")).Trim()
            };

            var data = Pools.CreateDataPool();
            var systems = new Feature("Data Systems").Add(data.CreateSystem(new GameDataSystem(file)));
            // Initialize runs the load, which must throw on the hash mismatch.
            Assert.Throws<InvalidProgramException>(() => systems.Initialize());
            // After the failed check, no game component exists in the pool.
            Assert.False(data.hasGame);
        }
    }
}
