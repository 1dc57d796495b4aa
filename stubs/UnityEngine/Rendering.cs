// Stand-in for the Unity engine's rendering, audio, animation and particles: nothing is drawn or heard; each keeps
// its state (text, colour, what plays, which trigger was set) so a run can read it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object { }
	public class Texture : Object { public int width = 64, height = 64; }
	public class Texture2D : Texture
	{
		public Texture2D() { }
	}
	public sealed class Sprite : Object
	{
		Texture2D _texture;
		public Texture2D texture { get { return _texture ?? (_texture = new Texture2D { name = name }); } }
		/// <summary>
		/// The rect and pivot are ignored, so the sprite wraps the whole texture, where Unity cuts
		/// the sprite from that rectangle of the texture.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { _texture = texture, name = texture ? texture.name : "" }; }
	}
	public class Font : Object { public Material material; }
	public sealed class AnimationClip : Object { }
	public sealed class AudioClip : Object { public float length = 1; }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public Material() { }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; name = source.name; }
		public void SetFloat(string n, float v) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material _material;
		public Material sharedMaterial;
		/// <summary>
		/// The first read copies sharedMaterial, but sharedMaterial still holds the original
		/// afterwards. Unity points sharedMaterial at the new copy too.
		/// </summary>
		public Material material { get { return _material ?? (_material = sharedMaterial != null ? new Material(sharedMaterial) : new Material()); } set { _material = value; } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// Bounds come from position and scale, not from the mesh as in Unity.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		/// <summary>
		/// Colour is stored on the material, so reading or writing it makes a material copy.
		/// Unity's SpriteRenderer keeps its colour apart from the material.
		/// </summary>
		public Color color { get { return material.color; } set { material.color = value; } }
	}
	public class TrailRenderer : Renderer { public float startWidth = 1, endWidth = 1, time = 1; }

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public void RecalculateBounds() { }
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
	}
	public class MeshFilter : Component { public Mesh mesh; }

	public sealed class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public float characterSize = 1;
		public Color color = Color.white;
	}

	public sealed class Camera : Behaviour
	{
		public float farClipPlane = 1000, fieldOfView = 60, orthographicSize = 5;
		public bool orthographic;
		/// <summary>
		/// With no enabled camera tagged MainCamera, this falls back to the first enabled camera
		/// found, where Unity gives null.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var c in Object.FindObjectsOfType<Camera>())
				{
					if (!c.enabled) continue;
					if (c.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}
		public static Camera[] allCameras { get { return Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.enabled); } }

		/// <summary>Rays from the pointer report the collider the host points at (see Input.HostPointer).</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			// The direction ignores orthographic, so an orthographic camera also casts perspective
			// rays from its position. Unity casts parallel rays from the matching point on the
			// view plane.
			var r = new Ray(transform.position, transform.rotation * ViewDir(p));
			r.fromPointer = true;
			return r;
		}
		Vector3 ViewDir(Vector3 p)
		{
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
			return new Vector3((p.x / Screen.width * 2 - 1) * h * aspect, (p.y / Screen.height * 2 - 1) * h, 1).normalized;
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			if (orthographic) return new Vector3((l.x / (orthographicSize * Screen.width / Screen.height) + 1) * Screen.width / 2, (l.y / orthographicSize + 1) * Screen.height / 2, l.z);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height, z = Mathf.Abs(l.z) < 1e-5f ? 1e-5f : l.z;
			return new Vector3((l.x / (z * h * aspect) + 1) * Screen.width / 2, (l.y / (z * h) + 1) * Screen.height / 2, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			if (orthographic)
				return transform.position + transform.rotation * new Vector3((p.x / Screen.width * 2 - 1) * orthographicSize * Screen.width / Screen.height, (p.y / Screen.height * 2 - 1) * orthographicSize, p.z);
			var d = ViewDir(p);
			return transform.position + transform.rotation * (d / d.z * p.z);
		}
	}

	public sealed class AudioListener : Behaviour { public static float volume = 1; public static bool pause; }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		bool playing;
		float startedAt;
		/// <summary>
		/// The time keeps growing past the clip's length, even when looping, where Unity reports
		/// the position within the clip.
		/// </summary>
		public float time { get { return playing ? Time.unscaledTime - startedAt : 0; } set { startedAt = Time.unscaledTime - value; } }
		public bool isPlaying { get { return playing && (loop || clip == null || Time.unscaledTime - startedAt < clip.length); } }
		public void Play() { playing = true; startedAt = Time.unscaledTime; }
		public void PlayDelayed(float delay) { Play(); startedAt += delay; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
	}

	public sealed class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		/// <summary>
		/// Keys are joined by straight lines, since these keyframes have no tangents as Unity's do,
		/// and values before the first key or after the last are held.
		/// </summary>
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time)
				{
					var a = keys[i - 1]; var b = keys[i];
					return Mathf.Lerp(a.value, b.value, (t - a.time) / Mathf.Max(b.time - a.time, 1e-6f));
				}
			return keys[keys.Length - 1].value;
		}
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
	}
	[Serializable]
	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public sealed class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		public string current;
		public AnimationClip GetClip(string name)
		{
			// An unknown name creates and stores an empty clip, where Unity returns null.
			if (!clips.TryGetValue(name, out var c)) clips[name] = c = new AnimationClip { name = name };
			return c;
		}
		public bool Play() { return true; }
		public bool Play(string name) { current = name; return true; }
		public void CrossFade(string name) { current = name; }
		public void PlayQueued(string name) { current = name; }
	}

	public enum AnimatorUpdateMode { Normal, UnscaledTime }

	public sealed class Animator : Behaviour
	{
		readonly HashSet<string> triggers = new HashSet<string>();
		public float speed = 1;
		public AnimatorUpdateMode updateMode;
		public void Play(string stateName) { Enter(stateName); }
		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }

		// The controller's clips, as the scene's animator asset holds them (host side): transitions from a state on a
		// trigger (or, with trigger null, when the clip has played exit seconds) and the clips' animation events.
		readonly List<(string from, string trigger, string to, float exit)> transitions = new List<(string, string, string, float)>();
		readonly List<(string state, float time, string method, object arg)> events = new List<(string, float, string, object)>();
		string playing;
		float clipTime;
		public void AddTransition(string from, string trigger, string to, float exit = 0) { transitions.Add((from, trigger, to, exit)); }
		public void AddEvent(string stateName, float time, string method, object arg = null) { events.Add((stateName, time, method, arg)); }
		void Enter(string s) { playing = s; clipTime = -1e-4f; }

		/// <summary>Plays the current clip for a frame: takes a transition, then sends the events the clip passes.</summary>
		internal void Tick()
		{
			float dt = updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
			if (!enabled || !gameObject.activeInHierarchy || transitions.Count + events.Count == 0) return;
			foreach (var t in transitions)
				if ((t.from == playing || t.from == "Any") && (t.trigger == null ? clipTime >= t.exit : triggers.Remove(t.trigger))) { Enter(t.to); break; }
			float from = clipTime;
			clipTime += dt * speed;
			foreach (var e in events.ToArray())
				if (e.state == playing && e.time > from && e.time <= clipTime) gameObject.SendMessage(e.method, e.arg);
		}
	}

	public sealed class ParticleSystem : Component
	{
		public float emissionRate = 10;
		public bool enableEmission = true;
		public void Play() { }
		public void Stop() { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		public float minEnergy, maxEnergy;
		public void Emit() { }
	}
}
