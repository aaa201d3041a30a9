// Stand-in for Unity UI (UnityEngine.UI): layout groups, fitters, CanvasScaler and GraphicRaycaster; layout stacks children by their sizes, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
        public float minWidth { get; set; } = -1;
        public float minHeight { get; set; } = -1;
        public float preferredWidth { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
        public float flexibleWidth { get; set; } = -1;
        public float flexibleHeight { get; set; } = -1;
        public int layoutPriority { get; set; } = 1;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        public TextAnchor childAlignment { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
        public Vector2 preferredSize { get; protected set; }
        public float preferredWidth => preferredSize.x;
        public float preferredHeight => preferredSize.y;
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                var rt = rectTransform;
                if (rt == null) return list;
                for (int i = 0; i < rt.childCount; i++)
                {
                    var c = rt.GetChild(i) as RectTransform;
                    if (c == null || !c.gameObject.activeInHierarchy) continue;
                    var le = c.GetComponent<LayoutElement>();
                    if (le == null || !le.ignoreLayout) list.Add(c);
                }
                return list;
            }
        }
        protected static Vector2 SizeOf(RectTransform c)
        {
            var le = c.GetComponent<LayoutElement>();
            var s = c.rect.size;
            if (le != null && le.isActiveAndEnabled) s = new Vector2(le.preferredWidth >= 0 ? le.preferredWidth : s.x, le.preferredHeight >= 0 ? le.preferredHeight : s.y);
            return s;
        }
        protected static void Place(RectTransform c, float x, float y, Vector2 size)
        {
            c.anchorMin = c.anchorMax = new Vector2(0f, 1f);
            c.sizeDelta = size;
            c.anchoredPosition = new Vector2(x + size.x * c.pivot.x, -y - size.y * (1f - c.pivot.y));
        }
        /// <summary>Places the children and computes preferredSize (what ContentSizeFitter reads).</summary>
        public abstract void CalculateLayout();
        public virtual void SetLayoutHorizontal() => CalculateLayout();
        public virtual void SetLayoutVertical() { }
        /// <summary>
        /// Does nothing, while Unity marks the layout for rebuild.
        /// </summary>
        protected void SetDirty() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
        public bool childScaleWidth { get; set; }
        public bool childScaleHeight { get; set; }
        public bool reverseArrangement { get; set; }
        /// <summary>
        /// Ignores childAlignment and the childControl, childForceExpand and childScale flags, so
        /// children keep their own size and are stacked from the top-left. Unity resizes and aligns
        /// them by those settings.
        /// </summary>
        protected void Stack(bool vertical)
        {
            var kids = rectChildren;
            if (reverseArrangement) kids.Reverse();
            float pos = vertical ? padding.top : padding.left, cross = 0f;
            for (int i = 0; i < kids.Count; i++)
            {
                var s = SizeOf(kids[i]);
                if (vertical) Place(kids[i], padding.left, pos, s); else Place(kids[i], pos, padding.top, s);
                pos += (vertical ? s.y : s.x) + (i < kids.Count - 1 ? spacing : 0f);
                cross = Mathf.Max(cross, vertical ? s.x : s.y);
            }
            preferredSize = vertical ? new Vector2(cross + padding.horizontal, pos + padding.bottom) : new Vector2(pos + padding.right, cross + padding.vertical);
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { public override void CalculateLayout() => Stack(false); }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { public override void CalculateLayout() => Stack(true); }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Corner startCorner { get; set; }
        public Axis startAxis { get; set; }
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
        /// <summary>
        /// Ignores startCorner and childAlignment, so cells always fill from the upper left. Unity
        /// honours both.
        /// </summary>
        public override void CalculateLayout()
        {
            var kids = rectChildren;
            int cols;
            if (constraint == Constraint.FixedColumnCount) cols = Mathf.Max(1, constraintCount);
            else if (constraint == Constraint.FixedRowCount) cols = Mathf.Max(1, Mathf.CeilToInt(kids.Count / (float)Mathf.Max(1, constraintCount)));
            else { var rt = rectTransform; float w = rt != null ? rt.rect.width - padding.horizontal : 0f; cols = Mathf.Max(1, Mathf.FloorToInt((w + spacing.x + 0.001f) / (cellSize.x + spacing.x))); }
            for (int i = 0; i < kids.Count; i++)
            {
                int c = startAxis == Axis.Horizontal ? i % cols : i / Mathf.Max(1, Mathf.CeilToInt(kids.Count / (float)cols));
                int r = startAxis == Axis.Horizontal ? i / cols : i % Mathf.Max(1, Mathf.CeilToInt(kids.Count / (float)cols));
                Place(kids[i], padding.left + c * (cellSize.x + spacing.x), padding.top + r * (cellSize.y + spacing.y), cellSize);
            }
            int rows = kids.Count == 0 ? 0 : Mathf.CeilToInt(kids.Count / (float)cols);
            int usedCols = Mathf.Min(cols, kids.Count);
            preferredSize = new Vector2(padding.horizontal + usedCols * cellSize.x + Mathf.Max(0, usedCols - 1) * spacing.x, padding.vertical + rows * cellSize.y + Mathf.Max(0, rows - 1) * spacing.y);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
        public virtual void SetLayoutHorizontal() => Fit();
        public virtual void SetLayoutVertical() => Fit();
        internal void Fit()
        {
            var rt = transform as RectTransform;
            if (rt == null) return;
            Vector2 pref;
            var g = GetComponent<LayoutGroup>();
            var t = GetComponent<Text>();
            if (g != null) pref = g.preferredSize;
            else if (t != null) pref = new Vector2(t.preferredWidth, t.preferredHeight);
            else return;
            var s = rt.sizeDelta;
            // MinSize also takes the preferred size here, while Unity applies the minimum size for
            // MinSize.
            if (horizontalFit != FitMode.Unconstrained) s.x = pref.x;
            if (verticalFit != FitMode.Unconstrained) s.y = pref.y;
            rt.sizeDelta = s;
        }
    }

    /// <summary>
    /// Holds its settings but never resizes anything. Unity adjusts the RectTransform by aspectMode
    /// and aspectRatio.
    /// </summary>
    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }
        public AspectMode aspectMode { get; set; }
        public float aspectRatio { get; set; } = 1f;
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            for (int i = 0; i < layoutRoot.childCount; i++)
                if (layoutRoot.GetChild(i) is RectTransform c) ForceRebuildLayoutImmediate(c);
            foreach (var g in layoutRoot.GetComponents<LayoutGroup>()) if (g.isActiveAndEnabled) g.CalculateLayout();
            foreach (var f in layoutRoot.GetComponents<ContentSizeFitter>()) if (f.isActiveAndEnabled) f.Fit();
        }
        /// <summary>
        /// Rebuilds at once, while Unity only queues the rebuild for the next canvas update.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) => ForceRebuildLayoutImmediate(rect);
    }

    /// <summary>
    /// Never changes any canvas scale, while Unity sets the canvas scale factor from these
    /// settings.
    /// </summary>
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public enum Unit { Centimeters, Millimeters, Inches, Points, Picas }
        public ScaleMode uiScaleMode { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
        public Unit physicalUnit { get; set; } = Unit.Points;
        public float fallbackScreenDPI { get; set; } = 96f;
        public float defaultSpriteDPI { get; set; } = 96f;
        public float dynamicPixelsPerUnit { get; set; } = 1f;
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None, TwoD, ThreeD, All }
        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; }
        public LayerMask blockingMask { get; set; }
        /// <summary>
        /// Appends no results, so pointer events never hit UI here. Unity appends each graphic
        /// under the pointer.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}
