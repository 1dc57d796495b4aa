/*
 * Uses a PowerUpActive on its own object as the turbo effect, set up in Awake as a 2 s turbo that
 * is both removable and a remover.
 */
using UnityEngine;

public class TurboPUUser : PowerUpUser
{
    private PowerUpActive ac;
    private Car c;

    void Awake()
    {
        ac = GetComponent<PowerUpActive>();
        EffectDescriptor e = new EffectDescriptor();
        e.time = 2f;
        e.turbo = true;

        ac.descriptor = e;
        ac.descriptor.removable = true;
        ac.descriptor.remover = true;
    }

    protected override void Attach(Transform parent, Vector3 offset)
    {
        c = parent.GetComponent<Car>();
    }

    public override void Release()
    {
        // Nothing happens if the parent had no Car.
        if (c == null) return;

        // The holder is not destroyed here.
        c.AddPowerUpEffect(ac);
    }
}
