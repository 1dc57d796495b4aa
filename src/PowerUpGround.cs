/*
 * Base for ground items; Activate returns null unless a subclass overrides it.
 */
using UnityEngine;

public class PowerUpGround : MonoBehaviour
{
    public virtual PowerUpActive Activate(Car car)
    {
        return null;
    }
}
