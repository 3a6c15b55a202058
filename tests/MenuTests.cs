/*
 * Drives the menu scenes end to end through the World, Scene and Engine test helpers. Each fact
 * boots to the intro, then changes scenes or taps buttons by object path and message name. It then
 * checks the active scene or popup, the handler's fields and the records reached through
 * DataContainer<Data.Root>.Data. Wallet grants, level records and PlayerPrefs set during a fact
 * are still seen after Scene.ChangeTo and World.Restart, which several facts use to show that a
 * value is kept. Most facts close with World.NoErrors. The two private helpers fetch the active
 * scene's handler and the visible package rows.
 */
using System.Linq;
using Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The menus, each through the scenes and messages the program itself joins.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// Looks up T on whatever Scene.CurrentScene returns at the moment of the call, so the same
	/// call after a scene change reaches the new scene's handler.
	/// </summary>
	static T Handler<T>() where T : Component
	{
		return Scene.CurrentScene().GetComponent<T>();
	}

	/// <summary>
	/// Walks the direct children of the object at the parent path in sibling order, keeps only
	/// those active themselves, and returns each row's package name. Hidden rows are skipped, so
	/// the array is what the player sees. A child without a PackageRow makes the lambda throw.
	/// </summary>
	static string[] ActiveRows(string parent)
	{
		return World.Find(parent).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
			.Select(t => t.GetComponent<PackageRow>().data.name).ToArray();
	}

	[Fact]
	public void IntroMenuLeadsToEveryMode()
	{
		World.BootToIntro();
		// The mode label starts on Classic, and the three pages run in this order, so playModes1
		// is the centre page and playModes0 is the left one.
		Assert.Equal("Classic", Handler<IntroSceneHandler>().mode.text);
		Assert.Equal(new[] { "Funny Branch", "Classic", "Funny Bridge" }, Handler<IntroSceneHandler>().playModes.Select(p => p.title).ToArray());

		// A tap on the centre page goes straight to the package list; the tutorial popup there is
		// closed before going back.
		World.Tap("IntroScene", "OnClick_turns", "IntroScene/scrollPage/playModes1");
		Assert.Equal("PackageScene", Scene.CurrentSceneName());
		Scene.ClosePopup();
		Scene.Back();

		// A tap on a side page turns to it first; the second tap opens that funny package.
		World.Tap("IntroScene", "OnClick_turns", "IntroScene/scrollPage/playModes0");
		// The first tap on the side page only scrolls to it: the scene stays the same and the
		// label switches to that page's title.
		Assert.Equal("IntroScene", Scene.CurrentSceneName());
		Assert.Equal("Funny Branch", Handler<IntroSceneHandler>().mode.text);
		World.Tap("IntroScene", "OnClick_turns", "IntroScene/scrollPage/playModes0");
		Assert.Equal("LevelScene", Scene.CurrentSceneName());
		// The second tap skips the package list and makes funny_branch the current package.
		Assert.Equal("funny_branch", DataContainer<Data.Root>.Data.currentPackage.name);
		Scene.Back();

		// Each pair is a message sent to the intro and the scene it must open; Back returns to the
		// intro before the next pair.
		foreach (var pair in new[] { new[] { "OnClick_setting", "SettingScene" }, new[] { "OnClick_achievement", "ObjectiveScene" }, new[] { "OnClick_about", "AboutScene" } })
		{
			World.Tap("IntroScene", pair[0]);
			Assert.Equal(pair[1], Scene.CurrentSceneName());
			Scene.Back();
		}
		// Time attack opens with its tutorial popup on top, which is closed before going back.
		World.Tap("IntroScene", "OnClick_timeAttack", "IntroScene/scrollPage/playModes1");
		Assert.Equal("TimeAttackScene", Scene.CurrentSceneName());
		Assert.Equal("TutorialTimePopup", Scene.CurrentPopupName());
		Scene.ClosePopup();
		Scene.Back();

		World.Tap("IntroScene", "OnClick_leaderBoard");
		// The active social platform is the Local one; the leaderboard tap signs the user in and
		// records which built-in UI it showed.
		var service = (UnityEngine.SocialPlatforms.Local)Social.Active;
		Assert.True(Social.localUser.authenticated);
		Assert.Equal("leaderboard", service.lastShownUI);

		// The short run lets a frame handle Escape; on the intro it raises a native quit dialog,
		// and answering yes requests the quit.
		Input.PressKey(KeyCode.Escape);
		Engine.Run(0.1f);
		Assert.Equal("Quit", NativeDialog.Current.title);
		NativeDialog.Answer(true);
		Assert.True(Application.quitRequested);
		World.NoErrors();
	}

	[Fact]
	public void UpdatePopupShowsOncePerVersion()
	{
		World.BootToIntro();
		// A plain relaunch after the first boot opens no popup.
		World.Restart();
		Assert.False(Scene.IsPopupOpen());

		// With UpdateVersion stored as 2.0, the next launch opens the update popup.
		PlayerPrefs.SetString("UpdateVersion", "2.0");
		World.Restart();
		Assert.Equal("UpdatePopup", Scene.CurrentPopupName());
	}

	[Fact]
	public void PackageListShowsFreeAndPurchasedPackages()
	{
		World.BootToIntro();
		Scene.ChangeTo("PackageScene");
		// The first visit opens the package tutorial popup; the revisit after the purchase finds
		// none.
		Assert.Equal("TutorialPackagePopup", Scene.CurrentPopupName());
		Scene.ClosePopup();
		var scene = Handler<PackageSceneHandler>();
		// Before any purchase only the free packages are listed, the purchased label's parent is
		// hidden, the store and original-free buttons show, and the star count is 0.
		Assert.Equal(new[] { "classic_starter", "classic_regular", "bonus" }, ActiveRows("PackageScene/scrollableArea/contentContainer"));
		Assert.False(scene.purchasedLabelBG.transform.parent.gameObject.activeSelf);
		Assert.True(scene.packageStore.gameObject.activeSelf);
		Assert.True(scene.originalFree.gameObject.activeSelf);
		Assert.Equal("0", scene.star.text);

		// Granting premium_packages1 adds 7x7mode1_pack and premium1b to the list. Level 0 with
		// best equal to its flow count earns 3 stars and level 1 at twice that earns 2, so the
		// header reads 5.
		PriveLio.Wallet.Gain("premium_packages1", 1);
		Level[] levels = PackageHelper.GetPackageByName("classic_starter").levelTables.levels;
		levels[0].record.best = levels[0].flows.Length;
		levels[1].record.best = levels[1].flows.Length * 2;
		// Leaving and entering again rebuilds the list from the new wallet and records.
		Scene.Back();
		Scene.ChangeTo("PackageScene");
		Assert.False(Scene.IsPopupOpen());
		Assert.Equal(new[] { "classic_starter", "classic_regular", "bonus", "7x7mode1_pack", "premium1b" }, ActiveRows("PackageScene/scrollableArea/contentContainer"));
		Assert.True(scene.purchasedLabelBG.transform.parent.gameObject.activeSelf);
		Assert.Equal("5", scene.star.text);

		// Row #4 is the fifth row, premium1b; its click opens that package's levels.
		World.Tap("PackageScene/scrollableArea/contentContainer/packageMold(Clone)#4", "OnClick_Self", "PackageScene/scrollableArea/contentContainer/packageMold(Clone)#4");
		Assert.Equal("LevelScene", Scene.CurrentSceneName());
		Assert.Equal("premium1b", DataContainer<Data.Root>.Data.currentPackage.name);

		// Once every set is bought the store banner goes; other apps have no original packages.
		PriveLio.Wallet.Gain("all_packages", 1);
		Scene.ChangeTo("PackageScene");
		Assert.False(Handler<PackageSceneHandler>().packageStore.gameObject.activeSelf);
		// BootToIntro takes an app id here, and the package scene of drawlinebridge hides the
		// original-free button.
		World.BootToIntro("drawlinebridge");
		Scene.ChangeTo("PackageScene");
		Assert.False(Handler<PackageSceneHandler>().originalFree.gameObject.activeSelf);
		World.NoErrors();
	}

	[Fact]
	public void OriginalPackagesListTheFreeOldOnes()
	{
		World.BootToIntro();
		Scene.ChangeTo("PackageScene");
		// The original-free button opens its own scene with the two old originals in order, so row
		// #1 is original2_old.
		World.Tap("PackageScene", "OnClickOriginalFree");
		Assert.Equal("OriginalPackageScene", Scene.CurrentSceneName());
		Assert.Equal(new[] { "original1_old", "original2_old" }, ActiveRows("OriginalPackageScene/scrollableArea/contentContainer"));
		World.Tap("OriginalPackageScene/scrollableArea/contentContainer/packageMold(Clone)#1", "OnClick_Self", "OriginalPackageScene/scrollableArea/contentContainer/packageMold(Clone)#1");
		Assert.Equal("LevelScene", Scene.CurrentSceneName());
		Assert.Equal("original2_old", DataContainer<Data.Root>.Data.currentPackage.name);
		World.NoErrors();
	}

	[Fact]
	public void LevelSelectShowsProgressAndOpensALevel()
	{
		World.BootToIntro();
		Data.Root root = DataContainer<Data.Root>.Data;
		Package starter = PackageHelper.GetPackageByName("classic_starter");
		Level first = starter.levelTables.levels[0];
		// Level 0 gets a perfect best. Level 1 is unlocked with best 2 × flows + 1, level 2 is
		// unlocked but unplayed, and the fourth slot stays inactive.
		first.record.best = first.flows.Length;
		starter.levelTables.levels[1].record.locked = false;
		starter.levelTables.levels[1].record.best = first.flows.Length * 2 + 1;
		starter.levelTables.levels[2].record.locked = false;
		// The current package set before the scene change decides which package LevelScene builds.
		root.currentPackage = starter;
		Scene.ChangeTo("LevelScene");

		LevelHandler[] slots = Enumerable.Range(0, 4).Select(i => World.Get<LevelHandler>("LevelScene/scrollPage/page0/level" + i)).ToArray();
		// The three slots expect three different colours for perfect, cleared and unplayed.
		Assert.Equal(new Color(0.88f, 0.29f, 0.36f), slots[0].upSprite.color);
		Assert.Equal(new Color(0.21f, 0.75f, 0.67f), slots[1].upSprite.color);
		Assert.Equal(new Color(0.86f, 0.60f, 0.13f), slots[2].upSprite.color);
		// A perfect best shows 3 stars and best 2 × flows + 1 shows 1.
		Assert.Equal(3, slots[0].stars.Count(s => s.activeSelf));
		Assert.Equal(1, slots[1].stars.Count(s => s.activeSelf));
		Assert.False(slots[3].gameObject.activeSelf);
		var scene = Handler<LevelSceneHandler>();
		// The header counts the stars earned, 3 + 1 = 4, out of 9 for the package.
		Assert.Equal("<color=#fbad25ff>4</color>/9", scene.star.text);
		// The cross-promotion strip stays hidden for a classic package; funny_bridge shows it.
		Assert.False(scene.crossPromotion.activeSelf);

		// Opening a level stores that same Level object as root.currentLevel and enters the puzzle
		// scene.
		World.Tap("LevelScene/scrollPage/page0/level1", "OnClickLevel");
		Assert.Equal("PuzzlePlayScene", Scene.CurrentSceneName());
		Assert.Same(starter.levelTables.levels[1], root.currentLevel);

		// The bonus package: all unlocked, 30 a page, the page kept in its record.
		root.currentPackage = PackageHelper.GetPackageByName("bonus");
		Scene.ChangeTo("LevelScene");
		// The bonus package spreads over two pages, so level30 starts page1 and level29 ends
		// page0. Its lock icon may be missing or hidden.
		Assert.Equal(2, scene.scrollPage.PageCount);
		Assert.True(World.Find("LevelScene/scrollPage/page1/level30").activeSelf);
		Assert.True(World.Find("LevelScene/scrollPage/page0/level29/lockIcon") == null || !World.Find("LevelScene/scrollPage/page0/level29/lockIcon").activeSelf);
		// Turning to page 1 shows that page's title and writes the page number into the package
		// record, which the restart reloads.
		scene.scrollPage.ChangePage(1, false, 0);
		Assert.Equal(root.currentPackage.levelTables.pages[1].title, scene.title.text);
		World.Restart();
		Assert.Equal(1, PackageHelper.GetPackageByName("bonus").record.page);

		DataContainer<Data.Root>.Data.currentPackage = PackageHelper.GetPackageByName("funny_bridge");
		Scene.ChangeTo("LevelScene");
		Assert.True(Handler<LevelSceneHandler>().crossPromotion.activeSelf);
		World.NoErrors();
	}

	[Fact]
	public void SettingsSwitchesThemeAndResetAreKept()
	{
		World.BootToIntro();
		Scene.ChangeTo("SettingScene");
		// Clicking the two toggles turns sound effects off, bringing the listener volume to 0, and
		// turns labels on.
		World.Find("SettingScene/sound").GetComponent<tk2dUIItem>().SimulateClick();
		World.Find("SettingScene/label").GetComponent<tk2dUIItem>().SimulateClick();
		Assert.Equal(0f, AudioListener.volume);
		// The theme switch applies at once: the theme name changes and the white check mark shows.
		World.Tap("SettingScene", "OnClickThemeWhite");
		Assert.Equal("White", BMThemeHelper.ThemeName);
		Assert.True(Handler<SettingSceneHandler>().themeWhiteCheck.activeSelf);
		Level level = PackageHelper.GetPackageByName("classic_starter").levelTables.levels[0];
		level.record.best = 4;
		// SaveContext stores the level record, so the relaunch reads best 4 back.
		level.SaveContext();

		World.Restart();
		Assert.Equal("White", BMThemeHelper.ThemeName);
		Assert.Equal(0f, AudioListener.volume);
		// After the relaunch the theme, volume, options and level record are all reloaded from
		// storage.
		Options.Record options = DataContainer<Data.Root>.Data.options.record;
		Assert.False(options.sfx);
		Assert.True(options.label);
		Assert.Equal(4, PackageHelper.GetPackageByName("classic_starter").levelTables.levels[0].record.best);

		Scene.ChangeTo("SettingScene");
		Assert.False(Handler<SettingSceneHandler>().sound.IsOn);
		// Reset first asks through a native dialog. Declining leaves best at 4, and accepting
		// clears it to 0 by the next launch.
		World.Tap("SettingScene", "OnClickReset");
		NativeDialog.Answer(false);
		Assert.Equal(4, PackageHelper.GetPackageByName("classic_starter").levelTables.levels[0].record.best);
		World.Tap("SettingScene", "OnClickReset");
		NativeDialog.Answer(true);
		World.Restart();
		Assert.Equal(0, PackageHelper.GetPackageByName("classic_starter").levelTables.levels[0].record.best);
		World.NoErrors();
	}

	[Fact]
	public void AchievementsCountPerfectPackages()
	{
		World.BootToIntro();
		// Making every classic_regular level perfect completes one package, so the text reads 1
		// out of all non-header packages.
		foreach (Level level in PackageHelper.GetPackageByName("classic_regular").levelTables.levels)
			level.record.best = level.flows.Length;
		Scene.ChangeTo("ObjectiveScene");
		var scene = Handler<ObjectiveSceneHandler>();
		Package[] packages = DataContainer<Data.Root>.Data.packageTables.packages.Where(p => !p.IsHeader()).ToArray();
		Assert.Equal(string.Format("<color=#ec4d5fff>1</color> / {0}", packages.Length), scene.objectiveText.text);
		// The active Objective rows list one package each, in table order with headers left out.
		Objective[] rows = World.Find("ObjectiveScene/scrollableArea/contentContainer").transform.Cast<Transform>()
			.Select(t => t.GetComponent<Objective>()).Where(o => o.gameObject.activeSelf).ToArray();
		Assert.Equal(packages, rows.Select(o => o.package).ToArray());
		World.NoErrors();
	}

	[Fact]
	public void AboutShowsVersionReviewHelpAndMail()
	{
		World.BootToIntro();
		World.Tap("IntroScene", "OnClick_about");
		Assert.Equal("v.3.0.0", Handler<AboutSceneHandler>().version.text);
		// Mail to us opens a mailto URL whose escaped text names the app, version and store.
		World.Tap("AboutScene", "OnClick_Form_btn_MailToUs");
		Assert.StartsWith("mailto:", Application.openedURLs.Last());
		Assert.Contains("DrawLineClassic%20v3.0.0%20GooglePlay", Application.openedURLs.Last());
		// Review app opens the review popup; its cancel closes it and leaves the About scene
		// current.
		World.Tap("AboutScene", "OnClick_Form_btn_ReviewApp");
		Assert.Equal("ReviewPopup", Scene.CurrentPopupName());
		World.Tap("ReviewPopup", "OnClickCancel");
		// How to play opens the tutorial, and Escape after a frame returns to the About scene.
		World.Tap("AboutScene", "OnClick_Form_btn_HowToPlay");
		Assert.Equal("TutorialScene", Scene.CurrentSceneName());
		Input.PressKey(KeyCode.Escape);
		Engine.Run(0.1f);
		Assert.Equal("AboutScene", Scene.CurrentSceneName());
		World.NoErrors();
	}

	[Fact]
	public void ThemeItemsFollowTheSwitch()
	{
		World.BootToIntro();
		// The themed objects are built by hand. Setting BMThemeHelper.ThemeName updates each of
		// them at once, with no scene reload.
		var go = new GameObject("item");
		var sprite = go.AddComponent<tk2dSprite>();
		var item = go.AddComponent<BMThemeSprite>();
		// A sprite item swaps both the sprite name and the colour for each theme name.
		item.themeItems = new[] {
			new ThemeItemSprite { themeName = "Black", spriteName = "bg_black", color = Color.black },
			new ThemeItemSprite { themeName = "White", spriteName = "bg_white", color = Color.white } };
		// A default item turns its own object on or off for each theme.
		var hidden = new GameObject("hidden").AddComponent<BMThemeDefault>();
		hidden.themeItems = new[] { new ThemeItem { themeName = "Black", enabled = true }, new ThemeItem { themeName = "White", enabled = false } };
		var buttonObject = new GameObject("button");
		// The fact never adds tk2dUIColorUpDown itself, yet reads it from the object once the
		// theme applies, with its down colour taken from the matching item.
		var button = buttonObject.AddComponent<BMThemeColorUpDown>();
		button.themeItems = new[] { new ThemeItemColorUpDown { themeName = "White", color = Color.red, downColor = Color.blue } };

		BMThemeHelper.ThemeName = "White";
		Assert.Equal("bg_white", sprite.spriteName);
		Assert.Equal(Color.white, sprite.color);
		Assert.False(hidden.gameObject.activeSelf);
		Assert.Equal(Color.blue, buttonObject.GetComponent<tk2dUIColorUpDown>().downColor);
		// Switching back to Black restores the black sprite and shows the hidden object again.
		BMThemeHelper.ThemeName = "Black";
		Assert.Equal("bg_black", sprite.spriteName);
		Assert.True(hidden.gameObject.activeSelf);
		World.NoErrors();
	}

	[Fact]
	public void SoundPoolsEffectsAndFadesMusic()
	{
		World.BootToIntro();
		Sound.Play("sfx3-btn-next");
		Sound.Play("fall-star");
		// Two effects leave three AudioSources, only two of them playing.
		AudioSource[] sources = Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().ToArray();
		Assert.Equal(3, sources.Length);
		Assert.Equal(2, sources.Count(s => s.isPlaying));
		Engine.Run(1.5f);
		// After 1.5 s a third effect plays without adding a fourth source.
		Sound.Play("sfx7-swape");
		Assert.Equal(3, Object.FindObjectsOfType(typeof(AudioSource)).Length);

		// Music fades up to the target 0.8 within 0.6 s. After StopBGM, 0.25 s in it is still
		// playing between 0.1 and 0.7, and 0.4 s later it has stopped. A new PlayBGM starts low
		// again.
		BMSound.Instance.PlayBGM("fall-star", 0.8f);
		Engine.Run(0.6f);
		Assert.Equal(0.8f, BMSound.Instance.VolumeOfBGM, 3);
		BMSound.Instance.StopBGM();
		Engine.Run(0.25f);
		Assert.True(BMSound.Instance.IsPlayingBGM());
		Assert.InRange(BMSound.Instance.VolumeOfBGM, 0.1f, 0.7f);
		Engine.Run(0.4f);
		Assert.False(BMSound.Instance.IsPlayingBGM());
		BMSound.Instance.PlayBGM("fall-star", 0.8f);
		Engine.Run(0.25f);
		Assert.InRange(BMSound.Instance.VolumeOfBGM, 0.1f, 0.7f);
		World.NoErrors();
	}
}
