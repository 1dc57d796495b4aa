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
		float t;
		int seg = Closest(path, owner.position, out t);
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

	/// <summary>
	/// The segment of the path closest to pos, and in t how far along it (0..1) the closest point lies.
	/// </summary>
	public static int Closest(Vector3[] p, Vector3 pos, out float t)
	{
		int seg = 0;
		float best = float.MaxValue;
		t = 0f;
		for (int i = 0; i + 1 < p.Length; i++) {
			Vector3 d = p[i + 1] - p[i];
			float u = d.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(pos - p[i], d) / d.sqrMagnitude) : 0f;
			float dist = (p[i] + d * u - pos).sqrMagnitude;
			if (dist < best) {
				best = dist;
				seg = i;
				t = u;
			}
		}
		return seg;
	}

	public static Vector3 FindClosestPoint(Vector3 position)
	{
		float t;
		int i = Closest(GM.mainPath, position, out t);
		return Vector3.Lerp(GM.mainPath[i], GM.mainPath[i + 1], t);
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
