using UnityEngine;
using System;

/// <summary>
/// One image of a TextureAtlas: its name and the rectangle it covers, in UV space (0..1).
/// m_atlasData is the atlas it belongs to, whose texture it is drawn from.
/// </summary>
[Serializable]
public class AtlasImage
{
	[SerializeField] private string m_name;
	[SerializeField] private Rect m_uvs;

	[NonSerialized] public TextureAtlas m_atlasData;

	public string Name
	{
		get { return m_name; }
	}

	public Rect UVs
	{
		get { return m_uvs; }
	}
}
