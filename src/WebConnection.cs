using UnityEngine;
using System;

public class WebConnection : MonoBehaviour
{
	static WebConnection instance;

	public void Setup()
	{
		instance = this;
	}

	public static void Show(Action retry)
	{
		// pending: show the no-connection pop-up; its retry button runs retry
	}
}
