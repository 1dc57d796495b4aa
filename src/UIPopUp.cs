/*
 * Animates a pop-up in and out by scaling its Center transform, and sets UIManager.BlockBackButton
 * while it is visible. Show can schedule Hide, and Hide's tween ends in Die, which clears the
 * block and deactivates the object.
 */
using UnityEngine;

public class UIPopUp : MonoBehaviour {
	[SerializeField] Transform Center;
	[SerializeField] bool reset;
	[HideInInspector] public float delay;
	Vector3 oScale = Vector3.one;
	[SerializeField] bool CloseOnBack;

	#region Tweens
	[HideInInspector] public float time = 0.25f;
	[HideInInspector] public float punchAmount = 0.1f;
	[HideInInspector] public float punchTime = 0.75f;
	#endregion

	public void Setup(float Delay = 0){
		delay = Delay;
		// oScale becomes the target size of the open animation, so Setup should run while the
		// object is at its intended scale.
		oScale = transform.localScale;
	}

	void Update(){
		if(!CloseOnBack)return;
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(IsInvoking("Hide")){
				CancelInvoke("Hide");
			}
			Hide();
		}
	}

	/// <summary>
	/// Shows the popup and if Hide Time is above 0 it hide the popup after the seconds wrote in paremeter.
	/// </summary>
	/// <param name="hideTime">Hide time.</param>
	public void Show(float hideTime = 0){
		Center.localScale = Vector3.zero;
		NGUITools.SetActive(gameObject, true);
		// Grows Center from zero to oScale over time (0.25 s) after delay, then punches it by
		// oScale * punchAmount over punchTime (0.75 s).
		LeanTween.scale(Center.gameObject, oScale , time).setDelay(delay).setOnComplete(() => { 
			LeanTween.scale(Center.gameObject, oScale * punchAmount , punchTime).setEase( LeanTweenType.punch );
			if(reset){
				NGUITools.SetActive(Center.gameObject, false);
				NGUITools.SetActive(Center.gameObject, true);
			}
		});
		// Any Hide already scheduled is dropped, so only the latest hideTime applies; a hideTime
		// of 0 leaves the pop-up open.
		if(IsInvoking("Hide")){
			CancelInvoke("Hide");
		}
		if(hideTime > 0){
			Invoke("Hide", hideTime);
		}
		UIManager.BlockBackButton = true;
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide(){
		LeanTween.scale(Center.gameObject, Vector3.zero, time).setOnComplete(Die);
	}

	void Die(){
		UIManager.BlockBackButton = false;
		NGUITools.SetActive(gameObject, false);
	}
}
