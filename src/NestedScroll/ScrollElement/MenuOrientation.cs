/*
 * Options for which side a nested scroll menu sits on and how it animates when shown or hidden.
 */
using UnityEngine;

namespace NestedScroll.ScrollElement
{
public enum MenuOrientation
{
    None,
    Right,
    Left
}

public enum MenuShowHideAnimation
{
    None,
    WidthShift,
    WidthShiftAndMove
}

}
