// Stand-in for the iTween animation plug-in: each tween is a component that moves its object in Update.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInCubic, easeInCirc, easeOutCirc, easeInOutExpo, easeOutExpo, easeInBack, easeOutBack, easeOutElastic, spring }
	public enum LoopType { none, pingPong }
	enum K { Color, Move, Scale, Rotate, PunchPos, PunchRot, PunchScale, Shake }

	K kind;
	Hashtable h;
	float time, delay, run;
	EaseType ease;
	LoopType loop;
	bool local, unscaled, started, back;
	Vector3 a, b;
	Color ca, cb;
	Renderer rend;

	public static Hashtable Hash(params object[] args) {
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return h;
	}

	/// <summary>
	/// Children are always recoloured, and only the r, g, b and a keys set the target colour.
	/// iTween itself also honours includechildren = false and a single color key.
	/// </summary>
	public static void ColorTo(GameObject go, Hashtable h) {
		if (go == null) return;
		Launch(go, h, K.Color);
		foreach (Transform c in go.transform)
			ColorTo(c.gameObject, h);
	}
	public static void MoveTo(GameObject go, Hashtable h) { Launch(go, h, K.Move); }
	public static void MoveFrom(GameObject go, Hashtable h) { From(go, h, K.Move, "position"); }
	public static void ScaleTo(GameObject go, Hashtable h) { Launch(go, h, K.Scale); }
	public static void ScaleFrom(GameObject go, Hashtable h) { From(go, h, K.Scale, "scale"); }
	public static void ScaleFrom(GameObject go, Vector3 scale, float time) { ScaleFrom(go, Hash("scale", scale, "time", time)); }
	public static void RotateTo(GameObject go, Hashtable h) { Launch(go, h, K.Rotate); }
	public static void PunchPosition(GameObject go, Hashtable h) { Launch(go, h, K.PunchPos); }
	public static void PunchRotation(GameObject go, Hashtable h) { Launch(go, h, K.PunchRot); }
	public static void PunchScale(GameObject go, Hashtable h) { Launch(go, h, K.PunchScale); }
	public static void PunchScale(GameObject go, Vector3 amount, float time) { PunchScale(go, Hash("amount", amount, "time", time)); }
	public static void ShakePosition(GameObject go, Hashtable h) { Launch(go, h, K.Shake); }

	public static void Stop(GameObject go) {
		if (go != null)
			foreach (var t in go.GetComponents<iTween>()) t.Kill();
	}

	static float F(Hashtable h, string k, float d) { return h.Contains(k) ? Convert.ToSingle(h[k]) : d; }

	/// <summary>
	/// Only a Vector3 under the key is used. iTween also accepts a Transform there, which this stub
	/// treats as if the key were absent.
	/// </summary>
	static Vector3 Target(Hashtable h, Vector3 v, string key) {
		if (h[key] is Vector3 p) v = p;
		return new Vector3(F(h, "x", v.x), F(h, "y", v.y), F(h, "z", v.z));
	}

	static void From(GameObject go, Hashtable h, K k, string key) {
		if (go == null) return;
		Transform t = go.transform;
		bool l = h["islocal"] is true;
		Vector3 o = k == K.Scale ? t.localScale : l ? t.localPosition : t.position;
		Vector3 f = Target(h, o, key);
		if (k == K.Scale) t.localScale = f;
		else if (l) t.localPosition = f;
		else t.position = f;
		h.Remove("x"); h.Remove("y"); h.Remove("z");
		h[key] = o;
		Launch(go, h, k);
	}

	static void Launch(GameObject go, Hashtable h, K k) {
		if (go == null) return;
		var t = go.AddComponent<iTween>();
		t.kind = k;
		t.h = h;
		// The duration comes only from time. iTween's speed key, which derives the duration from
		// distance, is ignored here.
		t.time = F(h, "time", 1);
		t.delay = F(h, "delay", 0);
		t.ease = h["easetype"] is EaseType e ? e : EaseType.easeOutExpo;
		t.loop = h["looptype"] is LoopType lt ? lt : LoopType.none;
		t.local = h["islocal"] is true;
		t.unscaled = h["ignoretimescale"] is true;
	}

	void Begin() {
		foreach (var o in GetComponents<iTween>())
			if (o != this && o.enabled && o.started && o.kind == kind) {
				if (o.kind >= K.PunchPos) o.Apply(1);
				o.Kill();
			}
		started = true;
		Transform t = transform;
		switch (kind) {
		case K.Color:
			rend = GetComponent<Renderer>();
			if (rend == null) return;
			ca = rend.material.color;
			cb = new Color(F(h, "r", ca.r), F(h, "g", ca.g), F(h, "b", ca.b), F(h, "a", ca.a));
			break;
		case K.Move: a = Pos; b = Target(h, a, "position"); break;
		case K.Scale: a = t.localScale; b = Target(h, a, "scale"); break;
		case K.Rotate:
			a = Rot;
			b = Target(h, a, "rotation");
			b = a + new Vector3(Mathf.DeltaAngle(a.x, b.x), Mathf.DeltaAngle(a.y, b.y), Mathf.DeltaAngle(a.z, b.z));
			break;
		case K.PunchRot: a = Rot; b = Target(h, Vector3.zero, "amount"); break;
		case K.PunchScale: a = t.localScale; b = Target(h, Vector3.zero, "amount"); break;
		default: a = Pos; b = Target(h, Vector3.zero, "amount"); break;
		}
	}

	Vector3 Pos {
		get { return local ? transform.localPosition : transform.position; }
		set { if (local) transform.localPosition = value; else transform.position = value; }
	}

	Vector3 Rot {
		get { return local ? transform.localEulerAngles : transform.eulerAngles; }
		set { if (local) transform.localEulerAngles = value; else transform.eulerAngles = value; }
	}

	void Update() {
		float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!started) {
			if ((delay -= dt) > 0) return;
			dt = -delay;
			Begin();
		}
		float t = time > 0 ? run / time : 1;
		run += dt;
		if (t < 0.9999f) {
			Apply(back ? 1 - t : t);
			return;
		}
		Apply(back ? 0 : 1);
		if (loop != LoopType.none) {
			run -= time;
			if (loop == LoopType.pingPong) back = !back;
			return;
		}
		Kill();
		// The message is sent without an argument, because this stub ignores oncompleteparams and
		// also onstart and onupdate. iTween passes those parameters and calls those hooks.
		if (h["oncomplete"] is string m) {
			GameObject to = h.Contains("oncompletetarget") ? h["oncompletetarget"] as GameObject : gameObject;
			if (to != null) to.SendMessage(m);
		}
	}

	void Apply(float t) {
		float p = t <= 0 ? 0 : t >= 1 ? 1 : Ease(ease, t);
		float s = t >= 1 ? 0 : Mathf.Sin(t * Mathf.PI * 6) * (1 - t);
		switch (kind) {
		case K.Color: if (rend != null) rend.material.color = p == 1 ? cb : ca + (cb - ca) * p; break;
		case K.Move: Pos = L(a, b, p); break;
		case K.Scale: transform.localScale = L(a, b, p); break;
		case K.Rotate: Rot = L(a, b, p); break;
		case K.PunchPos: Pos = a + b * s; break;
		case K.PunchRot: Rot = a + b * s; break;
		case K.PunchScale: transform.localScale = a + b * s; break;
		case K.Shake:
			Pos = t >= 1 ? a : a + Vector3.Scale(b, new Vector3(R, R, R)) * (1 - t);
			break;
		}
	}

	static float R { get { return UnityEngine.Random.Range(-1f, 1f); } }

	static Vector3 L(Vector3 a, Vector3 b, float p) { return p == 1 ? b : p == 0 ? a : a + (b - a) * p; }

	static float Ease(EaseType e, float t) {
		const float s = 1.70158f;
		float u = t - 1;
		switch (e) {
		case EaseType.easeInQuad: return t * t;
		case EaseType.easeOutQuad: return t * (2 - t);
		case EaseType.easeInCubic: return t * t * t;
		case EaseType.easeInCirc: return 1 - Mathf.Sqrt(1 - t * t);
		case EaseType.easeOutCirc: return Mathf.Sqrt(1 - u * u);
		case EaseType.easeInOutExpo: return t < .5f ? Mathf.Pow(2, 20 * t - 10) / 2 : 1 - Mathf.Pow(2, 10 - 20 * t) / 2;
		case EaseType.easeOutExpo: return 1 - Mathf.Pow(2, -10 * t);
		case EaseType.easeInBack: return t * t * ((s + 1) * t - s);
		case EaseType.easeOutBack: return 1 + u * u * ((s + 1) * u + s);
		case EaseType.easeOutElastic: return 1 + Mathf.Pow(2, -10 * t) * Mathf.Sin((10 * t - .75f) * Mathf.PI * 2 / 3);
		case EaseType.spring: return 1 - Mathf.Cos(3 * Mathf.PI * t) * Mathf.Exp(-6 * t);
		default: return t;
		}
	}

	void Kill() {
		enabled = false;
		Destroy(this);
	}
}
