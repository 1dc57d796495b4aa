using UnityEngine;

/// <summary>
/// Dresses every racer's bike with its parts and driver, as LoadCustomizations does for the
/// player's bike in the menu.
/// </summary>
public class LoadCars : MonoBehaviour
{
	public void Setup()
	{
		// CustomizeVehicle records every part it puts on as the player's, so the player's saved
		// choice is put back once all bikes are dressed.
		string chasis = UserInfo.MotoChasis, escape = UserInfo.MotoEscape, wheels = UserInfo.MotoWheels;
		foreach (Car car in GM.cars)
		{
			VehicleProperties p = car.properties;
			CustomizeVehicle.Chasis(car.transform, p.chasis, false);
			CustomizeVehicle.Escape(car.transform, p.escape, false);
			CustomizeVehicle.Wheels(car.transform, p.wheels, false);
			if (car == GM.mainCar)
			{
				RaceCharracterSelection.LoadCharracter(car.transform, null);
				continue;
			}
			Transform holder = car.transform.FindChild("pivot_master");
			GameObject driver = Instantiate(Resources.Load("Characters/" + p.character), holder.position, holder.rotation) as GameObject;
			driver.transform.parent = holder;
			car.anim = driver.GetComponentInChildren<Animation>();
		}
		UserInfo.MotoChasis = chasis;
		UserInfo.MotoEscape = escape;
		UserInfo.MotoWheels = wheels;
	}
}
