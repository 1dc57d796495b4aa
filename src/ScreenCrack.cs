/*
 * While the main car's WheelSincronizeUnited reports rocks, throws rocks in GUI camera space from
 * the car's screen position toward a random point on screen. Each landing spawns a crack, shakes
 * the camera and plays a sound, and the crack fades out after 3 seconds. CreateRock reschedules
 * itself every 1 to 3 seconds until OnRocks(false) cancels it.
 */
using UnityEngine;

public class ScreenCrack : MonoBehaviour 
{
	[SerializeField]
	Camera gameCam;
	[SerializeField]
	Camera guiCam;
	[SerializeField]
	GameObject crack;
	[SerializeField]
	GameObject rock;
	[SerializeField]
	AudioSource audioCrack;

	Transform mainCar;

	void Start()
	{
		mainCar = GM.mainCar.transform;
		GM.mainCar.GetComponent<WheelSincronizeUnited>().rocksChange += OnRocks;
		// min and max are the screen corners in GUI camera world space at depth 100, and they
		// bound the random landing point.
		min = guiCam.ScreenToWorldPoint(new Vector3(0,0,100));
		max = guiCam.ScreenToWorldPoint(new Vector3(Screen.width,Screen.height,100));
	}

	void OnRocks(bool start)
	{
		if(start)
		{
			Invoke("CreateRock",Random.value*2);
		}
		else
		{
			CancelInvoke("CreateRock");
		}
	}

	Vector3 min;
	Vector3 max;
	
	void CreateRock()
	{
		Invoke("CreateRock",Random.value*2+1);
		// Maps the car's world position to screen pixels with the game camera, then into GUI world
		// space, so the rock starts over the car.
		Vector3 screenStartPos = guiCam.ScreenToWorldPoint(gameCam.WorldToScreenPoint(mainCar.position));
		screenStartPos.z = 100;
		float duration = 0.3f + Random.value*0.3f;
		Vector3 dest = new Vector3(Mathf.Lerp(min.x,max.x,Random.value),Mathf.Lerp(min.y,max.y,Random.value),100);
		GameObject rockIns = Instantiate(rock,screenStartPos,Random.rotation) as GameObject;
		LeanTween.move(rockIns,dest,duration+0.1f).setEase(LeanTweenType.easeInBack).setOnComplete(()=>
		                                                                                            {
			Destroy(rockIns,0.05f);
			GameObject go = Instantiate(crack,rockIns.transform.position, crack.transform.rotation) as GameObject;
			go.SetActive(true);
			go.transform.localEulerAngles = new Vector3(0,0,Random.value*360);
			go.transform.localScale = crack.transform.localScale+crack.transform.localScale*Random.value*0.5f;
			GM.gameCamera.Shake(0.5f,0.25f);
			audioCrack.Play();
			LeanTween.alpha(go,0,0.1f).setOnComplete(()=>
            {
				Destroy(go);
			}).setDelay(3.0f);
		});
		LeanTween.scale(rockIns,V3.one*(75+Random.value*75),duration).setEase(LeanTweenType.easeInExpo);
		LeanTween.rotate(rockIns,Random.rotation.eulerAngles,duration);
	}
}
