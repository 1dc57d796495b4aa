using UnityEngine;

public class RaceRanking : MonoBehaviour
{
	public Vector3[] mainPath;
	public Transform[] Waypoints;

	public void Setup()
	{
		// pending: build mainPath and Waypoints, then keep positions, laps and checkpoints
	}
}
