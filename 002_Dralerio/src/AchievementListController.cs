/*
 * Shows the player's achievements in an EnhancedScroller list and acts as the scroller's delegate
 * for cell count, a fixed cell size and cell views. OnShow sorts the achievement ids into _ids,
 * reloads the scroller, jumps to a starting entry and listens for player changes until OnHide.
 * OnClaim records a claim through a new entity and rebuilds the list a few frames later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Entitas;

using Dralerio;
using Dralerio.Utilities;
using Dralerio.Component.PlayerData;

using Dralerio.Ui.Views;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class AchievementListController : MonoBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>
    /// Achievement ids in display order. It is null until the first CacheData, and in that state
    /// the scroller reports zero cells.
    /// </summary>
    private List<string> _ids;

    public EnhancedScroller MyScroller;
    public AchievementListItemView Prefab;

    private bool _pendingReload;

    private void CacheData()
    {
        Player player = Pools.sharedInstance.data.player;

        // Algorithm for achivement order
        _ids = player.Achievements
            .OrderByDescending(pair =>
            {
                float result = 0;

                if (pair.Value.Unlocked)
                {
                    result = !pair.Value.Claimed ? 2f : 3f;
                }
                else
                {
                    var gameAchievement = StatHelper.GetGameAchievement(pair.Key);

                    if (gameAchievement.Incremental)
                    {
                        result = pair.Value.Progress/(float) gameAchievement.Steps;
                    }
                }

                return result;
            })
            .Select(pair => pair.Key)
            .ToList();
    }

    private void JumpToFirst(bool immediate)
    {
        string id;

        // With the new tutorial this targets the first entry that is unlocked but not claimed.
        // Otherwise it targets the first entry that is not both unlocked and claimed. If nothing
        // matches, the id is null and no jump happens.
        if (Kernel.Instance.applyNewTutorial)
            id = _ids.FirstOrDefault(achievementId => StatHelper.GetPlayerAchievement(achievementId).Unlocked && !StatHelper.GetPlayerAchievement(achievementId).Claimed);
        else
            id = _ids.FirstOrDefault(achievementId => !(StatHelper.GetPlayerAchievement(achievementId).Unlocked && StatHelper.GetPlayerAchievement(achievementId).Claimed));

        if (string.IsNullOrEmpty(id))
        {
            return;
        }

        int dataIndex = _ids.IndexOf(id);
        MyScroller.JumpToDataIndex(dataIndex, 0f, 0f, true, immediate ? EnhancedScroller.TweenType.immediate : EnhancedScroller.TweenType.easeInOutCubic);
    }

    private IEnumerator LazyReaload()
    {
        // The rebuild waits for two ends of frame, so it runs after the claim entity created in
        // OnClaim has been in the pool for those frames.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        CacheData();

        // Reloads at the current normalized position, so the view keeps its place after the order
        // changes.
        MyScroller.ReloadData(MyScroller.NormalizedScrollPosition);
    }

    private void Start()
    {
        MyScroller.Delegate = this;
    }

    private void OnPlayerChanged(Player player)
    {
        // Refreshes only the visible cells; the order in _ids is not recomputed here.
        MyScroller.RefreshActiveCellViews();
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _ids != null ? _ids.Count : 0;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return 126f;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        var id = _ids[dataIndex];

        var view = scroller.GetCellView(Prefab) as AchievementListItemView;
        view.SetData(this, id);

        return view;
    }

    public void OnClaim(string id)
    {
        Pools.sharedInstance.data.CreateEntity().AddAchievementClaim(id);

        StartCoroutine(LazyReaload());
    }

    public void OnShow()
    {
        CacheData();
        MyScroller.ReloadData();
        JumpToFirst(true);

        Kernel.Instance.RegisterPlayerListener(OnPlayerChanged);
    }

    public void OnHide()
    {
        Kernel.Instance.RemovePlayerListener(OnPlayerChanged);
    }
}
