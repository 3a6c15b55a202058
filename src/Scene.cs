/*
 * Static navigation over additively loaded scene roots. Load finds each root by name and caches
 * it. Switch, ShowOverlay and ShowPopup activate roots and call the handler interfaces on their
 * components, with a history stack for Back and a popup stack whose callbacks receive results.
 * Many calls begin with Heal, which resets every cached reference when the persistent SceneRunner
 * is gone. SceneRunner's Update drives Escape handling each frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Scene manager. Scenes, overlays and popups are loaded once through LoadLevelAdditive, found by
/// name and kept inactive while not shown. Changes are immediate; popups stack over the scene.
/// </summary>
public static class Scene
{
	class Popup
	{
		public GameObject root;
		public Action<object> callback;
	}

	public static bool allowOverLap = true;
	public static float SceneChangeTime = 0.0f;
	/// <summary>
	/// Off by default, so CheckEscape does nothing until it is set.
	/// </summary>
	public static bool EnableAndroidEscapeEvent = false;

	/// <summary>
	/// Root object per scene name. An entry whose object was destroyed compares equal to null and
	/// is loaded again by Load.
	/// </summary>
	static Dictionary<string, GameObject> roots = new Dictionary<string, GameObject>();
	/// <summary>
	/// Names of the scenes left through ChangeTo. Back pops them without pushing.
	/// </summary>
	static List<string> history = new List<string>();
	/// <summary>
	/// Popup stack, top last. The same root can appear more than once.
	/// </summary>
	static List<Popup> popups = new List<Popup>();
	static List<GameObject> overlays = new List<GameObject>();
	static GameObject current;
	static MessageBlock messageBlock;
	static SceneRunner runner;

	public static bool IsBlocked { get; private set; }

	public static Camera SceneCamera { get { return current == null ? null : FindCameraForObject(current); } }

	/// <summary>
	/// The top popup's camera, or the scene's when no popup is open.
	/// </summary>
	public static Camera PopupCamera { get { return IsPopupOpen() ? FindCameraForObject(popups[popups.Count - 1].root) : SceneCamera; } }

	#region Scene
	public static void ChangeTo(string name, object param = null)
	{
		Switch(name, param, true);
	}

	public static void Back(object param = null)
	{
		// Heal runs first, so history from a destroyed world is never replayed.
		Heal();
		if (history.Count == 0)
			return;

		string name = history[history.Count - 1];
		history.RemoveAt(history.Count - 1);
		Switch(name, param, false);
	}

	public static void ClearHistory()
	{
		history.Clear();
	}

	public static GameObject CurrentScene()
	{
		return current;
	}

	public static string CurrentSceneName()
	{
		return current == null ? null : current.name;
	}

	static void Switch(string name, object param, bool push)
	{
		// Changing to the current scene's name re-enters it: its name is pushed, it is left and
		// deactivated, then reactivated and entered again.
		GameObject next = Load(name);
		if (current != null)
		{
			if (push)
				history.Add(current.name);

			Call<IGameScene>(current, scene => scene.OnLeaveScene());
			current.SetActive(false);
		}

		current = next;
		next.SetActive(true);
		// DoDataExchange runs before the enter call, here and for overlays and popups.
		Call<IHandlerBase>(next, handler => handler.DoDataExchange());
		Call<IGameScene>(next, scene => scene.OnEnterScene(param));
	}
	#endregion

	#region Overlay
	public static void ShowOverlay(string name, object param = null)
	{
		GameObject root = Load(name);
		// Showing an open overlay again closes it first, so it gets leave before enter and is
		// listed once.
		if (overlays.Contains(root))
			CloseOverlay(name);

		overlays.Add(root);
		root.SetActive(true);
		Call<IHandlerBase>(root, handler => handler.DoDataExchange());
		Call<IUIOverlay>(root, overlay => overlay.OnEnterUIOveray(param));
	}

	public static void CloseOverlay(string name)
	{
		Heal();
		GameObject root;
		// Names never loaded, and overlays not shown, are ignored.
		if (!roots.TryGetValue(name, out root) || !overlays.Remove(root))
			return;

		Call<IUIOverlay>(root, overlay => overlay.OnLeaveUIOveray());
		root.SetActive(false);
	}
	#endregion

	#region Popup
	public static void ShowPopup(string name, object param = null, Action<object> callback = null)
	{
		GameObject root = Load(name);
		// Showing the same popup twice stacks two entries over one root.
		popups.Add(new Popup { root = root, callback = callback });
		root.SetActive(true);
		Call<IHandlerBase>(root, handler => handler.DoDataExchange());
		Call<IPopupWnd>(root, popup => popup.OnEnterPopup(param));
	}

	/// <summary>
	/// Closes the top popup, then hands the result to the callback of the one who opened it.
	/// </summary>
	public static void ClosePopup(object result = null)
	{
		Heal();
		if (popups.Count == 0)
			return;

		Popup popup = popups[popups.Count - 1];
		popups.RemoveAt(popups.Count - 1);
		Call<IPopupWnd>(popup.root, wnd => wnd.OnLeavePopup());
		// The root stays active while another entry for it remains lower in the stack.
		if (!popups.Exists(p => p.root == popup.root))
			popup.root.SetActive(false);

		// The callback runs after the popup has left, so it can open another popup.
		if (popup.callback != null)
			popup.callback(result);
	}

	public static bool IsPopupOpen()
	{
		Heal();
		return popups.Count > 0;
	}

	public static string CurrentPopupName()
	{
		return IsPopupOpen() ? popups[popups.Count - 1].root.name : null;
	}
	#endregion

	/// <summary>
	/// Sends the message to the shown scene, overlay or popup whose root holds a T.
	/// </summary>
	public static void SendMessage<T>(string method, object arg = null) where T : Component
	{
		Heal();
		// Search order is scene, then overlays in the order shown, then popups bottom to top. Only
		// the first root holding a T gets the message.
		List<GameObject> shown = new List<GameObject>(overlays);
		shown.AddRange(popups.ConvertAll(p => p.root));
		if (current != null)
			shown.Insert(0, current);

		foreach (GameObject root in shown)
		{
			if (root.GetComponent<T>() != null)
			{
				root.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
				return;
			}
		}
	}

	public static GameObject FindSceneRoot(GameObject go)
	{
		return go.transform.root.gameObject;
	}

	public static Camera FindCameraForObject(GameObject go)
	{
		GameObject root = FindSceneRoot(go);
		Camera cam = root.GetComponent<Camera>();
		// The camera on the root itself wins; otherwise the first camera found in its children.
		return cam != null ? cam : root.GetComponentInChildren<Camera>();
	}

	public static void SetBlur(Camera cam, bool enable, Color color)
	{
	}

	#region Block
	public static void BlockWithMsg(string msg, Camera cam)
	{
		ShowMessageBlock(msg, cam);
	}

	public static void UnBlock(Camera cam)
	{
		HideMessageBlock();
	}

	public static void LockWithMsg(string msg)
	{
		ShowMessageBlock(msg, PopupCamera);
	}

	public static void UnlockWithMsg()
	{
		HideMessageBlock();
	}

	static void ShowMessageBlock(string msg, Camera cam)
	{
		Heal();
		// The MessageBlock prefab is loaded from Resources once and reused. Heal drops the
		// reference when the world resets.
		if (messageBlock == null)
			messageBlock = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("MessageBlock"))).GetComponent<MessageBlock>();

		messageBlock.gameObject.SetActive(true);
		messageBlock.Text = msg;
		// A null camera falls back to Camera.main.
		messageBlock.Show(cam != null ? cam : Camera.main);
		IsBlocked = true;
	}

	static void HideMessageBlock()
	{
		// Hide is called only if a block is shown, but IsBlocked is cleared either way.
		if (IsBlocked && messageBlock != null)
			messageBlock.Hide();
		IsBlocked = false;
	}
	#endregion

	static GameObject Load(string name)
	{
		Heal();
		GameObject root;
		if (!roots.TryGetValue(name, out root) || root == null)
		{
			// The loaded scene's root object must carry the scene's name for GameObject.Find to
			// return it.
			Application.LoadLevelAdditive(name);
			root = GameObject.Find(name);
			roots[name] = root;
		}
		return root;
	}

	static void Call<T>(GameObject root, Action<T> action) where T : class
	{
		// Only components on the root itself are reached. Each one implementing T is called, in
		// GetComponents order.
		foreach (MonoBehaviour behaviour in root.GetComponents<MonoBehaviour>())
		{
			T handler = behaviour as T;
			if (handler != null)
				action(handler);
		}
	}

	/// <summary>
	/// The runner lives as long as the world: when it is gone, every object known here went with
	/// it, so the state starts over.
	/// </summary>
	static void Heal()
	{
		// A destroyed runner compares equal to null, which sets off the reset.
		if (runner != null)
			return;

		roots.Clear();
		history.Clear();
		popups.Clear();
		overlays.Clear();
		current = null;
		messageBlock = null;
		IsBlocked = false;

		GameObject go = new GameObject("+Scene");
		// DontDestroyOnLoad keeps the runner across level loads, so an ordinary scene change does
		// not reset this state.
		UnityEngine.Object.DontDestroyOnLoad(go);
		runner = go.AddComponent<SceneRunner>();
	}

	/// <summary>
	/// Escape goes to the top popup, else to the current scene.
	/// </summary>
	internal static void CheckEscape()
	{
		// Escape is ignored while a message block is up.
		if (!EnableAndroidEscapeEvent || IsBlocked || !Input.GetKeyDown(KeyCode.Escape))
			return;

		GameObject target = popups.Count > 0 ? popups[popups.Count - 1].root : current;
		if (target != null)
			target.SendMessage("OnEscape", null, SendMessageOptions.DontRequireReceiver);
	}
}

class SceneRunner : MonoBehaviour
{
	/// <summary>
	/// Polls Escape every frame for the scene manager.
	/// </summary>
	void Update()
	{
		Scene.CheckEscape();
	}
}
