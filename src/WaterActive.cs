/*
 * Puts a 2 s damaging, removable water effect on a car that lifts the car steadily, with GUI
 * effect 7 for the main car.
 */
using UnityEngine;

public class WaterActive : PowerUpActive
{
    private Car c;

    public override void InitPowerUp(Car car)
    {
        c = car;

        descriptor = new EffectDescriptor();
        descriptor.time = 2f;
        // maxVel is 0.1, against the default of 1.
        descriptor.maxVel = 0.1f;
        descriptor.damage = true;
        descriptor.removable = true;
        descriptor.remover = false;

        if (car == GM.mainCar && !car.finishedRace && GM.ActivatePowerUpEffect != null) GM.ActivatePowerUpEffect(7);

        transform.parent = car.transform;
        transform.localPosition = V3.up * 0.35f;
    }
	
    void Update ()
    {
        // Lifts the car 2 units per second, about 0.033 per frame at 60 fps.
        c.transform.position += V3.up * Time.deltaTime * 2f;
    }

    public override void DestroyEffect()
    {
        if (EndEffect != null)
            EndEffect();
        StopAllCoroutines();
        Destroy(gameObject);

        // The hide call has no finish check, unlike the show call.
        if (c == GM.mainCar && GM.DeactivatePowerUpEffect != null) GM.DeactivatePowerUpEffect(7);
    }
}
