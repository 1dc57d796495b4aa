/*
 * Drives menu transitions by showing and hiding groups of ShowAndHide panels for each UIManager
 * zone, through one registered instance that the static methods reach. Setup must run before
 * Change or ExitCharacters, since both dereference that static instance. Each zone change blocks
 * UI input by clearing the camera's event mask, then restores the saved mask after
 * EventRestartTime seconds. Character animators get an exit trigger and are deactivated after a
 * delay, and they are reactivated when the main zone is shown.
 */
using System;
using UnityEngine;

public class AnimationsManager : MonoBehaviour
{
	/// <summary>
	/// Single registered instance, set by the first Setup call and cleared in OnDestroy.
	/// </summary>
	private static AnimationsManager AM;

	public ShowAndHide btnBack;

	public ShowAndHide btnGo;

	public ShowAndHide money;

	public ShowAndHide tournamentTimer;

	public ShowAndHide btnSettings;

	public ShowAndHide btnStore;

	public ShowAndHide btnMoreGames;

	public UIButtonScale[] buttonScales;

	public Animator[] Characters;

	public UICamera UICam;

	public ShowAndHide[] animationsMain;

	public ShowAndHide[] animationsTournament;

	public ShowAndHide[] animationsSelectMode;

	public ShowAndHide[] animationsCustomScene;

	public ShowAndHide[] animationsCustomVehicle;

	public ShowAndHide[] animationsCustomStats;

	public ShowAndHide[] animationsCustomChars;

	/// <summary>
	/// Event mask captured in Setup and written back by EventActive after each input lockout.
	/// </summary>
	private LayerMask camMask;

	/// <summary>
	/// Seconds that UI input stays blocked after a zone change.
	/// </summary>
	public float EventRestartTime = 0.5f;

	public void Setup()
	{
		// A second instance calling Setup leaves the registered one in place and does nothing
		// else, so its own panels and buttons are not prepared.
		if (AM != null)
		{
			return;
		}
		AM = this;
		// Select-mode panels start hidden at once instead of animating out.
		foreach (ShowAndHide showAndHide in this.animationsSelectMode)
		{
			showAndHide.HideImd();
		}
		foreach (UIButtonScale uIButtonScale in this.buttonScales)
		{
			uIButtonScale.Setup();
		}
		this.camMask = this.UICam.eventReceiverMask;
		// The button scales are needed only for their one-time Setup, so the array reference is
		// dropped afterwards.
		this.buttonScales = null;
		GC.Collect();
	}

	public static void Change(UIManager.Zone Z)
	{
		AM.OnChange(Z);
	}

	private void OnChange(UIManager.Zone Z)
	{
		// A zero mask makes the UI camera ignore all input while panels animate.
		this.UICam.eventReceiverMask = 0;
		switch (Z)
		{
		case UIManager.Zone.Main:
		{
			this.btnSettings.Show();
			this.btnStore.Show();
			this.btnMoreGames.Show();
			this.btnBack.Hide();
			this.ShowAndHideAction(this.animationsTournament, false);
			this.ShowAndHideAction(this.animationsSelectMode, false);
			this.ShowAndHideAction(this.animationsMain, true);
			this.EnableCharacters();
			break;
		}
		case UIManager.Zone.SelectMode:
		{
			this.btnSettings.Show();
			this.btnStore.Show();
			this.btnMoreGames.Hide();
			this.tournamentTimer.Hide();
			this.money.Hide();
			this.btnGo.Hide();
			this.btnBack.Show();
			this.ShowAndHideAction(this.animationsCustomScene, false);
			this.ShowAndHideAction(this.animationsMain, false);
			this.ShowAndHideAction(this.animationsCustomVehicle, false);
			this.ShowAndHideAction(this.animationsTournament, false);
			this.ShowAndHideAction(this.animationsSelectMode, true);
			break;
		}
		case UIManager.Zone.Tournament:
		{
			this.btnSettings.Hide();
			this.btnStore.Hide();
			this.btnMoreGames.Hide();
			this.tournamentTimer.Show();
			this.money.Show();
			this.btnBack.Show();
			this.btnGo.Hide();
			this.ShowAndHideAction(this.animationsCustomScene, false);
			this.ShowAndHideAction(this.animationsCustomVehicle, false);
			this.ShowAndHideAction(this.animationsSelectMode, false);
			this.ShowAndHideAction(this.animationsTournament, true);
			break;
		}
		case UIManager.Zone.Vehicle:
		{
			this.btnSettings.Hide();
			this.btnStore.Hide();
			this.btnMoreGames.Hide();
			this.tournamentTimer.Hide();
			this.money.Show();
			this.btnGo.Show();
			this.btnBack.Show();
			this.ShowAndHideAction(this.animationsTournament, false);
			this.ShowAndHideAction(this.animationsSelectMode, false);
			this.ShowAndHideAction(this.animationsCustomStats, false);
			this.ShowAndHideAction(this.animationsCustomChars, false);
			this.ShowAndHideAction(this.animationsCustomScene, true);
			this.ShowAndHideAction(this.animationsCustomVehicle, true);
			break;
		}
		case UIManager.Zone.Stats:
		{
			this.btnSettings.Hide();
			this.btnStore.Hide();
			this.btnMoreGames.Hide();
			this.tournamentTimer.Hide();
			this.money.Show();
			this.btnGo.Show();
			this.btnBack.Show();
			this.ShowAndHideAction(this.animationsTournament, false);
			this.ShowAndHideAction(this.animationsSelectMode, false);
			this.ShowAndHideAction(this.animationsCustomChars, false);
			this.ShowAndHideAction(this.animationsCustomVehicle, false);
			this.ShowAndHideAction(this.animationsCustomScene, true);
			this.ShowAndHideAction(this.animationsCustomStats, true);
			break;
		}
		case UIManager.Zone.Character:
		{
			this.btnSettings.Hide();
			this.btnStore.Hide();
			this.btnMoreGames.Hide();
			this.tournamentTimer.Hide();
			this.money.Show();
			this.btnGo.Show();
			this.btnBack.Show();
			this.ShowAndHideAction(this.animationsTournament, false);
			this.ShowAndHideAction(this.animationsSelectMode, false);
			this.ShowAndHideAction(this.animationsCustomStats, false);
			this.ShowAndHideAction(this.animationsCustomVehicle, false);
			this.ShowAndHideAction(this.animationsCustomScene, true);
			this.ShowAndHideAction(this.animationsCustomChars, true);
			break;
		}
		case UIManager.Zone.Settings:
		{
			this.btnStore.Hide();
			this.btnMoreGames.Hide();
			this.tournamentTimer.Hide();
			this.money.Hide();
			this.btnGo.Hide();
			this.btnBack.Hide();
			this.btnSettings.Hide();
			// Settings hides every shared button but, of the panel groups, hides only the main and
			// select-mode ones.
			this.ShowAndHideAction(this.animationsMain, false);
			this.ShowAndHideAction(this.animationsSelectMode, false);
			break;
		}
		default:
		{
			// Any other zone only hides the main panels.
			this.ShowAndHideAction(this.animationsMain, false);
			break;
		}
		}
		// Cancelling a pending restore restarts the lockout, so rapid changes extend it: with the
		// default 0.5, changes at 0 s and 0.3 s restore input at 0.8 s.
		if (base.IsInvoking("EventActive"))
		{
			base.CancelInvoke("EventActive");
		}
		base.Invoke("EventActive", EventRestartTime);
	}

	private void EventActive()
	{
		UICam.eventReceiverMask = camMask;
	}

	public static void ExitCharacters()
	{
		AM.OnExitCharacters();
	}

	private void OnExitCharacters()
	{
		for (int i = 0; i < Characters.Length; i++)
		{
			Characters[i].SetTrigger("AnimationExit");
		}
		// Repeated exits likewise push deactivation to 0.75 s after the last call, leaving time
		// for the exit animation to play.
		if (base.IsInvoking("UnableCharacters"))
		{
			base.CancelInvoke("UnableCharacters");
		}
		base.Invoke("UnableCharacters", 0.75f);
	}

	private void UnableCharacters()
	{
		for (int i = 0; i < Characters.Length; i++)
		{
			Characters[i].gameObject.SetActive(false);
		}
	}

	private void EnableCharacters()
	{
		for (int i = 0; i < Characters.Length; i++)
		{
			// Deactivating first forces an off/on cycle even for characters that are already
			// active.
			if (Characters[i].gameObject.activeSelf)
			{
				Characters[i].gameObject.SetActive(false);
			}
			Characters[i].gameObject.SetActive(true);
		}
	}

	private void ShowAndHideAction(ShowAndHide[] animations, bool show)
	{
		// A true flag calls Show on each element and false calls Hide; an empty array does
		// nothing.
		foreach (ShowAndHide showAndHide in animations)
		{
			if (show)
			{
				showAndHide.Show();
			}
			else
			{
				showAndHide.Hide();
			}
		}
	}

	/// <summary>
	/// Clears the static reference, when it is this instance, so a later instance can register
	/// through Setup.
	/// </summary>
	private void OnDestroy()
	{
		if (AM == this)
		{
			AM = null;
		}
	}
}
