/*
 * Trail-based skid mark that does nothing until Release. After that it destroys itself once it is
 * older than 1 second and off-screen, or older than 3 seconds regardless.
 */
using UnityEngine;

public class Skidmark : MonoBehaviour
{ 
	float startCount;
	[SerializeField] TrailRenderer trail;
	

	// Use this for initialization
	void Start ()
	{ 
		enabled = false;
	} 
	
	// Update is called once per frame
	void Update ()
	{ 
		if(Time.time - startCount > 1 && ! renderer.isVisible)
		{ 
			Destroy(gameObject);
		}
		
		if(Time.time - startCount > 3 )
		{ 
			Destroy(gameObject);
		}
	} 
	
	public void Release()
	{ 
		enabled = true;
		startCount = Time.time;
	} 
	
	public float scale
	{ 
		set
		{ 
			// Sets both trail ends to one width, so the mark has an even width.
			trail.startWidth = trail.endWidth = value;
		} 
	} 
} 
