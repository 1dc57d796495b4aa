/*
 * Slides a respawn button up when the main car's speed drops below 1, and slides it back once the
 * car moves again. A click puts the car back at its current node and hides the button. The
 * component stays disabled until the first NewLap event, then unsubscribes from that event.
 */
using UnityEngine;

public class ButtonRespaw : MonoBehaviour {
	
	bool show;
	float lastTime;
	float oPosY;
	
	void Awake () {
		GM.NewLap+= StartButton;
		enabled = false;
	}
	void Start () {
		oPosY = transform.localPosition.y;
	}
	
	void Update () {
		if(GM.mainCar.currentNode == null){ return; }
		if(GM.mainCar.velMag < 1){
			// After a respawn click, the button stays hidden for 2 seconds even if the car is
			// still stopped.
			if(Time.time-lastTime < 2){
				return;
			}
			// The show flag makes each slide-in or slide-out start once per state change, not
			// every frame.
			if(!show){
				show = true;
				LeanTween.cancel(gameObject);
				LeanTween.update();
				LeanTween.moveLocalY(gameObject,oPosY+120,1f).setEase(LeanTweenType.easeOutElastic);
			}
		}
		else{
			if(show){
				LeanTween.cancel(gameObject);
				LeanTween.update();
				LeanTween.moveLocalY(gameObject,oPosY,0.5f).setEase(LeanTweenType.easeInQuad);
				show = false;
			}
		}
	}
	
	public void OnButtonRespawClick(){
		GM.mainCar.RepositionAt(GM.mainCar.currentNode.node);
		LeanTween.cancel(gameObject);
		LeanTween.update();
		LeanTween.moveLocalY(gameObject,oPosY,0.5f).setEase(LeanTweenType.easeInQuad);
		show = false;
		lastTime = Time.time;
	}
	
	void StartButton(){
		GM.NewLap-= StartButton;
		enabled = true;
	}
}
