/*
 * Saves the picked character name, Jake when none is saved, and spawns that character's prefab on
 * a car, parented to its pivot_master child or to the car itself.
 */
using UnityEngine;

public static class RaceCharracterSelection
{
	public static string CharracterName {
		get { return GhostPrefs.GetString("SelectedChar", "Jake"); }
		set { GhostPrefs.SetString("SelectedChar", value); }
	}

	public static void LoadCharracter(Transform car, object unused)
	{
		Object obj = Resources.Load("Characters/" + CharracterName);
		// A name with no prefab leaves the car without a driver.
		if (obj == null)
			return;
		Transform holder = car.FindChild("pivot_master");
		if (holder == null)
			holder = car;
		GameObject driver = Object.Instantiate(obj, holder.position, holder.rotation) as GameObject;
		driver.transform.parent = holder;
		Car c = car.GetComponent<Car>();
		// The first Animation in the new driver's hierarchy.
		if (c != null)
			c.anim = driver.GetComponentInChildren<Animation>();
	}
}
