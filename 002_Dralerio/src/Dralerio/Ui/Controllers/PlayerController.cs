/*
 * Creates a new player's starting profile and protects its four critical stats with a keyed hash.
 * Gem, gold, xp and level are packed into sixteen bytes, signed with HMAC-SHA512 and stored as
 * Base64 in Player.Hash. Init must run before any hashing call, because it builds the HMAC object
 * and publishes the static Instance. InitializePlayer zeroes the stats, stores their hash, sets up
 * stages through StageController.Instance and copies achievement ids from the shared game data.
 * CheckHash recomputes the hash and compares it with the stored one, and ResetCriticalStats zeroes
 * the stats and signs them again.
 */
using System;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.Utilities;
using UnityEngine;

using System.Security.Cryptography;
using System.Linq;
using System.Text;

namespace Dralerio.Ui.Controllers
{
    public class PlayerController
    {
        /// <summary>
        /// Built in Init. Every ComputeHash call uses it, so hashing before Init throws a null
        /// reference.
        /// </summary>
        private HMACSHA512 hmac;
        private readonly static byte[] Key = Encoding.UTF8.GetBytes("HMAC_KEY_PLACEHOLDER");

		/// <summary>
		/// Set by Init, so it is null until some instance has been initialized.
		/// </summary>
		public static PlayerController Instance { get; private set; }

		public void Init()
		{
			this.hmac = new HMACSHA512(PlayerController.Key);
			PlayerController.Instance = this;
		}

		public void InitializePlayer(Player player)
		{
			// Reads the static SERIAL field of android.os.Build through Unity's Android Java
			// bridge, so this step depends on running on Android.
			AndroidJavaObject buildVersionClass = new AndroidJavaObject("android.os.Build");
			player.deviceSerialNumber = buildVersionClass.GetStatic<string>("SERIAL");
			player.deviceID = SystemInfo.deviceUniqueIdentifier;
			player.gameVersion = Application.version;
			player.source = string.Empty;
			player.Name = "nomad";

			player.Gem = 0;
			player.Gold = 0;
			player.Xp = 0;
			player.Level = 0;
            // Must follow the zeroing above, because the hash signs whatever the four stats hold
            // at this moment.
            player.Hash = ComputeHash(player);
			
			// Needs StageController.Init to have run. InitPlayerStages reads player.Level, which
			// is why the level is set first.
			Controllers.StageController.Instance.InitPlayerStages(player);
			// Gives one fresh Achievement per game achievement under the same key, carrying only
			// its Id, so all progress starts empty.
			player.Achievements = Pools.sharedInstance.data.game.Achievements.ToDictionary(pair => pair.Key, pair =>
			{
				Dralerio.Component.PlayerData.Achievement achievement = new Dralerio.Component.PlayerData.Achievement();
				achievement.Id = pair.Value.Id;
				return achievement;
			});
		}

		public bool CheckHash(Player player)
		{
			string computedHash = this.ComputeHash(player);
            // Ordinal comparison. A null stored Hash yields false, because the computed Base64
            // string is never null.
            return string.Equals(player.Hash, computedHash, StringComparison.Ordinal);
        }

		public string ComputeHash(Player player)
		{
            return ComputeHash(player.Gem, player.Gold, player.Xp, player.Level);
		}

		public string ComputeHash(int gem, int gold, int xp, int level)
		{
			// Layout is gem at bytes 0–3, gold at 4–7, xp at 8–11 and level at 12–15, in the
			// machine byte order that BitConverter uses.
			const int DataLength = sizeof(int) * 4;

            byte[] data = new byte[DataLength];

			Array.Copy(BitConverter.GetBytes(gem), 0, data, 0, sizeof(int));
			Array.Copy(BitConverter.GetBytes(gold), 0, data, 4, sizeof(int));
			Array.Copy(BitConverter.GetBytes(xp), 0, data, 8, sizeof(int));
			Array.Copy(BitConverter.GetBytes(level), 0, data, 12, sizeof(int));

			// The 64-byte SHA-512 MAC becomes an 88-character Base64 string.
			byte[] hash = this.hmac.ComputeHash(data);
			string base64Hash = Convert.ToBase64String(hash);

			return base64Hash;
		}

        public void ResetCriticalStats(Player player)
        {
            player.Gem = 0;
            player.Gold = 0;
            player.Xp = 0;
            player.Level = 0;
            player.Hash = ComputeHash(player);
            Debug.LogError("Resetting critical stats");
        }

        public int GetSegment(Player player, int segmentsCount)
        {
            string id = player.Id;
            // Uses the UTF-16 code of the id's last character. For example, '7' is 55, and with 3
            // segments 55 % 3 = 1, giving segment 2. The result lies in 1..segmentsCount. An empty
            // id throws here.
            int lastChar = Convert.ToInt32(id[id.Length - 1]);

            return lastChar % segmentsCount + 1;
        }  
    }
}
