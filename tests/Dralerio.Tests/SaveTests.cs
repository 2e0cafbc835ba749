/*
 * Checks how the host start loads the player's save file, player.dat. OldSave builds a version
 * 10002 save by serializing a current Player and removing the fields that later converters add.
 * AssertConverted checks the values the conversion chain must produce, and it is internal static
 * so other tests can reuse it. The tests launch the host against a folder and read the player back
 * through HostGame.Player, HostGame.Save or the file itself. One test edits Gold in the file
 * between a quit and a relaunch and checks that the mismatch resets progress.
 */
using System.IO;
using System.Text.RegularExpressions;
using Dralerio.Ui.Controllers;
using Dralerio.Utilities;
using UnityEngine;
using Xunit;
using Player = Dralerio.Component.PlayerData.Player;
using Stage = Dralerio.Component.PlayerData.Stage;

namespace Dralerio.Tests
{
    // The player's save (DataSerialization) as the host's start loads it: an old version converted, a changed file caught.
    [Collection("Game")]
    public class SaveTests
    {
        /// <summary>A save of version 10002: the fields the later converters add are not there yet.</summary>
        public static string OldSave(string deviceId)
        {
            // The level id level_g3 is left unpadded so the 10002->10003 step has to rename it to
            // level_g03.
            var stage = new Stage { Id = "dralerioi", Unlocked = true, LevelStars = { { "level_g3", 2 } } };
            // Gem 6000 passes through two converters: 6000 - 500 = 5500, which is above 5000 and
            // so becomes 666. Level 5 is lowered once to 4.
            var old = new Player { Id = "p-1", deviceID = deviceId, Name = "nomad", Gem = 6000, Gold = 700, Xp = 9, Level = 5, Stages = { { "dralerioi", stage } } }.ToJson();
            foreach (var added in new[] { "Hash", "TutorialProgress", "DailyReward", "VideoReward", "ClaimedSpecialRewards", "PayingUser" })
                old.RemoveField(added);
            // The dralerioi stage loses its TaskStats and Tasks as well, which are fields of the
            // same later kind.
            old["Stages"]["dralerioi"].RemoveField("TaskStats");
            old["Stages"]["dralerioi"].RemoveField("Tasks");
            // Version sits beside Player at the top level, which is also where the conversion test
            // reads it back from the saved file.
            return new JSONObject(json =>
            {
                json.AddField("Version", 10002);
                json.AddField("Player", old);
            }).ToString();
        }

        /// <summary>10006->10007 takes 500 gems, 10009->10010 turns more than 5000 into 666, the level is lowered once, 10002->10003 pads the level ids.</summary>
        internal static void AssertConverted(Player player)
        {
            Assert.Equal(new[] { 666, 700, 9, 4 }, new[] { player.Gem, player.Gold, player.Xp, player.Level });
            Assert.Equal(2, player.Stages["dralerioi"].LevelStars["level_g03"]);
            // CheckHash passing shows the converted save carries a hash that matches its new
            // values.
            Assert.True(PlayerController.Instance.CheckHash(player));
        }

        [Fact]
        public void AnOldSaveIsConvertedAtTheStartAndSavedAsCurrent()
        {
            var folder = Directory.CreateTempSubdirectory("dralerio-").FullName;
            // The old save is in place before the launch, so the start itself runs the conversion.
            File.WriteAllText(Path.Combine(folder, "player.dat"), OldSave("old-device"));
            HostGame.Launch(folder);

            AssertConverted(HostGame.Player);
            Assert.True(HostGame.Visible("MainMenu"));
            // The file on disk, not only the player in memory, must end at version 10018 once the
            // whole chain has run.
            Assert.Equal(10018, new JSONObject(File.ReadAllText(Path.Combine(folder, "player.dat")))["Version"].i);
        }

        [Fact]
        public void ANullCollectionIsSavedAsNullAndLoadedEmpty()
        {
            var folder = HostGame.Launch();
            // SavePlayerData writes into the folder the launch set up, and the next lines read
            // that file back.
            new Player { Id = "p-2", Achievements = null }.SavePlayerData();
            var loaded = new Player();
            Assert.True(loaded.LoadPlayerData(File.ReadAllText(Path.Combine(folder, "player.dat"))));
            Assert.Empty(loaded.Achievements);
        }

        [Fact]
        public void GoldChangedInTheFileResetsTheProgressAtTheNextStart()
        {
            var folder = HostGame.Launch();
            var file = Path.Combine(folder, "player.dat");
            HostLoop.Quit();
            // The regex allows any whitespace after the colon, so it finds the starting 300 gold
            // however the file is laid out. Only the value changes, not the stored hash.
            File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "\"Gold\":\\s*300", "\"Gold\": 99999"));
            HostGame.Launch(folder);

            // All four values at zero show a full reset, not just gold put back to 300.
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { HostGame.Player.Gem, HostGame.Player.Gold, HostGame.Player.Xp, HostGame.Player.Level });
            // The reset is also written to disk, with gold 0.
            Assert.Equal(0, HostGame.Save(folder).GetProperty("Gold").GetInt32());
            Assert.True(PlayerController.Instance.CheckHash(HostGame.Player));
        }
    }
}
