/*
 * Lists the packages that are both free and original as PackageRow entries in a scroll area, using
 * the same pooled row layout as the objective list. Entering the scene shows the top overlay,
 * shows a tutorial popup on the first visit, and sizes the visible area below any banner. A tap on
 * a row comes back through OnClick_package, which stores the chosen package and changes to the
 * level scene.
 */
using PriveLio;
using PriveLio.Diagnostics;
using Data;
using System.Collections.Generic;
using UnityEngine;

public class OriginalPackageSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
    public GameObject packageMold;
    public GameObject contentParent;
    public tk2dUIScrollableArea scrollableArea;
    
    /// <summary>
    /// Rows are instantiated in Awake so the first DoDataExchange usually needs no new instances.
    /// </summary>
    public int preparePackageCount = 14;

    private List<PackageRow> originalPackages = new List<PackageRow>();

    void Awake()
    {
        if (originalPackages.Count < preparePackageCount)
        {
          CreatePackage(preparePackageCount - originalPackages.Count);
        }
    }

    public void DoDataExchange()
    {
        Data.Package[] packages = DataContainer<Data.Root>.Data.packageTables.packages;
        
        List<Data.Package> unlockPackages = new List<Data.Package>();
        for (int i = 0; i < packages.Length; i++)
        {
          if (PackageHelper.IsHeader(packages[i])) continue;
          // Header entries are skipped first; a package must be both free and original to be
          // listed.
          if (PackageHelper.IsFree(packages[i]) && PackageHelper.IsOriginal(packages[i]))
          {
            unlockPackages.Add(packages[i]);
          }
        }

        // The pool only grows: when fewer packages are listed than rows exist, the extra rows are
        // deactivated, not destroyed.
        if (originalPackages.Count < unlockPackages.Count)
          CreatePackage(unlockPackages.Count - originalPackages.Count);

        for (int i = 0; i < originalPackages.Count; i++)
          originalPackages[i].gameObject.SetActive(i < unlockPackages.Count);

        float height = 0.0f;
        // The active rows are the first unlockPackages.Count, so i indexes both lists; each row is
        // placed below the summed heights of the rows above it.
        for (int i = 0; i < originalPackages.Count; i++)
        {
          if (!originalPackages[i].gameObject.activeSelf) continue;

          originalPackages[i].transform.localPosition = Vector3.down * height;
          height += originalPackages[i].Height;
          originalPackages[i].SetData(unlockPackages[i]);
        }
        // The summed height tells the scroll area how far the content can scroll.
        scrollableArea.ContentLength = height;


    }

    public void OnEnterScene(object param)
    {
        Messenger<bool>.AddListener("REQUEST_BLUR", OnRequestBlur);
        
		Scene.ShowOverlay("TopMenuOverlay", "Original Free");

      // The flag is cleared and saved right after the popup is opened, so the tutorial appears
      // only once even if the popup never returns a result.
      if (DataContainer<Data.Root>.Data.options.record.isFirstPackage)
      {
		
		// The top menu overlay stays blurred while the popup is up and is unblurred in the popup's
		// result callback.
		Scene.SendMessage<TopMenuOverlayHandler>("SetBlur", true);
        Scene.ShowPopup("TutorialPackagePopup", null, (result) =>
        {
          Scene.SendMessage<TopMenuOverlayHandler>("SetBlur", false);
        });
        DataContainer<Data.Root>.Data.options.record.isFirstPackage = false;
        DataContainer<Data.Root>.Data.options.SaveContext();
      }
		
		tk2dCamera mainCam = Camera.main.GetComponent<tk2dCamera>();
		// Visible length is the camera override extent height plus the scroll area's local y,
		// minus the banner height when a banner is visible.
		float visibleHeight = tk2dCameraExt.GetOverrideExtents(mainCam).y;
		visibleHeight += scrollableArea.transform.localPosition.y - GetBannerHeight();
		scrollableArea.VisibleAreaLength = visibleHeight;
    }

    public void OnLeaveScene()
    {
        // Pairs with the AddListener in OnEnterScene.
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
        if (BMThemeHelper.ThemeName == "Black")
        {
            Scene.SetBlur(Scene.SceneCamera, enable, new Color(0.12f, 0.12f, 0.12f, 0.86f));
        }
        else
        {
            Scene.SetBlur(Scene.SceneCamera, enable, new Color(0, 0, 0, 0.75f));
        }
    }

    /// <summary>
    /// Reached from PackageRow.OnClick_Self through SendMessage. The package must be stored before the
    /// scene change so the level scene can read it.
    /// </summary>
    public void OnClick_package(PackageRow package)
    {
        Sound.Play("sfx3-btn-next");

        DataContainer<Data.Root>.Data.currentPackage = package.data;

        Scene.ChangeTo("LevelScene");
    }

    private void CreatePackage(int count)
    {
        for (int i = 0; i < count; i++)
        {
          // Each new row goes under contentParent, so the localPosition set in DoDataExchange is
          // relative to the scrolled content.
          GameObject package = Instantiate(packageMold) as GameObject;
          package.transform.parent = contentParent.transform;
          
          originalPackages.Add(package.GetComponent<PackageRow>());
        }
    }
	
	private float GetBannerHeight()
	{
		float height = 0;
		// Banner height in world units, or zero while no banner is visible.
		if(AdMobHelper.IsBannerVisible)
		{
			height = BMTool.ConvertPixelToWorldLength(Camera.main, AdMobHelper.GetBannerHeightInPixel()) ;
		}
		return height;
	}
}
