/*
 * Static shortcuts to the BMTheme instance; setting ThemeName broadcasts the new theme to
 * registered components.
 */
using UnityEngine;

public static class BMThemeHelper
{
    public static string ThemeName
    {
        get { return BMTheme.Instance.ThemeName; }
        set { BMTheme.Instance.ThemeName = value; } 
    }

    public static bool ContainsTheme(string themeName)
    {
        return BMTheme.Instance.ContainsTheme(themeName);
    }
}
