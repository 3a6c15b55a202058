/*
 * A button that shows one puzzle mode's sprite and title and, when clicked, opens that mode's app
 * page in the current store.
 */
using UnityEngine;

public class CrossPromotion : MonoBehaviour 
{
	public PUZZLE_MODE mode;
	
	public tk2dSprite sprite;
	public tk2dTextMesh title;
	
	/// <summary>
	/// Parallel arrays: the position of mode in modes selects the entry in each array below, so
	/// their orders must match. A mode outside these three gives index -1, and the lookup throws.
	/// </summary>
	PUZZLE_MODE[] modes = new PUZZLE_MODE[]{ 
		PUZZLE_MODE.BRANCH, 
		PUZZLE_MODE.BRIDGE,
		PUZZLE_MODE.CLASSIC 
	};
	string[] appKeys = new string[]{ "APP_STORE_ID_BRANCH", "APP_STORE_ID_BRIDGE", "APP_STORE_ID_CLASSIC"};
	string[] appName = new string[]{ "flowlinebranch", "flowlinebridge", "flowline"};
	string[] fbAppId = new string[]{ "FB_APP_ID_BRANCH", "FB_APP_ID_BRIDGE", "FB_APP_ID_CLASSIC"};
	string[] appTitle = new string[]{ "Branch", "Bridge", "Classic"};
	
	public void Reset()
	{
		switch( mode )
		{
		case PUZZLE_MODE.CLASSIC :			
			sprite.SetSprite("btn_classic");
			break;
		case PUZZLE_MODE.BRANCH :
			sprite.SetSprite("btn_branch");
			break;	
		case PUZZLE_MODE.BRIDGE :
			sprite.SetSprite("btn_bridge");
		break;
		}
		
		title.text = appTitle[System.Array.IndexOf(modes, mode)];
		title.Commit();
	}
	
	public void OnClick()
	{
		// Only these two store types open a page; for any other store type the click does nothing.
		if( PriveLio.Context.BMPlatform.storeType.ToString().Equals("GooglePlay") )
		{
			Application.OpenURL("market://details?id=com.privelio."+GetBMGameAppName());
		}
		else if( PriveLio.Context.BMPlatform.storeType.ToString().Equals("AmazonStore") )
		{
			Application.OpenURL("amzn://apps/android?p=com.privelio."+GetBMGameAppName());
		}
	}
		
	string GetBMGameAppKey()
	{
		return appKeys[System.Array.IndexOf(modes, mode)];
	}
	
	string GetBMGameAppName()
	{
		return appName[System.Array.IndexOf(modes, mode)];
	}
	
	string GetFBAppId()
	{
		return fbAppId[System.Array.IndexOf(modes, mode)];
	}
}
