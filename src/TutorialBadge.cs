/*
 * Shows its GameObject only when the given name equals tournamentName, and hides it otherwise.
 */
using UnityEngine;

public class TutorialBadge : MonoBehaviour 
{
	public string tournamentName = "Training Cup";
	public void tutorialDetection(string tourn)
	{
		if(tourn == tournamentName)
		{
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		} 
	}
}
