/*
 * Anchor power-up that snaps to the car, faces away from it, hinges itself to the car's rigidbody
 * and sets a five-second damaging effect with maxVel 0.5.
 */
using UnityEngine;

public class AnchorActive : PowerUpActive 
{
	public override void InitPowerUp(Car car)
	{
		transform.position = car.transform.position;
		Vector3 oR = transform.eulerAngles;
		// Adding 180 turns the anchor to face opposite the car: a car yaw of 30 gives an anchor
		// yaw of 210.
		oR.y = car.transform.eulerAngles.y + 180F;
		transform.eulerAngles = oR;
		hingeJoint.connectedBody = car.rigidbody;

		descriptor = new EffectDescriptor();
		descriptor.time = 5F;
		descriptor.maxVel = 0.5F;
		descriptor.damage = true;
		descriptor.removable = true;
	}

	public override void DestroyEffect()
	{
		if(EndEffect != null)
			EndEffect();

		StopAllCoroutines();
		Destroy(gameObject);
	}

	void CompleteDestroyAnimation()
	{
		print("Destroy HHHHH");
	}
}
