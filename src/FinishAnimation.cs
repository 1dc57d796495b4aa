/*
 * Once GM.EndRace fires, places the game camera each frame. It sits at the nearest child point
 * within radius of the main car, or else eases toward a spot beside and ahead of the car. Start
 * disables the component until that event.
 */
using UnityEngine;

public class FinishAnimation : MonoBehaviour
{
	Transform gameCamera;

	[SerializeField]
	float radius;

	float index;
	
	void Start()
	{
		gameCamera = GM.gameCamera.transform;
		enabled = false;
		index = 0;
		GM.EndRace += ()=>
		{
			enabled = true;
		};
	}

	void LateUpdate()
	{
		Transform car = GM.mainCar.transform;
		Transform closest = null;
		float minDist = float.MaxValue;
		for(int i=0;i<transform.childCount;i++)
		{
			Transform ptMain = transform.GetChild(i);
			float dist = Vector3.Distance(car.position,ptMain.position);
			// Points beyond radius never win, so a car far from all of them falls to the chase
			// view.
			if(dist < radius && dist < minDist)
			{
				minDist = dist;
				closest = ptMain;
			}
		}
		if(closest == null)
		{
			Vector3 camPos = gameCamera.position;
			Vector3 pos = car.position + car.forward*0.85f + car.right*0.6f + V3.up*0.35f;
			gameCamera.position = Vector3.Lerp(camPos,pos,index);
			Quaternion camRot = gameCamera.rotation;
			Quaternion rot = Quaternion.LookRotation((car.position + V3.up*0.25f) - gameCamera.position);
			gameCamera.rotation = Quaternion.Slerp(camRot,rot,index);
		}
		else
		{
			gameCamera.position = closest.position;
			gameCamera.LookAt(car);
		}
		// Grows 0.5 per second, so after 2 seconds Lerp and Slerp clamp at 1 and the camera
		// follows the offset exactly.
		index += Time.deltaTime*0.5f;
	}

	void OnDrawGizmos()
	{
		for(int i=0;i<transform.childCount;i++)
		{
			Gizmos.color = Color.white*0.75f;
			Gizmos.DrawWireSphere(transform.GetChild(i).position,radius);
		}
	}
}
