/*
 * Pause overlay that opens whenever GM.Pause is raised, stopping scaled time and muting audio.
 * Each button puts the time scale and volume back to 1 before it continues the race or loads a
 * scene. An intrasonic decode event also pauses the game, hides the pause text and opens the
 * unlock pop-up for the matching pack. Setup chooses between the tournament and simple button sets
 * from GM.inTournament at that moment, and it must run before the menu reacts to either event.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    [SerializeField] GameObject buttonsTournament;
    [SerializeField] GameObject buttonsSimple;

    [SerializeField] GameObject pauseText;
    public void Setup()
    {
        GM.Pause += Pause;
        gameObject.SetActive(false);
        buttonsTournament.SetActive(GM.inTournament);
        buttonsSimple.SetActive(!GM.inTournament);
        IntrasonicsManager.decode += OnDecodeIntrasonic;
    }

    public void OnButtonPause()
    {
        // Raises the shared event so that every subscriber runs, this menu's own Pause among them.
        if (GM.Pause != null)
            GM.Pause();
    }

    void OnDestroy()
    {
        GM.Pause -= Pause;
        IntrasonicsManager.decode -= OnDecodeIntrasonic;
    }

    void OnDecodeIntrasonic(IntrasonicsManager.DecodeEvent decodeEvent)
    {
        // Hidden while an unlock pop-up is on screen; Continue turns it back on.
        pauseText.SetActive(false);
        Pause();
        UnlockPack.Pack pack;

        switch (decodeEvent)
        {
            case IntrasonicsManager.DecodeEvent.Ben10:
                pack = UnlockPack.Pack.Ben10_1;
                break;

            case IntrasonicsManager.DecodeEvent.Gumball:
                pack = UnlockPack.Pack.Gumball1;
                break;

            case IntrasonicsManager.DecodeEvent.RegularShow:
                pack = UnlockPack.Pack.Regular1;
                break;

            case IntrasonicsManager.DecodeEvent.SpecialTournament:
                pack = UnlockPack.Pack.Mistery;
                break;

            // The default case falls through to AdventureTime, so any unlisted decode event
            // unlocks Adventure1.
            default:
            case IntrasonicsManager.DecodeEvent.AdventureTime:
                pack = UnlockPack.Pack.Adventure1;
                break;
        }

        UnlockPack.Show(pack);
    }

    void Pause()
    {
        gameObject.SetActive(true);
        // Time.timeScale of 0 stops scaled time and AudioListener.volume of 0 silences all audio;
        // every button handler below sets both back to 1 before doing anything else.
        Time.timeScale = 0;
        AudioListener.volume = 0;


	}

	/// <summary>
	/// In the tutorial this returns to the main zone of MainUI. In Cups mode it loads MainUI at the
	/// tournament zone. Any other mode loads InteractiveInterface with its start point set to
	/// Tournament.
	/// </summary>
	public void Menu() {
		AudioListener.volume = 1;
		Time.timeScale = 1;

		if (GM.inTutorial) {
			UIManager.UIZone = UIManager.Zone.Main;
			LoadCircuit.Show("MainUI", null);

			return;
		}

		if (GT.Game == GT.TypeGame.Cups) {
			UIManager.UIZone = UIManager.Zone.Tournament;
			LoadCircuit.Show ("MainUI");
		} else {
			IM.startsIn = IM.StartPoint.Tournament;
			LoadCircuit.Show ("InteractiveInterface");
		}
	}

	public void Again()
	{
		AudioListener.volume = 1;
		Time.timeScale = 1;
		// Reloads the scene that is currently loaded, which restarts the race.
		LoadCircuit.Show(Application.loadedLevelName);
	}

    public void Continue()
    {
        AudioListener.volume = 1;
        Time.timeScale = 1;
        gameObject.SetActive(false);
        if (GM.Continue != null)
            GM.Continue();
        // Turned back on here because OnDecodeIntrasonic hides it.
        pauseText.SetActive(true);
    }

    public void Tournament()
    {
        AudioListener.volume = 1;
        Time.timeScale = 1;
        if (GT.Game == GT.TypeGame.Cups)
        {
            UIManager.UIZone = UIManager.Zone.Tournament;
            LoadCircuit.Show("MainUI");
        }
        else
        {
            UIManager.UIZone = UIManager.Zone.Tournament;
            LoadCircuit.Show("MainUI");
        }
    }
}
