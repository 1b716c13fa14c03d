// Stand-in for the Unity engine: the EventSystem, its event data and handlers, and ExecuteEvents.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		GameObject selected;
		bool selecting;
		/// <summary>
		/// The getter picks the last live system that OnEnable registered, and the setter ignores
		/// its value; Unity's EventSystem.current returns the first system in its list, and its
		/// setter moves the given system to that place.
		/// </summary>
		public static EventSystem current { get { return systems.LastOrDefault(s => s); } set { } }
		public bool sendNavigationEvents { get; set; } = true;
		public GameObject firstSelectedGameObject;
		public GameObject currentSelectedGameObject { get { return selected ? selected : null; } }
		public bool alreadySelecting { get { return selecting; } }
		protected override void OnEnable() { systems.Add(this); }
		protected override void OnDisable() { systems.Remove(this); }
		protected override void Start() { if (firstSelectedGameObject) SetSelectedGameObject(firstSelectedGameObject); }

		public void SetSelectedGameObject(GameObject go) { SetSelectedGameObject(go, new BaseEventData(this)); }
		public void SetSelectedGameObject(GameObject go, BaseEventData data)
		{
			if (selecting) { Debug.LogError("Attempting to select " + go + " while already selecting an object."); return; }
			selecting = true;
			try
			{
				if (go == selected) return;
				if (selected) ExecuteEvents.Execute<IDeselectHandler>(selected, data, (h, d) => h.OnDeselect(d));
				selected = go;
				if (go) ExecuteEvents.Execute<ISelectHandler>(go, data, (h, d) => h.OnSelect(d));
			}
			finally { selecting = false; }
		}
	}

	public class BaseEventData
	{
		/// <summary>
		/// The eventSystem argument is ignored and currentInputModule stays null, whereas Unity's
		/// BaseEventData takes the current input module of that EventSystem.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { currentInputModule = null; }
		public object currentInputModule { get; }
		public bool used { get; private set; }
		public void Use() { used = true; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool eligibleForClick { get; set; }
		public int clickCount { get; set; }
		public float clickTime { get; set; }
		public Vector2 position { get; set; }
		public InputButton button { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T>(T handler, BaseEventData eventData);

		/// <summary>Calls the handler on every active component of go that implements T; true when one did.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData data, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (!target) return false;
			var handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
			foreach (var h in handlers) functor(h, data);
			return handlers.Count > 0;
		}

		/// <summary>Executes on the first object from target up its parents that handles T, and returns it.</summary>
		public static GameObject ExecuteHierarchy<T>(GameObject target, BaseEventData data, EventFunction<T> functor) where T : IEventSystemHandler
		{
			var handler = GetEventHandler<T>(target);
			if (handler) Execute(handler, data, functor);
			return handler;
		}

		public static GameObject GetEventHandler<T>(GameObject target) where T : IEventSystemHandler
		{
			for (var t = target ? target.transform : null; t != null; t = t.parent)
				if (t.gameObject.GetComponents<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
			return null;
		}

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, d) => h.OnPointerEnter((PointerEventData)d);
		public static EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit((PointerEventData)d);
		public static EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
		public static EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
		public static EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
	}

	/// <summary>Delivers a mouse click as Unity's input module does: enter, down, up, click.</summary>
	public static class PointerInput
	{
		static GameObject hovered;
		/// <summary>The pointer moves onto target (null: off every object): exit, then enter, up the parents.</summary>
		public static PointerEventData Point(GameObject target)
		{
			var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, clickCount = 1, clickTime = Time.unscaledTime };
			if (hovered && hovered != target)
			{
				for (var t = hovered.transform; t != null; t = t.parent)
					ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
			}
			if (hovered != target)
			{
				hovered = target;
				data.pointerEnter = target;
				for (var t = target ? target.transform : null; t != null; t = t.parent)
					ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
			}
			return data;
		}
		public static void Click(GameObject target)
		{
			var es = EventSystem.current;
			if (!es || !es.isActiveAndEnabled) return;
			var data = Point(target);
			data.eligibleForClick = true;
			data.rawPointerPress = target;
			if (es && es.currentSelectedGameObject && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != es.currentSelectedGameObject)
				es.SetSelectedGameObject(null, data);
			var press = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
			var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			if (press == null) press = clickHandler;
			data.pointerPress = press;
			ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
			if (press && press == clickHandler && data.eligibleForClick)
				ExecuteEvents.Execute(press, data, ExecuteEvents.pointerClickHandler);
			data.eligibleForClick = false;
			data.pointerPress = null;
		}
		public static void Reset() { hovered = null; }
	}
}
