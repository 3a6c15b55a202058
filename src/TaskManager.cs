using UnityEngine;
using System.Collections;

/// <summary>
/// Runs coroutines for code that has no MonoBehaviour of its own.
/// </summary>
public static class TaskManager
{
	static TaskRunner runner;

	public static Coroutine StartCoroutine(IEnumerator routine)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("+TaskManager");
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<TaskRunner>();
		}
		return runner.StartCoroutine(routine);
	}
}

class TaskRunner : MonoBehaviour
{
}
