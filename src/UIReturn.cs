/*
 * Routes the Escape key to OptionsController.TC.RetunClick, and ignores it while a pop-up has set
 * UIManager.BlockBackButton or while the loader or blocker object is active.
 */
using UnityEngine;

public class UIReturn : MonoBehaviour {
	[SerializeField] GameObject loader;
	[SerializeField] GameObject blokcker1;

	private bool EnableReturn = true;

	void Update(){
		if(OptionsController.TC == null) return;
		if(Input.GetKeyDown(KeyCode.Escape) && !UIManager.BlockBackButton)
		{
			if(!loader.activeSelf && !blokcker1.activeSelf && EnableReturn){
				// Blocks further presses for 0.75 seconds, so a quick double press triggers only
				// one return.
				EnableReturn = false;
				OptionsController.TC.RetunClick();
                if(IsInvoking("OnEnableReturn")){
                    CancelInvoke("OnEnableReturn");
                }
                Invoke("OnEnableReturn", 0.75f);
			}
		}
	}

    void OnEnableReturn(){
		EnableReturn = true;
    }
}
