/*
 * Spins the object by speed degrees per second in world space, and updates only while its renderer
 * is visible.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour 
{
	public Vector3 speed = Vector3.up;
	Transform thisTransform;
	
	void Start()
	{
		thisTransform = transform;
		enabled = false;
	}
	
	void Update () 
	{
		thisTransform.Rotate(speed*Time.deltaTime,Space.World);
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
