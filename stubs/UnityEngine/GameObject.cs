// Stand-in for the Unity engine: GameObject, Component and Behaviour (hierarchy, activation, look-ups).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keptOnLoad;
		/// <summary>Built by a prefab builder: an asset, outside every scene, never woken.</summary>
		internal bool isAsset;
		Transform transformValue;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			isAsset = Engine.BuildingAsset;
			transformValue = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transformValue.Attach(this);
			components.Add(transformValue);
			if (!isAsset) Engine.Register(this);
			foreach (var t in types)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool before = activeInHierarchy;
			activeSelfValue = value;
			if (before != activeInHierarchy) Engine.ActivationChanged(this, !before);
		}

		internal void ReplaceTransform(RectTransform rect)
		{
			rect.Attach(this);
			rect.TakeOver(transformValue);
			components[components.IndexOf(transformValue)] = rect;
			transformValue = rect;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return AddComponentInternal(type, true); }
		internal Component AddComponentInternal(Type type, bool wake)
		{
			if (type == typeof(RectTransform))
			{
				if (transformValue is RectTransform r) return r;
				ReplaceTransform(new RectTransform());
				return transformValue;
			}
			// Attributes on the type are not read here, so no RequireComponent dependency is
			// added, unlike Unity's AddComponent, which adds the required components first.
			var c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			if (wake) Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, list);
		}
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (var t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) received |= Engine.CallMessage(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>An active object by name, or by a "/Root/Child" path.</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.Split('/');
				bool rooted = name.StartsWith("/");
				foreach (var go in Engine.SceneObjects())
				{
					if (!go.activeInHierarchy || (rooted && go.transform.parent != null)) continue;
					if (go.name != parts[rooted ? 1 : 0]) continue;
					var t = go.transform.Find(string.Join("/", parts.Skip(rooted ? 2 : 1)));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.name == name);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		GameObject owner;
		internal virtual void Attach(GameObject go) { owner = go; }
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner != null ? owner.name : base.name; } set { if (owner != null) owner.name = value; else base.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return owner.GetComponentsInParent<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && gameObject && gameObject.activeInHierarchy; } }
	}
}
