// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller): a list that asks its delegate for cells and makes their views.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI
{
}

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

    /// <summary>
    /// One row of the list; a recycled view is reused for another row, so it is refreshed from its
    /// dataIndex.
    /// </summary>
    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public int dataIndex;
        public bool active;

        public virtual void RefreshCellView()
        {
        }
    }

    /// <summary>
    /// A vertical list whose rows come from its delegate. The whole list counts as in view, so every
    /// row has an active cell view, a child of the scroller in row order. The scroll position is
    /// kept in pixels from the top, out of the total height of the rows.
    /// </summary>
    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType
        {
            immediate,
            easeInOutCubic
        }

        private readonly List<EnhancedScrollerCellView> _activeCellViews = new List<EnhancedScrollerCellView>();
        private readonly List<EnhancedScrollerCellView> _recycledCellViews = new List<EnhancedScrollerCellView>();
        private readonly Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView> _prefabOfCellView =
            new Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView>();
        private readonly List<float> _cellOffsets = new List<float>();
        private float _contentSize;
        private float _scrollPosition;

        public IEnhancedScrollerDelegate Delegate { get; set; }

        public event CellViewVisibilityChangedDelegate cellViewVisibilityChanged;

        public float NormalizedScrollPosition
        {
            get { return _contentSize > 0 ? _scrollPosition / _contentSize : 0f; }
        }

        /// <summary>
        /// A recycled view made from the same prefab is reused; otherwise the prefab is copied.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            _recycledCellViews.RemoveAll(recycled => recycled == null);
            var cellView = _recycledCellViews.Find(recycled => _prefabOfCellView[recycled] == cellPrefab);
            if (cellView != null)
            {
                _recycledCellViews.Remove(cellView);
                cellView.transform.SetParent(transform, false);
            }
            else
            {
                cellView = Instantiate(cellPrefab, transform);
                _prefabOfCellView[cellView] = cellPrefab;
            }

            cellView.gameObject.SetActive(true);
            return cellView;
        }

        /// <summary>
        /// Recycles every cell view, then asks the delegate for the rows again and scrolls to the
        /// given part of the list (0 the top, 1 the bottom).
        /// </summary>
        public void ReloadData(float scrollPositionFactor = 0f)
        {
            foreach (var cellView in _activeCellViews)
            {
                if (cellView == null)
                {
                    continue;
                }

                cellView.active = false;
                cellViewVisibilityChanged?.Invoke(cellView);
                cellView.gameObject.SetActive(false);
                _recycledCellViews.Add(cellView);
            }

            _activeCellViews.Clear();
            _cellOffsets.Clear();
            _contentSize = 0f;
            if (Delegate == null)
            {
                _scrollPosition = 0f;
                return;
            }

            var count = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
            {
                _cellOffsets.Add(_contentSize);
                _contentSize += Delegate.GetCellViewSize(this, i);
            }

            _scrollPosition = Mathf.Clamp01(scrollPositionFactor) * _contentSize;
            for (int i = 0; i < count; i++)
            {
                var cellView = Delegate.GetCellView(this, i, i);
                cellView.dataIndex = i;
                cellView.transform.SetSiblingIndex(i);
                cellView.active = true;
                _activeCellViews.Add(cellView);
                cellViewVisibilityChanged?.Invoke(cellView);
            }
        }

        public void RefreshActiveCellViews()
        {
            foreach (var cellView in _activeCellViews)
            {
                if (cellView != null)
                {
                    cellView.RefreshCellView();
                }
            }
        }

        /// <summary>
        /// Scrolls so the row starts at the top (cellOffset moves by a part of the row's own size).
        /// Without a viewport height, scrollerOffset has no length to move by. The jump is made at
        /// once, whatever the tween type.
        /// </summary>
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0f, float cellOffset = 0f, bool useSpacing = true,
            TweenType tweenType = TweenType.immediate)
        {
            if (dataIndex < 0 || dataIndex >= _cellOffsets.Count)
            {
                return;
            }

            var cellSize = (dataIndex + 1 < _cellOffsets.Count ? _cellOffsets[dataIndex + 1] : _contentSize) - _cellOffsets[dataIndex];
            _scrollPosition = Mathf.Clamp(_cellOffsets[dataIndex] + cellOffset * cellSize, 0f, _contentSize);
        }
    }
}
