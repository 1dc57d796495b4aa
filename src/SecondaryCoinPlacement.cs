/*
 * On each GM.NewLap, destroys last lap's diamonds and instantiates GM.diamond at distinct random
 * child points. Start overwrites the serialized diamondsPerLap with DIAMONDS_PER_LAP_CONST, so the
 * Inspector value has no effect, then caps it at the child count.
 */
using UnityEngine;
using System.Collections.Generic;

public class SecondaryCoinPlacement : MonoBehaviour 
{
	List<GameObject> diamonds = new List<GameObject>();
	[SerializeField]
	[Range(1,10)]
	int diamondsPerLap = 1;
	const int DIAMONDS_PER_LAP_CONST = 1;

	void Start()
	{
		diamondsPerLap = DIAMONDS_PER_LAP_CONST;
		if(transform.childCount < 1)
		{
			return;
		}
		if(diamondsPerLap > transform.childCount)
		{
			diamondsPerLap = transform.childCount;
		}
		GM.NewLap += Configure;
	}

	void OnDestroy()
	{
		GM.NewLap -= Configure;
	}

	void Configure()
	{
		foreach(GameObject go in diamonds)
		{
			Destroy(go);
		}
		diamonds.Clear();
		List<Transform> list = new List<Transform>(transform.childCount);
		
		foreach(Transform tras in transform)
		{
			list.Add(tras);
		}
		List<Transform> currTravs = new List<Transform>(diamondsPerLap);
		for(int i=0;i<diamondsPerLap;i++)
		{
			int seed = Random.Range(0,list.Count);
			currTravs.Add(list[seed]);
			// Removing each pick keeps the chosen points distinct.
			list.RemoveAt(seed);
		}
		foreach(Transform trans in currTravs)
		{
			diamonds.Add(Instantiate(GM.diamond,trans.position,Quaternion.identity) as GameObject);
		}
	}
}
