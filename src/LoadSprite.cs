using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Icons of shop items (clothes, toys) by id and type, from Resources/sprites/items/&lt;type&gt;/&lt;id&gt;.
/// An id may carry a variant after '#' (a pot's flower); the icon is the item's own.
/// </summary>
public class LoadSprite : Singleton<LoadSprite>
{
	public const string SPRITE_PATH = "sprites/items/";

	public Sprite GetSprite(string id, string type)
	{
		string itemId = id.Split('#')[0].Trim();
		return Resources.Load<Sprite>(SPRITE_PATH + type + "/" + itemId);
	}

	/// <summary>
	/// A new UI object showing the item's icon, for the caller to place; null when there is no
	/// icon for it.
	/// </summary>
	public GameObject LoadItem(string id, string type)
	{
		Sprite sprite = GetSprite(id, type);
		if (sprite == null)
		{
			return null;
		}

		GameObject item = new GameObject(type + "." + id, typeof(RectTransform));
		Image image = item.AddComponent<Image>();
		image.sprite = sprite;
		return item;
	}
}
