// Stand-in for 2D Toolkit's sprites, sprite collections and text meshes: blank placeholders that keep their state.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	// The art is not here, so every collection holds any sprite asked for; ids are shared by all collections.
	static readonly List<string> names = new List<string>();

	public int GetSpriteIdByName(string name) { return IdOf(name); }

	internal static int IdOf(string name)
	{
		int id = names.IndexOf(name);
		if (id < 0) { names.Add(name); id = names.Count - 1; }
		return id;
	}

	internal static string NameOf(int id) { return id >= 0 && id < names.Count ? names[id] : null; }
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] Color _color = Color.white;
	[SerializeField] int _spriteId;

	public Color color { get { return _color; } set { _color = value; } }
	public int spriteId { get { return _spriteId; } set { _spriteId = value; } }
	public string spriteName { get { return tk2dSpriteCollectionData.NameOf(_spriteId); } set { SetSprite(value); } }
	public tk2dSpriteCollectionData Collection { get; private set; }

	public int GetSpriteIdByName(string name) { return tk2dSpriteCollectionData.IdOf(name); }

	public bool SetSprite(string spriteName)
	{
		_spriteId = GetSpriteIdByName(spriteName);
		return true;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		Collection = newCollection;
		return SetSprite(spriteName);
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50, 50);
	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; } }
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	// Placeholder font metrics in local units: a fixed advance per character and a fixed line height.
	const float charWidth = 0.3f, lineHeight = 0.4f;

	[SerializeField] string _text = "";
	[SerializeField] Color _color = Color.white;

	public string text { get { return _text; } set { _text = value; } }
	public Color color { get { return _color; } set { _color = value; } }

	// Builds the mesh in tk2d; a placeholder renders nothing, so there is nothing to build.
	public void Commit() { }

	public Vector2 GetMeshDimensionsForString(string str)
	{
		string[] lines = (str ?? "").Split('\n');
		int longest = 0;
		foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
		return new Vector2(longest * charWidth, lines.Length * lineHeight);
	}
}
