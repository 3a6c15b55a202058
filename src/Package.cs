/*
 * Shows one package row. SetData stores the package, and DoDataExchange writes its name,
 * description, progress gauge and a score line. The gauge shows the clear percent while the
 * complete icon depends on the perfect percent, so a fully cleared package can still show a gauge.
 * Tapping the row sends OnClick_package with this row to the scene root found from the clicked
 * item.
 */
using UnityEngine;
using Data;
using DataBuilder;
using PriveLio.Diagnostics;

public class PackageRow : MonoBehaviour {
	private GameObject parent;
    
	public Data.Package data;
    
	[SerializeField]
    private tk2dTextMesh description;

    [SerializeField]
    private tk2dTextMesh packageName;

    [SerializeField]
    private TextMesh score;

    [SerializeField]
    private GameObject completeIcon;
    
    [SerializeField]
    private BMGauge freePackGauge;

    [SerializeField]
    private BMGauge purchasedPackGauge;

    [SerializeField]
    private PackageProgress freePackSprite;

    [SerializeField]
    private PackageProgress purchasedPackSprite;

    
    /// <summary>
    /// Holds whichever gauge DoDataExchange picked for this package; it is left unchanged when the
    /// package is complete.
    /// </summary>
    private BMGauge bmGauge;
	public GameObject background;
	
	/// <summary>
	/// World-space height of the background renderer, used by the list to stack rows.
	/// </summary>
	public float Height
	{
		get	{	return background.renderer.bounds.size.y;	}
	}
	
    void Awake()
    {
		
    }
    
    public void SetData(Data.Package _data, bool locked = false)
    {
        // data must be set before DoDataExchange, which dereferences it throughout.
        Debugger.Assert(null != _data);
        
        data = _data;
        DoDataExchange();
    }

    public void DoDataExchange()
    {
      packageName.text = data.display;
      packageName.Commit();

      description.text = data.description;
      description.Commit();

      string color = string.Empty;
      float imagePercent = PackageHelper.ClearPercent(data);
      float perfectPercent = PackageHelper.PerfectClearPercent(data);
      // The perfect percent, not the clear percent, decides the complete state.
      if(perfectPercent >= 1.0f)
      {
        color = "#faad25ff";
        completeIcon.SetActive(true);
        freePackGauge.gameObject.SetActive(false);
        purchasedPackGauge.gameObject.SetActive(false);
      }
      else
      {
        if(PackageHelper.IsFree(data))
        {          
          PUZZLE_MODE mode = GetModeByPackage();
          // Free packages take a mode color and purchased ones one fixed color; a zero clear
          // percent overrides both below.
          color = GetClearColorByMode(mode);
          
          freePackSprite.Reset(mode, true);

          bmGauge = freePackGauge;
          purchasedPackGauge.gameObject.SetActive(false);
        }
        else
        {
          PUZZLE_MODE mode = GetModeByPackage();
          
          color = "#32c6ae";
          purchasedPackSprite.Reset(mode, false);

          bmGauge = purchasedPackGauge;
          freePackGauge.gameObject.SetActive(false);
        }

        if (imagePercent == 0.0f) color = "#656b70ff";
 
        // The gauge is filled with the clear percent read above.
        bmGauge.Percent = imagePercent;

        completeIcon.SetActive(false);
        bmGauge.gameObject.SetActive(true);
      }

	    // Shows the record's current score over the level count, e.g. "<color=…>4</color>/12" for
	    // score 4 in a 12-level package.
	    score.text = string.Format("<color={0}>{1}</color>/{2}", color, data.record.scoreCurrent, data.levelTables.levels.Length);
     




    }

    private PUZZLE_MODE GetModeByPackage()
    {
      PUZZLE_MODE mode;
      // Three package names force a mode; any other name uses PackageHelper.currentMode.
      if (data.name == "funny_branch")
      {
        mode = PUZZLE_MODE.BRANCH;
      }
      else if (data.name == "funny_bridge")
      {
        mode = PUZZLE_MODE.BRIDGE;
      }
      else if (data.name == "funny_classic")
      {
        mode = PUZZLE_MODE.CLASSIC;
      }
      else
      {
		  mode = PackageHelper.currentMode;
      }
      return mode;
    }

    private string GetClearColorByMode(PUZZLE_MODE mode)
    {
      // The default matches CLASSIC, so unlisted modes share its color.
      string color = "#ed4d60ff";
      switch (mode)
      {
        case PUZZLE_MODE.CLASSIC:
          {
            color = "#ed4d60ff";
          }
          break;

        case PUZZLE_MODE.BRANCH:
          {
            color = "#3559aeff";
          }
          break;

        case PUZZLE_MODE.BRIDGE:
          {
            color = "#c661dcff";
          }
          break;
      }
      return color;
    }

    void OnClick_Self(tk2dUIItem obj)
    {
	Debug.Log("OnClick_Self : " + obj.name);
        // The message goes to the scene root found from the clicked item's parent, where
        // OnClick_package receives this row; OriginalPackageSceneHandler, for one, stores data as
        // the current package.
        parent = Scene.FindSceneRoot(obj.transform.parent.gameObject);
        parent.SendMessage("OnClick_package", this);
    }

	/// <summary>
	/// Returns the leading digits of names, or its first character when it starts with a non-digit:
	/// "07x" gives "07", "x7" gives "x".
	/// </summary>
	private string GetTitle(string names)
	{
		string name = string.Empty;
		string lastName = string.Empty;
		foreach (char c in names)
		{
			if (char.IsDigit(c))
				name += c;
			else
			{
				lastName = string.Empty + c;
				break;
			}
		}
		return name != string.Empty ? name : lastName; 
	}
}
