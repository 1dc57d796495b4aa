/*
 * Runs the splash scene. It clears stored preferences on first launch, applies a one-time reset to
 * some equipped parts, prepares the legal pop-up and localization, and then fades in. If the terms
 * were accepted before, it fades out and loads the next level; otherwise it waits for
 * OnAcceptTerms. Once the terms are accepted, a tap skips the wait. The privacy and terms links
 * open a remote page when online and a bundled page when offline.
 */
using UnityEngine;
using System.Collections;
using System;
using ZKWCryptoPlayerPrefs;

public class LogosManager : MonoBehaviour {
	[SerializeField]
	private GameObject loader;

	[SerializeField]
	UIPopUp popUpLegal;

	private bool ready = false;


	IEnumerator Start () {
		RestartPrefs();
		RestoreClasicMoto();

		popUpLegal.Setup();

		LocalizationManager.Init();
        UIUpdateText.SyncText = UIManager.DynamicFont ();

		ready = true;
		while(!ready)
			yield return 0;

		// The fade-in completion picks the path: the legal pop-up until the terms are accepted,
		// otherwise a 2.5 s hold and a fade-out before loading.
		LeanTween.alpha( gameObject, 1, 0.25f).setDelay(0.25f).setOnComplete( ()=> {
			if(!CryptoPlayerPrefs.HasKey("AcceptedTerms")) {
				popUpLegal.Show();
			}else {
				LeanTween.alpha(gameObject, 0, 0.25f).setDelay(2.5f).setOnComplete(()=> {
					NextLevel();
				});
			}
		});
	}

	public void OnAcceptTerms() {
		CryptoPlayerPrefs.SetInt("AcceptedTerms", 1);
		popUpLegal.Hide();

		LeanTween.alpha(gameObject, 0, 0.25f).setDelay(2.5f).setOnComplete(()=> {
			NextLevel();
		});
	}

	public void OnClickPrivacy() {
		var url = string.Empty;

		Loader(true);
		// The loader stays visible until the connectivity check calls back into one of the two
		// branches.
		StartCoroutine(UIManager.CheckInternet(()=>{
			Loader(false);
			url = "http://www.legal-pages.example/legal/priv_tou.html#textBox_priv_a";
			EtceteraAndroid.showWebView(url);
		},()=>{
			Loader(false);
			url = "file:///android_asset/PrivacyPolicy.html";
			EtceteraAndroid.showWebView(url);
		}));
		
	}
	public void OnClickTerms() {
		var url = string.Empty;

		Loader(true);
		StartCoroutine(UIManager.CheckInternet(()=>{
			Loader(false);
			url = "http://www.legal-pages.example/legal/priv_tou.html#textBox_tou_a";
			EtceteraAndroid.showWebView(url);
		},()=>{
			Loader(false);
			url = "file:///android_asset/TermsOfUse.html";
			EtceteraAndroid.showWebView(url);
		}));
	}
	
	void Update () {
		// A tap leaves the scene only after the terms have been accepted.
		if(Input.GetMouseButtonUp(0) && CryptoPlayerPrefs.HasKey("AcceptedTerms")) {
			if(LeanTween.isTweening(gameObject))
				LeanTween.pause(gameObject);

			NextLevel();
		}
	}

	void RestartPrefs() {
		// The RestartValues flag makes the wipe happen once, because it is set to 1 right after
		// the delete and later launches keep their data.
		if(CryptoPlayerPrefs.GetInt("RestartValues", 0) == 0) {
			PlayerPrefs.DeleteAll();
			CryptoPlayerPrefs.DeleteAll();
			CryptoPlayerPrefs.SetInt("RestartValues", 1);
		}
	}

	void NextLevel() {
		// Loads the level stored under OnClearTutorial, or Tutorial when none is stored.
		LoadCircuit.Show(CryptoPlayerPrefs.GetString("OnClearTutorial", "Tutorial"));
	}

	/// <summary>
    /// Will check if rebuy the classic motorcycle skin
    /// </summary>
    void RestoreClasicMoto () {
        // The RestoreMoto flag makes this run once. Any listed part that is still equipped is
        // swapped for its default, and the ownership flags of all listed parts are set to 0.
        if(GhostPrefs.GetInt("RestoreMoto", 0).Equals(0)){
            if(GhostPrefs.GetString("MyWheels", "WHL-001").Equals("WHL-032") || GhostPrefs.GetString("MyWheels", "WHL-001").Equals("WHL-033")){
                GhostPrefs.SetString("MyWheels", "WHL-001");
            }
            if(GhostPrefs.GetString("MyChasis", "CHS-001").Equals("CHS-022") || GhostPrefs.GetString("MyChasis", "CHS-001").Equals("CHS-023") || GhostPrefs.GetString("MyChasis", "CHS-001").Equals("CHS-024")){
                GhostPrefs.SetString("MyChasis", "CHS-001");
            }
            if(GhostPrefs.GetString("MyEscape", "ESC-001").Equals("ESC-021") || GhostPrefs.GetString("MyEscape", "ESC-001").Equals("ESC-022")){
                GhostPrefs.SetString("MyEscape", "ESC-001");
            }

            GhostPrefs.SetInt("WHL-032", 0);
            GhostPrefs.SetInt("WHL-033", 0);
            GhostPrefs.SetInt("CHS-022", 0);
            GhostPrefs.SetInt("CHS-023", 0);
            GhostPrefs.SetInt("CHS-024", 0);
            GhostPrefs.SetInt("ESC-021", 0);
            GhostPrefs.SetInt("ESC-022", 0);
            GhostPrefs.SetInt("RestoreMoto", 1);
        }
    }

	void Loader (bool active) {
		if(loader == null) return;
		
		NGUITools.SetActive(loader, active);
	}
}
