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

	[SerializeField]
	float ahead = 2.5f;

	/// <summary>
	/// Stays ahead of its owner on the path: at the point the owner is closest to, moved on by
	/// ahead units (the path is closed, so it wraps to the start).
	/// </summary>
	void Update()
	{
		if (owner == null)
		{
			Destroy(gameObject);
			return;
		}
		Vector3 pos = owner.position;
		int seg = 0;
		float t = 0f, best = float.MaxValue;
		for (int i = 0; i + 1 < path.Length; i++)
		{
			Vector3 d = path[i + 1] - path[i];
			float u = d.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(pos - path[i], d) / d.sqrMagnitude) : 0f;
			float dist = (path[i] + d * u - pos).sqrMagnitude;
			if (dist < best)
			{
				best = dist;
				seg = i;
				t = u;
			}
		}
		if (car != null)
			car.pathIndex = seg;
		float left = ahead + Vector3.Distance(path[seg], path[seg + 1]) * t;
		for (int n = 0; n < path.Length; n++, seg = (seg + 1) % (path.Length - 1))
		{
			float len = Vector3.Distance(path[seg], path[seg + 1]);
			if (left <= len)
			{
				transform.position = Vector3.Lerp(path[seg], path[seg + 1], len > 0f ? left / len : 0f);
				return;
			}
			left -= len;
		}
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
