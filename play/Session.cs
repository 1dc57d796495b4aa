using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Play
{
	/// <summary>
	/// Stands in for the Unity player: loads the first scene, runs frames and carries out the typed commands.
	/// </summary>
	public sealed class Session
	{
		public static float FrameTime = 1f / 30f;
		public bool Ended { get { return Engine.QuitRequested; } }

		public Session(string prefsFile, int seed = 1)
		{
			Engine.Reset();
			Scenes.Register();
			UnityEngine.Random.InitState(seed);
			PlayerPrefs.UseFile(prefsFile);
		}

		/// <summary>Loads the named scene, or scene 0 as the player does.</summary>
		public void Start(string scene = null)
		{
			// A run started at a named scene skips the boot, where the language is loaded.
			if (scene != null) LocalizationManager.Init();
			Engine.LoadNow(scene ?? Engine.BuildScenes[0]);
			Frame();
		}

		public void Frame()
		{
			if (!Ended) Engine.Step(FrameTime);
		}

		public void Wait(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f && !Ended; t += FrameTime) Frame();
		}

		static void Say(string s) { Console.Out.WriteLine(s); }

		/// <summary>Carries out one typed command (README lists them).</summary>
		public void Do(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return;
			if (Ended) { Say("(the run has ended)"); return; }
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			switch (cmd)
			{
				case "wait": Wait(Num(arg, 1)); break;
				case "frames": for (int i = 0; i < (int)Num(arg, 1) && !Ended; i++) Frame(); break;
				case "click": Click(arg); break;
				case "tap": Tap(null); break;
				case "hold": Point(arg); Input.HostPress(); Frame(); break;
				case "release": Input.HostRelease(); Frame(); Input.HostPointer(Input.mousePosition, null); break;
				case "point": Point(arg); break;
				case "key": Input.HostKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Frame(); break;
				case "screen": Screen(); break;
				case "pref": Say(arg + " = " + (PlayerPrefs.Peek(arg) ?? "(not set)")); break;
				case "scene": Say("scene: " + Application.loadedLevelName); break;
				case "quit": Application.Quit(); break;
				default:
					if (!Scenes.Command(this, cmd, arg)) Say("unknown command: " + cmd);
					break;
			}
			if (Ended) Say("(the run has ended)");
		}

		static float Num(string s, float def)
		{
			float v;
			return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : def;
		}

		/// <summary>The active object with that name (or path ending), or null with a message.</summary>
		public static GameObject Find(string name)
		{
			foreach (var go in Engine.Objects)
				if (go.activeInHierarchy && (go.name == name || Path(go).EndsWith("/" + name))) return go;
			Say("no such object on screen: " + name);
			return null;
		}

		static string Path(GameObject go)
		{
			var s = go.name;
			for (var t = go.transform.parent; t != null; t = t.parent) s = t.name + "/" + s;
			return "/" + s;
		}

		void Point(string name)
		{
			var go = string.IsNullOrEmpty(name) ? null : Find(name);
			var cam = Camera.main;
			var pos = go != null && cam != null ? cam.WorldToScreenPoint(go.transform.position) : new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
			Input.HostPointer(pos, go != null ? go.GetComponent<Collider>() : null);
		}

		/// <summary>Press and release over the object, as a finger would: NGUI and uGUI get their click, colliders the pointer.</summary>
		public void Click(string name)
		{
			var go = Find(name);
			if (go == null) return;
			Point(name);
			Tap(go);
		}

		void Tap(GameObject go)
		{
			if (go == null) Input.HostPointer(new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0), null);
			Input.HostPress();
			if (go != null) go.SendMessage("OnPress", true);
			Frame();
			Input.HostRelease();
			if (go != null && go.activeInHierarchy)
			{
				go.SendMessage("OnPress", false);
				go.SendMessage("OnClick");
				var b = go.GetComponent<UnityEngine.UI.Button>();
				if (b != null) b.Press();
			}
			Frame();
			Input.HostPointer(Input.mousePosition, null);
		}

		/// <summary>Prints the scene, the open pop-ups and the visible texts.</summary>
		public void Screen()
		{
			var sb = new StringBuilder();
			sb.AppendLine("== " + Application.loadedLevelName + " (t=" + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + "s)");
			foreach (var go in Engine.Objects)
			{
				if (!go.activeInHierarchy || Hidden(go)) continue;
				foreach (var c in go.GetComponents<Component>())
				{
					string text = null;
					if (c is UILabel l && l.enabled) text = l.text;
					else if (c is TextMesh tm && (go.GetComponent<Renderer>() == null || go.GetComponent<Renderer>().enabled)) text = tm.text;
					else if (c is UnityEngine.UI.Text ut && ut.enabled) text = ut.text;
					else if (c is UnityEngine.UI.RawImage ri && ri.enabled && ri.texture != null) text = "[" + ri.texture.name + "]";
					else if (c is MonoBehaviour && c.GetType().Name.IndexOf("popup", StringComparison.OrdinalIgnoreCase) >= 0) sb.AppendLine("[open] " + go.name);
					if (!string.IsNullOrEmpty(text)) sb.AppendLine("  " + go.name + ": " + text.Replace("\n", " / "));
				}
			}
			Console.Out.Write(sb.ToString());
		}

		static bool Hidden(GameObject go)
		{
			for (var t = go.transform; t != null; t = t.parent)
				if (t.localScale.x == 0 || t.localScale.y == 0) return true;
			return false;
		}
	}
}
