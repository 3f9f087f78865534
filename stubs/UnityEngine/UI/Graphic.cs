// Stand-in for Unity's UnityEngine.UI graphics (engine stand-in): Graphic, MaskableGraphic, Text,
// Image and RawImage. They hold what they show (text, sprite, colour, fill); nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public HorizontalWrapMode horizontalOverflow = HorizontalWrapMode.Wrap;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Sprite overrideSprite { get; set; }
		public Type type = Type.Simple;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		// The sprite actually shown: the override when one is set.
		public Sprite activeSprite { get { return overrideSprite != null ? overrideSprite : m_Sprite; } }
		/// <summary>
		/// Only copies the sprite's rect size into sizeDelta; Unity's Image also sets anchorMax to
		/// anchorMin first.
		/// </summary>
		public override void SetNativeSize()
		{
			Sprite s = activeSprite;
			if (s != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public override void SetNativeSize()
		{
			if (m_Texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
		}
	}
}
