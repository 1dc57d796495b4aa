/*
 * Shows how many of 8 pieces are collected for each of two cups for an id, as a two-digit counter
 * and by enabling that many child renderers, so each cup needs at least 8 children. For T4 with no
 * saved unlocks the display is detached and hidden.
 */
using UnityEngine;

public class TrophiesShow : MonoBehaviour 
{
	public Transform cup1;
	public Transform cup2;
	public TextMesh NumberPieces1; public TextMesh NumberPieces2;
	int Pieces1;
	int Pieces2;
	public void Organizate(string id)
	{
		Pieces1 = Mathf.Clamp(GhostPrefs.GetInt(id + "-Pieces1",0),0,8);
		Pieces2 = Mathf.Clamp(GhostPrefs.GetInt(id + "-Pieces2",0),0,8);
			
		NumberPieces1.text = Pieces1 < 10 ? "0" + Pieces1: "" + Pieces1;
		NumberPieces2.text = Pieces2 < 10 ? "0" + Pieces2: "" + Pieces2;

		for (int i = 0; i < Pieces1; i ++)
		{
			cup1.GetChild(i).renderer.enabled = true;
		}
		for (int i = 0; i < Pieces2; i ++)
		{
			cup2.GetChild(i).renderer.enabled = true;
		}
		
		if(id == "T4" && GhostPrefs.GetInt(id + "-NumberUnlocks",0) <= 0)
		{
			transform.parent = null;
			gameObject.SetActive(false);
		}

	}
}
