/*
 * Shows a tutorial screen and loads LoadCircuit.levelName on a button click or after 30 seconds;
 * in Cups games the power-up image is swapped for the turbo sprite.
 */
using UnityEngine;
using System.Collections;

public class TutorialScene : MonoBehaviour 
{
	public BasicButton button;
	public GameObject back;
	public GameObject tutorial;
	[SerializeField]
	Sprite turbo;

	public static string tutorialTX = string.Empty;

	IEnumerator Start()
	{
		button.onClick += OnClick;

		if(GT.Game == GT.TypeGame.Cups)
		{
			tutorial.transform.FindChild("ImgTutorialPowerUps").GetComponent<SpriteRenderer>().sprite = turbo;
		}

		yield return new WaitForSeconds(30F);
		OnClick();
	}

	void OnClick()
	{
		StopAllCoroutines();
		LoadCircuit.Show(LoadCircuit.levelName, null);
	}
}
