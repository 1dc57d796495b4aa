/*
 * At start, applies the saved vehicle customization and selected character to car.
 */
using UnityEngine;

public class LoadCustomizations : MonoBehaviour {
	public Transform car;
	// Use this for initialization
	void Start () 
	{
		CustomizeVehicle.LoadCustom(car.transform, false);
        RaceCharracterSelection.LoadCharracter(car.transform,null);
    }

}
