/*
 * Renders one achievement row in an EnhancedScroller list and passes claims on to its
 * AchievementListController. SetData stores the controller and the achievement id. RefreshCellView
 * then looks up the player's progress and the game definition by that id to set texts, sprites and
 * visibility. OnClaimButton spawns reward particles and hands the id to the controller.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.LevelDesign;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
  public class AchievementListItemView : EnhancedScrollerCellView
  {
    public RTLTMPro.RTLTextMeshPro NameText;
    public RTLTMPro.RTLTextMeshPro DescriptionText;
    public Image PanelImage;
    public Sprite UnlockedSprite;
    public Sprite LockedSprite;
    [Header("Gem")]
    public GameObject GemRoot;
    public RTLTMPro.RTLTextMeshPro GemText;
    [Header("Gold")]
    public GameObject GoldRoot;
    public RTLTMPro.RTLTextMeshPro GoldText;
    [Header("Xp")]
    public GameObject XpRoot;
    public RTLTMPro.RTLTextMeshPro XpText;
    [Header("Progress")]
    public GameObject ProgressRoot;
    public Image ProgressBar;
    public RTLTMPro.RTLTextMeshPro ProgressText;
    [Space]

    public RTLTMPro.RTLTextMeshPro DoneText;
    public Image DoneImage;
    public Image TagImage;
    public Button RecieveButton;
    private AchievementListController _controller;
    private string _id;

    public void SetData(AchievementListController controller, string id)
    {
      _controller = controller;
      _id = id;
      RefreshCellView();
    }

    public override void RefreshCellView()
    {
      base.RefreshCellView();
      // Both lookups depend on _id, so SetData must run before the scroller refreshes this cell.
      var playerAchievement = StatHelper.GetPlayerAchievement(_id);
      var gameAchievement = StatHelper.GetGameAchievement(_id);
      NameText.text = gameAchievement.Name;
      DescriptionText.text = gameAchievement.Description;
      PanelImage.sprite = playerAchievement.Unlocked ? UnlockedSprite : LockedSprite;
      // A reward row shows only while the achievement is unclaimed and only for a nonzero amount.
      // The amount texts are written either way.
      GemRoot.SetActive(!playerAchievement.Claimed && gameAchievement.Gem > 0);
      GoldRoot.SetActive(!playerAchievement.Claimed && gameAchievement.Gold > 0);
      XpRoot.SetActive(!playerAchievement.Claimed && gameAchievement.Xp > 0);
      GemText.text = $"{gameAchievement.Gem}";
      GoldText.text = $"{gameAchievement.Gold}";
      XpText.text = $"{gameAchievement.Xp}";
      // The progress bar appears only for incremental achievements that are not yet unlocked.
      ProgressRoot.SetActive(!playerAchievement.Unlocked && gameAchievement.Incremental);
      if (gameAchievement.Incremental)
      {
        // The float cast makes 3 of 10 steps fill 0.3 instead of the integer result 0.
        var progress = (float)playerAchievement.Progress / gameAchievement.Steps;
        ProgressBar.fillAmount = progress;
        ProgressText.text = $"{playerAchievement.Progress}/{gameAchievement.Steps}";
      }
      DoneText.enabled = playerAchievement.Claimed;
      DoneImage.enabled = playerAchievement.Claimed;
      // The tag and the receive button appear only in the unlocked-but-unclaimed state.
      TagImage.enabled = playerAchievement.Unlocked && !playerAchievement.Claimed;
      RecieveButton.gameObject.SetActive(playerAchievement.Unlocked && !playerAchievement.Claimed);
    }

    public void OnClaimButton()
    {
      var gameAchievement = StatHelper.GetGameAchievement(_id);
      if (gameAchievement.Gem > 0)
      {
        // Particles spawn at the reward text positions before the claim is handed to the
        // controller.
        PrefabRepository.Instance.GemParticle.FastInstantiate(GemText.transform.position, Quaternion.identity);
      }
      if (gameAchievement.Gold > 0)
      {
        PrefabRepository.Instance.GoldParticle.FastInstantiate(GoldText.transform.position, Quaternion.identity);
      }
      _controller.OnClaim(_id);
    }
  }
}
