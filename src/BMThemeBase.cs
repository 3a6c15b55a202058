/*
 * Base for components whose look follows the current theme. Each subclass supplies per-theme
 * entries, and Change applies the entry whose themeName matches by toggling the GameObject,
 * setting a color through reflection and shifting the local position. Components register with
 * BMTheme in OnEnable and unregister in OnDestroy, so they receive later theme broadcasts.
 */
using UnityEngine;

[System.Serializable]
public class ThemeItem
{
    public string   themeName;
    public Vector2  offset;
    public bool     enabled     = true;
    public Color    color       = Color.white;
}

public abstract class BMThemeBase : MonoBehaviour 
{
    public abstract ThemeItem[] ThemeItems { get; set; }
    public abstract object      ColorObject { get; }
    
    public  bool        useOffset;

	protected Vector3		orgPos;
	
	#region Public
	public string ThemeName
    {
        get; private set;
    }

    virtual protected void Awake()
    {
		// Offsets are added to this captured position, so switching themes repeatedly does not
		// pile up shifts.
		orgPos = transform.localPosition;
    }

    void OnEnable()
    {
        BMTheme.Instance.Register(this);
    }

    void OnDestroy()
    {
        BMTheme.Instance.Unregister(this);
    }

    public virtual bool Change(string themeName)
    {
        // The name is kept even when no entry matches, so ResetTheme can apply it again later.
        ThemeName = themeName;

        ThemeItem item = GetThemeItem(themeName);

        if (item == null)
        {
            return false;
        }

        // Reactivating an inactive object can run OnEnable, which registers again and reapplies
        // the current theme.
        gameObject.SetActive(item.enabled);

        if (!gameObject.activeSelf)
        {
            return false;
        }

        if (ColorObject != null)
        {
            // Writes a public field named color if one exists, else a property of that name, else
            // logs a warning.
            SetPropValue<Color>(ColorObject, "color", item.color);
        }

        if (useOffset)
        {
            Vector3 newPosition = orgPos;
            // With orgPos (1, 2, 5) and offset (0.5, -1), the new position is (1.5, 1, 5); z is
            // kept.
            newPosition.x += item.offset.x;
            newPosition.y += item.offset.y;
            transform.localPosition = newPosition;
        }

        return true;
    }

    public virtual void ResetTheme()
    {
        if (ThemeName == null)
        {
            Debug.Log("ThemeName is null.");
            return;
        }

        Change(ThemeName);
    }

	protected ThemeItem GetThemeItem(string themeName)
	{
		if (ThemeItems == null)
		{
			return null;
		}
		foreach (ThemeItem item in ThemeItems)
		{
			if (item == null)
			{
				continue;
			}
			if (item.themeName == themeName)
			{
				return item;
			}
		}
		return null;
	}
    #endregion

    #region Private
    private T GetPropValue<T>(object target, string name)
    {
        System.Reflection.FieldInfo fieldInfo = target.GetType().GetField(name);

        if (fieldInfo != null)
        {
            return (T)fieldInfo.GetValue(target);
        }

        System.Reflection.PropertyInfo propInfo = target.GetType().GetProperty(name);

        if (propInfo != null)
        {
            return (T)propInfo.GetValue(target, null);
        }

        return default(T);
    }

    private void SetPropValue<T>(object target, string name, T val)
    {
        System.Reflection.FieldInfo fieldInfo = target.GetType().GetField(name);

        if (fieldInfo != null)
        {
            fieldInfo.SetValue(target, val);
            return;
        }

        System.Reflection.PropertyInfo propInfo = target.GetType().GetProperty(name);
        
        if (propInfo != null)
        {
            propInfo.SetValue(target, val, null);
            return;
        }

        Debug.LogWarning("BMBaseTheme - Can't find color property.");
    }
    #endregion
}
