using EnhancedUI.EnhancedScroller;
using UnityEngine;

namespace EnhancedScrollerDemos.SelectionDemo
{
    /// <summary>
    /// Delegate for selected changed
    /// </summary>
    /// <param name="val"></param>
    public delegate void SelectedChangedDelegate(bool val);

    /// <summary>
    /// Delegate for selection
    /// </summary>
    /// <param name="cellView"></param>
    public delegate void SelectedDelegate(EnhancedScrollerCellView cellView);

}
