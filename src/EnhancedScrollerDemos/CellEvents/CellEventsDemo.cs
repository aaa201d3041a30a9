using EnhancedUI.EnhancedScroller;

namespace EnhancedScrollerDemos.CellEvents
{
    /// <summary>
    /// Delegate for button clicks
    /// </summary>
    /// <param name="value"></param>
    public delegate void CellButtonIntegerClickedDelegate(int value);
    
    /// <summary>
    /// Delegate for button clicks
    /// </summary>
    /// <param name="value"></param>
    public delegate void CellButtonTextClickedDelegate(string value);
}
