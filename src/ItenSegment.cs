/*
 * Places item copies on a track piece. Awake registers the segment with SegmentManager and builds
 * a 4 by 16 grid of local points, bent by curve and curveY. SetSegment clones each filled cell of
 * an ItenSegmentDefinition template onto the same cell as a child. Update spins the visible clones
 * that the template marks for rotation, and Clear destroys all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItenSegment : MonoBehaviour 
{
	/// <summary>
	/// Indexed [line, segment] and filled once in Awake.
	/// </summary>
	Vector3[,] grid;
	public float curve;
	public float curveY;

	public const int LINES = 4;
	public const int SEGMENTS = 16;

	public float distX = 1F;
	public float distZ = 1F;

	[HideInInspector]
	public int closestPoint;

	List<GameObject> objs = new List<GameObject>();
	List<Transform> rotate = new List<Transform>();

	void Awake()
	{
		SegmentManager.AddSegment(this);
		CalculatePoints();
	}

	public void Clear()
	{
		foreach(GameObject go in objs)
		{
			Destroy(go);
		}

		objs.Clear();
		rotate.Clear();
	}
	
	public void SetSegment(GameObject seg)
	{
		ItenSegmentDefinition segment = seg.GetComponent<ItenSegmentDefinition>();

		// The template grid is built lazily, the first time it is used.
		if(segment.grid == null)
			segment.CalculatePoints();

		ItenSegmentDefinition.Pair p;
		ItenSegmentDefinition.Pair[,] segmentGrid = segment.grid;
		int lines = segmentGrid.GetLength(0);
		int segments = segmentGrid.GetLength(1);
		for (int l = 0; l < lines; l++)
		{
			for (int s = 0; s < segments; s++)
			{
				p = segmentGrid[l,s];
				if(p.t == null)
					continue;

				GameObject go = Instantiate(p.t.gameObject) as GameObject;
				go.transform.parent = transform;
				Vector3 rot = go.transform.eulerAngles;
				rot.y = transform.eulerAngles.y + 90F;
				go.transform.eulerAngles = rot;
				// The template cell's line and segment pick the point, so the template's flat
				// layout takes on this piece's curve.
				go.transform.localPosition = grid[p.l, p.s];

				objs.Add(go);
				if(segment.rotate)
					rotate.Add(go.transform);
			}
		}
	}

	void Update()
	{
		for(int i = 0; i < rotate.Count; i++)
		{
			Transform t = rotate[i];

			if(t == null)
				continue;

			if(t.renderer.isVisible)
				t.Rotate(V3.up * 50F * Time.deltaTime);
		}
	}

	void CalculatePoints()
	{
		grid = new Vector3[LINES, SEGMENTS];
		float line = distX / (float)LINES;
		
		float seg = distZ / (float)SEGMENTS;

		// Centres the grid on the origin: with distX 1, x runs -0.375, -0.125, 0.125, 0.375.
		float cX = (distX * 0.5F) - (line * 0.5F);
		float cZ = (distZ * 0.5F) - (seg * 0.5F);

		// curX steps from -curve/2 up to curve/2 and is squared, giving a parabola: with curve 1.6
		// the offsets are 0.49 at i 0, 0 at i 7 and 0.64 at i 15.
		float curX = curve*-0.5f;
		float sS = curve / (float)SEGMENTS;

		float curY = curveY*-0.5f;
		float sC = curveY / (float)SEGMENTS;

		for(int i = 0; i < SEGMENTS; i++)
		{
			curX += sS;
			float curveX = curX*curX;
			if(curve <0)
				curveX *= -1F;

			curY += sC;
			float height = curY*curY;
			if(curveY <0)
				height *= -1F;

			for(int j = 0; j < LINES; j++)
			{
				grid[j,i] = new Vector3(line * j - cX + curveX, height, seg * i - cZ);
			}
		}
	}
}
