/// <summary>
/// Holds the settings of one power-up effect: speed and drift values, friction, flags, duration and
/// a coin multiplier. SetMaxVel and SetDrift store the value passed in and return this descriptor's
/// own value, and RecoverMaxVel and RecoverDrift hand the stored value back; for example,
/// SetMaxVel(12) returns maxVel, and RecoverMaxVel later returns 12.
/// </summary>
public class EffectDescriptor
{
    public float maxVel = 1f;
    public float backVel;
    public float force = 1f;
    public float time;
    public float drift = 1f;
    private float backDrift;
    public float frontFriction;
    public float forwardFriction;
    public bool damage;
    public bool turbo;
    public bool remover;
    public bool removable;
    public int coinMultipliter = 1;
    public bool canTurn = true;

    public float SetMaxVel(float backVelocity)
    {
        backVel = backVelocity;
        return maxVel;
    }

    public float RecoverMaxVel()
    {
        return backVel;
    }

    public float SetDrift(float back)
    {
        backDrift = back;
        return drift;
    }

    public float RecoverDrift()
    {
        return backDrift;
    }
}
