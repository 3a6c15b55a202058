/*
 * Exercises the online features: Facebook sync through Playtomic leaderboard rows, reports to
 * Unity's social platform, native sharing, cross promotion, PowerUI notice pages and the review
 * prompt. The helpers seed and read backend rows for the current FB user and set and save level
 * bests. They also write local files or run a loopback HttpListener that answers every request
 * with one fixed body. Facts drive scenes through World and Scene, let time pass with Engine.Run,
 * and check merged records, wallet counts, PlayerPrefs keys, logs and the URLs or dialogs the app
 * produced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Data;
using PriveLio;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.PPrefs;
using Xunit;

/// <summary>
/// Facebook sync through the Playtomic backend, social reporting, sharing, cross promotion,
/// PowerUI pages and the review prompt.
/// </summary>
public class OnlineTests
{
	static Data.Root Root { get { return DataContainer<Data.Root>.Data; } }

	/// <summary>
	/// Returns the first package with that name; First throws when none matches.
	/// </summary>
	static Data.Package Package(string name)
	{
		return Root.packageTables.packages.First(p => p.name == name);
	}

	/// <summary>
	/// Finds the trial package by name, then its time attack entry of that length.
	/// </summary>
	static Data.TimeAttack TimeAttack(string package, int time)
	{
		return Root.packageTables.trialPackages.First(p => p.name == package).timeAttack.First(t => t.time == time);
	}

	/// <summary>
	/// Sets the bests of the first bests.Length levels in order, unlocks and saves each one, then
	/// syncs the package statistics so later reads see the new totals.
	/// </summary>
	static void SetBests(string package, params int[] bests)
	{
		Data.Package p = Package(package);
		for (int i = 0; i < bests.Length; i++)
		{
			p.levelTables.levels[i].record.best = bests[i];
			p.levelTables.levels[i].record.locked = false;
			p.levelTables.levels[i].SaveContext();
		}
		p.SyncStatistics();
	}

	// What another device of the same Facebook user left on the backend.
	static void Seed(string table, string field, string value)
	{
		// The row is keyed by FB.userId and the table and holds a single field. No callback is
		// passed.
		Playtomic.Leaderboards.Save(new PlayerScore { playerid = FB.userId, table = table, fields = new PDictionary { { field, value } } }, null);
	}

	/// <summary>
	/// Reads the field from the first row listed for the current user, or returns null. The value
	/// is only set if List calls back before it returns, since the method returns whatever is in
	/// value by then.
	/// </summary>
	static string Backend(string table, string field)
	{
		string value = null;
		Playtomic.Leaderboards.List(new PLeaderboardOptions { table = table, playerid = FB.userId }, (scores, count, response) => {
			if (scores.Count > 0) value = scores[0].fields[field].ToString();
		});
		return value;
	}

	static string Text(string path)
	{
		return World.Get<TextMesh>(path).text;
	}

	static string FileUrl(string name, string content)
	{
		// The file goes under World.Data, and AbsoluteUri turns its path into a file URI that URL
		// loaders can open.
		string path = Path.Combine(World.Data, name);
		File.WriteAllText(path, content);
		return new Uri(path).AbsoluteUri;
	}

	// A web server on this machine answering every request with the body; the requested paths are kept.
	static HttpListener Serve(string body, List<string> requests, out string url)
	{
		// Binding to port 0 lets the system pick a free port. The probe reads it and then stops so
		// the HttpListener can claim that URL.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		var listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		// A background task answers requests until the listener stops. Each raw URL is recorded
		// under a lock, because the test thread reads the list.
		Task.Run(() => {
			while (listener.IsListening)
			{
				HttpListenerContext context = listener.GetContext();
				lock (requests) requests.Add(context.Request.RawUrl);
				// Every request gets the same UTF-8 body, whatever its path.
				byte[] data = Encoding.UTF8.GetBytes(body);
				context.Response.OutputStream.Write(data, 0, data.Length);
				context.Response.Close();
			}
		});
		return listener;
	}

	// The intro menu entered again (DoDataExchange and OnEnterScene run anew).
	static void ReenterIntro()
	{
		// A second of frames after each change lets the scene's entry work finish.
		Scene.ChangeTo("SettingScene");
		Engine.Run(1f);
		Scene.ChangeTo("IntroScene");
		Engine.Run(1f);
	}

	[Fact]
	public void ConnectingInSettingsMergesBetterBestsAndLoggingOutForgetsTheUser()
	{
		World.BootToIntro();
		SetBests("classic_starter", 9);
		// The local level 0 best is 9 and the backend row holds 5,7,0. After connecting, the lower
		// 5 wins, levels 1 and 2 take 7 and 0, level 2 is unlocked, and the backend keeps 5,7,0.
		Seed("drawlineclassic_classic_starter", "moveCount", "5,7,0,");
		Scene.ChangeTo("SettingScene");
		Engine.Run(1f);
		Assert.Equal("btn_connect", World.Get<tk2dSprite>("SettingScene/facebookStateSprite").spriteName);

		World.Tap("SettingScene", "OnClickFacebook");
		Assert.Equal("Facebook Connect", Text("FacebookConnectPopup/title"));
		Assert.Contains("Draw Line Classic", Text("FacebookConnectPopup/message"));
		Assert.True(World.Find("FacebookConnectPopup/closeBtn").activeSelf);

		// The first OK connects and shows Success with the close button hidden. The second OK
		// closes the popup and unblocks the scene.
		World.Tap("FacebookConnectPopup", "OnClickOK");
		Assert.Equal("Success!", Text("FacebookConnectPopup/title"));
		Assert.False(World.Find("FacebookConnectPopup/closeBtn").activeSelf);
		Data.Level[] levels = Package("classic_starter").levelTables.levels;
		Assert.Equal(new[] { 5, 7, 0 }, levels.Select(l => l.record.best));
		Assert.False(levels[2].record.locked);
		Assert.Equal("5,7,0,", Backend("drawlineclassic_classic_starter", "moveCount"));

		World.Tap("FacebookConnectPopup", "OnClickOK");
		Assert.False(Scene.IsPopupOpen());
		Assert.False(Scene.IsBlocked);
		Assert.Equal("btn_logout", World.Get<tk2dSprite>("SettingScene/facebookStateSprite").spriteName);
		Assert.Equal("Local has just logged in", Text("SettingScene/loginedMessageParent/loginedMessage"));
		// The Facebook id is kept in PlayerPrefs, so the logged-in message still shows after the
		// restart.
		Assert.Equal(FB.userId, PlayerPrefs.GetString("MyFacebookId"));

		World.Restart();
		Scene.ChangeTo("SettingScene");
		Engine.Run(1f);
		Assert.True(World.Find("SettingScene/loginedMessageParent").activeSelf);
		// Logging out also takes two OKs. Afterwards the stored name is empty and the connect
		// sprite returns.
		World.Tap("SettingScene", "OnClickFacebook");
		Assert.Equal("Facebook Log out", Text("FacebookConnectPopup/title"));
		World.Tap("FacebookConnectPopup", "OnClickOK");
		Assert.Equal("Log out!", Text("FacebookConnectPopup/title"));
		World.Tap("FacebookConnectPopup", "OnClickOK");
		Assert.False(FB.IsLoggedIn);
		Assert.Equal("", PlayerPrefs.GetString("MyFacebookName"));
		Assert.Equal("btn_connect", World.Get<tk2dSprite>("SettingScene/facebookStateSprite").spriteName);
		Assert.False(World.Find("SettingScene/loginedMessageParent").activeSelf);
		World.NoErrors();
	}

	[Fact]
	public void ConnectingWithoutNetworkAlertsAndClosesThePopup()
	{
		World.BootToIntro();
		Scene.ChangeTo("SettingScene");
		Engine.Run(1f);
		World.Tap("SettingScene", "OnClickFacebook");
		// Reachability is cut only after the popup is open. OK then raises a network alert, closes
		// the popup and leaves the user logged out.
		Application.internetReachability = NetworkReachability.NotReachable;
		World.Tap("FacebookConnectPopup", "OnClickOK");
		Assert.Equal("Please check your network connection.", NativeDialog.Current.message);
		Assert.False(Scene.IsPopupOpen());
		Assert.False(FB.IsLoggedIn);
	}

	[Fact]
	public void AutoSyncMergesTimeAttackCountsAndPurchasesBothWaysEveryTenSeconds()
	{
		World.BootToIntro();
		// Before the restart the user is logged in, the local 5x5/60 count is 4 and adfree is
		// owned. The backend rows are seeded only after the restart.
		FB.Login("user_friends");
		TimeAttack("5x5", 60).record.count = 4;
		TimeAttack("5x5", 60).SaveContext();
		Wallet.Gain("adfree", 1);
		World.Restart();
		Seed("drawlineclassic_timeattack", "clearCount", "4x4:60=12,180=-1,300=-1,/5x5:60=2,180=-1,300=-1,/");
		Seed("purchase", "item", "premium_packages1,");

		// At 8 s nothing has merged. By 11 s a sync has run: 4x4/60 takes 12 from the backend,
		// 5x5/60 keeps the local 4, entries with no count stay -1, and premium_packages1 arrives.
		Engine.Run(8f);
		Assert.Equal(-1, TimeAttack("4x4", 60).record.count);
		Assert.Equal(0, Wallet.GetItemCount("premium_packages1"));

		Engine.Run(3f);
		Assert.Equal(12, TimeAttack("4x4", 60).record.count);
		Assert.Equal(4, TimeAttack("5x5", 60).record.count);
		Assert.Equal(-1, TimeAttack("4x4", 180).record.count);
		Assert.Equal(1, Wallet.GetItemCount("premium_packages1"));
		Assert.Equal(1, Wallet.GetItemCount("adfree"));
		// The backend time-attack text is rewritten with the merged counts. The purchase row now
		// lists both adfree and premium_packages1, compared after sorting.
		Assert.StartsWith("4x4:60=12,180=-1,300=-1,/5x5:60=4,", Backend("drawlineclassic_timeattack", "clearCount"));
		Assert.Equal(new[] { "adfree", "premium_packages1" }, Backend("purchase", "item").Split(',').Where(s => s != "").OrderBy(s => s));
		Assert.Equal("Local", PlayerPrefs.GetString("MyFacebookName"));

		World.Restart();
		// The merged values are saved locally, so a relaunch keeps them.
		Assert.Equal(12, TimeAttack("4x4", 60).record.count);
		Assert.Equal(1, Wallet.GetItemCount("premium_packages1"));
		World.NoErrors();
	}

	[Fact]
	public void AchievementsAreReportedOnceAndAgainWhenTheLeaderboardForcesThem()
	{
		World.BootToIntro();
		// Bests 4, 4 and 9 leave the starter package cleared but not perfect.
		SetBests("classic_starter", 4, 4, 9);
		var service = (UnityEngine.SocialPlatforms.Local)Social.Active;

		// With false, only newly reached achievements are reported, so a second call adds nothing
		// to the four.
		AchievementReporter.SyncAchievement(false);
		string[] reached = { "drawlineclassic.starter.clear", "drawlineclassic.clear.1", "drawlineclassic.perfect.1", "drawlineclassic.clear.3" };
		Assert.Equal(reached.OrderBy(s => s), service.progress.Select(p => p.Key).OrderBy(s => s));
		Assert.True(Package("classic_starter").record.isClear);
		Assert.False(Package("classic_starter").record.isPerfect);

		AchievementReporter.SyncAchievement(false);
		Assert.Equal(4, service.progress.Count);

		// The leaderboard tap signs in and forces a full report. Progress grows to 8 entries, and
		// a single score, the star sum over the starter levels, is posted.
		World.Tap("IntroScene", "OnClick_leaderBoard");
		Assert.True(Social.localUser.authenticated);
		Assert.Equal(8, service.progress.Count);
		int stars = Package("classic_starter").levelTables.levels.Sum(l => l.CountStar(l.record.best));
		Assert.Equal(new KeyValuePair<string, long>("drawlineclassic.total_stars", stars), service.scores.Single());
		Assert.Equal("leaderboard", service.lastShownUI);
		World.NoErrors();
	}

	[Fact]
	public void ScoresAndProgressKeptOfflineAreReplayedAfterSignIn()
	{
		World.BootToIntro();
		// Before sign-in both reports fail and are kept. The restart shows nothing reached the
		// platform yet.
		Assert.False(SocialInfoReporter.ReportScore(42, "drawlineclassic.total_stars"));
		Assert.False(SocialInfoReporter.ReportProgress(100, "drawlineclassic.clear.1"));
		World.Restart();
		var service = (UnityEngine.SocialPlatforms.Local)Social.Active;
		Assert.Empty(service.scores);

		bool? signedIn = null;
		// Signing in replays the kept score and progress and deletes their sync_lb_ and sync_ac_
		// keys. The next report succeeds directly.
		Platform.InitSocialPlatform(false, success => signedIn = success);
		Assert.True(signedIn);
		Assert.Equal(new KeyValuePair<string, long>("drawlineclassic.total_stars", 42), service.scores.Single());
		Assert.Equal(new KeyValuePair<string, double>("drawlineclassic.clear.1", 100), service.progress.Single());
		Assert.False(PlayerPrefs.HasKey("sync_lb_drawlineclassic.total_stars"));
		Assert.False(PlayerPrefs.HasKey("sync_ac_drawlineclassic.clear.1"));
		Assert.True(SocialInfoReporter.ReportScore(43, "drawlineclassic.total_stars"));

		// A device's game service answers after the report returns: the replay logs its answer.
		var late = new LateService();
		// With the late platform, both reports are still pending when InitSocialPlatform returns.
		// The log callback catches the Success lines written once the queued answers run.
		Social.Active = late;
		SocialInfoReporter.ReportScore(44, "drawlineclassic.total_stars");
		SocialInfoReporter.ReportProgress(100, "drawlineclassic.clear.1");
		var logs = new List<string>();
		Application.RegisterLogCallback((message, trace, type) => logs.Add(message));
		Platform.InitSocialPlatform(false, null);
		late.answers.ForEach(answer => answer());
		Assert.Contains("LeaderBoard Report sync_lb_drawlineclassic.total_stars Success.", logs);
		Assert.Contains("Achievement Progress sync_ac_drawlineclassic.clear.1 Success.", logs);
		Assert.DoesNotContain(logs, message => message.EndsWith("Fail."));
	}

	/// <summary>
	/// A social platform that signs in through a Local instance but holds each report's callback in
	/// answers until the test runs it with true.
	/// </summary>
	class LateService : ISocialPlatform
	{
		public readonly List<Action> answers = new List<Action>();
		readonly UnityEngine.SocialPlatforms.Local local = new UnityEngine.SocialPlatforms.Local();
		public ILocalUser localUser { get { return local.localUser; } }
		public void Authenticate(ILocalUser user, Action<bool> callback) { local.Authenticate(user, callback); }
		public void ReportScore(long score, string board, Action<bool> callback) { answers.Add(() => callback(true)); }
		public void ReportProgress(string id, double progress, Action<bool> callback) { answers.Add(() => callback(true)); }
		public void ShowAchievementsUI() { }
		public void ShowLeaderboardUI() { }
	}

	[Fact]
	public void EditorGameServiceKeepsBestScoresAndProgressInPlayerPrefs()
	{
		World.BootToIntro();
		// Before sign-in the PlayerPrefs platform rejects the report.
		Social.Active = Singleton<PPrefsSocialPlatform>.Instance;
		bool? reported = null;
		Social.ReportScore(3, "drawlineclassic.total_stars", ok => reported = ok);
		Assert.False(reported);

		// Three bests of 4 are all perfect, as starter.perfect reaches 100. That makes 9 stars,
		// and the later lower report of 2 doesn't replace the stored 9.
		SetBests("classic_starter", 4, 4, 4);
		World.Tap("IntroScene", "OnClick_leaderBoard");
		Social.ReportScore(2, "drawlineclassic.total_stars", ok => reported = ok);
		Assert.True(reported);

		World.Restart();
		Assert.Equal("9", PlayerPrefs.GetString(PPrefsSocialPlatform.ScoreKey + "drawlineclassic.total_stars"));
		Assert.Equal(100f, PlayerPrefs.GetFloat(PPrefsSocialPlatform.ProgressKey + "drawlineclassic.starter.perfect"));
		Assert.Equal(0f, PlayerPrefs.GetFloat(PPrefsSocialPlatform.ProgressKey + "drawlineclassic.regular.clear"));
		World.NoErrors();
	}

	[Fact]
	public void ShareTextIsBuiltFromTheAppsShareTable()
	{
		World.BootToIntro("drawlinebranch");
		// The share text comes from the branch app's share table, and a Flurry event is logged
		// with the share type. Without a share type, the second call shares nothing.
		SocialInfo.ShowShare(new[] { "Starter Package level 3" }, "PerfectClear", "result");
		Assert.Equal(("Perfect Clear!", "I cleared Starter Package level 3 perfectly in Draw Line Branch!\nCan you do it too? "
			+ "https://play.google.com/store/apps/details?id=com.example.drawlinebranch"), Etcetera.shares.Last());
		Assert.Equal("BMLog_Share_PerfectClear", FlurryAgent.events.Last().name);
		int shares = Etcetera.shares.Count;
		SocialInfo.ShowShare(new[] { "Starter Package level 3" });
		Assert.Equal(shares, Etcetera.shares.Count);

		// After the store switch to Amazon, the time attack popup's share uses the Amazon link and
		// fills in the count 7 and the 4x4 one-minute entry.
		Context.UncleBill.storeType = PlatformContext.StoreType.AmazonStore;
		Data.Package trial = Root.packageTables.trialPackages.First(p => p.name == "4x4");
		Root.currentTimeAttackPacakge = trial;
		trial.currentTimeAttack = trial.timeAttack[0];
		trial.currentTimeAttack.record.count = 7;
		Scene.ShowPopup("TimeAttackPopup", true);
		Engine.Run(0.5f);
		World.Tap("TimeAttackPopup", "OnClickFBShare");
		Assert.Equal(("Time Attack Record", "I cleared 7 levels in the 4x4-1min time attack of Draw Line Branch!\nCan you beat it? "
			+ "http://www.amazon.com/gp/mas/dl/android?p=com.example.drawlinebranch"), Etcetera.shares.Last());
		World.NoErrors();
	}

	[Fact]
	public void CrossPromotionDialogAndIconsComeFromTheServersAnswers()
	{
		World.BootToIntro();
		Assert.Null(NativeDialog.Current);
		var requests = new List<string>();
		string url;
		// The server answers every request with one promotion. The app's request carries a JSON
		// data query with its public key, version and store.
		HttpListener server = Serve("[{\"title\":\"Draw Line Bridge\",\"coment\":\"Bridges!\",\"clickUrl\":\"market%3A%2F%2Fdetails%3Fid%3Dbridge\"}]", requests, out url);
		CPManager.cpDialogURL = url + "alert";
		ReenterIntro();
		server.Stop();
		Assert.Equal("Draw Line Bridge | Bridges!", NativeDialog.Current.title + " | " + NativeDialog.Current.message);
		var query = (System.Collections.Hashtable)MiniJSON.jsonDecode(WWW.UnEscapeURL(requests.Single().Substring("/alert?data=".Length)));
		Assert.Equal(new object[] { "drawlineclassic", "3.0.0", "GooglePlay" }, new[] { query["publickey"], query["version"], query["store"] });
		// Accepting opens the unescaped click URL. Entering the intro again shows no second
		// dialog.
		NativeDialog.Answer(true);
		Assert.Equal("market://details?id=bridge", Application.openedURLs.Last());
		ReenterIntro();
		Assert.Null(NativeDialog.Current);

		// Two icon slots stay hidden until icons load. The icon list, read from a file, has one
		// real image and one missing image.
		var icon = new GameObject("icon");
		icon.AddComponent<tk2dUIItem>();
		icon.AddComponent<CPIconManager>();
		var broken = new GameObject("broken");
		broken.AddComponent<tk2dUIItem>();
		broken.AddComponent<CPIconManager>();
		Engine.Step();
		Assert.False(icon.renderer.enabled);
		string image = FileUrl("icon.png", "png");
		CPManager.cpIconURL = FileUrl("icons.json", "[{\"imgUrl\":\"" + WWW.EscapeURL(image) + "\",\"clickUrl\":\"market%3A%2F%2Fdetails%3Fid%3Dbranch\"},"
			+ "{\"imgUrl\":\"" + WWW.EscapeURL(image + ".missing") + "\",\"clickUrl\":\"market%3A%2F%2Fdetails%3Fid%3Dbridge\"}]");
		CPManager.ShowCPIcon();
		Engine.Run(0.2f);
		// The slot named icon gets its renderer and a BoxCollider. The broken slot stays hidden
		// with no collider, and a click on icon opens its URL.
		Assert.True(icon.renderer.enabled);
		Assert.NotNull(icon.GetComponent<BoxCollider>());
		Assert.False(broken.renderer.enabled);
		Assert.Null(broken.GetComponent<BoxCollider>());
		icon.GetComponent<tk2dUIItem>().SimulateClick();
		Assert.Equal("market://details?id=branch", Application.openedURLs.Last());
		World.NoErrors();
	}

	[Fact]
	public void CrossPromotionSlotsOpenTheOtherAppsInTheStore()
	{
		World.BootToIntro();
		Root.currentPackage = Package("funny_branch");
		Scene.ChangeTo("LevelScene");
		Engine.Run(1f);
		// Each slot opens another app's store page, and the link scheme follows
		// Context.BMPlatform.storeType.
		World.Find("LevelScene/crossPromotion/apps0").SendMessage("OnClick");
		Assert.Equal("market://details?id=com.privelio.flowlinebranch", Application.openedURLs.Last());
		Context.BMPlatform.storeType = PlatformContext.StoreType.AmazonStore;
		World.Find("LevelScene/crossPromotion/apps1").SendMessage("OnClick");
		Assert.Equal("amzn://apps/android?p=com.privelio.flowlinebridge", Application.openedURLs.Last());
	}

	[Fact]
	public void NoticePageShowsOverTheIntroAndTheBackKeyClosesItFirst()
	{
		World.BootToIntro();
		// A notice URL read from a file shows over the intro on entry. The first Escape only
		// closes it, and the second asks to quit.
		PoweruiManager.noticeURL = FileUrl("notice.html", "<html><body>Maintenance tonight</body></html>");
		ReenterIntro();
		Assert.True(PoweruiManager.isDisplayed);
		Assert.Contains("Maintenance tonight", PowerUI.UI.Html);

		Input.PressKey(KeyCode.Escape);
		Engine.Run(0.1f);
		Assert.False(PoweruiManager.isDisplayed);
		Assert.Null(NativeDialog.Current);
		Input.PressKey(KeyCode.Escape);
		Engine.Run(0.1f);
		Assert.Equal(Locale.GetString("IDM_QUIT"), NativeDialog.Current.title);

		// Opening a page while the scene is locked with a message releases the lock within 0.2 s.
		Scene.LockWithMsg("Loading");
		PoweruiManager.OpenURL(FileUrl("ad.html", "<p>Ad</p>"), "interstitial", false);
		Engine.Run(0.2f);
		Assert.False(Scene.IsBlocked);
	}

	[Fact]
	public void DebugScreenBuildsAndroidButtons()
	{
		World.BootToIntro();
		// PlatformTest draws GUI buttons on Main, and pressing Destroy Banner hides the banner.
		World.Find("Main").AddComponent<PlatformTest>();
		GUILayout.Press("Destroy Banner");
		Engine.Run(0.1f);
		Assert.False(AdMobHelper.IsBannerVisible);
	}

	[Fact]
	public void SessionsAreCountedAndAgreeingToReviewOpensTheStore()
	{
		World.BootToIntro();
		World.Restart();
		// Each launch counts a session, so boot plus restart gives 2.
		Assert.Equal(2, PlayerPrefs.GetInt("SessionCount"));
		// ShowReview asks through a native dialog, and a yes sets EverAgreedReview to 1 after a
		// frame.
		World.Find("Main").SendMessage("ShowReview");
		Assert.Equal(Locale.GetString("IDM_USER"), NativeDialog.Current.title);
		NativeDialog.Answer(true);
		Engine.Step();
		Assert.Equal(1, PlayerPrefs.GetInt("EverAgreedReview"));
		World.NoErrors();
	}
}
