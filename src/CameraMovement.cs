/*
 * Keeps ThatState in step with the menu screen. SetUp subscribes to IM's screen events and
 * OnDestroy removes them. Main menu and customize set Customize, the tournament list sets
 * TournamentList, and a tournament sets Tournament. Nothing changes ThatState until SetUp is
 * called.
 */
using UnityEngine;


public class CameraMovement : MonoBehaviour
{
    public enum CameraState
    {
        Customize,
        TournamentList,
        Tournament
    }

    [HideInInspector]
    public CameraState ThatState;

    public void SetUp()
    {
		IM.ShowMainMenu += UnactiveTournamentMode;
		IM.ShowCustomize += UnactiveTournamentModeS;
		IM.ShowTournament += ActiveTournamentModeTorneo;
		IM.ShowTournamentList += ActiveTournamentMode;
	}

	void OnDestroy()
	{
		IM.ShowMainMenu -= UnactiveTournamentMode;
		IM.ShowCustomize -= UnactiveTournamentModeS;
		IM.ShowTournament -= ActiveTournamentModeTorneo;
		IM.ShowTournamentList -= ActiveTournamentMode;
	}

    void ActiveTournamentMode()
    {
        ThatState = CameraState.TournamentList;
    }

    /// <summary>
    /// The customize state argument is ignored; any customize screen counts as Customize.
    /// </summary>
    public void UnactiveTournamentModeS(OptionsController.CustomState state)
    {
        UnactiveTournamentMode();
    }

    public  void UnactiveTournamentMode()
    {
        ThatState = CameraState.Customize;
    }

    void ActiveTournamentModeTorneo(TournamentMode.TournamentDesc obj)
    {
        ThatState = CameraState.Tournament;
    }
}
