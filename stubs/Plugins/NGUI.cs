// Stands in for the NGUI UI plug-in: widgets hold their state, buttons and toggles run their delegates on "OnClick".
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate {
	public MonoBehaviour target;
	public string methodName;
	// Arguments for a target method that takes parameters (set by the scene); defaults when null.
	public object[] parameters;

	EventDelegate() {
	}

	public EventDelegate(MonoBehaviour target, string methodName) {
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute() {
		if (!target || string.IsNullOrEmpty(methodName))
			return;
		for (Type t = target.GetType(); t != null; t = t.BaseType) {
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (m.Name != methodName)
					continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = parameters;
				if (args == null || args.Length != ps.Length) {
					args = new object[ps.Length];
					for (int i = 0; i < ps.Length; i++) {
						Type pt = ps[i].ParameterType;
						args[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : pt.IsValueType ? Activator.CreateInstance(pt) : null;
					}
				}
				m.Invoke(target, args);
				return;
			}
		}
	}

	public static void Execute(List<EventDelegate> list) {
		if (list == null)
			return;
		for (int i = 0; i < list.Count; i++)
			list[i].Execute();
	}
}

public static class NGUITools {
	public static void SetActive(GameObject go, bool state) {
		if (go)
			go.SetActive(state);
	}

	public static bool GetActive(GameObject go) {
		return go && go.activeInHierarchy;
	}
}

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public void SetDimensions(int w, int h) {
		width = w;
		height = h;
	}
}

public class UILabel : UIWidget {
	public string text = "";
	public int fontSize = 16;
	public Font trueTypeFont;
}

public class UI2DSprite : UIWidget {
	public Sprite sprite2D;
	public float fillAmount = 1f;
}

public class UIButton : MonoBehaviour {
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	Sprite normal;

	// The sprite shown at rest; the widget on the same object shows it at once.
	public Sprite normalSprite2D {
		get { return normal; }
		set {
			normal = value;
			UI2DSprite s = GetComponent<UI2DSprite>();
			if (s)
				s.sprite2D = value;
		}
	}

	// A button whose collider is switched off takes no clicks.
	public bool isEnabled {
		get {
			if (!enabled)
				return false;
			if (collider2D)
				return collider2D.enabled;
			return !collider || collider.enabled;
		}
		set { enabled = value; }
	}

	void OnClick() {
		if (!isEnabled)
			return;
		UIButton prev = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = prev;
	}
}

public class UIButtonScale : MonoBehaviour {
	public Transform tweenTarget;
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	Vector3 rest;
	bool ready;

	// Records the target's current scale as the scale the button returns to.
	public void Setup() {
		if (!tweenTarget)
			tweenTarget = transform;
		rest = tweenTarget.localScale;
		ready = true;
	}

	void OnPress(bool isPressed) {
		if (!ready)
			Setup();
		if (enabled)
			tweenTarget.localScale = isPressed ? Vector3.Scale(rest, pressed) : rest;
	}
}

public class UIToggle : MonoBehaviour {
	public static UIToggle current;
	static List<UIToggle> active = new List<UIToggle>();
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool on;

	public bool value {
		get { return on; }
		set {
			if (on == value)
				return;
			if (value && group != 0)
				foreach (UIToggle t in active.ToArray())
					if (t != this && t.group == group)
						t.value = false;
			on = value;
			UIToggle prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	void OnEnable() {
		active.Add(this);
	}

	void OnDisable() {
		active.Remove(this);
	}

	void OnClick() {
		if (enabled)
			value = group != 0 || !on;
	}
}

public class UIGrid : MonoBehaviour {
	public Transform GetChild(int index) {
		return index >= 0 && index < transform.childCount ? transform.GetChild(index) : null;
	}
}

public class UIScrollView : MonoBehaviour {
	Vector3 home;
	bool homeSet;

	void Start() {
		if (!homeSet) {
			home = transform.localPosition;
			homeSet = true;
		}
	}

	// Scrolls back to where the view started.
	public void ResetPosition() {
		if (homeSet)
			transform.localPosition = home;
		else
			Start();
	}
}

public class UIDragScrollView : MonoBehaviour {
	public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour {
	public GameObject centeredObject;
	// Position of the centered child in the list (kept by the caller).
	public int index;

	// Moves the scrolled parent so the target sits at its centre.
	public void CenterOn(Transform target) {
		centeredObject = target ? target.gameObject : null;
		Transform p = transform.parent;
		if (target && p)
			p.localPosition -= p.InverseTransformPoint(target.position);
	}
}

public class UICamera : MonoBehaviour {
	public LayerMask eventReceiverMask = -1;
}
