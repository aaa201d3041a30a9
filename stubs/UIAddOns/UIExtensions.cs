// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): ScrollSnapBase/HorizontalScrollSnap, ScrollSnap, ComboBox, ScrollingCalendar; pages change at once, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class ScrollSnapBase : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        [Serializable] public class SelectionChangeStartEvent : UnityEvent { }
        [Serializable] public class SelectionPageChangedEvent : UnityEvent<int> { }
        [Serializable] public class SelectionChangeEndEvent : UnityEvent<int> { }
        internal int _screens = 1;
        internal int _currentPage;
        internal int _previousPage = -1;
        internal bool _pointerDown;
        internal bool _lerp;
        internal RectTransform _screensContainer;
        protected ScrollRect _scroll_rect;
        protected bool _isHorizontal = true, _isVertical;
        [Tooltip("The screen / page to start the control on\n*Note, this is a 0 indexed array")]
        public int StartingScreen = 0;
        public float PageStep = 1;
        public GameObject Pagination, NextButton, PrevButton;
        public float transitionSpeed = 7.5f;
        public bool UseFastSwipe, UseSwipeDeltaThreshold, UseHardSwipe, UseTimeScale = true, UseParentTransform = true, JumpOnEnable = true, RestartOnEnable;
        public int FastSwipeThreshold = 100, SwipeVelocityThreshold = 300;
        public float SwipeDeltaThreshold = 5f;
        public RectTransform MaskArea;
        public float MaskBuffer = 1;
        public GameObject[] ChildObjects;
        public SelectionChangeStartEvent OnSelectionChangeStartEvent = new SelectionChangeStartEvent();
        public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();
        public SelectionChangeEndEvent OnSelectionChangeEndEvent = new SelectionChangeEndEvent();

        public int CurrentPage
        {
            get => _currentPage;
            internal set
            {
                if (_screens > 0) value = Mathf.Clamp(value, 0, _screens - 1);
                if (value == _currentPage && _previousPage >= 0) return;
                _previousPage = _currentPage; _currentPage = value;
                OnSelectionPageChangedEvent.Invoke(_currentPage);
            }
        }

        protected virtual void Awake()
        {
            _scroll_rect = GetComponent<ScrollRect>();
            _screensContainer = _scroll_rect != null ? _scroll_rect.content : null;
            if (_scroll_rect != null) { _isHorizontal = _scroll_rect.horizontal; _isVertical = _scroll_rect.vertical; }
            InitialiseChildObjects();
        }
        protected virtual void Start()
        {
            if (ChildObjects == null) InitialiseChildObjects();
            _currentPage = Mathf.Clamp(StartingScreen, 0, Mathf.Max(0, _screens - 1));
            _previousPage = -1;
            ScrollToPage(_currentPage);
        }
        internal void InitialiseChildObjects()
        {
            if (_screensContainer == null) { if (ChildObjects != null) _screens = ChildObjects.Length; return; }
            var list = new List<GameObject>();
            for (int i = 0; i < _screensContainer.childCount; i++) list.Add(_screensContainer.GetChild(i).gameObject);
            ChildObjects = list.ToArray();
            _screens = ChildObjects.Length;
        }
        /// <summary>Re-reads the pages from the scroll content (after children are added or removed).</summary>
        public void UpdateLayout() { InitialiseChildObjects(); CurrentPage = _currentPage; }
        void ScrollToPage(int page)
        {
            if (_scroll_rect == null || _screens <= 1) return;
            float n = page / (float)(_screens - 1);
            if (_isVertical && !_isHorizontal) _scroll_rect.verticalNormalizedPosition = 1f - n; else _scroll_rect.horizontalNormalizedPosition = n;
        }
        public void NextScreen() { if (_currentPage < _screens - 1) GoToScreen(_currentPage + 1); }
        public void PreviousScreen() { if (_currentPage > 0) GoToScreen(_currentPage - 1); }
        public void GoToScreen(int screenIndex, bool pagination = false)
        {
            if (screenIndex < 0 || screenIndex > _screens - 1) return;
            OnSelectionChangeStartEvent.Invoke();
            CurrentPage = screenIndex;
            // The scroll position is set at once and the end event fires in the same call; the
            // real control moves to the page over several frames at transitionSpeed and raises the
            // end event when it settles.
            ScrollToPage(_currentPage);
            OnSelectionChangeEndEvent.Invoke(_currentPage);
        }
        public void ChangePage(int page) => GoToScreen(page);
        public void SetLerp(bool value) => _lerp = value;
        public virtual void OnBeginDrag(PointerEventData eventData) { _pointerDown = true; OnSelectionChangeStartEvent.Invoke(); }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _pointerDown = false;
            var d = eventData.position - eventData.pressPosition;
            float move = _isVertical && !_isHorizontal ? -d.y : -d.x;
            // Any release of at least SwipeDeltaThreshold pixels turns one page, whatever
            // UseSwipeDeltaThreshold, UseFastSwipe or the velocity thresholds are set to; the real
            // control weighs those settings.
            if (Mathf.Abs(move) >= SwipeDeltaThreshold) { if (move > 0) NextScreen(); else PreviousScreen(); }
            else OnSelectionChangeEndEvent.Invoke(_currentPage);
        }
        public void OnPointerDown(PointerEventData eventData) => _pointerDown = true;
        public void OnPointerUp(PointerEventData eventData) => _pointerDown = false;
    }

    public class HorizontalScrollSnap : ScrollSnapBase
    {
        public void AddChild(GameObject GO, bool WorldPositionStays = false) { if (_screensContainer != null) GO.transform.SetParent(_screensContainer, WorldPositionStays); UpdateLayout(); }
        public void RemoveChild(int index, out GameObject ChildRemoved)
        {
            ChildRemoved = null;
            if (ChildObjects == null || index < 0 || index >= ChildObjects.Length) return;
            ChildRemoved = ChildObjects[index];
            ChildRemoved.transform.SetParent(null);
            UpdateLayout();
        }
        public void RemoveAllChildren(out GameObject[] ChildrenRemoved)
        {
            ChildrenRemoved = ChildObjects ?? new GameObject[0];
            foreach (var c in ChildrenRemoved) c.transform.SetParent(null);
            UpdateLayout();
        }
    }

    public class VerticalScrollSnap : ScrollSnapBase { }

    public class ScrollSnap : MonoBehaviour, IScrollSnap, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public enum ScrollDirection { Horizontal, Vertical }
        public delegate void PageSnapChange(int page);
        public event PageSnapChange onPageChange;
        public ScrollDirection direction = ScrollDirection.Horizontal;
        public Button nextButton, prevButton;
        public int itemsVisibleAtOnce = 1;
        public bool autoLerpOnEndDrag = true;
        public float scrollSensitivity;
        protected ScrollRect scrollRect;
        int _page, _pages = 1;
        bool _lerp;
        void Awake()
        {
            scrollRect = GetComponent<ScrollRect>();
            if (nextButton != null) nextButton.onClick.AddListener(NextScreen);
            if (prevButton != null) prevButton.onClick.AddListener(PreviousScreen);
        }
        void Start() => UpdateListItemsSize();
        public void UpdateListItemsSize()
        {
            var content = scrollRect != null ? scrollRect.content : null;
            int n = content != null ? content.childCount : 1;
            _pages = Mathf.Max(1, n - Mathf.Max(1, itemsVisibleAtOnce) + 1);
        }
        int Pages() { UpdateListItemsSize(); return _pages; }
        public int CurrentPage() => _page;
        public void ChangePage(int page)
        {
            int pages = Pages();
            if (page < 0 || page >= pages) return;
            _page = page;
            if (scrollRect != null && pages > 1)
            {
                float n = page / (float)(pages - 1);
                if (direction == ScrollDirection.Horizontal) scrollRect.horizontalNormalizedPosition = n; else scrollRect.verticalNormalizedPosition = 1f - n;
            }
            onPageChange?.Invoke(_page);
        }
        public void NextScreen() { if (_page + 1 < Pages()) ChangePage(_page + 1); }
        public void PreviousScreen() { if (_page > 0) ChangePage(_page - 1); }
        public void NextScreenCommand() => NextScreen();
        public void PrevScreenCommand() => PreviousScreen();
        public void SetLerp(bool value) => _lerp = value;
        public void StartScreenChange() { }
        public void OnBeginDrag(PointerEventData eventData) { }
        public void OnDrag(PointerEventData eventData) { }
        /// <summary>
        /// The drag handlers are empty, so releasing a drag leaves the content where it stopped;
        /// the real ScrollSnap snaps to a page when a drag ends.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData) { }
    }

    public class DropDownListItem
    {
        public string Caption, ID; public Sprite Image; public bool IsDisabled; public Action OnSelect;
        public DropDownListItem(string caption = "", string inId = "", Sprite image = null, bool disabled = false, Action onSelect = null) { Caption = caption; ID = inId; Image = image; IsDisabled = disabled; OnSelect = onSelect; }
    }

    public class ComboBox : MonoBehaviour
    {
        [Serializable] public class SelectionChangedEvent : UnityEvent<string> { }
        [Serializable] public class SelectionTextChangedEvent : UnityEvent<string> { }
        [Serializable] public class SelectionValidityChangedEvent : UnityEvent<bool> { }
        public Color disabledTextColor;
        public List<string> AvailableOptions = new List<string>();
        public int ItemsToDisplay;
        public SelectionChangedEvent OnSelectionChanged = new SelectionChangedEvent();
        public SelectionTextChangedEvent OnSelectionTextChanged = new SelectionTextChangedEvent();
        public SelectionValidityChangedEvent OnSelectionValidityChanged = new SelectionValidityChangedEvent();
        public InputField _mainInput;
        string _text = "";
        public string Text
        {
            get => _mainInput != null ? _mainInput.text : _text;
            set { _text = value ?? ""; if (_mainInput != null) _mainInput.text = _text; OnSelectionTextChanged.Invoke(_text); OnSelectionValidityChanged.Invoke(AvailableOptions.Contains(_text)); }
        }
        public void AddItem(string item) { if (!AvailableOptions.Contains(item)) AvailableOptions.Add(item); }
        public void RemoveItem(string item) => AvailableOptions.Remove(item);
        public void SetAvailableOptions(List<string> newOptions) { AvailableOptions = new List<string>(newOptions); }
        public void SetAvailableOptions(string[] newOptions) { AvailableOptions = new List<string>(newOptions); }
        public void ResetItems() => AvailableOptions.Clear();
        public void ResetToDefaultValue() => Text = "";
        /// <summary>Picks an option as a click in the list would.</summary>
        public void OnItemClicked(string item) { Text = item; OnSelectionChanged.Invoke(item); }
        /// <summary>
        /// Does nothing here, so no list panel opens or closes; the real ComboBox shows or hides
        /// its dropdown overlay.
        /// </summary>
        public void ToggleDropdownPanel(bool directClick = false) { }
    }
}

namespace UnityEngine.UI.Extensions.Examples
{
    public class ScrollingCalendar : MonoBehaviour
    {
        public RectTransform monthsScrollingPanel, yearsScrollingPanel, daysScrollingPanel;
        public Text dateText;
        public bool check;
        public DateTime SelectedDate = DateTime.Today;
        public void SetDate(DateTime date) { SelectedDate = date; check = true; if (dateText != null) dateText.text = date.ToString("MMM dd yyyy", System.Globalization.CultureInfo.InvariantCulture); }
    }
}
