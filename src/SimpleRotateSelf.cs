/*
 * Spins the object around its own local axes at speed degrees per second, and runs Update only
 * while its renderer is visible.
 */
using UnityEngine;

public class SimpleRotateSelf : MonoBehaviour 
{
	[SerializeField]
	Vector3 speed = Vector3.up;
	Transform thisTransform;

	void Start()
	{
		thisTransform = transform;
		enabled = false;
	}

	void Update () 
	{
		thisTransform.Rotate(speed*Time.deltaTime,Space.Self);
	}

	void OnBecameInvisible()
	{
		enabled = false;
	}

	void OnBecameVisible()
	{
		enabled = true;
	}
}
