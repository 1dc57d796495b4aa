/*
 * Runs the in-race UI flow. Awake sets up the pause menu, result panels and popups and records the
 * starting money. Animator-driven handlers then pass skip, countdown and start moments to GM's
 * static callbacks. At race end it works out the player's place, the saved best place and the
 * Adventure diamond reward, and plays a win or lose voice line. The result panels read these
 * results through the static properties.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour
{
	[SerializeField]
	private Animator anim;

	[SerializeField]
	private PauseMenu pauseMenu;

	[SerializeField]
	private AudioClip starSound;

	[SerializeField]
	private PopupInGame popup;

	[SerializeField]
	private EndGameGUI score;

	[SerializeField]
	private RankingGUI ranking;

	[SerializeField]
	private EndLeagueGUI league;

	[SerializeField]
	private ParentaslControlPopUpIngame popUpParentalControl;

	[SerializeField]
	private AudioSource cuntdownAudio;

	[SerializeField]
	private SimplePopUpInGame simplepopup;

	[SerializeField]
	private BuyDiamondsPopUp buyDiamondsPopUp;

	[SerializeField]
	private AudioSource winLoseVO;

	public static float finalTime
	{
		get; private set;
	}
	public static int finalPosGeneral
    {
		get; private set;
    }
	public static int currentPos
	{
		get; private set;
	}
	public static int oldPos
	{
		get; private set;
	}

	private void Awake()
	{
		GM.EndRace += OnEndRace;

		// Stores the money at load so the race panel can report the coins gained in this race.
		GM.startCircuitMoney = Money.GameMoney;

		GM.EndStartAnimation += () =>
		{
			anim.SetTrigger("Skip");
		};

		pauseMenu.Setup();
		score.Setup();
		// A ranking panel is optional; the other panels are set up without a null check.
		if (ranking != null)
			ranking.Setup();
		league.Setup();
		popup.SetUp();
		simplepopup.Setup();
		popUpParentalControl.Setup();
		buyDiamondsPopUp.Setup();
	}

	public void OnPressSkip()
	{
		// Each callback is checked for null because invoking a delegate with no subscribers
		// throws.
		if (GM.PressSkip != null) GM.PressSkip();
	}

	public void OnCountDown(int c)
	{
		if (GM.CountDown != null) GM.CountDown(c);
	}

	public void OnStartCountdown()
	{
		cuntdownAudio.Play();
	}

	public void OnEndCountdown()
	{
		// startTime is recorded before GM.Start fires, so subscribers can read it.
		GM.startTime = Time.time;
		if (GM.Start != null) GM.Start();
	}


	private void OnEndRace()
	{
		anim.SetTrigger("End");
		if (GM.FarCamZoom != null) GM.FarCamZoom(Cam.Zoom.far);
		finalTime = GM.runningTime;
		// Sorting a copy of the car list by finish time, lowest first, makes the main car's index
		// its 0-based place.
		System.Collections.Generic.List<Car> listR = new System.Collections.Generic.List<Car>(GM.cars);
		listR.Sort((Car x, Car y) =>
		{
			return x.properties.time.CompareTo(y.properties.time);
		});
		for (int i = 0; i < listR.Count; i++)
		{
			if (GM.mainCar == listR[i])
			{
				currentPos = i;
				break;
			}
		}
		string saveKeyPosition = TournamentControl.lastTournament.name + Application.loadedLevelName + "P";
		// With no saved place the default is 5; finalPosGeneral keeps the better of the saved and
		// new places, for example a saved 2 and a new 0 store 0.
		oldPos = CryptoPlayerPrefs.GetInt(saveKeyPosition, 5);
		finalPosGeneral = currentPos < oldPos ? currentPos : oldPos;
		GhostPrefs.SetInt(saveKeyPosition, finalPosGeneral);

		if (currentPos < oldPos && GM.tournamentProperties != null)
		{
			int unlockedCircuits = 0;
			string tournamentName = GM.tournamentProperties.name;
			foreach (var circuit in GM.tournamentProperties.circuits)
			{
				string circuitKeyPos = tournamentName + circuit.name + "P";
				if (CryptoPlayerPrefs.GetInt(circuitKeyPos, 5) == 0)
				{
					unlockedCircuits++;
				}
			}
		}
		if (GT.Game == GT.TypeGame.Adventure)
		{
			// Adventure gives 3, 2 or 1 diamonds for places 0, 1 or 2, and none for lower places.
			switch (currentPos)
			{
				case 0:
					Money.GameDiamonds += 3;
					break;
				case 1:
					Money.GameDiamonds += 2;
					break;
				case 2:
					Money.GameDiamonds += 1;
					break;
			}
		}
		// Loads a happy clip for the top three or a sad clip otherwise, named after the selected
		// character, and plays it 2 s later. A missing clip is skipped.
		AudioClip vo = Resources.Load<AudioClip>(("VO/" + RaceCharracterSelection.CharracterName) + (currentPos < 3 ? "_Happy_Exclamation" : "_Sad_Exclamation"));
		if(vo != null)
        {
			winLoseVO.clip = vo;
			winLoseVO.PlayDelayed(2);
        }
	}
}
