/*
 * Runs the tutorial race in steps driven by lap events, button callbacks and delayed Invoke calls,
 * each firing the animator's Next trigger. idIndex walks textIds, writes each localized string
 * into the text at the same index, and stops at the last id. Once FinishLap sets kill, the next
 * click loads MainUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialInterface : MonoBehaviour
{
	[SerializeField]
	PauseMenu pause;
	[SerializeField]
	Animator anim;

	[SerializeField]
	GameObject powerUps;
	[SerializeField]
	GameObject coins;

	[SerializeField]
	Text[] texts;
	[SerializeField]
	string[] textIds;

	int idIndex;

	bool kill;

	void Start()
	{
        GM.mainCar.newLap += OnNewLap;

		GM.inTutorial = true;
		powerUps.SetActive(false);

		GM.laps = 9999;

		LocationText location = LocalizationManager.GetText(textIds[idIndex]);
		if(location != null)
			texts[0].text = location.text;

		CryptoPlayerPrefs.SetString("OnClearTutorial", "MainUI");

		idIndex++;
		pause.Setup();
	}

	void OnNewLap(int lap)
	{
		if(lap == 2)
		{
			anim.SetTrigger("Next");
			GM.EnableControl(false);
			foreach(Car c in GM.cars)
			{
				// The main car restarts at checkpoint 0 and every other car at checkpoint 2.
				c.RepositionAt(GM.checkPoints[c == GM.mainCar ? 0 : 2]);
			}
			powerUps.SetActive(true);
		}
	}

	void Downtime()
	{
	}

	public void OnClickNext()
	{
		// Downtime is empty; while an Invoke of it is pending, it acts as a 0.5-second cooldown
		// that drops repeated clicks.
		if(IsInvoking("Downtime"))
			return;

		if(kill)
		{
			LoadCircuit.Show("MainUI", null);
		}
		else
		{
			anim.SetTrigger("Next");

			if(!GM.controlEnabled)
				GM.EnableControl(true);

			LocationText location = LocalizationManager.GetText(textIds[idIndex]);
			if(location != null)
				texts[idIndex].text = location.text;
			
			idIndex++;
			
			// Clamped so the last id repeats: with 5 ids, index 5 becomes 4.
			if(idIndex >= textIds.Length)
				idIndex = textIds.Length - 1;

			Invoke("Downtime" ,0.5F);
		}
	}

	public void SelectedLeft(bool val)
	{
		if(IsInvoking("Downtime"))
			return;
		
		Invoke("Downtime" ,0.5F);
		if(val)
			OnClickControl(true);
	}

	public void SelectedRight(bool val)
	{
		if(IsInvoking("Downtime"))
			return;
		
		Invoke("Downtime" ,0.5F);
		if(val)
			OnClickControl(false);
	}

	void OnClickControl(bool left)
	{
		// A pending StartRace call blocks a second choice made within the same 0.25 seconds.
		if(IsInvoking("StartRace"))
			return;
		
		Invoke("StartRace" ,0.25F);

		// Choosing left turns on inverted controls, and the choice is saved as GameControl.
		GM.invertedControls = left;

		CryptoPlayerPrefs.SetString("GameControl", left ? "Left" : "Right");
	}

	void StartRace()
	{
		anim.SetTrigger("Next");

		GM.EndStartAnimation();
		GM.Start();


		LocationText location = LocalizationManager.GetText(textIds[idIndex]);
		if(location != null)
			texts[idIndex].text = location.text;
		
		idIndex++;
		
		if(idIndex >= textIds.Length)
			idIndex = textIds.Length - 1;
	}

	public void OnClickPowerUps()
	{
		Invoke("PowerUps", 3F);
		powerUps.SetActive(false);
	}

	void PowerUps()
	{
		anim.SetTrigger("Next");
		// From here on, every new lap of the main car also calls FinishLap.
		GM.mainCar.newLap += FinishLap;
		GM.EnableControl(false);
		foreach(Car c in GM.cars)
		{
			c.RepositionAt(GM.checkPoints[c == GM.mainCar ? 0 : 2]);
		}
		coins.SetActive(true);
	}

	void FinishLap(int l)
	{
		anim.SetTrigger("Next");
		GM.EnableControl(false);

		kill = true;
		
		LocationText location = LocalizationManager.GetText(textIds[idIndex]);
		if(location != null)
			texts[idIndex].text = location.text;
		
		idIndex++;
		
		if(idIndex >= textIds.Length)
			idIndex = textIds.Length - 1;
	}

	public void OnClickSkip()
	{
		LoadCircuit.Show("MainUI", null);
	}
}
