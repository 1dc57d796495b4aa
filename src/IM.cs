using UnityEngine;
using System;

/// <summary>
/// Interface Manager of the 3D menu: holds its parts, sets up the controllers nothing else sets
/// up, opens the screen startsIn names, and carries the navigation events, the loader and the
/// message pop-up.
/// </summary>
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
	public TutorialManager tm;
	public CustomPart[] partsManager;
	public TextMesh money;
	public TextMesh diamonds;

	public InterfaceMenu interfaceMenu;
	public TournamentControl tournamentControl;
	public BuyPopUpManager store;
	public BuyCharracter buyCharracter;
	public BuyTournament buyTournament;
	public BuyUpgrade buyUpgrade;
	public UnlockPack unlockPack;
	public HidePopUp hidePopUp;
	public ParentalControl parentalControl;
	public UIMessagePopUp messagePopUp;
	public UIParentalControl parentalQuiz;
	public AnimationsManager animations;
	public GameSettings settings;
	public PopUpBasic popUp;
	public GameObject loader;

	void Awake()
	{
		Manager = this;
		TournamentMode.AllStars = -1;
	}

	/// <summary>
	/// Pop-ups and the purchase gate first, then the controllers that subscribe to the navigation
	/// events, then the screen startsIn names: the adventure list after a race, else the main menu.
	/// </summary>
	void Start()
	{
		ParentalControl.restriction = parentalControl;
		messagePopUp.Setup();
		parentalQuiz.Setup();
		hidePopUp.Setup();
		tm.Setup();
		store.SetUp();
		buyCharracter.Setup();
		buyTournament.Setup();
		buyUpgrade.SetUp();
		unlockPack.Setup();
		camMove.SetUp();
		mainMenu.SetUp();
		interfaceMenu.SetUp();
		tournamentControl.SetUp();
		cupsManager.Setup();
		animations.Setup();
		settings.Setup();
		ShowConfiguration += GameSettings.Show;
		Money.HeaderMoney(money);
		Money.HeaderDiamonds(diamonds);
		ShowMainMenu();
		if (startsIn == StartPoint.Tournament)
		{
			mainMenu.Adventure();
			ShowTournamentList();
		}
	}

	void OnDestroy()
	{
		ShowConfiguration -= GameSettings.Show;
	}

	public static void Loader(bool show)
	{
		Manager.loader.SetActive(show);
	}

	public static void ShowPopUp(PopUpBasic.PredefMessage message)
	{
		Manager.popUp.Show(message);
	}
}
