/*
 * Runs actions after a delay in unscaled seconds, so a changed Time.timeScale does not hold them;
 * one Invoker object is made on first use and kept across scene loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Invoker : MonoBehaviour
{
	class Call { public Action action; public float left; }

	static Invoker instance;
	List<Call> calls = new List<Call>();

	public static void InvokeDelayed(Action action, float delay)
	{
		if (instance == null) {
			GameObject go = new GameObject("Invoker");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<Invoker>();
		}
		instance.calls.Add(new Call { action = action, left = delay });
	}

	void Update()
	{
		for (int i = 0; i < calls.Count; i++) {
			Call c = calls[i];
			c.left -= Time.unscaledDeltaTime;
			if (c.left > 0f)
				continue;
			// The index steps back so the next call is not skipped; an action added during the
			// loop is counted down in the same pass.
			calls.RemoveAt(i--);
			c.action();
		}
	}
}
