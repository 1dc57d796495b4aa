/*
 * Keeps one map marker per car over that car's x and z at a fixed height. The main car uses the
 * main marker and each other car gets an active copy of sub, with all positions refreshed every
 * frame.
 */
using UnityEngine;

public class MiniMap : MonoBehaviour 
{
	[SerializeField]
	private Transform main;

	[SerializeField]
	private GameObject sub;

	struct Mini
	{
		public Transform poin;
		public Transform anchor;
		public float y;
		public void Update()
		{
			Vector3 v = anchor.position;
			v.y = y;
			poin.position = v;
		}
	}

	private Mini[] mini;

	private void Start()
	{
		Car[] cars = GM.cars;
		mini = new Mini[cars.Length];
		for (int i = 0; i < cars.Length; i++)
		{
			Mini m = new Mini();
			Transform t = null;
			if (GM.mainCar == cars[i])
			{
				t = main;
				m.y = main.position.y;
			}
			else
			{
				t = ((GameObject) GameObject.Instantiate(sub, Vector3.zero, sub.transform.rotation)).transform;
				t.gameObject.SetActive(true);
				t.parent = transform;
				// Each copy sits i + 1 units above the main marker, so index 2 is 3 units up and
				// no two markers share a height.
				m.y = main.position.y + i + 1;
			}
			m.poin = t;
			m.anchor = cars[i].transform;
			mini[i] = m;
		}
	}

	private void Update () 
	{
		for (int i = 0; i < mini.Length; i++)
		{
			mini[i].Update();
		}
	}

}
