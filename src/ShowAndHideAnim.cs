/*
 * Tweens an object between a resting local position and a hidden position with iTween. oPos is
 * captured on the first call of Show, Hide or HideImd, so the object must be at rest at that first
 * call. TournamentControl.SetUp calls HideImd first, which snaps the object away without a tween.
 */
using UnityEngine;

public class ShowAndHideAnim : MonoBehaviour
{

    public float time = 1f;
    public float delay;
    public iTween.EaseType ease;
    public bool punchAtEnd;
    public Vector3 punchAmount = Vector3.one;
    public float punchTime = 0.5f;

    public float hideTime = 1f;
    /// <summary>
    /// Offset from oPos for hiding, or the absolute local target when specialMovement is set.
    /// </summary>
    public Vector3 dest = Vector3.zero;

    public float hideDelay;
    public iTween.EaseType hideEase;


    [HideInInspector]
    public Vector3 oPos;

    public bool setup;

    public bool specialMovement;

    public void Show()
    {
        if (!setup)
        {
            oPos = transform.localPosition;
            setup = true;
        }

        iTween.MoveTo(gameObject,iTween.Hash("position",oPos,
                                             "time",time,
                                             "delay",delay,
                                             "easetype",ease,
                                             "islocal",true));

        if (punchAtEnd)
        {
            // The punch starts 0.1 s before the move ends: with time 1 and delay 0.5 it begins at
            // 1.4 s.
            iTween.PunchScale(gameObject, iTween.Hash("amount", punchAmount,
                                                      "time", punchTime,
                                                      "delay", time + delay - 0.1f,
                                                     "islocal", true));
        }
    }

    public void Hide()
    {
        if (!setup)
        {
            oPos = transform.localPosition;
            setup = true;
        }

        // Stopping first cancels a pending show move or punch so it cannot fight the hide tween.
        iTween.Stop(gameObject);

        Vector3 posH;

        if (specialMovement)
        {
            posH = dest;
        }
        else
        {
            posH = oPos + dest;
        }



        iTween.MoveTo(gameObject, iTween.Hash("position", posH,
                                             "time", hideTime,
                                             "delay", hideDelay,
                                             "easetype", hideEase,
                                             "islocal", true));
    }

    public void HideImd()
    {
        if (!setup)
        {
            oPos = transform.localPosition;
            setup = true;
        }
        // With specialMovement the object is not moved here; only Hide reaches dest.
        if (!specialMovement)
        {
            transform.localPosition = oPos + dest;
        }

    }
}
