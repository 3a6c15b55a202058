/*
 * Applies a theme to a tk2d sprite. For the chosen theme name, once the base class accepts the
 * change, it looks up the matching ThemeItemSprite and swaps the sprite, either from the item's
 * collection or by name in the current one. The items are stored as the sprite-specific array and
 * handed to the base class as plain ThemeItem entries.
 */
using UnityEngine;
using System;

/// <summary>
/// Per theme, the sprite's collection and name, and its colour.
/// </summary>
public class BMThemeSprite : BMThemeBase
{
    [HideInInspector]
    public ThemeItemSprite[] themeItems;

    tk2dBaseSprite sprite;

    public override object ColorObject
    {
        get { return Sprite; }
    }

    public override ThemeItem[] ThemeItems
    {
        get
        {
            if (themeItems == null)
            {
                return null;
            }
            return Array.ConvertAll<ThemeItemSprite, ThemeItem>(themeItems, item => item);
        }
        set
        {
            if (value == null)
            {
                themeItems = null;
            }
            else
            {
                // Items that are not ThemeItemSprite become null entries in the stored array.
                themeItems = Array.ConvertAll<ThemeItem, ThemeItemSprite>(value, item => item as ThemeItemSprite);
            }
        }
    }

    /// <summary>
    /// Found on first use and cached after that.
    /// </summary>
    tk2dBaseSprite Sprite
    {
        get
        {
            if (sprite == null)
            {
                sprite = GetComponent<tk2dBaseSprite>();
            }
            return sprite;
        }
    }

    public override bool Change(string themeName)
    {
        if (!base.Change(themeName))
        {
            return false;
        }

        ThemeItemSprite item = GetThemeItem(themeName) as ThemeItemSprite;

        if (item == null)
        {
            return false;
        }

        if (item.collection != null)
        {
            Sprite.SetSprite(item.collection, item.spriteName);
        }
        else if (item.spriteName.Length > 0)
        {
            Sprite.SetSprite(item.spriteName);
        }

        return true;
    }
}
