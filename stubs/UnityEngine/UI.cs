// Stand-in for the Unity engine: the UI components (UnityEngine.UI). They hold their values and
// run their events; nothing is drawn and no layout is computed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
		public virtual void SetAllDirty() { }
	}

	public class MaskableGraphic : Graphic { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
		public bool supportRichText { get; set; } = true;
		public float lineSpacing { get; set; } = 1f;
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMaxSize { get; set; } = 40;
		public int resizeTextMinSize { get; set; } = 10;
		/// <summary>Estimated from the characters: half the font size a character, one line.</summary>
		public float preferredWidth { get { return m_Text.Length * fontSize * 0.5f; } }
		public float preferredHeight { get { return fontSize * 1.2f * (1 + m_Text.Count(c => c == '\n')); } }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		[SerializeField] Sprite m_Sprite;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Sprite overrideSprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; }
		public float fillAmount { get; set; } = 1f;
		public bool preserveAspect { get; set; }
		public Material material { get; set; }
		public void SetNativeSize()
		{
			if (m_Sprite && rectTransform) rectTransform.sizeDelta = m_Sprite.rect.size;
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public class BaseMeshEffect : UIBehaviour { }
	public class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
		public Vector2 effectDistance { get; set; } = new Vector2(1, -1);
	}
	public class Outline : Shadow { }

	public struct Navigation
	{
		[Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
		public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }
		static readonly List<Selectable> all = new List<Selectable>();
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
		bool pointerInside, pointerDown, hasSelection;
		public static List<Selectable> allSelectables { get { return all; } }
		public Graphic targetGraphic;
		public Transition transition { get; set; } = Transition.ColorTint;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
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
		protected virtual void DoStateTransition(SelectionState state, bool instant) { }

		protected override void OnEnable() { all.Add(this); Evaluate(true); }
		protected override void OnDisable() { all.Remove(this); pointerInside = pointerDown = hasSelection = false; }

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
		public Graphic graphic;
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (graphic) graphic.enabled = value;
				onValueChanged.Invoke(value);
			}
		}
		void Flip() { if (IsActive() && IsInteractable()) isOn = !isOn; }
		public virtual void OnPointerClick(PointerEventData eventData) { Flip(); }
		public virtual void OnSubmit(BaseEventData eventData) { Flip(); }
	}

	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[SerializeField] string m_Text = "";
		public Text textComponent;
		public Graphic placeholder;
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public OnChangeEvent onValueChange { get { return onValueChanged; } }
		public int characterLimit { get; set; }
		public ContentType contentType { get; set; }
		public LineType lineType { get; set; }
		public bool readOnly { get; set; }
		public bool isFocused { get; private set; }
		public string text
		{
			get { return m_Text; }
			set
			{
				var v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (m_Text == v) return;
				m_Text = v;
				if (textComponent) textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
		public void ActivateInputField() { isFocused = true; }
		public void DeactivateInputField() { if (isFocused) { isFocused = false; onEndEdit.Invoke(m_Text); } }
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) ActivateInputField(); }
		public virtual void OnSubmit(BaseEventData eventData) { if (IsInteractable()) ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		/// <summary>What a user's typing does: each character goes in, then the edit ends.</summary>
		public void Type(string typed)
		{
			ActivateInputField();
			foreach (var c in typed)
			{
				if (readOnly || (characterLimit > 0 && m_Text.Length >= characterLimit)) break;
				text = m_Text + c;
			}
			DeactivateInputField();
		}
	}

	public class Dropdown : Selectable, IPointerClickHandler
	{
		public class OptionData
		{
			public string text;
			public Sprite image;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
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
		public void AddOptions(List<string> texts) { options.AddRange(texts.Select(t => new OptionData(t))); RefreshShownValue(); }
		public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
		public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
		public void RefreshShownValue() { if (captionText) captionText.text = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)].text : ""; }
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

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_Value;
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public float value { get { return m_Value; } set { var v = Mathf.Clamp(value, minValue, maxValue); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); } }
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public RectTransform viewport;
		public Scrollbar verticalScrollbar;
		public Scrollbar horizontalScrollbar;
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public Vector2 velocity { get; set; }
		public float verticalNormalizedPosition { get; set; }
		public float horizontalNormalizedPosition { get; set; }
		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
		}
		public void StopMovement() { velocity = Vector2.zero; }
	}

	public class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
		public TextAnchor childAlignment { get; set; }
	}
	public class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
		public bool childForceExpandWidth { get; set; } = true;
		public bool childForceExpandHeight { get; set; } = true;
		public bool childControlWidth { get; set; }
		public bool childControlHeight { get; set; }
	}
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize { get; set; } public Vector2 spacing { get; set; } }

	public class LayoutElement : UIBehaviour
	{
		public bool ignoreLayout { get; set; }
		public float minWidth { get; set; } = -1;
		public float minHeight { get; set; } = -1;
		public float preferredWidth { get; set; } = -1;
		public float preferredHeight { get; set; } = -1;
		public float flexibleWidth { get; set; } = -1;
		public float flexibleHeight { get; set; } = -1;
	}

	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit { get; set; }
		public FitMode verticalFit { get; set; }
	}

	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}

	public class CanvasScaler : UIBehaviour { public Vector2 referenceResolution { get; set; } = new Vector2(800, 600); }
	public class GraphicRaycaster : UIBehaviour { }
	public class Mask : UIBehaviour { }
	public class RectMask2D : UIBehaviour { }
}

namespace UnityEngine
{
	public class Font : Object { }
	public class Material : Object { }

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}
}
