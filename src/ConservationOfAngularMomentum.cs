/*
 * Keeps the object's local pitch (x) and roll (z) within -50..50 degrees once the race starts, by
 * clamping its Euler angles each physics step; it stays disabled until GM.Start.
 */
using UnityEngine;

public class ConservationOfAngularMomentum : MonoBehaviour 
{
	void Awake()
	{
		GM.Start += StartRace;
		this.enabled = false;
	}
	void OnDestroy()
	{
		GM.Start -= StartRace;
	}
	
	void StartRace()
	{
		this.enabled = true;
	}
	
	void FixedUpdate () 
	{
		var angles = transform.localEulerAngles;
		bool didChange = false;

		// Euler angles read 0..360: values under 180 are capped at 50, and values from 180 to
		// below 310 are set to 310, which is -50.
		if (angles.x < 180)
		{
			if(angles.x>50){
				angles.x= 50;
				didChange = true;
			}
		}
		else if(angles.x<310)
		{
			angles.x = 310;
			didChange = true;
		}

		if (angles.z < 180)
		{
			if(angles.z>50)
			{
				angles.z = 50;
				didChange = true;
			}
		}
		else if(angles.z<310)
		{
			angles.z = 310;
			didChange = true;
		}

		if (didChange) {
			transform.localEulerAngles = angles;	
		}
	}
}
