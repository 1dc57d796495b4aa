/*
 * Each physics step builds a preview line that runs ahead of the main car along the track, offset
 * sideways by the car's current distance from the nearest track node, and places the pathPoints
 * transforms along a LeanTween spline through those positions. The object switches itself off in
 * Start, so it only runs once something else activates it.
 */
using UnityEngine;

public class PathPreview : MonoBehaviour {
	//=====================
	// Start is called before the first frame update
	void Start () {
		gameObject.SetActive ( false );
	}
	//=====================
	[SerializeField]
	private Transform[]
		pathPoints = null;
	[SerializeField]
	private int[]
		reticleAt = null;
	[SerializeField]
	private AudioSource
		audioPath = null;
	private Vector3[]
		positions = null;
	private int
		powerIndex;
	void FixedUpdate () {
		RaycastHit raycast;
		Vector3 origin = GM.mainCar.transform.position;
		// Snaps origin to the ground hit up to 10 units below the car; with no hit the car's own
		// position is kept.
		if ( Physics.Raycast (
			origin + V3.up * 0.5f,
			V3.down,
			out raycast,
			10,
			512
		) ) {
			origin = raycast.point;
		}
		// Car height above the ground, held within 0.25 to 0.75 so preview points sit at a bounded
		// height.
		float carHeight = Mathf.Clamp ( GM.mainCar.transform.position.y - origin.y, 0.25f, 0.75f );

		//find the closest node to the car
		float minDist = float.MaxValue;
		Vector3 bestPoint = Vector3.zero;
		int bestIndex = 0;
		Vector3[] track = GM.mainPath;
		int trackLength = track.Length;
		for ( int j = 0; j < trackLength; j++ ) {
			Vector3 t = track[j];
			float dist = (t - origin).sqrMagnitude;
			if ( dist < minDist ) {
				minDist = dist;
				bestPoint = t;
				bestIndex = j;
			}
		}

		// Car's sideways offset from the track, reused for every preview point.
		float radius = Vector3.Distance ( origin, bestPoint );

		Vector3 localP = origin;
		for ( int i = 0;
			i < positions.Length;
			i++
		) {
			// Wraps around the closed track: with 100 nodes, index 99 plus 1 becomes 0.
			bestIndex++;
			if ( bestIndex >= trackLength ) {
				bestIndex -= trackLength;
			}
			bestPoint = track[bestIndex];
			int nextIndex = bestIndex + 1;
			if ( nextIndex >= trackLength ) {
				nextIndex -= trackLength;
			}

			//orient the vector to the outside of the track
			Vector3 v3 = Vector3.Cross (
				bestPoint + V3.up - bestPoint,
				track[nextIndex] - bestPoint
			);
			v3 = v3 / v3.magnitude;

			// Flips the sideways normal toward the previous preview point, so the path stays on
			// the car's side of the track.
			v3 *= Mathf.Sign ( Vector3.Dot ( v3, localP - bestPoint ) );

			Vector3 finalPlace = bestPoint + v3 * radius;

			// calculate the Y of the final place
			localP = Physics.Raycast (
				finalPlace + V3.up * 0.5f,
				V3.down,
				out raycast,
				10,
				512
			)
				? raycast.point + V3.up * carHeight
				: finalPlace;
			// Moves each position 10 × fixedDeltaTime of the way to its target per step, e.g. 0.2
			// at a 0.02 s step.
			positions[i] += ((localP - positions[i]) * Time.fixedDeltaTime * 10);
		}

		LTSpline spline = new LTSpline ( positions );
		for ( int i = 0; i < pathPoints.Length; i++ ) {
			// Spreads pathPoints evenly from spline position 0 up to, but not including, 1.
			spline.place ( pathPoints[i], (float)i / pathPoints.Length );
		}
	}
	//===
	void OnDrawGizmos () {
		if ( positions == null ) return;
		// The spline gizmo is drawn only when there are four or more points.
		if ( positions.Length < 4 ) return;

		// LeanTween lines
		LTSpline spline = new LTSpline ( positions );
		spline.gizmoDraw ( -1 );
	}
	//=====================
}
