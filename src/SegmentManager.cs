/*
 * ItenSegment objects register through the static AddSegment. Start orders them by
 * AITarget.FindClosestIndexOnMainPath, copies them into seg and drops the static list. Each
 * GM.NewLap then clears every segment and fills it with a coin segment, a power-up segment or
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SegmentManager : MonoBehaviour 
{
	[SerializeField]
	GameObject[] segmentCoins;
	[SerializeField]
	GameObject[] segmentPower;
	static List<ItenSegment> segments = null;
	ItenSegment[] seg;

	void Awake()
	{
		GM.NewLap += NewLap;
	}

	void Start()
	{
		if(segments == null)
			return;
		
		foreach(ItenSegment s in segments)
		{
			if(s==null)
				continue;
			
			s.closestPoint = AITarget.FindClosestIndexOnMainPath(s.transform.position);
		}
		
		segments.Sort((x,y)=>x.closestPoint.CompareTo(y.closestPoint));
		seg = segments.ToArray();
		segments.Clear();
		segments = null;
	}

	void OnDestroy()
	{
		seg = null;
		GM.NewLap -= NewLap;
	}

	public static void AddSegment(ItenSegment seg)
	{
		if(segments == null)
			segments = new List<ItenSegment>();
		segments.Add(seg);
	}
	
	void NewLap()
	{
		if(seg == null)
			return;
		
		int lastIten = 0;
		int probCoins = 50;
		int probPowerUp = 50;

		foreach(ItenSegment s in seg)
		{
			s.Clear();
			int roll = Random.Range(0,100);
			if(roll < probCoins)
			{
				s.SetSegment(segmentCoins[Random.Range(0,segmentCoins.Length)]);
				// Each coin right after a coin cuts probCoins by 20 (50, then 30, then 10); a coin
				// after anything else resets it to 50.
				if(lastIten == 1)
					probCoins -= 20;
				else
					probCoins = 50;
				lastIten = 1;
			}
			else if(roll < (probCoins+probPowerUp) && lastIten != 2)
			{
				if(GT.Game != GT.TypeGame.Cups)
					s.SetSegment(segmentPower[Random.Range(0,segmentPower.Length)]);
				lastIten = 2;
			}
			else
			{
				lastIten = 0;
			}
		}
	}
}
