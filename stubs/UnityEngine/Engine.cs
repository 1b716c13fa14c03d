// Stand-in for the Unity engine: the player loop. The host drives it with Frame(); it wakes
// components, sends the messages, runs coroutines, invokes and destroys, and loads scenes through
// the builders that the host registers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every Frame advances the clock by this fixed 1/60 s, unlike Unity, where the time
		/// between frames follows real time and varies from frame to frame.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<Object>> prefabBuilders = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		static readonly List<Component> pendingWake = new List<Component>();
		static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int suspend, assetDepth;
		static string pendingScene;

		class Invocation { public MonoBehaviour target; public string method; public float time; }

		public static bool QuitRequested { get; internal set; }
		internal static bool BuildingAsset { get { return assetDepth > 0; } }

		/// <summary>Registers what a scene holds; LoadScene(name) runs it.</summary>
		public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }
		/// <summary>Registers a prefab; Resources.Load(name) builds it once, outside every scene.</summary>
		public static void RegisterPrefab(string name, Func<Object> builder) { prefabBuilders[name] = builder; }
		public static bool HasScene(string name) { return sceneBuilders.ContainsKey(name); }

		/// <summary>Clears every object, registration and clock, as a new start of the player.</summary>
		public static void Reset()
		{
			foreach (var go in SceneObjects().ToArray())
			{
				foreach (var c in go.components) c.destroyed = true;
				go.destroyed = true;
			}
			roots.Clear(); sceneBuilders.Clear(); prefabBuilders.Clear(); prefabs.Clear(); pendingWake.Clear();
			destroyQueue.Clear(); invokes.Clear(); suspend = 0; assetDepth = 0; pendingScene = null;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Random.Reset();
			Application.OpenedURLs.Clear();
			Social.Reset();
			SceneManagement.SceneManager.Reset();
			ResetHooks?.Invoke();
		}
		/// <summary>Other stand-ins clear their static state here.</summary>
		public static event Action ResetHooks;

		internal static Object LoadPrefab(string name)
		{
			if (prefabs.TryGetValue(name, out var p) && p) return p;
			if (!prefabBuilders.TryGetValue(name, out var builder)) return null;
			assetDepth++;
			try { p = builder(); }
			finally { assetDepth--; }
			p.name = name;
			prefabs[name] = p;
			return p;
		}

		internal static void Register(GameObject go) { roots.Add(go); }
		internal static void Root(GameObject go) { if (!go.isAsset && !roots.Contains(go)) roots.Add(go); }
		internal static void Unroot(GameObject go) { roots.Remove(go); }

		/// <summary>Every live scene object in hierarchy order.</summary>
		public static IEnumerable<GameObject> SceneObjects()
		{
			foreach (var r in roots.ToArray())
				foreach (var go in Walk(r.transform)) yield return go;
		}
		public static IEnumerable<GameObject> Roots { get { return roots.Where(r => r); } }
		static IEnumerable<GameObject> Walk(Transform t)
		{
			if (t.destroyed) yield break;
			yield return t.gameObject;
			foreach (var c in t.children.ToArray())
				foreach (var go in Walk(c)) yield return go;
		}

		internal static void BeginSuspend() { suspend++; }
		internal static void EndSuspend()
		{
			if (--suspend > 0) return;
			var list = pendingWake.ToArray();
			pendingWake.Clear();
			foreach (var c in list) Wake(c);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.isAsset) return;
			if (suspend > 0) pendingWake.Add(c);
			else Wake(c);
		}

		static void Wake(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.destroyed || mb.gameObject.isAsset) return;
			if (!mb.gameObject.activeInHierarchy) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				CallMessage(mb, "Awake", null);
			}
			if (mb.enabled && !mb.enabledCalled && !mb.destroyed)
			{
				mb.enabledCalled = true;
				CallMessage(mb, "OnEnable", null);
			}
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (go.isAsset) return;
			var all = new List<MonoBehaviour>();
			Collect(go.transform, all);
			if (nowActive)
			{
				if (suspend > 0) pendingWake.AddRange(all);
				else foreach (var mb in all) Wake(mb);
			}
			else
				foreach (var mb in all) Disable(mb);
		}
		static void Collect(Transform t, List<MonoBehaviour> list)
		{
			if (!t.gameObject.activeSelf) return;
			list.AddRange(t.gameObject.components.OfType<MonoBehaviour>());
			foreach (var c in t.children.ToArray()) Collect(c, list);
		}
		static void Disable(MonoBehaviour mb)
		{
			if (!mb.enabledCalled) return;
			mb.enabledCalled = false;
			CallMessage(mb, "OnDisable", null);
			// Disable is reached both when the object is deactivated and when enabled is set to
			// false (through EnabledChanged), so here turning a behaviour off also ends its
			// coroutines; Unity stops coroutines only when the GameObject is deactivated or the
			// behaviour destroyed, and keeps them running on a disabled behaviour.
			foreach (var c in mb.coroutines) c.done = true;
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || mb.gameObject == null || mb.gameObject.isAsset) return;
			if (b.enabled) { if (suspend > 0) pendingWake.Add(mb); else Wake(mb); }
			else Disable(mb);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = m;
		}

		/// <summary>Calls a message by name; a coroutine-returning one is started. False when none is declared.</summary>
		public static bool CallMessage(MonoBehaviour mb, string name, object arg)
		{
			var m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			try
			{
				var ps = m.GetParameters();
				var result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
				if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		internal static void QueueDestroy(Object obj, float time) { destroyQueue.Add((obj, time)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
				go.transform.Detach();
				roots.Remove(go);
				go.transform.destroyed = true;
				go.destroyed = true;
			}
			else if (obj is Component c)
			{
				if (c is Transform t) DestroyNow(t.gameObject);
				else DestroyComponent(c);
			}
			else obj.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.gameObject.activeInHierarchy) Disable(mb);
				if (mb.awoken) CallMessage(mb, "OnDestroy", null);
				foreach (var co in mb.coroutines) co.done = true;
			}
			c.gameObject.components.Remove(c);
			c.destroyed = true;
		}

		internal static void LoadScene(string name) { pendingScene = name; }

		static void LoadPendingScene()
		{
			var name = pendingScene;
			pendingScene = null;
			if (!sceneBuilders.TryGetValue(name, out var builder))
				throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			foreach (var r in roots.ToArray())
				if (!r.keptOnLoad) DestroyNow(r);
			SceneManagement.SceneManager.SetActive(name);
			BeginSuspend();
			try { builder(); }
			finally { EndSuspend(); }
			SceneManagement.SceneManager.OnLoaded(name);
		}

		static List<MonoBehaviour> Live()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in SceneObjects().ToArray())
				if (go.activeInHierarchy) list.AddRange(go.components.OfType<MonoBehaviour>().Where(m => m.enabled && m.awoken));
			return list;
		}

		/// <summary>Runs one frame of 1/60 s of game time.</summary>
		public static void Frame()
		{
			Time.Advance(FrameTime);
			StartNew();
			foreach (var mb in Live())
				if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) CallMessage(mb, "Update", null);
			RunInvokes();
			StepCoroutines(Coroutine.Phase.Update);
			foreach (var mb in Live())
				if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) CallMessage(mb, "LateUpdate", null);
			StepCoroutines(Coroutine.Phase.EndOfFrame);
			Input.EndFrame();
			foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToArray())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.obj);
			}
			if (pendingScene == null) return;
			LoadPendingScene();
			StartNew();
		}

		// Start comes before the first Update of the frame in which an object is active: a scene's in the frame that loads it.
		static void StartNew()
		{
			foreach (var mb in Live())
				if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; CallMessage(mb, "Start", null); }
		}

		static void StepCoroutines(Coroutine.Phase phase)
		{
			foreach (var mb in Live())
			{
				foreach (var c in mb.coroutines.ToArray()) c.Step(phase);
				mb.coroutines.RemoveAll(c => c.done);
			}
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time)
		{
			invokes.Add(new Invocation { target = mb, method = method, time = Time.time + time });
		}
		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (!i.target) { invokes.Remove(i); continue; }
				if (i.time > Time.time || !i.target.isActiveAndEnabled) continue;
				invokes.Remove(i);
				CallMessage(i.target, i.method, null);
			}
		}

		/// <summary>Application.Quit: the messages go out and the loop ends.</summary>
		internal static void Quit()
		{
			if (QuitRequested) return;
			QuitRequested = true;
			foreach (var mb in Live()) CallMessage(mb, "OnApplicationQuit", null);
		}
	}
}
