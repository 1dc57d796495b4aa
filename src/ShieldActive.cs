/*
 * Fits a 10 s, non-removable shield on a car and registers it with the car, and GUI effect 5
 * follows the main car's shield.
 */
using UnityEngine;

public class ShieldActive : PowerUpActive
{
    private Car c;

    public override void InitPowerUp(Car car)
    {
        c = car;

        descriptor = new EffectDescriptor();
        descriptor.time = 10f;
        descriptor.removable = false;
        descriptor.remover = false;

        // Shown only for the main car before it finishes the race, while the hide call below has
        // no finish check.
        if (car == GM.mainCar && !car.finishedRace && GM.ActivatePowerUpEffect != null) GM.ActivatePowerUpEffect(5);

        transform.parent = car.transform;
        // Parented 0.35 along V3.up from the car.
        transform.localPosition = V3.up * 0.35f;

        car.AddPowerUpEffect(this);
    }

    public override void DestroyEffect()
    {
        if (EndEffect != null)
            EndEffect();

        StopAllCoroutines();
        Destroy(gameObject);

        if (c == GM.mainCar && GM.DeactivatePowerUpEffect != null) GM.DeactivatePowerUpEffect(5);
    }
}
