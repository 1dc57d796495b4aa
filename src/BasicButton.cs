using UnityEngine;
using System;

public class BasicButton : MonoBehaviour
{
	public Action onClick;
	public Action<ButtonClickStates> onStateChange;
	public bool block;

	void Update()
	{
		// pending: track taps on this collider through Mouse, report states, run onClick unless blocked
	}
}
