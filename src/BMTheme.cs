/*
 * Holds the theme definitions and the current theme name, and pushes theme changes to registered
 * BMThemeBase components. The shared instance is loaded from the Resources asset BMThemeSettings,
 * or created empty when that asset is absent. A component that registers gets the current theme at
 * once, and setting ThemeName to a new value calls Change on each registered component in
 * registration order. GetCollection maps a sprite collection in one theme to the matching
 * collection of another theme by its position in the collections arrays.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

[System.Serializable]
public class ThemeInfo
{
    public string                       themeName;
    public tk2dSpriteCollectionData[]   collections;
}

public class BMTheme : ScriptableObject 
{
    private const string themeSettingsAssetName = "BMThemeSettings";
    private const string themeSettingsPath = "Resources";
    private const string themeSettingsAssetExtension = ".asset";

    private static BMTheme      instance;

    private List<BMThemeBase>   themeItems = new List<BMThemeBase>();
    private string              currentThemeName;

    public  ThemeInfo[]         themeInfos;

    public static BMTheme Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load(themeSettingsAssetName) as BMTheme;

                if (instance == null)
                {
                    instance = ScriptableObject.CreateInstance<BMTheme>();
                }                
            }

            return instance;
        }
    }

    public string ThemeName 
    {
        get { return currentThemeName;  }
        set
        {
			// An unchanged name returns early, so reassigning the current theme does not reapply
			// it to components.
			if (currentThemeName == value)
			{
				return;
			}

            currentThemeName = value;
            Change(currentThemeName);
        }
    }

    void OnEnable()
    {
        DontDestroyOnLoad(this);
        
        // Defaults to the first listed theme without broadcasting; components pick it up when they
        // register.
        if(currentThemeName == null 
            && themeInfos != null
            && themeInfos.Length > 0)
        {
            currentThemeName = themeInfos[0].themeName;
        }
    }

    #region Public
    public void Register(BMThemeBase themeItem)
    {
        // The Contains check keeps a component from being listed twice when its OnEnable runs
        // again.
        if (!themeItems.Contains(themeItem))
        {
            themeItems.Add(themeItem);
        }

        if (!string.IsNullOrEmpty(ThemeName))
        {
            themeItem.Change(ThemeName);
        }
    }

    public void Unregister(BMThemeBase themeItem)
    {
        // Remove does nothing for a component that was never registered.
        themeItems.Remove(themeItem);
    }

    public bool ContainsTheme(string themeName)
    {
        bool contained = false;

        if (themeInfos == null)
        {
            return contained;
        }

        foreach (ThemeInfo themeInfo in themeInfos)
        {
            if (themeInfo == null)
            {
                continue;
            }

            if (themeInfo.themeName == themeName)
            {
                contained = true;
                break;
            }
        }

        return contained;
    }

    #region Util - 사용자 코드에서 사용          
    public tk2dSpriteCollectionData GetCollection(string themeName, tk2dSpriteCollectionData currentCollection)
    {
        tk2dSpriteCollectionData collection = currentCollection;

        if (themeInfos == null)
        {
            Debug.LogWarning("Can't find theme item.");
            return collection;
        }

        // With theme A holding [a0, a1] and theme B [b0, b1], passing b1 finds index 1 and asking
        // for A returns a1; an unknown themeName returns currentCollection unchanged.
        int index = -1;
        
        foreach (ThemeInfo themeInfo in themeInfos)
        {
            for (int i = 0; i < themeInfo.collections.Length; ++i)
            {
                if (currentCollection == themeInfo.collections[i])
                {
                    index = i;
                    break;
                }
            }

            if (index != -1)
            {
                break;
            }
        }

        if (index == -1)
        {
            Debug.LogWarning("Can't find pair theme collection.");
        }
        else
        {
            foreach (ThemeInfo themeInfo in themeInfos)
            {
                if (themeInfo.themeName == themeName)
                {
                    collection = themeInfo.collections[index];
                    break;
                }
            }
        }
        
        return collection;
    }
#endregion
#endregion

#region Private
    private void Change(string themeName)
    {
        foreach (BMThemeBase theme in themeItems)
        {
            theme.Change(themeName);
        }
    }
#endregion
}
