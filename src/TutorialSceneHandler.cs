/*
 * Tutorial scene that advances page on each OK press. Page 0 opens the first tutorial level in
 * TutorialPopup, page 1 opens the second, and page 2 leaves, with the header texts changing as
 * each popup opens. Leaving goes to IntroScene on the first launch, clearing and saving that flag,
 * and otherwise goes back. Either way it resets page to 0.
 */
using UnityEngine;
using Data;

public class TutorialSceneHandler : MonoBehaviour, IHandlerBase, IGameScene {

    int page = 0;
    public tk2dTextMesh name;
    public tk2dTextMesh description;

	public void DoDataExchange()
	{
        name.text = "Draw Line";
        name.Commit();
        description.text = "is a link puzzle game.";
        description.Commit();
	}

	public void OnEnterScene(object param)
	{
        Messenger<bool>.AddListener("REQUEST_BLUR", OnRequestBlur);
	}

	public void OnLeaveScene()
	{
        
        Messenger<bool>.RemoveListener("REQUEST_BLUR", OnRequestBlur);
        // A tutorial popup that is still open is closed together with the scene.
        if (Scene.IsPopupOpen() && Scene.CurrentPopupName() == "TutorialPopup")
        {
            Scene.ClosePopup();
        }
	}

    void OnEscape()
    {
        Sound.Play("sfx3-btn-next");
        Close();
    }

    void Close()
    {
        if (DataContainer<Root>.Data.options.record.isFirstLaunch)
        {
            Scene.ChangeTo("IntroScene");
            DataContainer<Root>.Data.options.record.isFirstLaunch = false;
            DataContainer<Root>.Data.options.SaveContext();
        }
        else
        {
            Scene.Back();
        }

        page = 0;
    }

    void OnRequestBlur(bool enable)
    {
        if (BMThemeHelper.ThemeName == "Black")
            Scene.SetBlur(Scene.SceneCamera, enable, new Color(30/255f,30/255f,30/255f,220/255f));    
        else
            Scene.SetBlur(Scene.SceneCamera, enable, new Color(0f, 0f, 0f, 0.75f));               
    }

    void OnClickOK()
    {
        Sound.Play("sfx3-btn-next");

        if (page == 0)
        {
            // TutorialPopupHandler reads this static level in DoDataExchange, so it is set before
            // the popup is shown.
            TutorialPopupHandler.level = DataContainer<Root>.Data.packageTables.tutorialPackage.levelTables.levels[0];
            Scene.ShowPopup("TutorialPopup");           

            name.text = "Excellent!";
            name.Commit();
            description.text = "Now try this one.";
            description.Commit();

            page++;
        }
        else if (page == 1)
        {
            TutorialPopupHandler.level = DataContainer<Root>.Data.packageTables.tutorialPackage.levelTables.levels[1];
            Scene.ShowPopup("TutorialPopup");

            name.text = "Perfect!";
            name.Commit();
            description.text = "Welcome to " + PriveLio.Context.BMPlatform.appName.EN + ".";
            description.Commit();

            page++;
        }
        else if (page == 2)
        {
            Close();
        }
    }
}
