// Stand-in for the Unity engine: assets (blank placeholders for art and sound), Resources,
// WWW (local files, WAV clips), AudioSource, Camera, Canvas, CanvasGroup, AnimationCurve, JsonUtility and KeyCode.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	/// <summary>Blank placeholder art: a texture holds its size and pixels, nothing is drawn.</summary>
	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) { return new Sprite { texture = texture, rect = rect, name = texture ? texture.name : "" }; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit); }
	}

	/// <summary>Blank placeholder sound: a clip has a name and a length; playing it takes that long.</summary>
	public class AudioClip : Object
	{
		public float length { get; set; }
		public bool preloadAudioData { get; set; } = true;
		public bool UnloadAudioData() { return true; }
		/// <summary>A placeholder clip; its length is the default for speech and sounds alike.</summary>
		public static AudioClip Placeholder(string name, float length = 1f) { return new AudioClip { name = name, length = length }; }
	}

	public enum AudioType { UNKNOWN = 0, WAV = 20 }

	/// <summary>A local file (file:// URL) read at once; a WAV gives a blank clip of the file's length.</summary>
	public class WWW
	{
		readonly string path;
		public WWW(string url) { path = new Uri(url).LocalPath; }
		/// <summary>
		/// The file is read when it is asked for, so a request is always done at once, unlike
		/// Unity, which loads in the background.
		/// </summary>
		public bool isDone { get { return true; } }
		public string error { get { return File.Exists(path) ? null : "Couldn't open file " + path; } }
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
		{
			if (error != null) return null;
			var bytes = File.ReadAllBytes(path);
			int byteRate = bytes.Length >= 44 ? BitConverter.ToInt32(bytes, 28) : 0;
			return AudioClip.Placeholder(Path.GetFileNameWithoutExtension(path), byteRate > 0 ? (bytes.Length - 44f) / byteRate : 0f);
		}
	}

	public class AudioSource : Behaviour
	{
		float startedAt = -1;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float time { get { return isPlaying ? Time.time - startedAt : 0f; } }
		public bool isPlaying { get { return startedAt >= 0 && clip != null && (loop || Time.time - startedAt < clip.length); } }
		public void Play() { startedAt = Time.time; }
		public void Stop() { startedAt = -1; }
		public void Pause() { startedAt = -1; }
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// This gives any camera found and ignores the MainCamera tag that Unity's Camera.main
		/// looks for.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
	}


	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}


	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	/// <summary>A curve of keys joined by cubic Hermite segments, as the Inspector's curves are.</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public int length { get { return keys.Length; } }
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
		{
			float s = (v1 - v0) / (t1 - t0);
			return new AnimationCurve(new Keyframe(t0, v0, 0, s), new Keyframe(t1, v1, s, 0));
		}
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				var a = keys[i - 1]; var b = keys[i];
				if (t > b.time) continue;
				float dt = b.time - a.time, u = (t - a.time) / dt, u2 = u * u, u3 = u2 * u;
				return (2 * u3 - 3 * u2 + 1) * a.value + (u3 - 2 * u2 + u) * dt * a.outTangent + (-2 * u3 + 3 * u2) * b.value + (u3 - u2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}

	public static class Resources
	{
		/// <summary>The game's Resources folder: GAME_RESOURCES_DIR, or Resources beside the program.</summary>
		public static string Folder
		{
			get { return Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR") is string d && d.Length > 0 ? d : Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var prefab = Engine.LoadPrefab(path);
				if (prefab != null || type != typeof(Object)) return prefab is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : prefab;
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				var file = FindFile(path);
				if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				return null;
			}
			// A path with no asset still gives a cached blank placeholder here, where Unity
			// returns null.
			if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(AudioClip))
			{
				if (!loaded.TryGetValue(type.Name + ":" + path, out var o))
				{
					var n = Path.GetFileName(path);
					o = type == typeof(Sprite) ? Sprite.Create(new Texture2D(1, 1) { name = n }, new Rect(0, 0, 1, 1), Vector2.zero)
						: type == typeof(Texture2D) ? new Texture2D(1, 1) { name = n } : (Object)AudioClip.Placeholder(n);
					o.name = n;
					loaded[type.Name + ":" + path] = o;
				}
				return o;
			}
			return null;
		}
		static string FindFile(string path)
		{
			var dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			var name = Path.GetFileName(path);
			return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return loaded.Values.OfType<T>().Concat(Object.FindObjectsOfType<T>()).ToArray();
		}
		/// <summary>
		/// The empty body frees nothing, unlike Unity, which unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
	}

	/// <summary>Public and [SerializeField] fields, through System.Text.Json.</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			return ToNode(obj).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
		}
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			var obj = Activator.CreateInstance(type, true);
			FromJsonOverwrite(json, obj);
			return obj;
		}
		public static void FromJsonOverwrite(string json, object obj)
		{
			if (string.IsNullOrEmpty(json)) return;
			Fill(JsonNode.Parse(json) as JsonObject, obj);
		}

		static IEnumerable<FieldInfo> Fields(Type t)
		{
			return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly);
		}
		static bool Custom(Type t)
		{
			return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && !typeof(Object).IsAssignableFrom(t);
		}
		static JsonNode ToNode(object v)
		{
			if (v == null) return null;
			var t = v.GetType();
			if (v is Object) return null;
			if (t.IsEnum) return JsonValue.Create(Convert.ToInt32(v));
			if (Custom(t) && !t.IsPrimitive && t != typeof(decimal))
			{
				var o = new JsonObject();
				foreach (var f in Fields(t)) o[f.Name] = ToNode(f.GetValue(v));
				return o;
			}
			if (v is System.Collections.IList list)
			{
				var a = new JsonArray();
				foreach (var e in list) a.Add(ToNode(e));
				return a;
			}
			return JsonSerializer.SerializeToNode(v, t, options);
		}
		static void Fill(JsonObject json, object obj)
		{
			if (json == null) return;
			foreach (var f in Fields(obj.GetType()))
				if (json.TryGetPropertyValue(f.Name, out var node) && node != null)
					f.SetValue(obj, FromNode(node, f.FieldType));
		}
		static object FromNode(JsonNode node, Type t)
		{
			if (node == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsEnum) return Enum.ToObject(t, node.GetValue<int>());
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var items = ((JsonArray)node).Select(n => FromNode(n, et)).ToArray();
				if (t.IsArray) { var arr = Array.CreateInstance(et, items.Length); Array.Copy(items, arr, items.Length); return arr; }
				var l = (System.Collections.IList)Activator.CreateInstance(t);
				foreach (var i in items) l.Add(i);
				return l;
			}
			if (Custom(t) && !t.IsPrimitive && t != typeof(decimal))
			{
				var o = Activator.CreateInstance(t, true);
				Fill(node as JsonObject, o);
				return o;
			}
			return node.Deserialize(t, options);
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Mouse0 = 323, Mouse1, Mouse2, JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7
	}
}
