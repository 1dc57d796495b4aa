/*
 * Spins the object about the world up axis and, while its renderer is visible, bobs it on a cosine
 * between its start height and 2*height above it.
 */
using UnityEngine;

public class PowerUpAnim : MonoBehaviour 
{
	public float speedRotation = 5;
	public float speedHover = 180;
	public float height = 0.5f;
	float count;
	Vector3 oPos;

	void Start()
	{
		oPos = transform.position;
	}

	void Update () 
	{
		if(renderer.isVisible)
		{
			transform.Rotate(V3.up*speedRotation*Time.deltaTime,Space.World);
			transform.position = oPos + V3.up*Mathf.Cos(count*Mathf.Deg2Rad)*height + V3.up*height;
			count += speedHover*Time.deltaTime;
		}
	}
}
