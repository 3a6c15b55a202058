/*
 * Theme component for a tk2dUIColorUpDown: each theme entry adds a pressed color, and Change sets
 * the up and down colors after the base class handles activity and offset.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ThemeItemColorUpDown : ThemeItem
{
    public Color downColor = Color.white;
}

[RequireComponent(typeof(tk2dUIColorUpDown))]
public class BMThemeColorUpDown : BMThemeBase
{
    [HideInInspector]
    public ThemeItemColorUpDown[] themeItems;

    tk2dUIColorUpDown colorUpDown;

    public override object ColorObject
    {
        get { return null; }
    }

    public override ThemeItem[] ThemeItems
    {
        get
        {
            if (themeItems == null)
            {
                return null;
            }

            
            // Builds a new base-typed array on each read.
            return Array.ConvertAll<ThemeItemColorUpDown, ThemeItem>(themeItems, item => item);
        }
        set
        {
            if (value == null)
            {
                themeItems = null;
            }
            else
            {
                // Entries that are not ThemeItemColorUpDown become null, and GetThemeItem skips
                // them.
                themeItems = Array.ConvertAll<ThemeItem, ThemeItemColorUpDown>(value, item => item as ThemeItemColorUpDown);
            }
        }
    }

    #region Override
    protected override void Awake()
    {
        base.Awake();

        colorUpDown = GetComponent<tk2dUIColorUpDown>();

    }

    public override bool Change(string themeName)
    {
        if (!base.Change(themeName))
        {
            return false;
        }

        ThemeItemColorUpDown item = GetThemeItem(themeName) as ThemeItemColorUpDown;

        if (item == null)
        {
            return false;
        }

        colorUpDown.UpColor = item.color;
        colorUpDown.downColor = item.downColor;

        // DontRequireReceiver means nothing fails when no component handles OnChangeTheme.
        colorUpDown.SendMessage("OnChangeTheme", null, SendMessageOptions.DontRequireReceiver);

        return true;
    }    
    #endregion
} 
