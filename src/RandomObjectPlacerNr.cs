/*
 * On GM.NewLap, destroys last lap's copies, then picks counter child points without repeats and
 * instantiates item near each. counter is itensPerLap (1 to 10 in the Inspector) capped at the
 * child count. A parent with no children never subscribes.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomObjectPlacerNr : MonoBehaviour 
{
	[SerializeField]
	GameObject item;
	int counter;
	[SerializeField]
	[Range(1,10)]
	int itensPerLap = 1;
	float scale;
	List<GameObject> itens = new List<GameObject>();

	void Awake()
	{
		if(transform.childCount < 1)
		{
			return;
		}
		counter = itensPerLap;
		if(counter > transform.childCount)
		{
			counter = transform.childCount;
		}
		GM.NewLap += OnNewLap;
	}

	void OnDestroy()
	{
		GM.NewLap -= OnNewLap;
	}

	void OnNewLap()
	{
		foreach(GameObject go in itens)
		{
			Destroy(go);
		}
		itens.Clear();
		List<Transform> list = new List<Transform>(transform.childCount);
		
		foreach(Transform tras in transform)
		{
			list.Add(tras);
		}
		List<Transform> currTravs = new List<Transform>(counter);
		for(int i=0;i<counter;i++)
		{
			int seed = Random.Range(0,list.Count);
			currTravs.Add(list[seed]);
			list.RemoveAt(seed);
		}
		foreach(Transform trans in currTravs)
		{
			Vector3 pos = trans.position;
			GameObject go = Instantiate(item,trans.position,Quaternion.identity) as GameObject;
			// The offset radius scales with the point's localScale magnitude, e.g. a unit-scale
			// point gives up to about 1.73 units.
			Vector2 r2 = Random.insideUnitCircle*trans.localScale.magnitude;
			pos.x += r2.x;
			pos.z += r2.y;
			RaycastHit hit;
			// If the downward ray from 1 unit above hits within 4 units, the item rests 0.15 above
			// the hit; otherwise it keeps the point's height.
			if(Physics.Raycast(pos+V3.up, V3.down,out hit,4,512))
			{
				pos = hit.point + V3.up*0.15f;
			}
			go.transform.position = pos;
			itens.Add(go);
		}
	}
}
