/*
 * Drives the engine as the Unity player would and interprets one text command at a time. Start
 * resets engine and pointer state, registers every scene, loads "menu" and runs one frame; Run
 * then maps each command to an input, a scene load or a settings call, and most commands advance
 * one frame so the effect is applied. Objects are addressed by slash paths from a root, and Find
 * and PathOf share one "Name#N" numbering over active same-named siblings, so a path printed by
 * Screen can be passed back to click, point or type.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The Unity player's part: the registries, the frame loop and the commands.</summary>
	public class Player
	{
		/// <summary>
		/// Frames checks this, so a quit request stops the frame loop.
		/// </summary>
		public bool Ended { get { return Engine.QuitRequested; } }

		/// <summary>A fresh engine with every scene and prefab registered, and "menu" loaded.</summary>
		public void Start()
		{
			Engine.Reset();
			PointerInput.Reset();
			Scenes.RegisterAll();
			SceneManager.LoadScene("menu");
			Engine.Frame();
		}

		public void Frames(int count)
		{
			// Stops early once a quit is requested, so no frames run after quit.
			for (int i = 0; i < count && !Ended; i++) Engine.Frame();
		}

		/// <summary>
		/// Seconds are rounded to whole frames: if FrameTime were 0.02, "wait 0.5" runs 25 frames,
		/// and anything under half a frame runs none.
		/// </summary>
		public void Wait(float seconds) { Frames(Mathf.RoundToInt(seconds / Engine.FrameTime)); }

		/// <summary>Runs one command line and returns what it prints.</summary>
		public string Run(string line)
		{
			line = line.Trim();
			// Blank lines and lines starting with "#" print nothing.
			if (line.Length == 0 || line.StartsWith("#")) return "";
			// Only the first space splits, so the argument keeps inner spaces: "type Canvas/Name
			// hello world" gives arg "Canvas/Name hello world".
			var parts = line.Split(new[] { ' ' }, 2);
			var arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				case "screen": return Screen();
				case "click":
					var target = Find(arg);
					if (target == null) return "no active object at " + arg + "\n";
					PointerInput.Click(target);
					Frames(1);
					return "";
				case "point":
					var pointed = arg.Length > 0 ? Find(arg) : null;
					if (arg.Length > 0 && pointed == null) return "no active object at " + arg + "\n";
					// With no argument, pointed stays null and is passed as is.
					PointerInput.Point(pointed);
					Frames(1);
					return "";
				case "key":
					// Key names match KeyCode ignoring case; an unknown name throws from
					// Enum.Parse instead of returning a message.
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
					Frames(1);
					return "";
				case "type":
					var split = arg.Split(new[] { ' ' }, 2);
					// The first word is the field path and the rest is the text; with no rest an
					// empty string is typed.
					var field = Find(split[0]) ? Find(split[0]).GetComponent<InputField>() : null;
					if (field == null) return "no active input field at " + split[0] + "\n";
					field.Type(split.Length > 1 ? split[1] : "");
					Frames(1);
					return "";
				case "choose":
					var choice = arg.Split(new[] { ' ' }, 2);
					var dropdown = Find(choice[0]) ? Find(choice[0]).GetComponent<Dropdown>() : null;
					// Options match by exact display text; a missing dropdown or option gives -1
					// and the message.
					var option = dropdown == null ? -1 : dropdown.options.FindIndex(o => o.text == (choice.Length > 1 ? choice[1] : ""));
					if (option < 0) return "no active dropdown with that option at " + choice[0] + "\n";
					dropdown.value = option;
					Frames(1);
					return "";
				case "wait":
					// Invariant culture, so "0.5" parses the same under any locale.
					Wait(float.Parse(arg, CultureInfo.InvariantCulture));
					return "";
				case "scene":
					if (!Engine.HasScene(arg)) return "no scene " + arg + "\n";
					SceneManager.LoadScene(arg);
					Frames(1);
					return "";
				case "pick":
					// Only queues the path; no frame is run.
					SFB.StandaloneFileBrowser.QueuePick(arg);
					return "";
				case "duel":
					var said = StageScene.Duel(arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
					Frames(1);
					return said;
				case "online":
					// Only changes settings; no frame is run and no scene is loaded.
					return OnlineMenu.Choose(arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
				case "window":
					if (arg != "fullscreen" && arg != "windowed") return "window takes fullscreen or windowed\n";
					UnityEngine.Screen.fullScreen = arg == "fullscreen";
					Frames(1);
					return "";
				case "echo":
					return arg + "\n";
				case "chat":
					var words = arg.Split(new[] { ' ' }, 2);
					TwitchChat.Say(words[0], words.Length > 1 ? words[1] : "");
					Frames(1);
					return "";
				case "quit":
					Application.Quit();
					return "";
				default:
					return "unknown command: " + parts[0] + "\n";
			}
		}

		/// <summary>An active object under a Canvas by its path; "Name#N" is the sibling of that name after N others.</summary>
		public static GameObject Find(string path)
		{
			Transform t = null;
			// Outer slashes are ignored: "/Canvas/Menu" and "Canvas/Menu" are the same path.
			foreach (var part in path.Trim('/').Split('/'))
			{
				var split = part.Split('#');
				// Without "#N" the first match is used; "Label#1" is the second active child named
				// Label.
				int n = split.Length > 1 ? int.Parse(split[1]) : 0;
				// The first part searches Engine.Roots, later parts the current object's children;
				// inactive objects never count, so indexes shift when a sibling is hidden.
				var siblings = (t == null ? Engine.Roots.Select(r => r.transform) : t.Cast<Transform>()).Where(c => c.name == split[0] && c.gameObject.activeInHierarchy).ToList();
				if (n >= siblings.Count) return null;
				t = siblings[n];
			}
			// The found object must be under a Canvas, so a path to the camera returns null.
			return t && Drawn(t.gameObject) ? t.gameObject : null;
		}

		/// <summary>What a Canvas holds: Unity draws and raycasts no UI outside one.</summary>
		static bool Drawn(GameObject go) { return go.GetComponentInParent<Canvas>() != null; }

		public static string PathOf(Transform t)
		{
			// Mirrors Find: the index among active same-named siblings, with #0 left out; the
			// third active "Label" becomes "Label#2".
			var siblings = (t.parent == null ? Engine.Roots.Select(r => r.transform) : t.parent.Cast<Transform>()).Where(c => c.name == t.name && c.gameObject.activeInHierarchy).ToList();
			var name = siblings.IndexOf(t) > 0 ? t.name + "#" + siblings.IndexOf(t) : t.name;
			return (t.parent == null ? "" : PathOf(t.parent)) + "/" + name;
		}

		/// <summary>Every active Text and button under a Canvas in hierarchy order.</summary>
		public static string Screen()
		{
			var sb = new StringBuilder();
			foreach (var go in Engine.SceneObjects().Where(g => g.activeInHierarchy && Drawn(g)))
			{
				var button = go.GetComponent<Button>();
				// A disabled Button component is skipped; an enabled but non-interactable one is
				// listed with "(disabled)".
				if (button != null && button.enabled)
					sb.Append("[button] " + PathOf(go.transform) + (button.IsInteractable() ? "" : " (disabled)") + "\n");
				var text = go.GetComponent<Text>();
				// An object with both a Button and a Text yields two lines.
				if (text != null && text.enabled)
					sb.Append(PathOf(go.transform) + ": \"" + text.text + "\"\n");
			}
			return sb.ToString();
		}
	}
}
