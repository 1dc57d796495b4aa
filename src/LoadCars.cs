using UnityEngine;

public class LoadCars : MonoBehaviour
{
	public void Setup()
	{
		// pending: put the racers' bikes and drivers on the grid
	}
}
