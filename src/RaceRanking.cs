using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The track's centre line and checkpoints. Counts each car's checkpoints in order (the first one
/// is the start and finish line, so passing it starts a lap) and keeps the running order by laps,
/// checkpoints and distance along the centre line.
/// </summary>
public class RaceRanking : MonoBehaviour
{
	[SerializeField]
	private Transform path;
	[SerializeField]
	private Transform checkpoints;

	public Vector3[] mainPath;
	public Transform[] Waypoints;

	class Progress { public int next, passed; public float ahead; }

	Dictionary<Car, Progress> progress = new Dictionary<Car, Progress>();
	Node[] nodes;
	float[] arcs;
	float length;
	List<Car> order;

	public void Setup()
	{
		Waypoints = Children(checkpoints);
		Transform[] points = Children(path);
		// The last point repeats the first, so the line is closed.
		mainPath = new Vector3[points.Length + 1];
		arcs = new float[mainPath.Length];
		for (int i = 0; i < mainPath.Length; i++)
		{
			mainPath[i] = points[i % points.Length].position;
			if (i > 0)
				arcs[i] = arcs[i - 1] + Vector3.Distance(mainPath[i - 1], mainPath[i]);
		}
		GM.pathDistance = length = arcs[arcs.Length - 1];
		nodes = new Node[Waypoints.Length];
		for (int i = 0; i < nodes.Length; i++)
			nodes[i] = new Node { node = Waypoints[i] };
		GM.carInCheckpoint += CarInCheckpoint;
	}

	static Transform[] Children(Transform t)
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform c in t)
			list.Add(c);
		list.Sort((x, y) => string.CompareOrdinal(x.name, y.name));
		return list.ToArray();
	}

	void Start()
	{
		// The grid lies behind the line, so every car is put back at the last checkpoint until it
		// passes one.
		foreach (Car car in GM.cars)
		{
			progress[car] = new Progress();
			car.currentNode = nodes[nodes.Length - 1];
		}
		order = new List<Car>(GM.cars);
		GM.positionsDic = new Dictionary<Car, int>();
		Rank();
	}

	void Update()
	{
		if (GM.cars != null)
			Rank();
	}

	void CarInCheckpoint(Car car, Collider cp)
	{
		Progress p;
		if (car.finishedRace || !progress.TryGetValue(car, out p))
			return;
		int k = System.Array.IndexOf(Waypoints, cp.transform);
		if (k != p.next)
			return;
		p.next = (k + 1) % Waypoints.Length;
		p.passed++;
		car.currentNode = nodes[k];
		if (k == 0)
		{
			car.lap++;
			if (car == GM.mainCar && GM.NewLap != null)
				GM.NewLap();
		}
	}

	/// <summary>Distance along the centre line from its first point to the point closest to pos.</summary>
	public float Arc(Vector3 pos)
	{
		float t;
		int i = AITarget.Closest(mainPath, pos, out t);
		return arcs[i] + (arcs[i + 1] - arcs[i]) * t;
	}

	float Ahead(Vector3 pos, int checkpoint)
	{
		return Mathf.Repeat(Arc(pos) - Arc(Waypoints[checkpoint].position), length);
	}

	void Rank()
	{
		foreach (Car car in order)
		{
			// Distance past the last checkpoint passed; a car that has just touched it, short of its
			// centre, counts as just past it.
			Progress p = progress[car];
			int last = (p.next + Waypoints.Length - 1) % Waypoints.Length;
			p.ahead = Ahead(car.transform.position, last);
			if (p.ahead > Ahead(Waypoints[p.next].position, last))
				p.ahead = 0;
			car.distance = car.lap == 0 ? 0 : Ahead(Waypoints[last].position, 0) + p.ahead;
		}
		// Finished cars keep their finishing order; the others go by checkpoints passed, then by
		// distance past the last one.
		order.Sort((x, y) =>
		{
			if (x.finishedRace != y.finishedRace)
				return x.finishedRace ? -1 : 1;
			if (x.finishedRace)
				return x.properties.time.CompareTo(y.properties.time);
			Progress a = progress[x], b = progress[y];
			if (a.passed != b.passed)
				return b.passed.CompareTo(a.passed);
			return b.ahead.CompareTo(a.ahead);
		});
		GM.positions = order.ToArray();
		float lead = GM.mainCar.lap * length + GM.mainCar.distance;
		for (int i = 0; i < order.Count; i++)
		{
			Car car = order[i];
			GM.positionsDic[car] = i;
			// Rivals behind the player speed up a little and those ahead slow down.
			car.distAcc = car == GM.mainCar ? 0 : Mathf.Clamp((lead - car.lap * length - car.distance) / length, -0.1f, 0.1f);
		}
	}
}
