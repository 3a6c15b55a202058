/*
 * Checks the game's visual effects and small widgets by booting or resetting the World, advancing
 * the Engine by single steps or by seconds, and reading back positions, scales, colours, sprite
 * names and text. Two helpers count the components on active objects and gather the components
 * under an object, inactive ones included, so hidden pooled items still show up. Most tests end
 * with World.NoErrors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsTests
{
	/// <summary>
	/// Counts items whose own object is active (activeSelf), so an item under an inactive parent
	/// still counts.
	/// </summary>
	static int Active(IEnumerable<Component> items)
	{
		return items.Count(c => c.gameObject.activeSelf);
	}

	/// <summary>
	/// Passes true so that components on inactive objects are included too.
	/// </summary>
	static T[] Under<T>(GameObject go)
	{
		return go.GetComponentsInChildren(typeof(T), true).Cast<T>().ToArray();
	}

	[Fact]
	public void BackgroundKeepsItsBarsMovingFromOnePool()
	{
		World.Boot();
		BGHandler bg = World.Get<BGHandler>("Main");
		BMRecycler[] bars = Under<BMRecycler>(bg.gameObject);
		Assert.Equal(bg.genCount, bars.Length);
		// Bar 1's expected tint is flow colour 1 divided by 5 on every channel, alpha included,
		// with alpha then set back to 1; for example (1, 0.5, 0, 1) gives (0.2, 0.1, 0, 1).
		Color tint = Data.Const.FlowColors[1] / 5f;
		tint.a = 1f;
		Assert.Equal(tint, bars[1].GetComponent<tk2dSprite>().color);

		Engine.Run(bg.genCount);
		Assert.Equal(bg.genCount, Active(bars));
		// Every first run is over by now; each finished bar was hidden and taken again.
		Engine.Run(bg.moveTimeMax + 2f);
		Assert.Equal(bg.genCount, Active(bars));
		// The same component instances are still the children, so no new bars were made.
		Assert.Equal(bars, Under<BMRecycler>(bg.gameObject));
		Vector3[] before = bars.Select(s => s.transform.position).ToArray();
		Engine.Step();
		// One more step moves every bar, so no bar sits idle.
		Assert.All(bars.Zip(before), p => Assert.NotEqual(p.Second, p.First.transform.position));
		World.NoErrors();
	}

	[Fact]
	public void LostStarFallsThenHides()
	{
		World.BootToIntro();
		Scene.ShowOverlay("TopPlayOverlay", "PuzzlePlayScene");
		Engine.Step();
		StarEffect[] stars = World.Get<TopPlayOverlayHandler>("TopPlayOverlay").stars;
		Assert.Equal(stars.Length, Active(stars));
		StarEffect last = stars[stars.Length - 1];
		// Kept to compare with the star's place during its fall and after it hides.
		Vector3 start = last.star.transform.localPosition;

		// Progress one below the star count takes away only the last star.
		Scene.SendMessage<TopPlayOverlayHandler>("ChangedProgress", stars.Length - 1);
		Engine.Run(0.4f);
		Assert.True(last.Visible);
		Assert.True(last.star.transform.localPosition.y < start.y - 0.5f);
		Assert.True(last.star.GetComponent<tk2dSprite>().color.a < 1f);
		// By 0.8 seconds the fall is over: the star is hidden, back at its start position, and its
		// backround sprite is white again.
		Engine.Run(0.4f);
		Assert.False(last.Visible);
		Assert.Equal(start, last.star.transform.localPosition);
		Assert.Equal(Color.white, last.backround.GetComponent<tk2dSprite>().color);
		Assert.Equal(stars.Length - 1, Active(stars));

		// Restoring full progress shows the star again at once, with no engine step in between.
		Scene.SendMessage<TopPlayOverlayHandler>("ChangedProgress", stars.Length);
		Assert.True(last.Visible);
		World.NoErrors();
	}

	[Fact]
	public void DotsOvershootThenSettle()
	{
		World.Reset();
		GameObject dot = new GameObject("dot");
		DotsAnimation.MoveTo(dot, DotsAnimation.DIRECTION.UP, 3f, 0.2f);
		// After 0.15 seconds the dot is marked as animating but has not moved from y 0.
		Engine.Run(0.15f);
		Assert.True(DotsAnimation.isAnimating);
		Assert.Equal(0f, dot.transform.position.y);

		List<float> ys = new List<float>();
		for (int i = 0; i < 60; i++)
		{
			Engine.Step();
			ys.Add(dot.transform.position.y);
		}
		// The highest of the 60 sampled y values must pass 3.1 and a later sample must drop below
		// 2.96, which shows an overshoot and a swing back before y settles at 3 to four decimals.
		int peak = ys.IndexOf(ys.Max());
		Assert.True(ys[peak] > 3.1f);
		Assert.True(ys.Skip(peak).Min() < 2.96f);
		Assert.Equal(3f, ys.Last(), 4);
		Assert.Equal(0f, dot.transform.position.x);
		Assert.False(DotsAnimation.isAnimating);
		// When the move ends, the static animateObjects list is empty again.
		Assert.Empty(DotsAnimation.animateObjects);
	}

	[Fact]
	public void PackageRowsShowClearStepsInTheModesArt()
	{
		World.BootToIntro("drawlinebranch");
		Data.Package[] packages = DataContainer<Data.Root>.Data.packageTables.packages;
		// The scores are set before the tap that opens PackageScene, so the rows there show them.
		packages.First(p => p.name == "branch_starter").record.scoreCurrent = 2;
		packages.First(p => p.name == "bonus").record.scoreCurrent = 1;
		World.Tap("IntroScene", "OnClick_turns", "IntroScene/scrollPage/playModes1");
		// Only the rows on active objects count, keyed by package name.
		Dictionary<string, PackageRow> rows = Under<PackageRow>(World.Find("PackageScene")).Where(r => r.gameObject.activeInHierarchy).ToDictionary(r => r.data.name);

		// 2 of 3 levels light 2 of 3 steps; 1 of 31 still lights one; none lights none.
		foreach (var expect in new Dictionary<string, int> { { "branch_starter", 2 }, { "bonus", 1 }, { "branch_regular", 0 } })
		{
			Transform row = rows[expect.Key].transform;
			BMGauge gauge = row.Find("freePackGauge").GetComponent<BMGauge>();
			Assert.True(gauge.gameObject.activeSelf);
			// Step i is lit exactly when i is below the expected count: for 2, steps 0 and 1 are
			// on and step 2 is off.
			Assert.Equal(Enumerable.Range(0, 3).Select(i => i < expect.Value), gauge.steps.Select(s => s.activeSelf));
			PackageProgress art = row.Find("freePackSprite").GetComponent<PackageProgress>();
			// The background and every fill sprite carry the branch art names.
			Assert.Equal("bg_progressbar_branch", art.background.spriteName);
			Assert.All(art.sprites, s => Assert.Equal("progressbar_branch", s.spriteName));
		}
		World.NoErrors();
	}

	[Fact]
	public void BannerPlacesItsCheckLeftOfTheText()
	{
		World.Reset();
		GameObject go = new GameObject("banner");
		tk2dTextMesh text = go.AddComponent<tk2dTextMesh>();
		TextBannerHandler banner = go.AddComponent<TextBannerHandler>();
		banner.imgCheck = new GameObject("check").AddComponent<tk2dSprite>();
		banner.imgCheck.transform.parent = go.transform;
		// The check starts right of centre at y 0.25; only its x should change.
		banner.imgCheck.transform.localPosition = new Vector3(1f, 0.25f, 0f);
		Engine.Step();

		banner.setStoreBanner();
		Assert.Equal("Buy any level pack and remove Ads.", text.text);
		float width = text.GetMeshDimensionsForString(text.text).x;
		// The expected x is half the text width to the left plus 0.5 more. With the stub's 0.3 per
		// character, the 34 characters give a width of 10.2 and an x of -5.6.
		Assert.Equal(new Vector3(-width / 2f - 0.5f, 0.25f, 0f), banner.imgCheck.transform.localPosition);

		HashSet<string> shown = new HashSet<string>();
		// Across 200 calls, the package banner must show every package message and no other text.
		for (int i = 0; i < 200; i++)
		{
			banner.setPackageBanner();
			shown.Add(text.text);
		}
		Assert.Equal(banner.packageMessages.OrderBy(m => m), shown.OrderBy(m => m));
		banner.setHintBanner();
		// The hint text must be found in storeHintMessage.
		Assert.Contains(text.text, banner.storeHintMessage);
	}

	[Fact]
	public void CircularQueneDropsItsOldestPastTheCap()
	{
		// With a cap of 3, adding 1 to 5 drops 1 and 2 and leaves 3, 4, 5 oldest first; Pop then
		// takes the newest, 5.
		CircularQuene<int> queue = new CircularQuene<int>(3);
		for (int i = 1; i <= 5; i++)
			queue.Add(i);
		Assert.Equal(new[] { 3, 4, 5 }, queue);
		Assert.Equal(5, queue.Pop());
		Assert.Equal(new[] { 3, 4 }, queue);
	}

	[Fact]
	public void IntroPagesScaleByTheirDistanceAndMenusShowTooltipsWhileHeld()
	{
		World.BootToIntro();
		Transform[] pages = Enumerable.Range(0, 3).Select(i => World.Find("IntroScene/scrollPage/playModes" + i).transform).ToArray();
		// The centre page is full size and its neighbours 0.6. After tapping page 0 and waiting
		// 0.3 s, pages 0, 1 and 2 read 1, 0.6 and 0.2, so the scale falls by 0.4 for each page of
		// distance. The rounding to 3 places absorbs float error.
		Assert.Equal(new[] { 0.6f, 1f, 0.6f }, pages.Select(p => (float)System.Math.Round(p.localScale.x, 3)));
		World.Tap("IntroScene", "OnClick_turns", "IntroScene/scrollPage/playModes0");
		Engine.Run(0.3f);
		Assert.Equal(new[] { 1f, 0.6f, 0.2f }, pages.Select(p => (float)System.Math.Round(p.localScale.x, 3)));

		GameObject tooltip = World.Find("IntroScene/menuMain/setting/tooltip");
		Assert.False(tooltip.activeSelf);
		// The tooltip shows only while the menu is held: the down event shows it and the up event
		// hides it.
		World.Tap("IntroScene", "OnDownMenu", "IntroScene/menuMain/setting");
		Assert.True(tooltip.activeSelf);
		World.Tap("IntroScene", "OnUpMenu", "IntroScene/menuMain/setting");
		Assert.False(tooltip.activeSelf);
		World.NoErrors();
	}

	[Fact]
	public void SceneBlocksShowAFadingSpinningMessage()
	{
		World.BootToIntro();
		Scene.BlockWithMsg("Wait", Scene.SceneCamera);
		Engine.Run(0.5f);
		MessageBlock block = World.Get<MessageBlock>("IntroScene/MessageBlock(Clone)");
		Assert.True(Scene.IsBlocked);
		Assert.Equal("Wait", block.Text);
		// After 0.5 s the plane's alpha has reached fadeTarget to 3 decimals and the circle has
		// turned.
		Assert.Equal(block.fadeTarget, block.plane.renderer.material.color.a, 3);
		Assert.NotEqual(0f, block.circle.transform.localEulerAngles.z);
		Assert.Equal(new Vector3(0, 0, 1), block.transform.localPosition);
		Scene.UnBlock(Scene.SceneCamera);
		Engine.Run(0.5f);
		Assert.False(block.gameObject.activeSelf);

		// The leaderboard signs in behind a block, then shows the board.
		World.Tap("IntroScene", "OnClick_leaderBoard");
		Assert.Equal("Loading", block.Text);
		Assert.True(block.gameObject.activeSelf);
		// The Loading block is visible while Scene.IsBlocked stays false.
		Assert.False(Scene.IsBlocked);
		Engine.Run(0.5f);
		Assert.False(block.gameObject.activeSelf);
		// The default Local platform records the last view it was asked to show, so the cast holds
		// while no other platform is set.
		Assert.Equal("leaderboard", ((UnityEngine.SocialPlatforms.Local)Social.Active).lastShownUI);
		World.NoErrors();
	}

	[Fact]
	public void PlainWidgetsWorkOnTheirObjects()
	{
		World.Reset();
		GameObject go = new GameObject("widgets"), back = new GameObject("back");
		go.AddComponent<MeshRenderer>();
		go.AddComponent<AndroidBackDelete>().backButtons = new[] { back };
		go.AddComponent<uvFlow>().freq = 0.5f;
		CoinCtrl coin = go.AddComponent<CoinCtrl>();
		coin.textMoney = new GameObject("money").AddComponent<tk2dTextMesh>();
		PriveLio.Wallet.GainGameMoney(2);
		// After one second the back button is hidden, the texture offset with freq 0.5 has reached
		// 0.5, and the coin text reads x2.
		Engine.Run(1f);
		Assert.False(back.activeSelf);
		Assert.Equal(0.5f, go.renderer.material.GetTextureOffset("_MainTex").x, 2);
		Assert.Equal("x2", coin.textMoney.text);

		PriveLio.Wallet.GainGameMoney(3);
		// The text follows each gain at once, with no step needed, and the total is now 5.
		Assert.Equal("x5", coin.textMoney.text);
		// Once the coin is destroyed and a step has passed, further gains leave the text at x5.
		Object.Destroy(coin);
		Engine.Step();
		PriveLio.Wallet.GainGameMoney(1);
		Assert.Equal("x5", coin.textMoney.text);
		World.NoErrors();
	}
}
