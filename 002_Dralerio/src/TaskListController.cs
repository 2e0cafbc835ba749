/*
 * Supplies the current stage's tasks to an EnhancedScroller as its delegate. OnShow caches task
 * ids sorted by state, reloads the list, jumps to the first relevant task, and listens for player
 * changes to refresh the visible cells. OnHide unsubscribes and clears the ids. A claim creates a
 * task-claim entity and reloads after a delay.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Entitas;
using Dralerio.Component.PlayerData;
using Dralerio.Ui.Views;
using Dralerio.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TaskListController : MonoBehaviour, IEnhancedScrollerDelegate
{
  private List<string> _ids;
  public EnhancedScroller MyScroller;
  public TaskListItemView Prefab;
  private bool _pendingReload = false;

  private void CacheData()
  {
    var stageData = StatHelper.GetPlayerStageData();
    // Sorts by score, highest first: claimed tasks score 3, unlocked unclaimed tasks 2, locked
    // incremental tasks their progress fraction from 0 to 1, and other locked tasks 0. For
    // example, a locked task at 4 of 8 steps scores 0.5.
    _ids = stageData.Tasks
        .OrderByDescending(pair =>
        {
          var score = 0f;
          if (pair.Value.Unlocked)
          {
            if (!pair.Value.Claimed)
              score = 2f;
            else
              score = 3f;
          }
          else
          {
            var gameTask = StatHelper.GetGameTask(pair.Key);
            if (gameTask.Incremental)
              score = (float)pair.Value.Progress / (float)gameTask.Steps;
          }
          return score;
        })
        .Select(pair => pair.Key).ToList();
  }

  private void JumpToFirst(bool immediate)
  {
    string firstElementId;
    // With applyNewTutorial, the jump targets the first claimable task. Otherwise it targets the
    // first task that is not both unlocked and claimed. With no match, the scroll position stays
    // as it is.
    if (Dralerio.Kernel.Instance.applyNewTutorial)
      firstElementId = _ids.FirstOrDefault(id => StatHelper.GetPlayerTask(id).Unlocked &&
                           !StatHelper.GetPlayerTask(id).Claimed);
    else
      firstElementId = _ids.FirstOrDefault(id => !(StatHelper.GetPlayerTask(id).Unlocked &&
                           StatHelper.GetPlayerTask(id).Claimed));
    if (string.IsNullOrEmpty(firstElementId))
      return;
    var index = _ids.IndexOf(firstElementId);
    MyScroller.JumpToDataIndex(index, 0, 0, true, immediate ? EnhancedScroller.TweenType.immediate : EnhancedScroller.TweenType.easeInOutCubic);
  }

  private IEnumerator LazyReaload()
  {
    // The reload waits two end-of-frame yields after the claim entity is created. It then re-sorts
    // and reloads at the current normalized position before jumping.
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame(); 

    CacheData();
    MyScroller.ReloadData(MyScroller.NormalizedScrollPosition);
    JumpToFirst(false);
  }

  private void Start()
  {
    MyScroller.Delegate = this;
  }

  private void OnPlayerChanged(Player player)
  {
    MyScroller.RefreshActiveCellViews();
  }

  public int GetNumberOfCells(EnhancedScroller scroller)
  {
    // Gives zero cells while hidden, because OnHide sets _ids to null.
    return _ids?.Count ?? 0;
  }

  public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
  {
    // Every task row has the same fixed height of 126.
    return 126;
  }

  public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
  {
    var id = _ids[dataIndex];
    // Cells are recycled by prefab, so SetData must rebind each one to its id.
    var cellView = scroller.GetCellView(Prefab) as TaskListItemView;
    cellView.SetData(this, id);
    return cellView;
  }

  public void OnClaim(string id)
  {
    var stageName = Pools.sharedInstance.data.levelSetting.StageId;
    var entity = Pools.sharedInstance.data.CreateEntity();
    entity.AddTaskClaim(stageName, id);
    StartCoroutine(LazyReaload());
  }

  public void OnShow()
  {
    CacheData();
    MyScroller.ReloadData(0f);
    JumpToFirst(true);
    Dralerio.Kernel.Instance.RegisterPlayerListener(OnPlayerChanged);
  }

  public void OnHide()
  {
    Dralerio.Kernel.Instance.RemovePlayerListener(OnPlayerChanged);
    _ids = null;
  }
}
