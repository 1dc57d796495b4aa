using UnityEngine;

public class AITarget : MonoBehaviour
{
	public Car car;
	Vector3[] path;
	Transform owner;

	public static AITarget Create(Vector3[] path, Transform owner)
	{
		AITarget t = new GameObject("AITarget").AddComponent<AITarget>();
		t.path = path;
		t.owner = owner;
		return t;
	}

	void Update()
	{
		// pending: run ahead of owner along path
	}

	public static Vector3 FindClosestPoint(Vector3 position)
	{
		Vector3[] p = GM.mainPath;
		Vector3 best = p[0];
		for (int i = 0; i + 1 < p.Length; i++) {
			Vector3 d = p[i + 1] - p[i];
			float t = d.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(position - p[i], d) / d.sqrMagnitude) : 0f;
			Vector3 q = p[i] + d * t;
			if ((q - position).sqrMagnitude < (best - position).sqrMagnitude)
				best = q;
		}
		return best;
	}

	public static int FindClosestIndexOnMainPath(Vector3 position)
	{
		Vector3[] p = GM.mainPath;
		int best = 0;
		for (int i = 1; i < p.Length; i++)
			if ((p[i] - position).sqrMagnitude < (p[best] - position).sqrMagnitude)
				best = i;
		return best;
	}
}
