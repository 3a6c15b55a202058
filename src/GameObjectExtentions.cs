using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Fades of a renderer's material alpha, and a steady spin for loading circles.
/// </summary>
public static class GameObjectExtentions
{
	public static void FadeIn(this GameObject go, float duration, float alpha = 1.0f)
	{
		Material material = go.renderer.material;
		HOTween.Kill(material);
		go.SetActive(true);

		Color color = material.color;
		color.a = 0.0f;
		material.color = color;
		color.a = alpha;
		HOTween.To(material, duration, new TweenParms().Prop("color", color));
	}

	/// <summary>
	/// deactivate hides the object once transparent; onComplete runs after that.
	/// </summary>
	public static void FadeOut(this GameObject go, float duration, bool deactivate = true, System.Action onComplete = null)
	{
		Material material = go.renderer.material;
		HOTween.Kill(material);

		Color color = material.color;
		color.a = 0.0f;
		HOTween.To(material, duration, new TweenParms().Prop("color", color).OnComplete(() => {
			if (deactivate)
				go.SetActive(false);
			if (onComplete != null)
				onComplete();
		}));
	}

	/// <summary>
	/// Spins the object around its z axis, speed tens of degrees a second, while it is active.
	/// </summary>
	public static void Round(this GameObject go, float speed)
	{
		Rounder rounder = go.GetComponent<Rounder>();
		if (rounder == null)
			rounder = go.AddComponent<Rounder>();
		rounder.speed = speed;
	}
}

public class Rounder : MonoBehaviour
{
	public float speed;

	void Update()
	{
		transform.Rotate(0.0f, 0.0f, -speed * 10.0f * Time.deltaTime);
	}
}
