using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    /// <summary>
    /// Delegate for scrolling
    /// </summary>
    /// <param name="scroller"></param>
    /// <param name="val"></param>
    /// <param name="scrollPosition"></param>
    public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);

    /// <summary>
    /// Delegate for cell change events
    /// </summary>
    /// <param name="cellView"></param>
    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

    /// <summary>
    /// Delegate for cell change events
    /// </summary>
    /// <param name="cellView"></param>
    public delegate void CellViewWillRecycleDelegate(EnhancedScrollerCellView cellView);

    /// <summary>
    /// Delegate for tween state changes
    /// </summary>
    /// <param name="scroller"></param>
    /// <param name="tweening"></param>
    public delegate void ScrollerTweeningChangedDelegate(EnhancedScroller scroller, bool tweening);

    /// <summary>
    /// Delegate for scrolling state changes
    /// </summary>
    /// <param name="scroller"></param>
    /// <param name="scrolling"></param>
    public delegate void ScrollerScrollingChangedDelegate(EnhancedScroller scroller, bool scrolling);

    /// <summary>
    /// Delegate for snapping
    /// </summary>
    /// <param name="scroller"></param>
    /// <param name="cellIndex"></param>
    /// <param name="dataIndex"></param>
    /// <param name="cellView"></param>
    public delegate void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView);

    /// <summary>
    /// Interface that the delegate needs to implement.
    /// </summary>
    public interface IEnhancedScrollerDelegate
    {
        /// <summary>
        /// Returns the number of cells for the scroller.
        /// </summary>
        /// <param name="scroller">The EnhancedScroller requesting the cell count.</param>
        /// <returns>The total number of cells that the scroller will need to create views for.</returns>
        int GetNumberOfCells(EnhancedScroller scroller); // Number of cells in the scroller

        /// <summary>
        /// Returns the size of the current cell. The size will increase depending on layout.
        /// </summary>
        /// <param name="scroller">The EnhancedScroller requesting the cell size.</param>
        /// <param name="dataIndex">The index of the cell being requested.</param>
        /// <returns>The size of the cell for the current dataIndex. Uses the most recently set cell size if this data index has not been set before.</returns>
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

        /// <summary>
        /// Returns the cell view for EnhancedScroller.
        /// </summary>
        /// <param name="scroller">The EnhancedScroller requesting the cell view.</param>
        /// <param name="dataIndex">The index of the data that will be set.</param>
        /// <param name="cellIndex">The index of the cell that is being reused or created.</param>
        /// <returns>The EnhancedScrollerCellView that shows the current dataIndex.</returns>
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }
}
