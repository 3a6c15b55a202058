/*
 * Theme entry that also names a sprite collection and sprite.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ThemeItemSprite : ThemeItem
{
    public tk2dSpriteCollectionData collection;
    public string spriteName = string.Empty;
}
