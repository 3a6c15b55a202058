using UnityEngine;

/// <summary>
/// Hides every listed back button once at start. Nothing here shows them again.
/// </summary>
public class AndroidBackDelete : MonoBehaviour
{
	public GameObject[] backButtons;

	// Use this for initialization
	void Start()
	{
		foreach (GameObject backButton in backButtons)
		{
			backButton.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
