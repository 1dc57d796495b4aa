/*
 * Sets up a 5 s damaging, removable effect on a car and sits on the car facing backwards, and both
 * destroy methods end it the same way. For the main car still racing it raises GUI effect 3
 * instead of changing drift.
 */
using UnityEngine;

public class TomatoActive : PowerUpActive
{
    private Car c;

    public override void InitPowerUp(Car car)
    {
        c = car;

        descriptor = new EffectDescriptor();
        descriptor.time = 5f;
        // maxVel is 0.9, against the default of 1.
        descriptor.maxVel = 0.9f;
        descriptor.damage = true;
        descriptor.removable = true;
        descriptor.remover = false;

        if (car == GM.mainCar && !car.finishedRace)
        {
            if (GM.ActivatePowerUpEffect != null) GM.ActivatePowerUpEffect(3);
        }
        else
            descriptor.drift = 0.4f;

        transform.parent = car.transform;
        // A 180 degree yaw turns it to face the car's rear.
        transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        transform.localPosition = Vector3.up * 0.5f + Vector3.forward * 0.5f;
    }

    public override void DestroyEffect()
    {
        if (EndEffect != null)
            EndEffect();
        StopAllCoroutines();

        if(c == GM.mainCar && GM.DeactivatePowerUpEffect != null) GM.DeactivatePowerUpEffect(3);

        Destroy(gameObject);
    }
    /// <summary>
    /// Same steps as DestroyEffect: the callback, stopping coroutines, turning GUI effect 3 off for
    /// the main car, then Destroy.
    /// </summary>
    public override void DestroyEffectIm()
    {
        if (EndEffect != null)
            EndEffect();
        StopAllCoroutines();

        if (c == GM.mainCar && GM.DeactivatePowerUpEffect != null) GM.DeactivatePowerUpEffect(3);

        Destroy(gameObject);
    }
}
