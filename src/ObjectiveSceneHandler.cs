/*
 * Lists every non-header package as an Objective row in a scrollable area and shows total perfect
 * packages over total packages. Rows are pooled: Awake pre-creates a batch from the mold, and
 * DoDataExchange adds rows only when needed, hides surplus rows, stacks the active ones downward
 * and sets the scroll content length. Entering the scene subscribes to blur requests and sizes the
 * visible area, and leaving removes the subscription.
 */
using PriveLio;
using PriveLio.Diagnostics;
using Data;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
    public GameObject label;

    public GameObject contentParent;
    public GameObject objectiveMold;

    public TextMesh objectiveText;

    public tk2dUIScrollableArea scrollableArea;

    private float scrollHeight;
    /// <summary>
    /// Number of rows created up front in Awake, before any data is read.
    /// </summary>
    public int prepareUnlockedPackageCount = 71;

    private List<Objective> objectivePackages = new List<Objective>();

    void Awake()
    {
      if (objectivePackages.Count < prepareUnlockedPackageCount)
      {
        CreateObjectivePackage(prepareUnlockedPackageCount - objectivePackages.Count);
      }
    }

    public void DoDataExchange()
    {
      Data.Package[] packages = DataContainer<Data.Root>.Data.packageTables.packages;

      int totalPackageCount = 0;
      int totalPerfectCount = 0;


      List<Data.Package> unlockPackages = new List<Data.Package>();

      for (int i = 0; i < packages.Length; i++)
      {
        if (PackageHelper.IsHeader(packages[i])) continue;

        unlockPackages.Add(packages[i]);
        totalPackageCount++;
        if (PackageHelper.IsPerfect(packages[i])) totalPerfectCount++;
      }


      // The active rows are exactly the first unlockPackages.Count entries, so index i in the
      // layout loop also indexes unlockPackages.
      if (objectivePackages.Count < unlockPackages.Count)
        CreateObjectivePackage(unlockPackages.Count - objectivePackages.Count);

      for (int i = 0; i < objectivePackages.Count; i++)
        objectivePackages[i].gameObject.SetActive(i < unlockPackages.Count);

      objectiveText.text = string.Format("<color=#ec4d5fff>{0}</color> / {1}", totalPerfectCount, totalPackageCount);

      // Each row sits at minus the summed heights above it: with heights 2, 2 and 3 the rows land
      // at 0, -2 and -4, and ContentLength becomes 7.
      float height = 0.0f;
      for (int i = 0; i < objectivePackages.Count; i++)
      {
        if (!objectivePackages[i].gameObject.activeSelf) continue;

        objectivePackages[i].transform.localPosition = Vector3.down * height;
        height += objectivePackages[i].Height;
        objectivePackages[i].SetData(unlockPackages[i]);
      }
      scrollableArea.ContentLength = height;
    }


    private void CreateObjectivePackage(int count)
    {
      for (int i = 0; i < count; i++)
      {
        GameObject objective = Instantiate(objectiveMold) as GameObject;
        // Parenting under contentParent puts new rows in the scrolled content, so their
        // localPosition is relative to it.
        objective.transform.parent = contentParent.transform;
        
        objectivePackages.Add(objective.GetComponent<Objective>());
      }
    }

    public void OnEnterScene(object param)
    {
        Messenger<bool>.AddListener("REQUEST_BLUR", OnRequestBlur);
        
		Scene.ShowOverlay("TopMenuOverlay", "Achievement");
		
		
		
		tk2dCamera mainCam = Camera.main.GetComponent<tk2dCamera>();
		
		// Visible length is the camera's override extent height, adjusted by the scroll area's
		// vertical offset, minus any banner height.
		float visibleHeight = tk2dCameraExt.GetOverrideExtents(mainCam).y;
		visibleHeight += scrollableArea.transform.localPosition.y - GetBannerHeight();
		scrollableArea.VisibleAreaLength = visibleHeight;
    }

    public void OnLeaveScene()
    {
        // Removes the listener added in OnEnterScene so this handler stops reacting to blur
        // requests once the scene is left.
        Messenger<bool>.RemoveListener("REQUEST_BLUR", OnRequestBlur);
        
		Scene.CloseOverlay("TopMenuOverlay");
    }

    void OnEscape()
    {
        Sound.Play("sfx3-btn-next");
        Scene.Back();
    }

    void OnRequestBlur(bool enable)
    {
        // The Black theme uses its own tint for the blur; every other theme uses the second color.
        if (BMThemeHelper.ThemeName == "Black")
        {
            Scene.SetBlur(Scene.SceneCamera, enable, new Color(0.12f, 0.12f,0.12f, 0.86f));
        }
        else
        {
            Scene.SetBlur(Scene.SceneCamera, enable, new Color(0, 0, 0, 0.75f));
        }
    }
	
	private float GetBannerHeight()
	{
		float height = 0;
		// Zero when no banner is shown; otherwise the banner's pixel height converted to world
		// units with the main camera.
		if(AdMobHelper.IsBannerVisible)
		{
			height = BMTool.ConvertPixelToWorldLength(Camera.main, AdMobHelper.GetBannerHeightInPixel()) ;
		}
		return height;
	}
}
