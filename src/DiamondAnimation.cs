/*
 * When the main car picks up a secondary coin, plays a sound at the pickup point. It then spawns a
 * diamond on the interface camera at the pickup's screen position and flies and scales it toward
 * dest over 0.5 s. The subscription to the coin event is removed when EndRace fires.
 */
using UnityEngine;

public class DiamondAnimation : MonoBehaviour {
	[SerializeField] GameObject diamond;
	[SerializeField] Transform dest;
	[SerializeField] Camera interfaceCam;
	[SerializeField] AudioClip diamondClip;
	
	void Start () {
		GM.mainCar.gotSecondaryCoin += OnGotDiamond;
		GM.EndRace+= ()=>{
			GM.mainCar.gotSecondaryCoin-= OnGotDiamond;
		};
	}
	
	void OnGotDiamond(int quantity, GameObject obj){
		AudioSource.PlayClipAtPoint(diamondClip,obj.transform.position,SoundEffectInGame.Volume * SoundEffectsStatic.Volume);
		var p = Camera.allCameras[GM.GetCamIndex].WorldToScreenPoint(obj.transform.position);
		// The z value places the spawned diamond 9.25 units in front of the interface camera.
		p.z = 9.25f;
		var pos = interfaceCam.ScreenToWorldPoint(p);
		var d = Instantiate(diamond,pos,Quaternion.identity) as GameObject;
		iTween.MoveTo(d,iTween.Hash("position",dest.transform.position-V3.back,"easetype",iTween.EaseType.easeInCirc,"time",0.5f,
			"oncomplete","AudioAddCoin","oncompletetarget",gameObject));
		iTween.ScaleTo(d,iTween.Hash("scale",obj.transform.localScale*1.1f,"easetype",iTween.EaseType.easeInCirc,"time",0.5f));
		// The 0.51 s lifetime lets the 0.5 s move and scale tweens finish first.
		Destroy(d,0.51f);
		
	}
}
