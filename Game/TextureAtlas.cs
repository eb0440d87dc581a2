using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One texture holding many images, each named and covering a rectangle of the texture in UV
/// space (0..1). Sprites and plane meshes pick an image by index or by name.
/// </summary>
public class TextureAtlas : ScriptableObject
{
	public Texture m_texture;

	[SerializeField] private List<AtlasImage> m_images = new List<AtlasImage>();

	/// <summary>
	/// Null when the index is outside the list.
	/// </summary>
	public AtlasImage GetImage(int index)
	{
		if (index < 0 || index >= m_images.Count)
		{
			return null;
		}
		return Own(m_images[index]);
	}

	/// <summary>
	/// Null when no image has that name.
	/// </summary>
	public AtlasImage GetImage(string name)
	{
		foreach (AtlasImage image in m_images)
		{
			if (image.Name == name)
			{
				return Own(image);
			}
		}
		return null;
	}

	// The image's link back to its atlas is not serialized; it is set when the image is handed out.
	private AtlasImage Own(AtlasImage image)
	{
		image.m_atlasData = this;
		return image;
	}
}
