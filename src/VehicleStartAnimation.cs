/*
 * Before the race starts, rocks the car by moving its rigidbody's centre of mass back and forth at
 * random intervals of 0.4 to 1 s. The GM.Start event stops this and removes the component.
 */
using UnityEngine;
using System.Collections;

public class VehicleStartAnimation : MonoBehaviour {

	Vector3 center;
	float speed;
	
	void Awake(){
		GM.Start += StartTrack;
	}
	
	void StartTrack(){
		StopAllCoroutines();
		Destroy(this);
	}
	
	void OnDestroy(){
		GM.Start -= StartTrack;
	}
	
	IEnumerator Start () {
		while(true){
			center = new Vector3(0,0,-0.08f);
			speed = 10;
			yield return new WaitForSeconds(Random.Range(0.4f,1f));
			center = new Vector3(0,0,0.04f);
			speed = 2;
			yield return new WaitForSeconds(Random.Range(0.4f,1f));
		}
	}
	
	void Update () {
		// Eases the centre of mass toward the current target: quickly at speed 10 when it moves
		// back, slowly at speed 2 when it moves forward.
		rigidbody.centerOfMass = Vector3.Lerp(rigidbody.centerOfMass,center,Time.deltaTime*speed);
	}
}
