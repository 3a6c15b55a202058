using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh world for each test: the stand-in engine reset, the game's static state that has no reset
/// of its own set back, a new data folder, then the boot objects of the start.
/// </summary>
public static class World
{
	// Types whose static state outlives Engine.Reset and has no reset of its own.
	static readonly Type[] Statics = {
		typeof(PackageHelper), typeof(PriveLio.Wallet), typeof(Messenger<bool>), typeof(Singleton<UnityEngine.SocialPlatforms.PPrefs.PPrefsSocialPlatform>),
		typeof(TutorialPopupHandler), typeof(TimeAttackPopupHandler), typeof(SocialInfo), typeof(CPManager), typeof(AutoSync),
		typeof(AdMobHelper), typeof(PoweruiManager), typeof(DotsAnimation), typeof(TableRecord),
		typeof(PromotionPlanner), typeof(Singleton<PackageContainer>),
	};

	// Each such field's first value: plain values come back, collections come back empty, others null.
	static readonly List<FieldInfo> Fields = new List<FieldInfo>();
	static readonly Dictionary<FieldInfo, object> Initial = new Dictionary<FieldInfo, object>();

	static World()
	{
		// The Playtomic stand-in stays in memory for the tests, whatever the environment says.
		Environment.SetEnvironmentVariable("PLAYTOMIC_DATA", null);
		foreach (Type type in Statics)
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!field.IsLiteral && !field.IsInitOnly)
				{
					Fields.Add(field);
					Initial[field] = field.GetValue(null);
				}
	}

	public static string Data { get; private set; }

	public static void Reset(string app = "drawlineclassic", bool keepData = false)
	{
		Engine.Reset();
		foreach (FieldInfo field in Fields)
		{
			object first = Initial[field];
			if (first == null || first is string || first.GetType().IsValueType)
				field.SetValue(null, first);
			else if (first is System.Collections.IEnumerable)
				field.SetValue(null, Activator.CreateInstance(first.GetType()));
			else
				field.SetValue(null, null);
		}
		if (!keepData)
		{
			Data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Data);
		}
		Application.persistentDataPath = Data;
		Resources.appFolder = app;
		Debug.errors.Clear();
	}

	/// <summary>
	/// Boots like the start and runs a few frames. The first boot of a data folder shows the tutorial.
	/// </summary>
	public static void Boot(string app = "drawlineclassic")
	{
		Reset(app);
		Program.Boot();
		Engine.Run(0.2f);
	}

	/// <summary>
	/// Quits and starts the same app again on the same data folder.
	/// </summary>
	public static void Restart(string app = "drawlineclassic")
	{
		PlayerPrefs.Save();
		Reset(app, true);
		Program.Boot();
		Engine.Run(0.2f);
	}

	/// <summary>
	/// Boots past the first launch into the intro menu (the tutorial closed, the update popup shown once).
	/// </summary>
	public static void BootToIntro(string app = "drawlineclassic")
	{
		Boot(app);
		Scene.SendMessage<TutorialSceneHandler>("Close");
		Engine.Run(0.2f);
		if (Scene.IsPopupOpen())
			Scene.ClosePopup();
		Engine.Run(0.2f);
	}

	public static GameObject Find(string path)
	{
		return Program.Find(path);
	}

	/// <summary>
	/// What a tap delivers: the message to the target, with the tapped item's tk2dUIItem (none when it is hidden or its collider is off).
	/// </summary>
	public static void Tap(string target, string method, string item = null)
	{
		Program.Send(target, method, item == null ? null : "@" + item);
		Engine.Run(0.1f);
	}

	public static T Get<T>(string path) where T : Component
	{
		return Find(path).GetComponent<T>();
	}

	public static void NoErrors()
	{
		Assert.True(Debug.errors.Count == 0, string.Join("\n", Debug.errors));
	}
}
