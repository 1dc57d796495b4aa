/*
 * Runs a three-step multiplayer menu. A click on a connection button fades the TypeConnection
 * children out and the TypeGame children in, and a click on a game button does the same from
 * TypeGame to JoinCharracters. MultState records the current step, so Update only tests that
 * step's buttons.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerConnection : MonoBehaviour 
{
	public enum Propieties{
		TypeConnection,
		TypeGame,
		JoinCharracters,
	}

	[HideInInspector]
	public Propieties MultState;

	public Camera IfaceCam;

	public Collider btnWiFi;
	public Collider btnBluetooth;

	public Collider btnJoinGame;
	public Collider btnCreateGame;

	/// <summary>
	/// Only the frame in which the left button goes down counts. After JoinCharracters is reached,
	/// no button is tested.
	/// </summary>
	void Update () 
	{
		if(Input.GetMouseButtonDown(0))
		{
			if(MultState == Propieties.TypeConnection)
			{
				if(RaycastImpact(btnWiFi))
				{
					StartCoroutine(Connection("WiFi"));
				}else if(RaycastImpact(btnBluetooth))
				{
					StartCoroutine(Connection("Bluetooth"));
				}
			}else if(MultState == Propieties.TypeGame)
			{
				if(RaycastImpact(btnJoinGame))
				{
					StartCoroutine(TypeOfGame("Join"));
				}else if(RaycastImpact(btnCreateGame))
				{
					StartCoroutine(TypeOfGame("Create"));
				}
			}
		}
	}

	IEnumerator Connection(string Conn)
	{
		// The state changes before any fade starts, so clicks during the 0.25 s transition already
		// test the next step's buttons.
		MultState = Propieties.TypeGame;
		
		Transform TypeConnection = transform.FindChild("TypeConnection");
		Transform TypeGame = transform.FindChild("TypeGame");

		foreach(Transform Son in TypeConnection)
		{
			iTween.ColorTo(Son.gameObject,iTween.Hash("a",0,"time",0.25f));	
		}

		TypeGame.gameObject.SetActive(true);

		foreach(Transform Son in TypeGame)
		{
			// Alpha is forced to 0 so the fade-in always starts fully transparent, even if the
			// panel was shown before.
			Son.renderer.material.color = new Color(1f,1f,1f,0);
			iTween.ColorTo(Son.gameObject,iTween.Hash("a",1,"time",0.25f));	
		}

		yield return new WaitForSeconds(0.25f);

		// The old panel is deactivated only after its 0.25 s fade has had time to finish.
		TypeConnection.gameObject.SetActive(false);
	}

	IEnumerator TypeOfGame(string Type)
	{
		MultState = Propieties.JoinCharracters;

		Transform TypeGame = transform.FindChild("TypeGame");
		Transform JoinCharracters = transform.FindChild("JoinCharracters");

		foreach(Transform Son in TypeGame)
		{
			iTween.ColorTo(Son.gameObject,iTween.Hash("a",0,"time",0.25f));	
		}

		JoinCharracters.gameObject.SetActive(true);

		foreach(Transform Son in JoinCharracters)
		{
			Son.renderer.material.color = new Color(1f,1f,1f,0);
			iTween.ColorTo(Son.gameObject,iTween.Hash("a",1,"time",0.25f));	
		}

		yield return new WaitForSeconds(0.25f);

		TypeGame.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns true when the ray from the interface camera through the mouse position hits this
	/// collider within 20 units.
	/// </summary>
	bool RaycastImpact(Collider _Col)
	{
		RaycastHit Hit;
		Ray ray = IfaceCam.ScreenPointToRay(Input.mousePosition);
		if(_Col.Raycast(ray,out Hit,20))
		{
			return true;
		}
		
		return false;
	}
}
