/*
 * Tooltip placements; LEFT and RIGHT take 0 and 1 implicitly, in line with the explicit 2 to 4.
 */
using UnityEngine;

public enum ToolTipType
{
    LEFT,
    RIGHT,
    MIDDLE = 2,
    BOTTOM_LEFT = 3,
    BOTTOM_RIGHT = 4
}
