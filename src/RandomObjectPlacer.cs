/*
 * On each GM.NewLap, destroys the items spawned last lap and spawns item at counter distinct,
 * randomly chosen child points. Each item is nudged within a circle sized by the point's
 * localScale magnitude and dropped onto a raycast hit. counter is itensPerLap capped at the child
 * count; with no children, Awake returns before subscribing, so nothing spawns.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomObjectPlacer : MonoBehaviour 
{
	[SerializeField]
	GameObject item;
	int counter;
	[SerializeField]
	int itensPerLap = 4;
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
			// Removing the pick means each point is used at most once per lap.
			list.RemoveAt(seed);
		}
		foreach(Transform trans in currTravs)
		{
			Vector3 pos = trans.position;
			GameObject go = Instantiate(item,trans.position,Quaternion.identity) as GameObject;
			Vector2 r2 = Random.insideUnitCircle*trans.localScale.magnitude;
			pos.x += r2.x;
			pos.z += r2.y;
			RaycastHit hit;
			if(Physics.Raycast(pos+V3.up, V3.down,out hit,4,512))
			{
				pos = hit.point + V3.up*0.15f;
			}
			go.transform.position = pos;
			itens.Add(go);
		}
	}
}
