using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Cuts sprites out of a Spine atlas for UI images (LoadSpriteFromSpriteHelper).
/// </summary>
public static class AtlasAssetExtension
{
	/// <summary>
	/// Sprite of the named region, with the region's rotation flag and its size times scale;
	/// null when the atlas has no such region.
	/// </summary>
	public static SpriteHelper GenerateSprite(this AtlasAsset atlasAsset, string name, float scale)
	{
		AtlasRegion region = atlasAsset.GetAtlas().FindRegion(name);
		if (region == null)
		{
			return null;
		}
		int w = region.rotate ? region.height : region.width;
		int h = region.rotate ? region.width : region.height;
		Sprite sprite = Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100f / scale);
		sprite.name = name;
		return new SpriteHelper(sprite, region.rotate, region.width * scale, region.height * scale);
	}
}
