/*
 * Plays the camera intro before a race: a fly-by along one or more authored tracks, then an orbit
 * around the player's car that blends into the race camera's start pose, after which
 * GM.EndStartAnimation is raised. Start queues each track's move and look tweens with growing
 * delays and schedules EndAnim for when the last track ends; EndAnim runs the orbit and schedules
 * Finish. Finish, also reached through GM.PressSkip, cancels anything pending and snaps the camera
 * into place. OnDrawGizmos draws the same tracks in the editor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IntroAnimation : MonoBehaviour {

	/// <summary>
	/// One fly-by leg: the children of track, in ordinal name order, are the spline points, and
	/// time is the leg's length in seconds.
	/// </summary>
	[Serializable]
	public class AnimationSequence{
		public float time;
		public Transform track;
	}

    private Cam gameCam;
    private Transform gameCamera;

	[SerializeField]
	private AnimationSequence[] sequences;
    [SerializeField]
    private Transform endDummie;
    [SerializeField]
    private AnimationCurve endCurve;

    /// <summary>
    /// End point and look target of the last leg, used by IntroCancel to jump to the end of the
    /// fly-by.
    /// </summary>
    private Vector3 lastPos;
    private Vector3 lastLook;

    /// <summary>
    /// How far ahead of each point, along its forward axis, the camera's look target is placed.
    /// </summary>
    [SerializeField]
    private float camLookDistance;
        
	void Awake(){
        // Subscribed in Awake, so the skip is heard from the first frame.
        GM.PressSkip += Finish;
	}

    void Start()
    {
        // GM.gameCamera is assigned by GM.Setup in GameplayManager's Awake, which runs before this
        // Start.
        gameCam = GM.gameCamera;
        gameCamera = gameCam.transform;
        
        float pos = 0;
        for (int i = 0; i < sequences.Length; i++)
        {
            AnimationSequence sequence = sequences[i];
            int childCount = sequence.track.childCount;
            List<Transform> timeline = new List<Transform>(childCount);
            for (int M = 0; M < childCount; M++)
                timeline.Add(sequence.track.GetChild(M));
            timeline.Sort(delegate(Transform x, Transform y) { return String.CompareOrdinal(x.name, y.name); });
            Vector3[] pathPointsPosition = new Vector3[childCount];
            Vector3[] pathPointsLook = new Vector3[childCount];
            for (int M = 0; M < childCount; M++)
            {
                Vector3 pos1 = timeline[M].position;
                pathPointsPosition[M] = pos1;
                pathPointsLook[M] = pos1 + timeline[M].forward * camLookDistance;
            }

            // These are overwritten for each leg, so after the loop they hold the final leg's last
            // point.
            lastPos = pathPointsPosition[pathPointsPosition.Length - 1];
            lastLook = pathPointsLook[pathPointsLook.Length - 1];

            // Each leg waits for the total length of all earlier legs, plus 0.1 s per earlier leg.
            LeanTween.moveSpline(gameCamera.gameObject, pathPointsPosition, sequence.time).setEase(LeanTweenType.easeInOutSine).setDelay(pos);

            // The look tween runs on this object with the same length, ease and delay as the move,
            // so position and aim stay in step; cancelling both objects stops both tweens.
            LTSpline splineLook = new LTSpline(pathPointsLook);
            LeanTween.value(base.gameObject, delegate (float t) {
                gameCamera.LookAt(splineLook.point(t));
            }, 0f, 1f, sequence.time).setEase(LeanTweenType.easeInOutSine).setDelay(pos);
            // For example, legs of 3 and 5 seconds start at 0 and 3.1, and EndAnim is invoked at
            // 8.2.
            pos += sequence.time + 0.1f;
        }
        Invoke("EndAnim", pos);
        
    }

    private void EndAnim()
    {
        Transform car = GM.mainCar.transform;
        // The dummy starts 0.75 units to the car's left and 0.2 units up, aimed just above the
        // car.
        endDummie.position = car.position - car.right * 0.75f + V3.up * 0.2f;
        endDummie.LookAt(car.position + V3.up * 0.3f);
        LeanTween.value(base.gameObject, delegate (float t) 
        {
            // Each frame the dummy orbits the car at 60 degrees per second, while endCurve weights
            // the blend from the dummy's pose at 0 to the race camera's start pose at 1.
            endDummie.RotateAround(GM.mainCar.transform.position, V3.up, Time.deltaTime * 60f);
            float w = endCurve.Evaluate(t);
            gameCamera.position = Vector3.Lerp(endDummie.position, gameCam.startPos, w);
            gameCamera.rotation = Quaternion.Slerp(endDummie.rotation, gameCam.lookStart, w);
        }, 0f,1f,4f);
        // Finish runs 0.1 s after the 4-second blend ends.
        Invoke("Finish", 4.1f);
    }

    private void Finish()
    {
        // Also ends a skipped intro: the fly-by stops where the intro would end it, and nothing
        // left pending moves the camera or fires the start event again.
        LeanTween.cancel(gameCamera.gameObject);
        LeanTween.cancel(base.gameObject);
        CancelInvoke("EndAnim");
        CancelInvoke("Finish");
        gameCamera.position = gameCam.startPos;
        gameCamera.rotation = gameCam.lookStart;
        if (GM.EndStartAnimation != null)
            GM.EndStartAnimation();
    }

    /// <summary>
    /// Skips the rest of the fly-by: stops its tweens and pending calls, puts the camera at the
    /// last leg's end and starts the orbit at once.
    /// </summary>
    private void IntroCancel()
    {
        LeanTween.cancel(gameCamera.gameObject);
        LeanTween.cancel(base.gameObject);
        if (IsInvoking("PresentPlayers"))
            CancelInvoke("PresentPlayers");
        if (IsInvoking("EndAnim"))
            CancelInvoke("EndAnim");
        this.gameCamera.position = lastPos;
        this.gameCamera.LookAt(lastLook);
        EndAnim();
    }

    void OnDrawGizmos() 
    {
        for (int i = 0; i < sequences.Length; i++)
        {
            AnimationSequence sequence = sequences[i];
            if (sequence == null)
                continue;
            int childCount = sequence.track.childCount;
            List<Transform> timeline = new List<Transform>(childCount);
            for (int M = 0; M < childCount; M++)
                timeline.Add(sequence.track.GetChild(M));
            timeline.Sort(delegate(Transform x, Transform y) { return String.CompareOrdinal(x.name, y.name); });
            Vector3[] pathPointsPosition = new Vector3[childCount];
            Vector3[] pathPointsLook = new Vector3[childCount];
            for (int M = 0; M < childCount; M++)
            {
                Vector3 pos1 = timeline[M].position;
                pathPointsPosition[M] = pos1;
                pathPointsLook[M] = pos1 + timeline[M].forward * camLookDistance;
            }
            LTSpline position = new LTSpline(pathPointsPosition);
            LTSpline look = new LTSpline(pathPointsLook);
            Gizmos.color = Color.green;
            position.gizmoDraw(-1);
            Gizmos.color = Color.yellow;
            look.gizmoDraw(-1);
            Gizmos.color = Color.white;
            // f takes 0, 0.25, 0.5, 0.75 and 1, so five white lines join matching position and
            // look points.
            for (float f = 0f; f < 1.1f; f += 0.25f)
            {
                Gizmos.DrawLine(position.point(f), look.point(f));
            }
            Gizmos.color = Color.green * 0.75f;
            // Darker green lines mark the first and last segments of each track's point list.
            Gizmos.DrawLine(pathPointsPosition[0], pathPointsPosition[1]);
            Gizmos.DrawLine(pathPointsPosition[pathPointsPosition.Length - 2], pathPointsPosition[pathPointsPosition.Length - 1]);
        }
    }
}
