using UnityEngine;
using System;

public class IM : MonoBehaviour
{
	public enum StartPoint { Cups, Tournament }

	public static IM Manager;
	public static StartPoint startsIn;

	public static Action ShowMainMenu;
	public static Action<OptionsController.CustomState> ShowCustomize;
	public static Action ShowTournamentList;
	public static Action<TournamentMode.TournamentDesc> ShowTournament;
	public static Action ShowBuyPopUp;
	public static Action ShowConfiguration;
	public static Action<string> BuyIten;

	public CameraMovement camMove;
	public CharracterSelection charsManager;
	public CupsManager cupsManager;
	public MainMenu mainMenu;
	public TournamentMode tm;
	public CustomPart[] partsManager;
	public TextMesh money;
	public TextMesh diamonds;

	void Awake()
	{
		Manager = this;
	}

	public static void Loader(bool show)
	{
		// pending: show or hide the loading indicator
	}

	public static void ShowPopUp(PopUpBasic.PredefMessage message)
	{
		// pending: show the predefined message pop-up
	}
}
