/*
 * Fills one achievement row for a package. SetData writes the title, picks a gauge and sprite by
 * whether the package is free, and formats a perfect-count line whose number color depends on
 * progress. A fully perfected package shows the complete icon and hides both gauges; otherwise one
 * gauge shows the perfect percent. Height reports the background's rendered height so a parent
 * list can stack rows.
 */
using PriveLio.Diagnostics;
using Data;
using DataBuilder;
using UnityEngine;

public class Objective : MonoBehaviour {

    [SerializeField]
    private tk2dTextMesh packageName;

    [SerializeField]
    private TextMesh description;

    [SerializeField]
    private GameObject completeIcon;
    
    [SerializeField]
    private BMGauge freePackGauge;

    [SerializeField]
    private BMGauge purchasedPackGauge;

    [SerializeField]
    private GameObject background;
    
    [SerializeField]
    private PackageProgress freePackSprite;

    [SerializeField]
    private PackageProgress purchasedPackSprite;
    
    public Data.Package package;

    private BMGauge bmGauge;

    /// <summary>
    /// Reads the world-space bounds of the background renderer, so the value follows its scale and
    /// current sprite size.
    /// </summary>
    public float Height
    {
      get { return background.renderer.bounds.size.y; }
    }

    public void DoDataExchange()
    {
		
    }
    public void SetData(Data.Package _package)
    {
        package = _package;
		
        packageName.text = PackageHelper.Title(package) + " Perfect Clear";
        packageName.Commit();



        // Color for the count: fixed when complete or purchased, chosen by mode for free packages,
        // and replaced by a separate one whenever the percent is exactly zero.
        string color = string.Empty;
        float imagePercent = PackageHelper.PerfectClearPercent(package);
        if (imagePercent >= 1.0f)
        {
          color = "#faad25ff";
          completeIcon.SetActive(true);
          freePackGauge.gameObject.SetActive(false);
          purchasedPackGauge.gameObject.SetActive(false);
        }
        else
        {
          if (PackageHelper.IsFree(package))
          {
            PUZZLE_MODE mode = GetModeByPackage();
            color = GetPerfectColorByMode(mode);

            freePackSprite.Reset(mode, true);

            // bmGauge keeps the gauge chosen here so the shared lines below set its percent and
            // show it, while the other gauge is hidden.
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

          // This runs after the free/purchased choice, so zero progress overrides both colors.
          if (imagePercent == 0.0f) color = "#656b70ff";

          bmGauge.Percent = imagePercent;

          completeIcon.SetActive(false);
          bmGauge.gameObject.SetActive(true);
        }

      // E.g. 3 perfect levels out of 20 gives "You completed <b><color=…>3</color>/20</b> levels."
      // with the color chosen above.
      description.text = string.Format("You completed  <b><color={0}>{1}</color>/{2}</b>  levels.", color, PackageHelper.PerfectCount(package), PackageHelper.LevelCount(package));
    }

    /// <summary>
    /// Three package names map to fixed modes; any other name uses PackageHelper.currentMode.
    /// </summary>
    private PUZZLE_MODE GetModeByPackage()
    {
      PUZZLE_MODE mode;
      if (package.name == "funny_branch")
      {
        mode = PUZZLE_MODE.BRANCH;
      }
      else if (package.name == "funny_bridge")
      {
        mode = PUZZLE_MODE.BRIDGE;
      }
      else if (package.name == "funny_classic")
      {
        mode = PUZZLE_MODE.CLASSIC;
      }
      else
      {
        mode = PackageHelper.currentMode;
      }
      return mode;
    }

    private string GetPerfectColorByMode(PUZZLE_MODE mode)
    {
      // The default equals the CLASSIC value, so a mode not listed in the switch gets the same
      // color as CLASSIC.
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
    
    /// <summary>
    /// Returns the leading run of digits, or the first character alone when it is not a digit:
    /// "12ab" gives "12", "ab" gives "a", and an empty string gives empty.
    /// </summary>
    private string GetTitle(string names)
    {
        Debugger.Assert(null != names);
        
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
