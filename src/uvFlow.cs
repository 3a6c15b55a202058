using UnityEngine;

public class uvFlow : MonoBehaviour {
	public float freq = 1f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		renderer.material.SetTextureOffset ("_MainTex", new Vector2(Time.time % 60f * freq, 0));
	}
}
