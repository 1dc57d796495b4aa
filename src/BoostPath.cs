/*
 * Ground pickup that clones its power-up prefab at its own pose, initialises it on the car, and
 * plays a sound only for GM.mainCar.
 */
using UnityEngine;

public class BoostPath : PowerUpGround {

	[SerializeField]
	GameObject powerUp;

	[SerializeField]
	AudioSource powerUpAudio;

	public override PowerUpActive Activate(Car car)
	{
		GameObject go = Instantiate(powerUp, transform.position, transform.rotation) as GameObject;
		PowerUpActive p = go.GetComponent<PowerUpActive>();
		p.InitPowerUp(car);

		if(car == GM.mainCar)
		{
			powerUpAudio.Play();
		}

		return p;
	}
}
