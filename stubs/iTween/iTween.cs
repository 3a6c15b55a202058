// Stand-in for iTween: ScaleFrom as a component on the target that eases its scale back (easeOutExpo) frame by frame.
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 from, to;
	float time, elapsed;

	public static void ScaleFrom(GameObject target, Vector3 amount, float time)
	{
		iTween t = target.AddComponent<iTween>();
		t.from = amount; t.to = target.transform.localScale; t.time = time;
		target.transform.localScale = amount;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed >= time) { transform.localScale = to; Destroy(this); return; }
		float e = 1 - Mathf.Pow(2, -10 * elapsed / time);
		transform.localScale = from + (to - from) * e;
	}
}
