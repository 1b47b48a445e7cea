/*
 * Shared UI tints: half-strength red for disabled, yellow for disabled-selected, green for
 * selected, and white for normal.
 */
using UnityEngine;

public class NGUIColor
{
    public static Color Disable = new Color(0.5f, 0, 0);
    public static Color DisableSelect = new Color(0.5f, 0.5f, 0);
    public static Color NormalSelect = new Color(0, 0.5f, 0);
    public static Color Normal = Color.white;
}
