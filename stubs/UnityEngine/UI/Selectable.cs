// Stand-in for Unity's UnityEngine.UI controls (engine stand-in): Selectable, Button, Toggle,
// Slider, InputField and Dropdown. They hold their values and raise their UnityEvents as Unity
// does (a tap on an active, interactable Button runs onClick; a changed value runs
// onValueChanged; a drag moves a Slider; a tap opens a Dropdown's list of options, a tap on an
// option picks it); nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		// Unity's default control carries its Image on its own object as target graphic.
		public Image image
		{
			get
			{
				if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
				return m_TargetGraphic as Image;
			}
			set { m_TargetGraphic = value; }
		}
		// A part the default control has as a child (its label, placeholder...), made when missing.
		protected T Part<T>(ref T field, string name) where T : Component
		{
			if (field != null) return field;
			var g = new GameObject(name);
			g.transform.SetParent(transform, false);
			return field = g.AddComponent<T>();
		}
		// Interactable when this and every CanvasGroup above it (up to one ignoring its parents) allow it.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled) { if (!g.interactable) return false; if (g.ignoreParentGroups) break; }
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public new bool isOn { get { return m_IsOn; } set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) isOn = !isOn;
		}
	}

	public class Slider : Selectable, IPointerDownHandler, IDragHandler
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
		[SerializeField] bool m_WholeNumbers;
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
		public float value { get { return m_Value; } set { Set(value, true); } }
		float m_PressValue;
		// The handle is dragged from where it was pressed: the value moves with the pointer's x, the slider's width (rect.width) spanning minValue to maxValue.
		public virtual void OnPointerDown(PointerEventData eventData) { m_PressValue = m_Value; }
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) Set(m_PressValue + (eventData.position.x - eventData.pressPosition.x) / ((RectTransform)transform).rect.width * (m_MaxValue - m_MinValue), true);
		}
		void Set(float input, bool notify)
		{
			float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (v == m_Value) return;
			m_Value = v;
			if (notify) onValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[SerializeField] Text m_TextComponent;
		[SerializeField] Text m_Placeholder;
		[SerializeField] string m_Text = "";
		[SerializeField] int m_CharacterLimit;
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public Text textComponent { get { return Part(ref m_TextComponent, "Text"); } set { m_TextComponent = value; Show(); } }
		public Graphic placeholder { get { return Part(ref m_Placeholder, "Placeholder"); } set { m_Placeholder = value as Text; Show(); } }
		public bool isFocused { get; private set; }
		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
				if (v == m_Text) return;
				m_Text = v;
				Show();
				onValueChanged.Invoke(v);
			}
		}
		// Focus for typing (not while the field is inactive, disabled or not interactable); deactivating ends the edit and raises
		// onEndEdit, as Unity does.
		public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }
		public void DeactivateInputField() { if (!isFocused) return; isFocused = false; onEndEdit.Invoke(m_Text); }
		void Awake() { Show(); }
		void Show()
		{
			textComponent.text = m_Text;
			placeholder.enabled = m_Text.Length == 0;
		}
	}

	public class Dropdown : Selectable, IPointerClickHandler
	{
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		[Serializable]
		public class OptionData
		{
			public string text;
			public Sprite image;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
		}
		[SerializeField] Text m_CaptionText;
		[SerializeField] int m_Value;
		List<OptionData> m_Options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		public Text captionText { get { return Part(ref m_CaptionText, "Label"); } set { m_CaptionText = value; RefreshShownValue(); } }
		public List<OptionData> options { get { return m_Options; } set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }
		public int value { get { return m_Value; } set { Set(value, true); } }
		void Set(int input, bool notify)
		{
			int v = Mathf.Clamp(input, 0, Math.Max(0, m_Options.Count - 1));
			if (v == m_Value) return;
			m_Value = v;
			RefreshShownValue();
			if (notify) onValueChanged.Invoke(v);
		}
		public void AddOptions(List<OptionData> list) { m_Options.AddRange(list); RefreshShownValue(); }
		public void AddOptions(List<string> list) { foreach (string s in list) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
		void Awake() { RefreshShownValue(); }
		GameObject m_List;
		// A tap opens the list; a tap on it while the list is open closes it, as the blocker Unity lays over the screen does.
		public virtual void OnPointerClick(PointerEventData eventData) { if (m_List != null) Hide(); else Show(); }
		// The list as Unity builds it: a "Dropdown List" child holding a Toggle "Item N: TEXT" (with its "Item Label") per option, the
		// current one on; a tap on an option picks it and hides the list.
		public void Show()
		{
			if (!IsActive() || !IsInteractable() || m_List != null) return;
			m_List = new GameObject("Dropdown List");
			m_List.transform.SetParent(transform, false);
			for (int i = 0; i < m_Options.Count; i++)
			{
				var item = new GameObject("Item " + i + (m_Options[i].text != null ? ": " + m_Options[i].text : ""));
				item.transform.SetParent(m_List.transform, false);
				var label = new GameObject("Item Label").AddComponent<Text>();
				label.transform.SetParent(item.transform, false);
				label.text = m_Options[i].text;
				var toggle = item.AddComponent<Toggle>();
				toggle.isOn = i == m_Value;
				int k = i;
				toggle.onValueChanged.AddListener(on => { value = k; Hide(); });
			}
		}
		public void Hide() { if (m_List != null) Destroy(m_List); m_List = null; }
		public void RefreshShownValue() { captionText.text = m_Value < m_Options.Count ? (m_Options[m_Value].text ?? "") : ""; }
	}
}
