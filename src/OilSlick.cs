/*
 * Ground pickup that clones its power-up prefab at its own position and rotation and initialises
 * it on the given car.
 */
using UnityEngine;

public class OilSlick : PowerUpGround {

	[SerializeField]
	GameObject oil;

	[SerializeField]
	GameObject powerUp;

	public override PowerUpActive Activate(Car car)
	{
		GameObject go = Instantiate(powerUp, transform.position, transform.rotation) as GameObject;
		PowerUpActive p = go.GetComponent<PowerUpActive>();
		p.InitPowerUp(car);

		return p;
	}
}
