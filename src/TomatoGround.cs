/*
 * A ground power-up that pops in with a scale tween and keeps its collider off for the first 0.25
 * seconds. Activate spawns the activate prefab and starts its TomatoActive on the car. It breaks
 * the object apart by turning its children into physics bodies pushed outward, plays bangSound and
 * destroys itself after 5 seconds.
 */
using UnityEngine;
using System.Collections;

public class TomatoGround : PowerUpGround 
{
	public GameObject activate;
	public AudioClip bangSound;

	IEnumerator Start()
	{
		Vector3 oScale = transform.localScale;
		transform.localScale = Vector3.zero;
		iTween.ScaleTo(gameObject, iTween.Hash("scale",oScale,"time",0.4f,"easetype",iTween.EaseType.easeOutBack));
		this.collider.enabled = false;
		yield return new WaitForSeconds(0.25f);
		this.collider.enabled = true;
	}

	public override PowerUpActive Activate (Car car)
	{
		GameObject goActive = Instantiate(activate,transform.position,transform.rotation) as GameObject;
		Destroy(gameObject,5);
		TomatoActive pu = goActive.GetComponent<TomatoActive>();
		pu.InitPowerUp(car);
		collider.enabled = false;
		rigidbody.isKinematic = true;
		foreach(Transform trans in transform)
		{
			trans.collider.enabled = true;
			trans.rigidbody.isKinematic = false;
			trans.rigidbody.AddExplosionForce(200,transform.position,10.0f);
		}
		this.audio.Stop();
		this.audio.clip = bangSound;
		this.audio.Play();
		return pu;
	}
}
