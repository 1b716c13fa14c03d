// Stand-in for the Unity engine: the UI components (UnityEngine.UI). They hold their values and
// run their events; nothing is drawn and no layout is computed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Keeps each UI component's values in fields and turns pointer, select and submit events into
	/// state changes and UnityEvent calls. Selectable derives its state from pointer and selection
	/// flags and from CanvasGroup settings up the parents. Button and Toggle act on click or submit
	/// only when active and interactable. The value setters of Toggle, InputField, Dropdown and
	/// Scrollbar invoke their events only when the stored value changes.
	/// </summary>
	public class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		/// <summary>
		/// Sets the alpha in color at once and ignores duration and ignoreTimeScale; Unity instead
		/// fades the canvas renderer's alpha over time and leaves color unchanged.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
	}

	public class MaskableGraphic : Graphic { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
		public float lineSpacing { get; set; } = 1f;
		/// <summary>Estimated from the lines at 1.2 times the font size.</summary>
		public float preferredHeight { get { return fontSize * 1.2f * (1 + m_Text.Count(c => c == '\n')); } }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get; set; } = 1f;
		public void SetNativeSize()
		{
			if (m_Sprite && rectTransform) rectTransform.sizeDelta = m_Sprite.rect.size;
		}
	}



	public class Outline : UIBehaviour
	{
		public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
	}

	public struct Navigation
	{
		[Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
		public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
		bool pointerInside, pointerDown, hasSelection;
		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value) return;
				m_Interactable = value;
				if (!value && EventSystem.current && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
				Evaluate(false);
			}
		}
		/// <summary>Interactable, and every CanvasGroup above lets it be.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (var t = transform; t != null; t = t.parent)
				foreach (var g in t.GetComponents<CanvasGroup>())
				{
					if (g.enabled && !g.interactable) return false;
					if (g.ignoreParentGroups) return true;
				}
			return true;
		}
		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable()) return SelectionState.Disabled;
				if (pointerDown && pointerInside) return SelectionState.Pressed;
				if (hasSelection || pointerInside) return SelectionState.Highlighted;
				return SelectionState.Normal;
			}
		}
		void Evaluate(bool instant) { if (IsActive()) DoStateTransition(currentSelectionState, instant); }
		/// <summary>
		/// Empty here, so no tint, sprite swap or animation follows a state change, unlike Unity's
		/// transitions.
		/// </summary>
		protected virtual void DoStateTransition(SelectionState state, bool instant) { }

		protected override void OnEnable() { Evaluate(true); }
		protected override void OnDisable() { pointerInside = pointerDown = hasSelection = false; }

		public virtual void Select()
		{
			if (EventSystem.current && !EventSystem.current.alreadySelecting) EventSystem.current.SetSelectedGameObject(gameObject);
		}
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			pointerDown = true;
			Evaluate(false);
		}
		public virtual void OnPointerUp(PointerEventData eventData) { pointerDown = false; Evaluate(false); }
		public virtual void OnPointerEnter(PointerEventData eventData) { pointerInside = true; Evaluate(false); }
		public virtual void OnPointerExit(PointerEventData eventData) { pointerInside = false; Evaluate(false); }
		public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; Evaluate(false); }
		public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; Evaluate(false); }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		void Press()
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left) Press();
		}
		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
		void Flip() { if (IsActive() && IsInteractable()) isOn = !isOn; }
		/// <summary>
		/// Flips on any mouse button here, while Unity's Toggle reacts only to the left button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData) { Flip(); }
		public virtual void OnSubmit(BaseEventData eventData) { Flip(); }
	}

	public class InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[SerializeField] string m_Text = "";
		public Text textComponent;
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public OnChangeEvent onValueChange { get { return onValueChanged; } }
		public bool readOnly { get; set; }
		public string text
		{
			get { return m_Text; }
			set
			{
				var v = value ?? "";
				if (m_Text == v) return;
				m_Text = v;
				if (textComponent) textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
		/// <summary>What a user does who selects all and types: the first character replaces the text, each other goes in (none into a read-only field; nothing typed empties it).</summary>
		public void Type(string typed)
		{
			if (readOnly) return;
			if (typed.Length == 0) text = "";
			for (int i = 0; i < typed.Length; i++) text = (i == 0 ? "" : m_Text) + typed[i];
		}
	}

	public class Dropdown : Selectable, IPointerClickHandler
	{
		public class OptionData
		{
			public string text;
			public Sprite image;
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		[SerializeField] int m_Value;
		public List<OptionData> options = new List<OptionData>();
		public Text captionText;
		public DropdownEvent onValueChanged = new DropdownEvent();
		public int value
		{
			get { return m_Value; }
			set
			{
				var v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
				if (v == m_Value) return;
				m_Value = v;
				RefreshShownValue();
				onValueChanged.Invoke(v);
			}
		}
		public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
		public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
		public void RefreshShownValue() { if (captionText) captionText.text = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)].text : ""; }
		/// <summary>
		/// Empty here, so a click opens no option list, unlike Unity.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData) { }
	}

	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		[SerializeField] float m_Value;
		public ScrollEvent onValueChanged = new ScrollEvent();
		public float size { get; set; } = 0.2f;
		public float value { get { return m_Value; } set { var v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); } }
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public RectTransform viewport;
		public Vector2 velocity { get; set; }
	}

	public class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
	}
	public class VerticalLayoutGroup : LayoutGroup { }
	public class HorizontalLayoutGroup : LayoutGroup { }

	public class LayoutElement : UIBehaviour
	{
		public float preferredHeight { get; set; } = -1;
	}

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Does nothing here, unlike Unity, which recomputes the layout under the given root at
		/// once.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}

namespace UnityEngine
{
	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}
}
