/*
 * Template for item layouts: CalculatePoints builds a centred 4 by 16 grid with unit spacing and
 * binds each child transform to its nearest cell, which ItenSegment.SetSegment then clones.
 */
using UnityEngine;

public class ItenSegmentDefinition : MonoBehaviour 
{
	public bool rotate = true;
	public Pair[,] grid;

	public void CalculatePoints()
	{
		int line = ItenSegment.LINES;
		int seg = ItenSegment.SEGMENTS;
		
		grid = new Pair[line, seg];

		// cX 1.5 and cZ 7.5 centre the grid, so x runs from -1.5 to 1.5 and z from -7.5 to 7.5.
		float cX = line * 0.5F - 0.5F;
		float cZ = seg * 0.5F - 0.5F;

		for(int i = 0; i < seg; i++)
		{
			for(int j = 0; j < line; j++)
			{
				grid[j,i] = new Pair(new Vector3(j-cX, 0F, i-cZ), null, j, i);
			}
		}

		foreach(Transform t in transform)
		{
			float distMin = float.MaxValue;
			Pair closest = null;

			foreach(Pair p in grid)
			{
				float dist = Vector3.Distance(p.p, t.localPosition);

				if(dist < distMin)
				{
					distMin = dist;
					closest = p;
				}
			}

			if(closest == null)
				continue;

			// When two children are nearest the same cell, only the later one is kept.
			closest.t = t;
		}

	}

	public class Pair
	{
		public Vector3 p;
		public Transform t;
		public int l;
		public int s;

		public Pair(Vector3 position, Transform trans, int line, int segment)
		{
			p = position;
			t = trans;
			l = line;
			s = segment;
		}
	}
}
