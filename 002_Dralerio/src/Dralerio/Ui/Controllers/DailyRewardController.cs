/*
 * Tracks a daily-reward streak from a last-claim timestamp kept in player data. ComputeElapsedDays
 * measures the days since that claim, and HasReward uses it to require at least one full day.
 * UpdateStreak calls ComputeStreak, stores the streak, the best streak and a midnight-aligned
 * claim time, then triggers a player component replacement and saves.
 */
using System;
using Entitas;
using Dralerio.System.Wave;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.Ui.Controllers
{
	public static class DailyRewardController
	{
		public static double ComputeElapsedDays()
		{
			var playerData = Pools.sharedInstance.data.player;
			var lastClaimTimestamp = playerData.DailyReward.LastClaimTimestamp;

			// A zero timestamp means nothing was ever claimed, so the result is 0; ComputeStreak
			// then gives streak 0 and HasReward gives no reward.
			if(lastClaimTimestamp == 0)
				return 0;

			var lastClaimTime = DateTime.FromBinary(lastClaimTimestamp);
			var nowClaimTime = DateTime.Now;
			var elapsed = nowClaimTime - lastClaimTime;
			return elapsed.TotalDays;
		}

		public static int ComputeStreak()
		{
			var gameRewards = Pools.sharedInstance.data.game.DailyRewards;
			var playerData = Pools.sharedInstance.data.player;

			var elapsed = ComputeElapsedDays();
			
			if(elapsed == 0)
				return 0;

			// Under two elapsed days the streak continues, otherwise it restarts at 1. For
			// example, a claim stored at yesterday's midnight checked 1.5 days later gives
			// CurrentStreak + 1.
			var currentStreak = elapsed < 2 ? playerData.DailyReward.CurrentStreak + 1 : 1;
			// Capped at the reward count so the streak (one-based) always selects an existing reward.
			currentStreak = Mathf.Min(gameRewards.Count, currentStreak);

			return currentStreak;
		}

		public static void UpdateStreak()
		{
			var playerEntity = Pools.sharedInstance.data.playerEntity;
			var playerData = playerEntity.player;
			var streak = ComputeStreak();
			playerData.DailyReward.CurrentStreak = streak;
			playerData.DailyReward.MaxStreak = Mathf.Max(streak,playerData.DailyReward.MaxStreak);

			var lastClaimTimestamp = DateTime.Now;
			// Removing the time of day stores the claim as local midnight. A claim at 18:00
			// therefore reaches one elapsed day at the next midnight, not 18:00 the next day.
			lastClaimTimestamp = lastClaimTimestamp - lastClaimTimestamp.TimeOfDay;
			playerData.DailyReward.LastClaimTimestamp = lastClaimTimestamp.ToBinary();

			playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
			
			DataSerialization.SavePlayerData(playerData);
		}

		public static bool HasReward()
		{
			var elapsed = ComputeElapsedDays();

			if(Kernel.Instance.developerMode)
				Debug.LogFormat("Elapsed days : {0}", elapsed);

			if(elapsed < 1)
				return false;

			return true;
		}
	}
}
