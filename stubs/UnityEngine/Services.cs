// Stand-in for the Unity engine's services: Time, Input (set by the host), PlayerPrefs (saved to a file the host names),
// Application, Debug, Resources (text assets from src/Resources, blank placeholders for art), Screen, Social, WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		static float _delta, _unscaled;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Here it is the sum of host frame deltas, so it stands still within a frame, unlike
		/// Unity, which reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }
		public static float deltaTime { get { return Engine.inFixed ? fixedDeltaTime : _delta; } }
		public static float unscaledDeltaTime { get { return _unscaled; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		internal static void BeginFrame(float dt)
		{
			frameCount++;
			_unscaled = dt;
			unscaledTime += dt;
			_delta = dt * timeScale;
			time += _delta;
		}
		internal static void Reset() { time = unscaledTime = _delta = _unscaled = 0; frameCount = 0; fixedDeltaTime = 0.02f; timeScale = 1; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
		public int tapCount { get; internal set; }
	}
	public enum KeyCode { Return = 13, Escape = 27, Menu = 319 }

	public static class Input
	{
		static bool held, pressQueued, releaseQueued, down, up;
		static Vector3 pointer, lastPointer;
		static readonly HashSet<KeyCode> keysQueued = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		/// <summary>The collider the host points at; pointer rays report it.</summary>
		internal static Collider pointerCollider;

		public static Vector3 mousePosition { get { return pointer; } }
		/// <summary>
		/// Only button 0 ever reads as held, pressed or released in this stub; Unity also reports
		/// the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int b) { return b == 0 && held; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && up; }
		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
		public static bool touchSupported { get { return false; } }
		/// <summary>
		/// The held mouse counts as one touch here; Unity does not turn mouse presses into touches.
		/// </summary>
		public static int touchCount { get { return held || up ? 1 : 0; } }
		public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new IndexOutOfRangeException("Index out of bounds.");
			var d = pointer - lastPointer;
			return new Touch { fingerId = 0, position = pointer, deltaPosition = d, tapCount = 1,
				phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : d.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary };
		}

		// Host side: what the player does before the next frame.
		public static void HostPointer(Vector3 screenPos, Collider under) { pointer = screenPos; pointerCollider = under; }
		public static void HostPress() { pressQueued = true; }
		public static void HostRelease() { releaseQueued = true; }
		public static void HostKey(KeyCode k) { keysQueued.Add(k); }

		internal static void BeginFrame()
		{
			down = pressQueued && !held;
			if (pressQueued) held = true;
			up = releaseQueued && (held || down);
			if (releaseQueued && !down) held = false;
			pressQueued = false;
			if (!down) releaseQueued = false;
			keysDown.Clear();
			foreach (var k in keysQueued) keysDown.Add(k);
			keysQueued.Clear();
		}
		internal static void EndFrame() { lastPointer = pointer; }
		internal static void Reset() { held = pressQueued = releaseQueued = down = up = false; pointerCollider = null; keysQueued.Clear(); keysDown.Clear(); }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string path;
		static bool changed;

		/// <summary>Host side: the file the prefs are loaded from and saved to.</summary>
		public static void UseFile(string file)
		{
			values.Clear();
			path = file;
			if (file == null || !File.Exists(file)) return;
			foreach (var line in File.ReadAllLines(file))
			{
				var p = line.Split('\t');
				if (p.Length != 3) continue;
				var k = Unescape(p[0]); var v = Unescape(p[2]);
				values[k] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[1] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

		public static void Save()
		{
			changed = false;
			if (path == null) return;
			File.WriteAllLines(path, values.Select(kv => Escape(kv.Key) + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
				+ Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
		internal static void Flush() { if (changed) Save(); }
		/// <summary>Host side: a saved value as text, or null.</summary>
		public static string Peek(string key) { return values.TryGetValue(key, out var v) ? Convert.ToString(v, CultureInfo.InvariantCulture) : null; }

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { changed |= values.Remove(key); }
		public static void DeleteAll() { values.Clear(); changed = true; }
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; changed = true; }
		public static void SetFloat(string key, float value) { values[key] = value; changed = true; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; changed = true; }
	}

	public enum SystemLanguage { Arabic, Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Turkish }

	public static class Application
	{
		/// <summary>
		/// Fixed at English unless the host sets it, unlike Unity, which reads the device language.
		/// </summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		public static void LoadLevel(int index) { Engine.RequestLevel(index >= 0 && index < Engine.BuildScenes.Count ? Engine.BuildScenes[index] : "#" + index); }
		public static void Quit() { Engine.QuitRequested = true; }
		/// <summary>
		/// Only prints the address; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }
	}

	public static class Debug
	{
		/// <summary>
		/// Logging is off unless GAME_LOG is 1, unlike Unity, whose Debug.Log always writes.
		/// </summary>
		public static bool enabled = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
		public static void Log(object message) { if (enabled) Engine.Log("[log] " + message); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(text); } }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		/// <summary>Host side: an asset (e.g. a prefab built in code) served under a resource path.</summary>
		public static void Register(string path, Object asset) { cache[path + "|" + asset.GetType().Name] = asset; cache[path + "|"] = asset; }
		internal static void Reset() { }

		static string DataFile(string path)
		{
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			foreach (var ext in new[] { ".txt", ".xml", ".json", ".bytes", ".csv", "" })
			{
				var f = Path.Combine(dir, path + ext);
				if (File.Exists(f)) return f;
			}
			return null;
		}

		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			var key = path + "|" + (type == null ? "" : type.Name);
			if (cache.TryGetValue(key, out var o) && o) return o;
			if (type == null && cache.TryGetValue(path + "|GameObject", out o) && o) return o;
			var file = DataFile(path);
			if (file != null && (type == null || type == typeof(TextAsset) || type == typeof(Object)))
				o = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			else if (type == null || type == typeof(GameObject) || type == typeof(Object))
			{
				var was = Engine.MakingAsset;
				Engine.MakingAsset = true;
				o = new GameObject(Path.GetFileName(path));
				Engine.MakingAsset = was;
			}
			else if (type == typeof(TextAsset)) return null;
			else
			{
				o = (Object)Activator.CreateInstance(type, true);
				o.name = Path.GetFileName(path);
			}
			return cache[key] = o;
		}
		/// <summary>
		/// Neither unload frees anything here, unlike Unity, which releases the assets from memory.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static void UnloadAsset(Object asset) { }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 unless the host changes them, unlike Unity, which reports the
		/// display resolution.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public static class Social
	{
		/// <summary>A device with nobody signed in.</summary>
		public static readonly LocalUser localUser = new LocalUser();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			// A device with nobody signed in: every report fails.
			if (callback != null) callback(false);
		}
	}

	public sealed class LocalUser
	{
		public bool authenticated { get { return false; } }
	}

	public enum TouchScreenKeyboardType { Default, NumberPad }
	public sealed class TouchScreenKeyboard
	{
		/// <summary>Host side: the keyboard last opened, so typed text can reach it.</summary>
		public static TouchScreenKeyboard current;
		public string text;
		public bool active;
		public bool done;
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type)
		{
			return current = new TouchScreenKeyboard { text = text ?? "", active = true };
		}
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// Both draw nothing, unlike Unity, which shows them in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString(CultureInfo.InvariantCulture)); }
	}

	/// <summary>Real HTTP (and file://) requests, finished before the constructor returns so runs stay repeatable.</summary>
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		readonly Task task;
		byte[] data;
		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		public float progress { get { return isDone ? 1 : 0; } }
		public byte[] bytes { get { return data ?? new byte[0]; } }
		public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }

		public WWW(string url) : this(url, (HttpContent)null) { }
		public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields)) { }
		WWW(string url, HttpContent body)
		{
			this.url = url;
			task = Run(body);
			try { task.Wait(); } catch { }
		}
		async Task Run(HttpContent body)
		{
			try
			{
				if (url.StartsWith("file://")) { data = await File.ReadAllBytesAsync(url.Substring(7)); return; }
				var r = body == null ? await client.GetAsync(url) : await client.PostAsync(url, body);
				data = await r.Content.ReadAsByteArrayAsync();
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { error = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}
		/// <summary>
		/// The version is ignored and nothing is cached, so each call downloads again; Unity keeps
		/// the download in its cache under that version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public void Dispose() { }
	}
}
