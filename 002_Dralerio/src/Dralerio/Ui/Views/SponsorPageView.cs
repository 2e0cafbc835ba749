/*
 * Runs the daily rewarded-video page: a row of slots that the player unlocks one at a time by
 * watching ads, each slot granting gem and/or gold. A once-per-second Tick reads the player's
 * streak and last-claim timestamp, resets the streak when the calendar day changes, and redraws
 * every slot's reward text, countdown, fill bar and play button. A finished video arrives either
 * through the static Tapligh event, subscribed only while enabled, or through the Tapsell listener
 * filtered by zone. Both paths reach OnVideoResult, which grants currency through new data
 * entities, advances the streak, saves the player and redraws at once. Start caches the player
 * entity, player and game data that every other method reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DoozyUI;
using Entitas;
using Dralerio.Component.Currency;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.LevelDesign;
using Dralerio.System.Wave;
using Dralerio.Utilities;
using Fabric.Answers;
using RTLTMPro;
using TapsellSDK;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
    public class SponsorPageView : MonoBehaviour
    {
        /// <summary>
        /// One slot per reward step: slot i shows game.VideoRewards[i], so this array must not be
        /// longer than that list.
        /// </summary>
        public SponsorVideo[] Videos;
        /// <summary>
        /// Tapsell zone used to filter results, to query ad readiness and to play ads; it is also
        /// the prefix of the currency source id.
        /// </summary>
        public string ZoneId;

        private Entity playerEntity;
        private Player player;
        private GameComponent game;

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps the static event from reaching
            // this view while it is disabled or destroyed.
            TaplighController.OnRewardTime += OnVideoResult;
        }

        private void OnDisable()
        {
            TaplighController.OnRewardTime -= OnVideoResult;
        }

        private void Start()
        {
            if (Kernel.Instance.developerMode)
            {
                Debug.Log("[SponsorPageView] TaplighPriority: " + RemoteConfig.TaplighPriority + " | TapsellPriority: " + RemoteConfig.TapsellPriority);
            }

            // Registered once; OnTapsellVideoResult drops results for other zones and for videos
            // that were not completed.
            TapsellController.Instance.RegisterVideoResultListener(OnTapsellVideoResult);
            // Starts at once and repeats every second; Tick returns early while the view is not
            // active and enabled.
            InvokeRepeating("Tick", 0f, 1f);

            // Later methods change player in place, then call TriggerComponentReplacement on
            // playerEntity so the change is announced, and save it.
            playerEntity = Pools.sharedInstance.data.playerEntity;
            player = playerEntity.player;
            game = Pools.sharedInstance.data.game;
        }

        public void OnShow()
        {
            // When the remote flag is set, the child object named "follow" is hidden.
            if (RemoteConfig.RemoveExtraRewards)
            {
                transform.Find("follow").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Waits a quarter second of real time, which Time.timeScale does not affect, then spawns a
        /// gem particle, a gold particle or both at the claimed tag of the given slot.
        /// </summary>
        private IEnumerator ShowClaimParticleLazy(int index, int gem, int gold)
        {
            yield return new WaitForSecondsRealtime(0.25f);

            if (gem > 0)
            {
                PrefabRepository.Instance.GemParticle.FastInstantiate(Videos[index].ClaimedTag.transform.position, Quaternion.identity);
            }

            if (gold > 0)
            {
                PrefabRepository.Instance.GoldParticle.FastInstantiate(Videos[index].ClaimedTag.transform.position, Quaternion.identity);
            }
        }

        private void OnTapsellVideoResult(TapsellAdFinishedResult result)
        {
            // Only a completed video in this page's zone leads to a reward; skipped or
            // foreign-zone results are ignored.
            if (result.zoneId != ZoneId)
            {
                return;
            }

            if (!result.completed)
            {
                return;
            }

            OnVideoResult();
        }

        /// <summary>
        /// The reward is chosen by the streak before it is increased. For example, with streak 2
        /// the player gets VideoRewards[2], the source id is "&lt;ZoneId&gt;.2", and the streak
        /// becomes 3.
        /// </summary>
        private void OnVideoResult()
        {
            // Requires CurrentStreak to be a valid index into VideoRewards.
            Component.GameData.VideoReward videoReward = game.VideoRewards[player.VideoReward.CurrentStreak];

            // For example, ZoneId "abc" with streak 2 gives "abc.2", which tags both currency
            // grants.
            string sourceId = string.Format("{0}.{1}", ZoneId, player.VideoReward.CurrentStreak);
            Answers.LogCustom("VideoAd", new Dictionary<string, object>(2)
            {
                {
                    "ZoneId",
                    ZoneId
                },
                {
                    "Streak",
                    player.VideoReward.CurrentStreak.ToString()
                }
            });
            // The arguments are evaluated now, before the streak is increased, so the particles
            // appear at the slot that was just watched.
            StartCoroutine(ShowClaimParticleLazy(player.VideoReward.CurrentStreak, videoReward.Gem, videoReward.Gold));

            if (videoReward.Gem > 0)
            {
                // Currency is granted by creating a data entity that carries an AddCurrency
                // request, one entity per currency type with a positive amount, rather than by
                // changing balances here.
                Pools.sharedInstance.data.CreateEntity().AddAddCurrency(CurrencyType.Gem, videoReward.Gem, CurrencySource.VideoAd, sourceId);
            }

            if (videoReward.Gold > 0)
            {
                Pools.sharedInstance.data.CreateEntity().AddAddCurrency(CurrencyType.Gold, videoReward.Gold, CurrencySource.VideoAd, sourceId);
            }

            // The new timestamp, a local time stored with ToBinary, starts the wait for the next
            // slot; MaxStreak keeps the highest streak ever reached.
            player.VideoReward.CurrentStreak++;
            player.VideoReward.LastClaimTimestamp = DateTime.Now.ToBinary();
            player.VideoReward.MaxStreak = Mathf.Max(player.VideoReward.CurrentStreak, player.VideoReward.MaxStreak);
            player.VideoReward.totalWatchedAds++;

            // Announce the change, persist it, then redraw at once so the slot shows as claimed
            // without waiting up to a second for the next Tick.
            playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
            DataSerialization.SavePlayerData(player);
            Tick();
        }

        /// <summary>
        /// Compares calendar days, not a 24-hour span: 23:59 on one day and 00:01 on the next
        /// differ even though they are two minutes apart.
        /// </summary>
        private bool SameDay(DateTime a, DateTime b)
        {
            return a.Year == b.Year && a.DayOfYear == b.DayOfYear;
        }

        private void Tick()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            
            // LastClaimTimestamp serves both as the day marker and as the start of the current
            // slot's wait.
            DateTime lastVisitDateTime = DateTime.FromBinary(player.VideoReward.LastClaimTimestamp);
            DateTime now = DateTime.Now;
            if (!SameDay(lastVisitDateTime, now))
            {
                // new day, reset
                player.VideoReward.CurrentStreak = 0;
                // After a reset the timestamp becomes now, so slot 0's wait starts from this
                // moment; the reset is announced and saved right away.
                player.VideoReward.LastClaimTimestamp = now.ToBinary();

                playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
                DataSerialization.SavePlayerData(player);

                // The local copy is updated too, so the loop below measures elapsed time from now.
                lastVisitDateTime = now;
            }

            // Update videos
            for (int i = 0; i < Videos.Length; i++)
            {
                SponsorVideo sponsorVideo = Videos[i];
                // Same index rule as above: Videos must not outnumber VideoRewards.
                Component.GameData.VideoReward videoReward = game.VideoRewards[i];

                sponsorVideo.RewardText.enabled = true;
                // Shows both amounts on two lines when gold and gem are both positive; otherwise
                // it shows the gem amount if positive, else the gold amount even when that is
                // zero.
                if (videoReward.Gem > 0 && videoReward.Gold > 0)
                {
                    sponsorVideo.RewardText.text = "+ " + string.Format("{0} سکه", videoReward.Gold) + "\n" + string.Format("{0} الماس", videoReward.Gem);
                }
                else
                {
                    sponsorVideo.RewardText.text = videoReward.Gem > 0 ?
                        string.Format("{0} الماس", videoReward.Gem) : string.Format("{0} سکه", videoReward.Gold);
                }

                // We can only show one video at a time
                if (i < player.VideoReward.CurrentStreak)
                {
                    // Already seen, can't play
                    sponsorVideo.TimerText.enabled = false;
                    sponsorVideo.EnabledImage.fillAmount = 0;
                    sponsorVideo.PlayIcon.enabled = false;
                    sponsorVideo.PlayButton.interactable = false;
                    sponsorVideo.ClaimedTag.enabled = true; // show claimed tag
                }
                else if (i > player.VideoReward.CurrentStreak)
                {
                    // Not seen yet, can't play
                    sponsorVideo.TimerText.enabled = false;
                    sponsorVideo.EnabledImage.fillAmount = 0;
                    sponsorVideo.PlayIcon.enabled = false;
                    sponsorVideo.PlayButton.interactable = false;
                    sponsorVideo.ClaimedTag.enabled = false; // hide claimed tag
                }
                else
                {
                    // Next video, playable once the wait is over
                    sponsorVideo.ClaimedTag.enabled = false; // hide claimed tag

                    // Fill is elapsed time divided by WaitTimeSeconds, capped at 1; for example, a
                    // wait of 600 s with 150 s elapsed gives 0.25.
                    TimeSpan timePassed = now - lastVisitDateTime;
                    DateTime expirationDateTime = lastVisitDateTime.AddSeconds(videoReward.WaitTimeSeconds);
                    TimeSpan timeRemaining = expirationDateTime - now;
                    bool isExpired = now > expirationDateTime;
                    sponsorVideo.EnabledImage.fillAmount = Mathf.Min(1, (float) timePassed.TotalSeconds / videoReward.WaitTimeSeconds);

                    // Only Tapsell readiness for this zone sets canPlay, and canPlay alone drives
                    // the play icon and button; the Tapligh loaded state affects only whether the
                    // timer text is visible.
                    TapsellAdData.AdRequestResult adRequestResult = TapsellController.Instance.AdRequestResult(ZoneId);
                    bool canPlay = adRequestResult == TapsellAdData.AdRequestResult.Ready;

                    // The text is shown while waiting, or after the wait when neither provider has
                    // an ad ready, in which case it holds a status message.
                    sponsorVideo.TimerText.enabled = !isExpired || !(canPlay || TaplighController.HaveLoadedAd);
                    if (!isExpired)
                    {
                        // The countdown shows days when at least one day remains, else H:M:S, else
                        // M:S, without zero padding; 1 h 5 min 7 s shows as "1:5:7".
                        if (timeRemaining.Days > 0)
                        {
                            sponsorVideo.TimerText.text = string.Format("{0} روز مانده", timeRemaining.Days);
                        }
                        else if (timeRemaining.Hours > 0)
                        {
                            sponsorVideo.TimerText.text = string.Format("{0}:{1}:{2}", timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
                        }
                        else
                        {
                            sponsorVideo.TimerText.text = string.Format("{0}:{1}", timeRemaining.Minutes, timeRemaining.Seconds);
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

                        sponsorVideo.TimerText.text = msg;
                    }

                    // The slot becomes playable only after its wait has expired and Tapsell
                    // reports Ready.
                    sponsorVideo.PlayIcon.enabled = isExpired && canPlay;
                    sponsorVideo.PlayButton.interactable = isExpired && canPlay;
                }
            }
        }

        /// <summary>
        /// Tapligh is chosen when its priority is non-negative and at least Tapsell's, and it is
        /// available with a loaded ad; ties go to Tapligh. Otherwise Tapsell plays if its priority
        /// is non-negative. For example, priorities Tapligh 2 and Tapsell 1 with no Tapligh ad
        /// loaded make Tapsell play, and two negative priorities play nothing. The reward arrives
        /// later through the event or the listener.
        /// </summary>
        public void OnPlayVideo(int videoId)
        {
            bool taplighDone = RemoteConfig.TaplighPriority >= 0 && RemoteConfig.TaplighPriority >= RemoteConfig.TapsellPriority && TaplighController.IsAvailable && TaplighController.HaveLoadedAd;
            if (taplighDone)
            {
                TaplighController.ShowAd();
                return;
            }

            bool tapsellDone = RemoteConfig.TapsellPriority >= 0;
            if (tapsellDone)
            {
                TapsellController.Instance.PlayAd(ZoneId);
            }
        }
    }
}
