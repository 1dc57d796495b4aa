/*
 * Base for a power-up a car holds before use. Create builds one from the GM.powerUps prefab list,
 * attaches it, and starts ActivateRelease, which keeps it hidden for GM.POWERUP_WAIT seconds and
 * then marks it releasable. Subclasses override Attach and Release and set releaseDirection.
 */
using System.Collections;
using UnityEngine;

public class PowerUpUser : MonoBehaviour
{
    private bool rel;
    protected int releaseDirection;

    public bool CanRelease
    {
        get
        {
            return rel;
        }
        set
        {
            rel = value;
        }
    }

    public static PowerUpUser Create(int index, Transform parent, Vector3 offset)
    {
        if (GM.powerUps == null)
            return null;

        // Out-of-range indices are clamped; for example, 7 with five prefabs gives 4, and -2 gives
        // 0.
        index = Mathf.Clamp(index, 0, GM.powerUps.Length - 1);

        if (GM.powerUps[index] == null) return null;

        GameObject g = Instantiate(GM.powerUps[index]) as GameObject;
        PowerUpUser u = g.GetComponent<PowerUpUser>();

        if (u == null) return null;

        // CanRelease stays false until the wait below ends.
        u.CanRelease = false;
        u.Attach(parent, offset);
        u.StartCoroutine(u.ActivateRelease());

        return u;
    }

    private IEnumerator ActivateRelease()
    {
        if (renderer != null)
            renderer.enabled = false;
        // Only direct children are hidden, and deeper renderers are left as they are.
        foreach (Transform child in transform)
        {
            if (child.renderer != null)
                child.renderer.enabled = false;
        }

        yield return new WaitForSeconds(GM.POWERUP_WAIT);

        if (renderer != null)
            renderer.enabled = true;
        foreach (Transform child in transform)
        {
            if (child.renderer != null)
                child.renderer.enabled = true;
        }

        // Sets the field directly, which has the same effect as CanRelease = true.
        rel = true;
    }

    protected virtual void Attach(Transform parent, Vector3 offset)
    {
        transform.parent = parent;
        transform.localPosition = offset;
    }

    public virtual void Release()
    {
        // Stopping coroutines here and in DestroyPU keeps ActivateRelease from running on a
        // released or destroyed holder.
        StopAllCoroutines();
        transform.parent = null;
    }

    public void DestroyPU()
    {
        StopAllCoroutines();
        Destroy(gameObject);
    }

    public int ReleaseDirection
    {
        get
        {
            return releaseDirection;
        }
    }
}
