using UnityEngine;
using System;

/// <summary>
/// "No connection" pop-up: Show opens it with the action its retry button runs. It sits on an object
/// that stays active and opens its pop-up; it registers itself when the scene starts (the 3D cups
/// page also calls Setup).
/// </summary>
public class WebConnection : MonoBehaviour
{
	static WebConnection instance;
	[SerializeField] UIPopUp popUp;
	Action retry;

	void Awake()
	{
		Setup();
	}

	public void Setup()
	{
		instance = this;
	}

	public static void Show(Action retry)
	{
		if (instance == null)
			return;
		instance.retry = retry;
		instance.popUp.Show();
	}

	/// <summary>
	/// The pop-up closes first and the retry runs once it is shut, so a quick new failure can open it again.
	/// </summary>
	public void OnClickRetry()
	{
		popUp.Hide();
		Invoke("Retry", popUp.time);
	}

	void Retry()
	{
		Action r = retry;
		retry = null;
		if (r != null)
			r();
	}
}
