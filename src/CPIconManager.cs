/*
 * Shows one cross-promotion icon as a textured quad that stays hidden until its image arrives.
 * Start builds the quad, hides it, sends clicks from the tk2dUIItem to OnClickADIcon and queues
 * the object with CPManager. CPManager later calls SetCPIcon with a response table: the click URL
 * is stored at once, and the image downloads in a coroutine. Only a successful download applies
 * the texture, adds a collider and shows the renderer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriveLio;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class CPIconManager : MonoBehaviour
{
	private Color[] colors;
	public string targetURL;
	
	/// <summary>
	/// With scale one the quad spans -1 to 1 on both axes, so the corners are (-1,-1), (-1,1),
	/// (1,-1) and (1,1).
	/// </summary>
	private Rect region = new Rect(-1f,-1f,2f,2f); // size of the object
	
	private Rect uv = new Rect(0,0,1,1);
	
	Vector3 scale = Vector3.one;
	
    // Use this for initialization
	void Start ()
	{
		BuildMesh();
		renderer.enabled = false;
		// A tk2dUIItem must be on this object, or the next line throws a NullReferenceException.
		tk2dUIItem item = gameObject.GetComponent<tk2dUIItem>();
		item.sendMessageTarget = this.gameObject;
		item.SendMessageOnClickMethodName = "OnClickADIcon";
		CPManager.OpenCPIcon(gameObject);
	}
	
	// Update is called once per frame
	void Update () {	
	}
	
    // On Enable
	void OnEnable ()
	{
	}
	
    // On Disable
	void OnDisable ()
	{
	}
	
    // Open Click ADIcon
	void OnClickADIcon(){
		Application.OpenURL(targetURL);
	}
	
    // Disable Cross Promotion Icon
    public void DisableObject () {
		gameObject.SetActive(false);
    }
	
    // Set Cross Promotion Icon
	public void SetCPIcon (Hashtable response) {
		// The response must contain both imgUrl and clickUrl, because a missing key yields null
		// and ToString then throws.
		StartCoroutine(setIconImage(WWW.UnEscapeURL(response["imgUrl"].ToString())));
		targetURL = WWW.UnEscapeURL(response["clickUrl"].ToString());
	}
	
    // Set Cross Promotion Icon Image
	public IEnumerator setIconImage(string url){
		WWW www = new WWW(url);
		yield return www;
		// When the download fails, the icon stays hidden and has no collider, so it can never be
		// clicked.
		if (www.error != null) yield break;
		renderer.material.mainTexture = www.texture;
		renderer.material.shader = Shader.Find("tk2d/BlendVertexColor");
		// The collider is added only after the texture is set, and tk2dUIItem then fits its size
		// to the now visible quad.
		gameObject.AddComponent<BoxCollider>();
		gameObject.GetComponent<tk2dUIItem>().UpdateDefaultColliderSize();
		renderer.enabled = true;
	}
	
    // Build Cross Promotion Icon
	public void BuildMesh () {
		var meshFilter = gameObject.GetComponent<MeshFilter>();
		var mesh = new Mesh();
		mesh.vertices = new Vector3[] {
			Vector3.right * region.xMin * scale.x + Vector3.up * region.yMin * scale.y,
			Vector3.right * region.xMin * scale.x + Vector3.up * region.yMax * scale.y,
			Vector3.right * region.xMax * scale.x + Vector3.up * region.yMin * scale.y,
			Vector3.right * region.xMax * scale.x + Vector3.up * region.yMax * scale.y
		};
		mesh.uv = new Vector2[] {
			new Vector2(uv.xMin, uv.yMin),
			new Vector2(uv.xMin, uv.yMax),
			new Vector2(uv.xMax, uv.yMin),
			new Vector2(uv.xMax, uv.yMax)
		};
		// The vertices run bottom-left, top-left, bottom-right, top-right, so these two triangles
		// cover the quad with clockwise winding seen from -Z.
		mesh.triangles = new int[] {
			0, 1, 3, 
			0, 3, 2
		};
		// Vertex colours are applied only when there is exactly one per vertex, four in all;
		// otherwise the mesh has none.
		if (colors != null && colors.Length == mesh.vertices.Length) {
			mesh.colors = colors;
		}
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
		meshFilter.mesh = mesh;
		var sharedMesh = meshFilter.sharedMesh;
		sharedMesh.RecalculateBounds();
		sharedMesh.RecalculateNormals();
	}
	
};
