/*
 * Boots the game and checks that the first launch opens TutorialScene with the Black theme, full
 * volume and a banner, and that restarts reach IntroScene only after the tutorial is closed.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void FirstLaunchShowsTheTutorialAndLaterOnesTheIntro()
	{
		World.Boot();
		Assert.Equal("TutorialScene", Scene.CurrentSceneName());
		Assert.Equal("Black", BMThemeHelper.ThemeName);
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(AdMobHelper.IsBannerVisible);

		World.Restart();
		Assert.Equal("TutorialScene", Scene.CurrentSceneName());
		Scene.SendMessage<TutorialSceneHandler>("Close");
		World.Restart();
		Assert.Equal("IntroScene", Scene.CurrentSceneName());
		World.NoErrors();
	}
}
