// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller): a recycling list over a ScrollRect that asks its delegate for the visible cells; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public string cellIdentifier;
        [NonSerialized] public int cellIndex;
        [NonSerialized] public int dataIndex;
        [NonSerialized] public bool active;
        public virtual void RefreshCellView() { }
    }

    [RequireComponent(typeof(ScrollRect))]
    public class EnhancedScroller : MonoBehaviour
    {
        public enum ScrollDirectionEnum { Vertical, Horizontal }
        public enum TweenType { immediate, linear }
        public ScrollDirectionEnum scrollDirection = ScrollDirectionEnum.Vertical;
        public float spacing;
        public RectOffset padding = new RectOffset();
        /// <summary>
        /// Ignored by this stub, which never repeats the data for looping.
        /// </summary>
        public bool loop;
        public int lookAheadBefore, lookAheadAfter;
        public CellViewVisibilityChangedDelegate cellViewVisibilityChanged;
        public CellViewWillRecycleDelegate cellViewWillRecycle;
        public ScrollerScrolledDelegate scrollerScrolled;
        public ScrollerSnappedDelegate scrollerSnapped;
        public ScrollerScrollingChangedDelegate scrollerScrollingChanged;
        public ScrollerTweeningChangedDelegate scrollerTweeningChanged;

        IEnhancedScrollerDelegate _delegate;
        ScrollRect _scrollRect;
        RectTransform _container;
        readonly List<float> _sizes = new List<float>();
        readonly List<float> _offsets = new List<float>();
        readonly List<EnhancedScrollerCellView> _active = new List<EnhancedScrollerCellView>();
        readonly List<EnhancedScrollerCellView> _recycled = new List<EnhancedScrollerCellView>();
        /// <summary>
        /// Changes only through ScrollPosition or ReloadData. A drag on the ScrollRect is not read
        /// back, unlike the real scroller, which follows the ScrollRect's value changes.
        /// </summary>
        float _scrollPosition;
        bool _reloading;

        public IEnhancedScrollerDelegate Delegate { get => _delegate; set { _delegate = value; _reloading = true; } }
        public ScrollRect ScrollRect { get { Init(); return _scrollRect; } }
        public RectTransform Container { get { Init(); return _container; } }
        public int NumberOfCells => _delegate != null ? _delegate.GetNumberOfCells(this) : 0;
        /// <summary>
        /// Neither flag is ever set, so both stay false. scrollerSnapped, scrollerScrollingChanged
        /// and scrollerTweeningChanged are never raised either, because there is no snapping or
        /// tweening here.
        /// </summary>
        public bool IsScrolling { get; private set; }
        public bool IsTweening { get; private set; }
        public int StartDataIndex => _active.Count > 0 ? _active[0].dataIndex : 0;
        public int EndDataIndex => _active.Count > 0 ? _active[_active.Count - 1].dataIndex : 0;
        public float ScrollRectSize
        {
            get { Init(); var rt = _scrollRect != null ? (_scrollRect.viewport != null ? _scrollRect.viewport : _scrollRect.transform as RectTransform) : transform as RectTransform; return rt == null ? 0f : scrollDirection == ScrollDirectionEnum.Vertical ? rt.rect.height : rt.rect.width; }
        }
        public float ScrollSize => Mathf.Max(0f, TotalSize - ScrollRectSize);
        float TotalSize => _offsets.Count == 0 ? 0f : _offsets[_offsets.Count - 1] + _sizes[_sizes.Count - 1] + (scrollDirection == ScrollDirectionEnum.Vertical ? padding.bottom : padding.right);
        public float ScrollPosition { get => _scrollPosition; set { _scrollPosition = Mathf.Clamp(value, 0f, ScrollSize); ApplyPosition(); RefreshVisible(); scrollerScrolled?.Invoke(this, new Vector2(0f, NormalizedScrollPosition), _scrollPosition); } }
        public float NormalizedScrollPosition => ScrollSize > 0f ? _scrollPosition / ScrollSize : 0f;

        void Init()
        {
            if (_scrollRect != null) return;
            _scrollRect = GetComponent<ScrollRect>();
            if (_scrollRect != null && _scrollRect.content != null) _container = _scrollRect.content;
            else
            {
                var go = new GameObject("Container", typeof(RectTransform));
                _container = go.transform as RectTransform ?? go.GetComponent<RectTransform>();
                _container.SetParent(transform, false);
                if (_scrollRect != null) _scrollRect.content = _container;
            }
        }
        protected virtual void Awake() => Init();
        protected virtual void Update() { if (_reloading && _delegate != null) { _reloading = false; ReloadData(); } }

        public void ReloadData(float scrollPositionFactor = 0f)
        {
            Init();
            _reloading = false;
            foreach (var c in _active.ToArray()) Recycle(c);
            _active.Clear();
            _sizes.Clear(); _offsets.Clear();
            int n = NumberOfCells;
            bool vertical = scrollDirection == ScrollDirectionEnum.Vertical;
            float pos = vertical ? padding.top : padding.left;
            for (int i = 0; i < n; i++)
            {
                float s = _delegate.GetCellViewSize(this, i);
                _offsets.Add(pos); _sizes.Add(s);
                pos += s + (i < n - 1 ? spacing : 0f);
            }
            var cs = _container.sizeDelta;
            if (vertical) cs.y = TotalSize; else cs.x = TotalSize;
            _container.sizeDelta = cs;
            _scrollPosition = Mathf.Clamp01(scrollPositionFactor) * ScrollSize;
            ApplyPosition();
            RefreshVisible();
        }

        void ApplyPosition()
        {
            if (_scrollRect == null) return;
            if (scrollDirection == ScrollDirectionEnum.Vertical) _scrollRect.verticalNormalizedPosition = 1f - NormalizedScrollPosition;
            else _scrollRect.horizontalNormalizedPosition = NormalizedScrollPosition;
        }

        void RefreshVisible()
        {
            if (_delegate == null) return;
            float view = ScrollRectSize, start = _scrollPosition, end = view > 0f ? _scrollPosition + view : float.MaxValue;
            int first = -1, last = -2;
            for (int i = 0; i < _offsets.Count; i++)
                if (_offsets[i] + _sizes[i] > start && _offsets[i] < end) { if (first < 0) first = i; last = i; }
            if (first >= 0) { first = Mathf.Max(0, first - lookAheadBefore); last = Mathf.Min(_offsets.Count - 1, last + lookAheadAfter); }
            foreach (var c in _active.ToArray()) if (c.dataIndex < first || c.dataIndex > last) { _active.Remove(c); Recycle(c); }
            for (int i = first; i >= 0 && i <= last; i++)
            {
                if (_active.Exists(c => c.dataIndex == i)) continue;
                var cell = _delegate.GetCellView(this, i, i);
                if (cell == null) continue;
                cell.dataIndex = i; cell.cellIndex = i; cell.active = true;
                var rt = cell.transform as RectTransform;
                if (rt != null)
                {
                    rt.SetParent(_container, false);
                    rt.anchorMin = rt.anchorMax = new Vector2(0f, 1f);
                    var sd = rt.sizeDelta;
                    if (scrollDirection == ScrollDirectionEnum.Vertical) { sd.y = _sizes[i]; rt.sizeDelta = sd; rt.anchoredPosition = new Vector2(padding.left + sd.x * rt.pivot.x, -_offsets[i] - sd.y * (1f - rt.pivot.y)); }
                    else { sd.x = _sizes[i]; rt.sizeDelta = sd; rt.anchoredPosition = new Vector2(_offsets[i] + sd.x * rt.pivot.x, -padding.top - sd.y * (1f - rt.pivot.y)); }
                }
                else cell.transform.SetParent(_container, false);
                cell.gameObject.SetActive(true);
                _active.Add(cell);
                cellViewVisibilityChanged?.Invoke(cell);
            }
            _active.Sort((a, b) => a.dataIndex.CompareTo(b.dataIndex));
        }

        void Recycle(EnhancedScrollerCellView cell)
        {
            cellViewWillRecycle?.Invoke(cell);
            cell.active = false;
            cell.gameObject.SetActive(false);
            if (!_recycled.Contains(cell)) _recycled.Add(cell);
            cellViewVisibilityChanged?.Invoke(cell);
        }

        /// <summary>Hands back a recycled view with the prefab's cellIdentifier, or a new copy of the prefab.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            Init();
            var cell = _recycled.Find(c => c != null && c.cellIdentifier == cellPrefab.cellIdentifier);
            if (cell != null) { _recycled.Remove(cell); return cell; }
            var go = Instantiate(cellPrefab.gameObject);
            go.transform.SetParent(_container, false);
            cell = go.GetComponent<EnhancedScrollerCellView>();
            cell.cellIdentifier = cellPrefab.cellIdentifier;
            return cell;
        }

        public EnhancedScrollerCellView GetCellViewAtDataIndex(int dataIndex) => _active.Find(c => c.dataIndex == dataIndex);
        public void RefreshActiveCellViews() { foreach (var c in _active) c.RefreshCellView(); }
        public void ClearAll() { foreach (var c in _active.ToArray()) Recycle(c); _active.Clear(); ClearRecycled(); }
        public void ClearRecycled() { foreach (var c in _recycled) if (c != null) Destroy(c.gameObject); _recycled.Clear(); }
        public float GetScrollPositionForDataIndex(int dataIndex, CellViewPositionEnum insertPosition) =>
            dataIndex < 0 || dataIndex >= _offsets.Count ? 0f : insertPosition == CellViewPositionEnum.Before ? _offsets[dataIndex] : _offsets[dataIndex] + _sizes[dataIndex];
        public enum CellViewPositionEnum { Before, After }
        /// <summary>
        /// tweenType and tweenTime are ignored. The jump is always immediate, and jumpComplete runs
        /// at once, whereas the real scroller can tween over tweenTime.
        /// </summary>
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0f, float cellOffset = 0f, bool useSpacing = true, TweenType tweenType = TweenType.immediate, float tweenTime = 0f, Action jumpComplete = null)
        {
            if (dataIndex < 0 || dataIndex >= _offsets.Count) { jumpComplete?.Invoke(); return; }
            float pos = _offsets[dataIndex] + cellOffset * _sizes[dataIndex] - scrollerOffset * ScrollRectSize - (useSpacing ? 0f : spacing);
            ScrollPosition = pos;
            jumpComplete?.Invoke();
        }
    }
}
