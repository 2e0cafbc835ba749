/*
 * Opens a configured URL and grants a one-time gem reward the first time the button is used. The
 * claim state is a key built from Id and kept in the player's ClaimedSpecialRewards. Start checks
 * it to set the view, and claiming adds it, saves the player and updates the view.
 */
using Dralerio.Component.Currency;
using Dralerio.Component.PlayerData;
using Dralerio.LevelDesign;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.Ui.Views
{
  public class FollowButtonView : MonoBehaviour
  {
    [Header("Data")]
    public string Id;
    public int Amount;
    public string Url;
    [Header("View")]
    public UnityEngine.UI.Image ClaimedTagImage;
    public GameObject RewardRoot;
    public RTLTMPro.RTLTextMeshPro AmountText;

    private string RewardKey
    {
      get
      {
        // Views with different Ids get different keys, while views sharing an Id share a single
        // reward.
        return $"FollowReward.{Id}";
      }
    }

    private void Start()
    {
      var claimed = RewardClaimed();
      UpdateView(claimed);
    }

    private bool RewardClaimed()
    {
      var player = Entitas.Pools.sharedInstance.data.player;
      return player.ClaimedSpecialRewards.Contains(RewardKey);
    }

    private void ClaimReward()
    {
      var data = Entitas.Pools.sharedInstance.data;
      data.CreateEntity().AddAddCurrency(CurrencyType.Gem, Amount, CurrencySource.FollowReward, Application.version);
      PrefabRepository.Instance.GemParticle.FastInstantiate(RewardRoot.transform.position, Quaternion.identity);
      var player = Entitas.Pools.sharedInstance.data.player;
      player.ClaimedSpecialRewards.Add(RewardKey);
      DataSerialization.SavePlayerData(player);
      UpdateView(true);
    }

    /// <summary>
    /// Subclasses can override how following is done, and OnFollow still handles the reward.
    /// </summary>
    protected virtual void Follow()
    {
      Application.OpenURL(Url);
    }

    public void OnFollow()
    {
      Follow();
      // The reward is granted right after the URL opens, whether or not the user actually follows.
      if (!RewardClaimed())
        ClaimReward();
    }

    private void UpdateView(bool claimed)
    {
      ClaimedTagImage.enabled = claimed;
      RewardRoot.SetActive(!claimed);
      AmountText.text = Amount.ToString();
    }
  }
}
