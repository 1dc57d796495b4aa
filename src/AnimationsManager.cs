using System;
using UnityEngine;

/// <summary>
/// Static entry point for zone transitions. Only one instance is ever registered, and that happens
/// through Setup.
/// </summary>
public class AnimationsManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Setup call and cleared in OnDestroy. Change and ExitCharacters dereference
	/// it, so they throw until Setup has run.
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

	private LayerMask camMask;

	public float EventRestartTime = 0.5f;

	/// <summary>
	/// Only the first instance to call this registers. Later instances return without hiding,
	/// setting up or capturing anything.
	/// </summary>
	public void Setup()
	{
		if (AM != null)
		{
			return;
		}
		AM = this;
		// Select-mode panels start hidden at once, without their hide animation.
		ShowAndHide[] array = this.animationsSelectMode;
		foreach (ShowAndHide showAndHide in array)
		{
			showAndHide.HideImd();
		}
		UIButtonScale[] scales = this.buttonScales;
		foreach (UIButtonScale uIButtonScale in scales)
		{
			uIButtonScale.Setup();
		}
		// Captured here, before any Change sets the mask to 0, so EventActive can restore the real
		// input layers.
		this.camMask = this.UICam.eventReceiverMask;
		// The scales are only needed for their one-time Setup. The array is dropped afterwards, so
		// this field is null once Setup has run.
		this.buttonScales = null;
		GC.Collect();
	}

	public static void Change(UIManager.Zone Z)
	{
		AM.OnChange(Z);
	}

	private void OnChange(UIManager.Zone Z)
	{
		// A zero mask makes the UI camera ignore all input while panels animate. EventActive
		// restores the saved mask.
		this.UICam.eventReceiverMask = 0;
		switch (Z)
		{
		case UIManager.Zone.Main:
		{
			this.btnSettings.Show();
			this.btnStore.Show();
			this.btnMoreGames.Show();
			this.btnBack.Hide();
			AnimationsManager animationsManager7 = this;
			ShowAndHide[] animationsTournament7 = this.animationsTournament;
			animationsManager7.ShowAndHideAction(animationsTournament7, false);
			AnimationsManager animationsManager8 = this;
			ShowAndHide[] animationsSelectMode7 = this.animationsSelectMode;
			animationsManager8.ShowAndHideAction(animationsSelectMode7, false);
			AnimationsManager animationsManager9 = this;
			ShowAndHide[] animationsMain7 = this.animationsMain;
			animationsManager9.ShowAndHideAction(animationsMain7, true);
			// Characters are re-enabled only when returning to Main.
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
			AnimationsManager animationsManager2 = this;
			ShowAndHide[] animationsCustomScene2 = this.animationsCustomScene;
			animationsManager2.ShowAndHideAction(animationsCustomScene2, false);
			AnimationsManager animationsManager3 = this;
			ShowAndHide[] animationsMain2 = this.animationsMain;
			animationsManager3.ShowAndHideAction(animationsMain2, false);
			AnimationsManager animationsManager4 = this;
			ShowAndHide[] animationsCustomVehicle2 = this.animationsCustomVehicle;
			animationsManager4.ShowAndHideAction(animationsCustomVehicle2, false);
			AnimationsManager animationsManager5 = this;
			ShowAndHide[] animationsTournament2 = this.animationsTournament;
			animationsManager5.ShowAndHideAction(animationsTournament2, false);
			AnimationsManager animationsManager6 = this;
			ShowAndHide[] animationsSelectMode2 = this.animationsSelectMode;
			animationsManager6.ShowAndHideAction(animationsSelectMode2, true);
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
			AnimationsManager animationsManager12 = this;
			ShowAndHide[] animationsCustomScene3 = this.animationsCustomScene;
			animationsManager12.ShowAndHideAction(animationsCustomScene3, false);
			AnimationsManager animationsManager13 = this;
			ShowAndHide[] animationsCustomVehicle3 = this.animationsCustomVehicle;
			animationsManager13.ShowAndHideAction(animationsCustomVehicle3, false);
			AnimationsManager animationsManager14 = this;
			ShowAndHide[] animationsSelectMode3 = this.animationsSelectMode;
			animationsManager14.ShowAndHideAction(animationsSelectMode3, false);
			AnimationsManager animationsManager15 = this;
			ShowAndHide[] animationsTournament3 = this.animationsTournament;
			animationsManager15.ShowAndHideAction(animationsTournament3, true);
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
			AnimationsManager animationsManager20 = this;
			ShowAndHide[] animationsTournament4 = this.animationsTournament;
			animationsManager20.ShowAndHideAction(animationsTournament4, false);
			AnimationsManager animationsManager21 = this;
			ShowAndHide[] animationsSelectMode4 = this.animationsSelectMode;
			animationsManager21.ShowAndHideAction(animationsSelectMode4, false);
			AnimationsManager animationsManager22 = this;
			ShowAndHide[] animationsCustomStats2 = this.animationsCustomStats;
			animationsManager22.ShowAndHideAction(animationsCustomStats2, false);
			AnimationsManager animationsManager23 = this;
			ShowAndHide[] animationsCustomChars2 = this.animationsCustomChars;
			animationsManager23.ShowAndHideAction(animationsCustomChars2, false);
			AnimationsManager animationsManager24 = this;
			ShowAndHide[] animationsCustomScene4 = this.animationsCustomScene;
			animationsManager24.ShowAndHideAction(animationsCustomScene4, true);
			AnimationsManager animationsManager25 = this;
			ShowAndHide[] animationsCustomVehicle4 = this.animationsCustomVehicle;
			animationsManager25.ShowAndHideAction(animationsCustomVehicle4, true);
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
			AnimationsManager animationsManager16 = this;
			ShowAndHide[] animationsTournament5 = this.animationsTournament;
			animationsManager16.ShowAndHideAction(animationsTournament5, false);
			AnimationsManager animationsManager17 = this;
			ShowAndHide[] animationsSelectMode5 = this.animationsSelectMode;
			animationsManager17.ShowAndHideAction(animationsSelectMode5, false);
			AnimationsManager animationsManager18 = this;
			ShowAndHide[] animationsCustomChars3 = this.animationsCustomChars;
			animationsManager18.ShowAndHideAction(animationsCustomChars3, false);
			AnimationsManager animationsManager19 = this;
			ShowAndHide[] animationsCustomVehicle5 = this.animationsCustomVehicle;
			animationsManager19.ShowAndHideAction(animationsCustomVehicle5, false);
			AnimationsManager animationsManager26 = this;
			ShowAndHide[] animationsCustomScene5 = this.animationsCustomScene;
			animationsManager26.ShowAndHideAction(animationsCustomScene5, true);
			AnimationsManager animationsManager27 = this;
			ShowAndHide[] animationsCustomStats3 = this.animationsCustomStats;
			animationsManager27.ShowAndHideAction(animationsCustomStats3, true);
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
			AnimationsManager animationsManager28 = this;
			ShowAndHide[] animationsTournament6 = this.animationsTournament;
			animationsManager28.ShowAndHideAction(animationsTournament6, false);
			AnimationsManager animationsManager29 = this;
			ShowAndHide[] animationsSelectMode6 = this.animationsSelectMode;
			animationsManager29.ShowAndHideAction(animationsSelectMode6, false);
			AnimationsManager animationsManager30 = this;
			ShowAndHide[] animationsCustomStats4 = this.animationsCustomStats;
			animationsManager30.ShowAndHideAction(animationsCustomStats4, false);
			AnimationsManager animationsManager31 = this;
			ShowAndHide[] animationsCustomVehicle6 = this.animationsCustomVehicle;
			animationsManager31.ShowAndHideAction(animationsCustomVehicle6, false);
			AnimationsManager animationsManager32 = this;
			ShowAndHide[] animationsCustomScene6 = this.animationsCustomScene;
			animationsManager32.ShowAndHideAction(animationsCustomScene6, true);
			AnimationsManager animationsManager33 = this;
			ShowAndHide[] animationsCustomChars4 = this.animationsCustomChars;
			animationsManager33.ShowAndHideAction(animationsCustomChars4, true);
			break;
		}
		// Every shared button is hidden, including Back.
		case UIManager.Zone.Settings:
		{
			this.btnStore.Hide();
			this.btnMoreGames.Hide();
			this.tournamentTimer.Hide();
			this.money.Hide();
			this.btnGo.Hide();
			this.btnBack.Hide();
			this.btnSettings.Hide();
			AnimationsManager animationsManager34 = this;
			ShowAndHide[] animationsMain3 = this.animationsMain;
			animationsManager34.ShowAndHideAction(animationsMain3, false);
			AnimationsManager animationsManager35 = this;
			ShowAndHide[] animationsSelectMode7 = this.animationsSelectMode;
			animationsManager35.ShowAndHideAction(animationsSelectMode7, false);
			break;
		}
		// Other zones only hide the main panels and leave the shared buttons as they are.
		default:
		{
			AnimationsManager animationsManager10 = this;
			ShowAndHide[] animationsMain4 = this.animationsMain;
			animationsManager10.ShowAndHideAction(animationsMain4, false);
			break;
		}
		}
		// Restarting the timer means input returns EventRestartTime after the last change. For
		// example, changes at 0 s and 0.3 s with 0.5 s re-enable input at 0.8 s.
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

	/// <summary>
	/// Plays each character's exit trigger, then deactivates them 0.75 s later so the exit
	/// animation can run first. A repeat call restarts the 0.75 s wait.
	/// </summary>
	private void OnExitCharacters()
	{
		for (int i = 0; i < Characters.Length; i++)
		{
			Characters[i].SetTrigger("AnimationExit");
		}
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

	/// <summary>
	/// Turning an active object off and on again resets its Animator, so each character replays
	/// from its entry state.
	/// </summary>
	private void EnableCharacters()
	{
		for (int i = 0; i < Characters.Length; i++)
		{
			if (Characters[i].gameObject.activeSelf)
			{
				Characters[i].gameObject.SetActive(false);
			}
			Characters[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// An empty array does nothing. A null array throws.
	/// </summary>
	private void ShowAndHideAction(ShowAndHide[] animations, bool show)
	{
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
