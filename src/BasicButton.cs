using UnityEngine;
using System;

/// <summary>
/// A touch button on a collider (3D menus, race HUD): reports its press states and runs onClick when a
/// press that began on it is released over it, unless blocked.
/// </summary>
public class BasicButton : MonoBehaviour
{
	public Action onClick;
	public Action<ButtonClickStates> onStateChange;
	public bool block;
	bool pressed;

	void State(ButtonClickStates s)
	{
		if (onStateChange != null) onStateChange(s);
	}

	void Update()
	{
		Mouse.TouchInfo t = Mouse.GetTouch;
		if (block || collider == null) {
			if (pressed) { pressed = false; State(ButtonClickStates.Error); }
			return;
		}
		bool over = t.currentColl == collider;
		if (t.state == TouchPhase.Began && over) {
			pressed = true;
			State(ButtonClickStates.Down);
		} else if (pressed && t.state == TouchPhase.Moved) {
			if (over) State(ButtonClickStates.Drag);
			else { pressed = false; State(ButtonClickStates.Out); }
		} else if (pressed && t.state == TouchPhase.Ended) {
			pressed = false;
			if (over) {
				State(ButtonClickStates.Clicked);
				if (onClick != null) onClick();
			}
			State(ButtonClickStates.Up);
		} else if (pressed && t.state == TouchPhase.Canceled) {
			pressed = false;
			State(ButtonClickStates.Up);
		}
	}
}
