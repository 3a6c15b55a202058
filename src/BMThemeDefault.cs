/*
 * Plain theme component storing entries as they are; with no color target, themes only set
 * activity and offset.
 */
using UnityEngine;

public class BMThemeDefault : BMThemeBase
{
    [HideInInspector]
    public ThemeItem[] themeItems;

    public override ThemeItem[] ThemeItems
    {
        get { return themeItems; }
        set { themeItems = value; }
    }

    public override object ColorObject
    {
        get { return null; }
    }
}
