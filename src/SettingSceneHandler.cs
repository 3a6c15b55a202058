/*
 * Drives the settings screen. On entry it sets a fixed scroll content length, fits the visible
 * length to the camera and ad banner, loads the switches from stored options, and shows the
 * Facebook login state. Toggle clicks write the switch states back to the stored options and save
 * them at once. The theme is kept both in BMThemeHelper.ThemeName, which the blur handler reads,
 * and in PlayerPrefs. Restore, reset and Facebook connect or disconnect run through asynchronous
 * popups or services, and their callbacks unblock the screen or refresh the status.
 */
using PriveLio;
using UnityEngine;

public class SettingSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	//옵션변수
	Data.Options.Record options;
	public IOSSwitch sound;
	public IOSSwitch label;
	public IOSSwitch blink;
	public GameObject themeBlackCheck;
	public GameObject themeWhiteCheck;
	public tk2dUIScrollableArea scrollableArea;
	public tk2dSprite facebookStateSprite;
	public GameObject loginedMessageParent;
	public TextMesh loginedMessage;


	#region IHandlerBase implementation

	public void DoDataExchange ( )
	{
	}

	#endregion

	#region IGameScene implementation

	public void OnEnterScene ( object param )
	{
		Messenger< bool >.AddListener( "REQUEST_BLUR", OnRequestBlur );
		Scene.ShowOverlay( "TopMenuOverlay", "Setting" );
		// Fixed content length, since the settings layout does not change with data.
		scrollableArea.ContentLength = 13.125f;

		tk2dCamera tkCam = Camera.main.GetComponent< tk2dCamera >( );
		float height = tk2dCameraExt.GetOverrideExtents( tkCam ).y;
		// Same formula as the package screens: camera height plus scroll area local y, minus the
		// ad banner height.
		height += scrollableArea.transform.localPosition.y - GetBannerHeight( );
		scrollableArea.VisibleAreaLength = height;

		RefreshSetting( );

		SetFacebookStatus( );
	}

	public void OnLeaveScene ( )
	{
		Messenger<bool>.RemoveListener( "REQUEST_BLUR", OnRequestBlur );
		Scene.CloseOverlay( "TopMenuOverlay" );
	}

	#endregion

	void OnEscape ( )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );
		Scene.Back( );
	}

	void OnRequestBlur ( bool enable )
	{
		if ( BMThemeHelper.ThemeName == "Black" )
			Scene.SetBlur( Scene.SceneCamera, enable, new Color( 0.12f, 0.12f, 0.12f, 0.86f ) );
		else
			Scene.SetBlur( Scene.SceneCamera, enable, new Color( 0.0f, 0.0f, 0.0f, 0.75f ) );
	}

	void OnClickRestore ( tk2dUIItem item )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );

		Scene.BlockWithMsg( "Loading", Scene.SceneCamera );
		// The screen stays blocked until the restore callback runs, whatever its result.
		StoreService.ProcessRestoreAllPurchases( ( bool succese ) =>
		{
			Scene.UnBlock( Scene.SceneCamera );
		});
	}

	void OnClickReset( tk2dUIItem item )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );

		Platform.SystemAlert( "IDM_RESET", "IDM_RESET_MSG", "IDM_YES", "IDM_NO", ( bool isOK ) =>
		{
			// The record is reset only when the player confirms the alert.
			if ( isOK )
				Data.RootExtentions.ResetRecord( DataContainer<Data.Root>.Data );
		});
	}

	void OnClickSound ( tk2dUIItem item )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );

		// Volume is set from the switch state at once, and the same flag is saved as the sfx
		// option.
		AudioListener.volume = sound.IsOn ? 1.0f : 0.0f;

		DataContainer<Data.Root>.Data.options.record.sfx = sound.IsOn;
		DataContainer<Data.Root>.Data.options.SaveContext( );
	}

	void OnClickLabel ( tk2dUIItem item )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );
		DataContainer<Data.Root>.Data.options.record.label = label.IsOn;
		DataContainer<Data.Root>.Data.options.SaveContext( );
	}

	void OnClickBlink ( tk2dUIItem item )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );
		DataContainer<Data.Root>.Data.options.record.blink = blink.IsOn;
		DataContainer<Data.Root>.Data.options.SaveContext( );
	}

	void OnClickThemeWhite ( tk2dUIItem item )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );

		// Sets the live theme name, which OnRequestBlur in each scene compares against "Black",
		// and then persists it under "themeName".
		BMThemeHelper.ThemeName = "White";

		themeBlackCheck.SetActive( false );
		themeWhiteCheck.SetActive( true );

		PlayerPrefs.SetString( "themeName", "White" );
		PlayerPrefs.Save( );
	}

	void OnClickThemeBlack ( tk2dUIItem item )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );

		BMThemeHelper.ThemeName = "Black";

		themeBlackCheck.SetActive( true );
		themeWhiteCheck.SetActive( false );

		PlayerPrefs.SetString( "themeName", "Black" );
		PlayerPrefs.Save( );
	}

	void OnClickFacebook( tk2dUIItem item )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );

		if ( !FB.IsLoggedIn )
		{
			// Two-step login: the second popup opens only if the first returns true, and its close
			// refreshes the button and message.
			Scene.ShowPopup( "FacebookConnectPopup", FacebookConnectState.LOGIN_STEP1, ( login ) =>
			{
				// Unlocks the screen if it was left blocked when the popup closed.
				if ( Scene.IsBlocked )
					Scene.UnlockWithMsg( );

				// The popup result arrives as an object and is cast to bool; a non-bool value
				// would throw here.
				if ( ( bool )login )
				{
					Scene.ShowPopup( "FacebookConnectPopup", FacebookConnectState.LOGIN_STEP2, ( close ) =>
					{
						if ( Scene.IsBlocked )
							Scene.UnlockWithMsg( );

						SetFacebookStatus( );
					});
				}
			});
		}
		else
		{
			// Logout uses the same two-step flow, without the unlock checks.
			Scene.ShowPopup( "FacebookConnectPopup", FacebookConnectState.LOGOUT_STEP1, ( logout ) =>
			{
				if ( ( bool )logout )
				{
					Scene.ShowPopup( "FacebookConnectPopup", FacebookConnectState.LOGOUT_STEP2, ( close ) =>
					{
						SetFacebookStatus( );
					});
				}
			});
		}
	}

	void SetFacebookStatus ( )
	{
		if ( FB.IsLoggedIn )
		{
			facebookStateSprite.SetSprite( "btn_logout" );

			// With no stored name, the message stays hidden until FacebookSync.LogIn reports
			// success; the name is then read again from PlayerPrefs inside the callback.
			if ( PlayerPrefs.GetString( "MyFacebookName", string.Empty ) == string.Empty )
			{
				// 처음 접속할 경우
				loginedMessageParent.gameObject.SetActive( false );
				FacebookSync.LogIn( ( login ) =>
				{
					if ( login )
					{
						loginedMessage.text = PlayerPrefs.GetString( "MyFacebookName" ) + " has just logged in";
						loginedMessageParent.gameObject.SetActive( true );
					}
				});
			}
			else
			{
				loginedMessage.text = PlayerPrefs.GetString( "MyFacebookName" ) + " has just logged in";
				loginedMessageParent.gameObject.SetActive( true );
			}
		}
		else
		{
			// Logged out: the button shows connect and the greeting is hidden.
			facebookStateSprite.SetSprite( "btn_connect" );
			loginedMessageParent.gameObject.SetActive( false );
		}
		
	}

	void RefreshSetting ( )
	{
		sound.InitWithOnState( DataContainer<Data.Root>.Data.options.record.sfx );
		label.InitWithOnState( DataContainer<Data.Root>.Data.options.record.label );
		blink.InitWithOnState( DataContainer<Data.Root>.Data.options.record.blink );
		// If ThemeName is neither "Black" nor "White", both check marks are hidden.
		themeBlackCheck.SetActive( BMThemeHelper.ThemeName == "Black" );
		themeWhiteCheck.SetActive( BMThemeHelper.ThemeName == "White" );
	}

	float GetBannerHeight ( )
	{
		float heightInWorld = 0.0f;
		if ( AdMobHelper.IsBannerVisible )
		{
			heightInWorld = PriveLio.BMTool.ConvertPixelToWorldLength
			(
				Camera.main, AdMobHelper.GetBannerHeightInPixel( )
			);
		}

		return heightInWorld;
	}
}
