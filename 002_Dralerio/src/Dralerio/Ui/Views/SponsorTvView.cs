/*
 * Compact sponsor indicator that, once a second, shows the "on" root when the next daily video is
 * playable through Tapsell, and otherwise the "off" root with a countdown, a status message or,
 * once every reward is claimed, a fixed message. It reads the same streak, timestamp and reward
 * list as the sponsor page but never changes them and does no day reset.
 */
using System;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.LevelDesign;
using Dralerio.Utilities;
using RTLTMPro;
using TapsellSDK;
using UnityEngine;

namespace Dralerio.Ui.Views
{
    public class SponsorTvView : MonoBehaviour
    {
        public string ZoneId;
        public GameObject OnRoot;
        public GameObject OffRoot;
        public RTLTextMeshPro TimerText;

        private void Start()
        {
            InvokeRepeating("Tick", 0f, 1f);
        }

        private void Tick()
        {
            // Does nothing while the view is inactive, although the repeating invoke keeps firing.
            if (!isActiveAndEnabled)
            {
                return;
            }

            // Player and game data are read fresh on each tick instead of being cached.
            Entity playerEntity = Pools.sharedInstance.data.playerEntity;
            Player player = playerEntity.player;
            GameComponent game = Pools.sharedInstance.data.game;
            // When the streak equals the reward count, every video has been claimed: the off root
            // is shown with a fixed message and no timing is computed.
            if (player.VideoReward.CurrentStreak == game.VideoRewards.Count)
            {
                OnRoot.SetActive(false);
                OffRoot.SetActive(true);

                TimerText.text = "فردا سر بزن";
                return;
            }

            // The wait runs from the last claim. For example, a claim at 10:00 with
            // WaitTimeSeconds 3600 expires at 11:00, and at 10:30 the timer shows "30:0".
            DateTime lastVisitDateTime = DateTime.FromBinary(player.VideoReward.LastClaimTimestamp);
            DateTime now = DateTime.Now;

            Component.GameData.VideoReward nextReward = game.VideoRewards[player.VideoReward.CurrentStreak];
            DateTime expirationDateTime = lastVisitDateTime.AddSeconds(nextReward.WaitTimeSeconds);
            TimeSpan timeRemaining = expirationDateTime - now;
            bool isExpired = now > expirationDateTime;

            TapsellAdData.AdRequestResult adRequestResult = TapsellController.Instance.AdRequestResult(ZoneId);
            bool canPlay = adRequestResult == TapsellAdData.AdRequestResult.Ready;

            // Uses the same countdown format as the sponsor page: days, then H:M:S, then M:S,
            // without padding.
            if (!isExpired)
            {
                if (timeRemaining.Days > 0)
                {
                    TimerText.text = string.Format("{0} روز مانده", timeRemaining.Days);
                }
                else if (timeRemaining.Hours > 0)
                {
                    TimerText.text = string.Format("{0}:{1}:{2}", timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
                }
                else
                {
                    TimerText.text = string.Format("{0}:{1}", timeRemaining.Minutes, timeRemaining.Seconds);
                }
            }
            else if (!canPlay)
            {
                string msg = string.Empty;
                switch (adRequestResult)
                {
                    case TapsellAdData.AdRequestResult.None:
                        msg = "در حال بارگذاری";
                        break;
                    case TapsellAdData.AdRequestResult.Error:
                        msg = "خطا در بارگذاری";
                        break;
                    case TapsellAdData.AdRequestResult.NoNetwork:
                        msg = "اینترنت نداری";
                        break;
                    case TapsellAdData.AdRequestResult.NoAd:
                        msg = "تبلیغی موجود نیست";
                        break;
                    case TapsellAdData.AdRequestResult.Expiring:
                        msg = "تبلیغ منقضی شده";
                        break;
                }

                TimerText.text = msg;
            }

            // Exactly one of the two roots is active after each tick.
            OnRoot.SetActive(isExpired && canPlay);
            OffRoot.SetActive(!(isExpired && canPlay));
        }
    }
}
