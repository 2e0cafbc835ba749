/*
 * Displays the daily reward days and animates the claim of the current day. OnShow fills each
 * day's gem and gold text from game data. It then sets the locked, unlocked and tag images from
 * the streak that DailyRewardController computes, blanking the current day's amounts and hiding
 * its claimed tag. OnShown grants that day's reward through currency entities, counts its texts up
 * from zero, and then pops in the claimed tag with particles. Instance holds the view that woke
 * last.
 */
using DG.Tweening;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Entitas;
using Dralerio.Component.Currency;
using Dralerio.Component.GameData;
using Dralerio.LevelDesign;
using Dralerio.Ui.Controllers;
using Dralerio.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
  public class DailyRewardView : MonoBehaviour
  {
    [Serializable]
    public class DayImageElements
    {
      public Image LockedImage;
      public Image[] UnlockedImages;
      public Image TagTomorrowImage;
      public Image TagClaimedImage;
      [Space]
      public RTLTMPro.RTLTextMeshPro GemText;
      public RTLTMPro.RTLTextMeshPro GoldText;
    }

    public static DailyRewardView Instance;
    public DayImageElements[] DayImages;

    private void Awake()
    {
      Instance = this;
    }

    public void OnShow()
    {
      var gameData = Pools.sharedInstance.data.game;
      // DayImages is indexed by reward index, so it needs at least as many entries as
      // DailyRewards.
      for (int i = 0; i < gameData.DailyRewards.Count; i++)
      {
        var reward = gameData.DailyRewards[i];
        var dayImage = DayImages[i];
        if (reward.Gem > 0)
          dayImage.GemText.text = reward.Gem.ToString();
        if (reward.Gold > 0)
          dayImage.GoldText.text = reward.Gold.ToString();
      }

      // Turns the one-based streak into a zero-based day index. For example, a streak of 3 unlocks
      // and claims days 0 to 2, treats day 2 as the current day, and tags day 3 as tomorrow.
      var streak = DailyRewardController.ComputeStreak() - 1;
      for (int i = 0; i < DayImages.Length; i++)
      {
        foreach (var image in DayImages[i].UnlockedImages)
          image.enabled = i <= streak;
        DayImages[i].LockedImage.enabled = i > streak;
        // The tomorrow tag is clamped to the last day, so at a full streak the final day keeps it.
        DayImages[i].TagTomorrowImage.enabled = i == (Mathf.Min(streak + 1, DayImages.Length - 1));
        DayImages[i].TagClaimedImage.enabled = i <= streak;
        // The current day's claimed tag starts at zero scale and its amounts start blank, so that
        // OnShown can animate them in.
        if (i == streak)
        {
          var claimedTagTransform = DayImages[i].TagClaimedImage.transform;
          claimedTagTransform.localScale = Vector3.zero;
          if (DayImages[i].GoldText != null)
            DayImages[i].GoldText.text = string.Empty;
          if (DayImages[i].GemText != null)
            DayImages[i].GemText.text = string.Empty;
        }
      }
    }

    private IEnumerator SetTextIncrementing(RTLTMPro.RTLTextMeshPro text, int value, float delay, float duration)
    {
      yield return new WaitForSeconds(delay);
      var startTime = Time.time;
      while (Time.time - startTime < duration)
      {
        var elapsed = Time.time - startTime;
        // Counts up linearly: a value of 100 over 2 seconds shows 50 after 1 second. The
        // assignment after the loop sets the exact final value.
        var currentValue = Mathf.RoundToInt(value * elapsed / duration);
        text.text = currentValue.ToString();
        yield return null;
      }
      text.text = value.ToString();
    }

    public void OnShown()
    {
      var gameData = Pools.sharedInstance.data.game;
      var playerData = Pools.sharedInstance.data.player;
      // Reads the stored streak and, like OnShow, subtracts one to index the day arrays.
      var streak = playerData.DailyReward.CurrentStreak - 1;
      var reward = gameData.DailyRewards[streak];
      var data = Pools.sharedInstance.data;
      if (reward.Gem > 0)
      {
        // Each nonzero currency is granted through its own entity, tagged with the day index.
        data.CreateEntity().AddAddCurrency(CurrencyType.Gem, reward.Gem, CurrencySource.DailyReward, streak.ToString());
      }
      if (reward.Gold > 0)
      {
        data.CreateEntity().AddAddCurrency(CurrencyType.Gold, reward.Gold, CurrencySource.DailyReward, streak.ToString());
      }
      if (reward.Gem > 0)
      {
        StartCoroutine(SetTextIncrementing(DayImages[streak].GemText, reward.Gem, 0.1f, 2f));
      }
      if (reward.Gold > 0)
      {
        StartCoroutine(SetTextIncrementing(DayImages[streak].GoldText, reward.Gold, 0.1f, 2f));
      }
      var claimedTagTransform = DayImages[streak].TagClaimedImage.transform;
      // Stops any running tween on the tag before scaling from zero again, so repeated shows do
      // not stack animations.
      claimedTagTransform.DOKill(false);
      claimedTagTransform.localScale = Vector3.zero;
      // The 2.1 s delay equals the 0.1 s text delay plus the 2 s count-up, so the tag and
      // particles appear as counting ends.
      claimedTagTransform.DOScale(Vector3.one, 1).SetEase(Ease.OutElastic).SetDelay(2.1f).OnStart(() =>
      {
        if (reward.Gem > 0)
        {
          PrefabRepository.Instance.GemParticle.FastInstantiate(DayImages[streak].GemText.transform.position, Quaternion.identity);
        }
        if (reward.Gold > 0)
        {
          PrefabRepository.Instance.GoldParticle.FastInstantiate(DayImages[streak].GoldText.transform.position, Quaternion.identity);
        }
      });
    }
  }
}
