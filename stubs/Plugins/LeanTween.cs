// Stand-in for the LeanTween animation plug-in: one list of tweens, advanced once a frame over game time.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInBack, easeInExpo, easeInOutSine, easeInQuad, easeOutElastic, easeOutExpo, easeOutQuad, easeSpring, punch }

public class LeanTween : MonoBehaviour
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTween driver;
	static int frame = -1;

	void Update() { update(); }

	/// <summary>
	/// The capacity argument is ignored because the tween list here grows as needed. LeanTween
	/// itself sizes a fixed pool from this number.
	/// </summary>
	public static void init(int maxSimultaneousTweens) { Drive(); }

	static void Drive() {
		if (driver != null) return;
		frame = -1;
		var go = new GameObject("LeanTween");
		DontDestroyOnLoad(go);
		driver = go.AddComponent<LeanTween>();
	}

	public static void update() {
		if (Time.frameCount == frame) return;
		frame = Time.frameCount;
		// the frame's game step, also when called from FixedUpdate
		float dt = Time.unscaledDeltaTime * Time.timeScale;
		foreach (var d in tweens.ToArray()) {
			if (d.dead) continue;
			if (d.go == null) { Drop(d); continue; }
			if (d.paused || !d.Step(dt)) continue;
			Drop(d);
			if (d.done != null) d.done();
		}
	}

	static void Drop(LTDescr d) {
		d.dead = true;
		tweens.Remove(d);
	}

	static void Each(GameObject go, Action<LTDescr> f) {
		foreach (var d in tweens.ToArray())
			if ((object)d.go == go) f(d);
	}

	public static void cancel(GameObject go) { Each(go, Drop); }
	public static bool isTweening(GameObject go) { return tweens.Exists(d => (object)d.go == go); }
	public static void pause(GameObject go) { Each(go, d => d.paused = true); }
	public static void resume(GameObject go) { Each(go, d => d.paused = false); }

	static LTDescr Add(GameObject go, LTDescr.K k, Vector3 to, float time) {
		Drive();
		var d = new LTDescr { go = go, kind = k, to = to, time = time };
		tweens.Add(d);
		return d;
	}

	public static LTDescr alpha(GameObject go, float to, float time) { return Add(go, LTDescr.K.Alpha, new Vector3(to, 0, 0), time); }
	public static LTDescr move(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.K.Move, to, time); }
	public static LTDescr moveLocal(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.K.MoveLocal, to, time); }
	public static LTDescr moveLocalX(GameObject go, float to, float time) { return Add(go, LTDescr.K.MoveLocalX, new Vector3(to, 0, 0), time); }
	public static LTDescr moveLocalY(GameObject go, float to, float time) { return Add(go, LTDescr.K.MoveLocalY, new Vector3(to, 0, 0), time); }
	public static LTDescr moveY(GameObject go, float to, float time) { return Add(go, LTDescr.K.MoveY, new Vector3(to, 0, 0), time); }
	public static LTDescr rotate(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.K.Rotate, to, time); }
	public static LTDescr scale(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.K.Scale, to, time); }

	public static LTDescr moveSpline(GameObject go, Vector3[] to, float time) {
		var d = Add(go, LTDescr.K.Spline, new Vector3(1, 0, 0), time);
		d.spline = new LTSpline(to);
		return d;
	}

	public static LTDescr value(GameObject go, Action<float> callOnUpdate, float from, float to, float time) {
		var d = Add(go, LTDescr.K.Value, new Vector3(to, 0, 0), time);
		d.from = new Vector3(from, 0, 0);
		d.onUpdate = callOnUpdate;
		return d;
	}
}

public class LTDescr
{
	internal enum K { Move, MoveLocal, MoveLocalX, MoveLocalY, MoveY, Scale, Rotate, Alpha, Value, Spline }

	internal GameObject go;
	internal K kind;
	internal Vector3 from, to;
	internal float time, delay, run;
	internal LeanTweenType ease;
	internal int loops = 1;
	internal bool pingPong, back, started, paused, dead;
	internal Action done;
	internal Action<float> onUpdate;
	internal LTSpline spline;

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
	public LTDescr setLoopCount(int loopCount) { loops = loopCount; return this; }
	public LTDescr setLoopPingPong() { pingPong = true; loops = -1; return this; }
	public LTDescr setOnComplete(Action onComplete) { done = onComplete; return this; }

	internal bool Step(float dt) {
		if (!started) {
			if ((delay -= dt) > 0) return false;
			dt = -delay;
			started = true;
			if (kind < K.Value) from = Get();
		}
		run += dt;
		float t = time > 0 ? run / time : 1;
		if (t < 0.9999f) {
			Set(back ? 1 - t : t);
			return false;
		}
		Set(back ? 0 : 1);
		if (--loops == 0) return true;
		run -= time;
		if (pingPong) back = !back;
		return false;
	}

	Renderer Rend { get { return go.GetComponent<Renderer>(); } }

	Vector3 Get() {
		Transform t = go.transform;
		switch (kind) {
		case K.Move: return t.position;
		case K.MoveLocal: return t.localPosition;
		case K.MoveLocalX: return new Vector3(t.localPosition.x, 0, 0);
		case K.MoveLocalY: return new Vector3(t.localPosition.y, 0, 0);
		case K.MoveY: return new Vector3(t.position.y, 0, 0);
		case K.Scale: return t.localScale;
		case K.Rotate: return t.eulerAngles;
		default: return new Vector3(Rend != null ? Rend.material.color.a : 0, 0, 0);
		}
	}

	void Set(float t) {
		bool punch = ease == LeanTweenType.punch;
		float p = t <= 0 ? 0 : t >= 1 ? (punch ? 0 : 1) : Ease(t);
		Vector3 v = punch ? from + to * p : p == 0 ? from : p == 1 ? to : from + (to - from) * p;
		Transform tr = go.transform;
		Vector3 q;
		switch (kind) {
		case K.Move: tr.position = v; break;
		case K.MoveLocal: tr.localPosition = v; break;
		case K.MoveLocalX: q = tr.localPosition; q.x = v.x; tr.localPosition = q; break;
		case K.MoveLocalY: q = tr.localPosition; q.y = v.x; tr.localPosition = q; break;
		case K.MoveY: q = tr.position; q.y = v.x; tr.position = q; break;
		case K.Scale: tr.localScale = v; break;
		case K.Rotate: tr.eulerAngles = v; break;
		case K.Value: onUpdate(v.x); break;
		case K.Spline: tr.position = spline.point(v.x); break;
		case K.Alpha:
			Renderer r = Rend;
			if (r == null) break;
			Color c = r.material.color;
			c.a = v.x;
			r.material.color = c;
			break;
		}
	}

	float Ease(float t) {
		const float s = 1.70158f;
		switch (ease) {
		case LeanTweenType.easeInBack: return t * t * ((s + 1) * t - s);
		case LeanTweenType.easeInExpo: return Mathf.Pow(2, 10 * (t - 1));
		case LeanTweenType.easeInOutSine: return (1 - Mathf.Cos(Mathf.PI * t)) / 2;
		case LeanTweenType.easeInQuad: return t * t;
		case LeanTweenType.easeOutElastic: return 1 + Mathf.Pow(2, -10 * t) * Mathf.Sin((10 * t - .75f) * Mathf.PI * 2 / 3);
		case LeanTweenType.easeOutExpo: return 1 - Mathf.Pow(2, -10 * t);
		case LeanTweenType.easeOutQuad: return t * (2 - t);
		case LeanTweenType.easeSpring: return 1 - Mathf.Cos(3 * Mathf.PI * t) * Mathf.Exp(-6 * t);
		case LeanTweenType.punch: return Mathf.Sin(6 * Mathf.PI * t) * (1 - t);
		default: return t;
		}
	}
}

public class LTSpline
{
	readonly Vector3[] pts;

	public LTSpline(params Vector3[] pts) { this.pts = pts; }

	Vector3 P(int i) { return pts[Math.Min(i, pts.Length - 1)]; }

	// Catmull-Rom through pts[1]..pts[n-2]; the first and last points only shape the ends.
	public Vector3 point(float ratio) {
		int n = Math.Max(pts.Length - 3, 1);
		float f = Mathf.Clamp01(ratio) * n;
		int i = Math.Min((int)f, n - 1);
		float u = f - i;
		Vector3 a = P(i), b = P(i + 1), c = P(i + 2), d = P(i + 3);
		return (b * 2 + (c - a) * u + (a * 2 - b * 5 + c * 4 - d) * (u * u) + (b * 3 - a - c * 3 + d) * (u * u * u)) * .5f;
	}

	public void place(Transform transform, float ratio) {
		transform.position = point(ratio);
		if (ratio < 1) transform.LookAt(point(ratio + .001f));
	}

	/// <summary>
	/// Nothing is drawn in this stub. LeanTween's LTSpline draws the path with gizmo lines.
	/// </summary>
	public void gizmoDraw(float t) { }
}
