/*
 * Shows a badge with the number of achievements that are unlocked but not yet claimed. OnShow and
 * OnHide subscribe and unsubscribe a Kernel player listener, which recounts after each player
 * change.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Dralerio.Component.PlayerData;
using Dralerio.Utilities;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
  public class AchievementButtonView : MonoBehaviour
  {
    public Image BobbleImage;
    public RTLTMPro.RTLTextMeshPro CountText;

    public void OnShow()
    {
      Kernel.Instance.RegisterPlayerListener(OnPlayerChanged);
    }

    public void OnHide()
    {
      Kernel.Instance.RemovePlayerListener(OnPlayerChanged);
    }

    private void OnPlayerChanged(Player player)
    {
      var claimableAchievementCount = player.Achievements.Count(pair => pair.Value.Unlocked && !pair.Value.Claimed);
      // At zero, the badge and the count are both hidden, but the text is still written.
      BobbleImage.enabled = claimableAchievementCount > 0;
      CountText.enabled = claimableAchievementCount > 0;
      CountText.text = claimableAchievementCount.ToString();
    }
  }
}
