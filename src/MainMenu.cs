/*
 * Drives the main menu. SetUp subscribes to the show-main-menu and show-customize events and to
 * the five buttons, and OnDestroy removes them. Quick race loads a random level from a text list.
 * Adventure and cups lock the buttons and open customize, which hides this menu through EndAnim.
 * Cups first fetches rankings when a tournament cannot yet be played, and retries on failure
 * before giving up.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using ZKWCryptoPlayerPrefs;

public class MainMenu : MonoBehaviour {
    public static bool Echo = false;
    public BasicButton MoneyButton;
    public BasicButton ConfigButton;
    public BasicButton QuickRaceButton;
    public BasicButton CupButton;
    public BasicButton AdventureButton;
    public OptionsController control;
    public GameObject MainBG;
    public GameObject New;
    private Vector3 pos;
    public List<ShowAndHideAnim> anims = new List<ShowAndHideAnim>();
    int tryConsult = 0;
	bool _flag = false;
    public void SetUp(){
        IM.ShowMainMenu += InitAnim;
        IM.ShowCustomize += EndAnim;
        MoneyButton.onClick += Money;
        ConfigButton.onClick += Config;

        QuickRaceButton.onClick += Quick;
        CupButton.onClick += Cups;
        AdventureButton.onClick += Adventure;

        // The NewBadge flag shows the new badge on the first setup only, and the flag is stored at
        // once.
        if(GhostPrefs.GetInt("NewBadge",0) == 0){
            New.SetActive(true);
            GhostPrefs.SetInt("NewBadge",1);
        }

        // Every animated part starts hidden, with no animation, until InitAnim shows them.
        HideImd();

    }

    void Update () {
        if(Input.GetKeyDown(KeyCode.Escape)){
            Application.Quit();
        }
    }

    void OnDestroy () {
        IM.ShowMainMenu -= InitAnim;
        IM.ShowCustomize -= EndAnim;
        MoneyButton.onClick -= Money;
        ConfigButton.onClick -= Config;

        QuickRaceButton.onClick -= Quick;
        CupButton.onClick -= Cups;
        AdventureButton.onClick -= Adventure;
    }

    void Money(){
        GA.API.Design.NewEvent("Menu:Store");
        IM.ShowBuyPopUp.Invoke();
        MouseUpdate.Lock();
    }

    void Config(){
        GA.API.Design.NewEvent("Menu:Configurar");
        IM.ShowConfiguration.Invoke();
        MouseUpdate.Lock();
    }

    void Quick(){
        List<string> levelList = new List<string>();

        // ListLevels must hold at least one non-empty line, and blank lines are skipped.
        // Random.Range with int bounds leaves out the upper bound, so with 4 levels the index runs
        // from 0 to 3.
        TextAsset LevelAsset = Resources.Load ("ListLevels") as TextAsset; 
        using(StringReader reader = new StringReader (LevelAsset.text)) {
            string line = null;
            do {
                line = reader.ReadLine();
                if(line != null && line.Length > 0)
                    levelList.Add(line);
            }while (line != null);
            reader.Close();
        }

        LoadCircuit.levelName = levelList[Random.Range(0,levelList.Count)];
        Invoke("LoadRandomRace",0.5f);
    }

    /// <summary>
    /// Locks the buttons.
    /// </summary>
    /// <param name="_lock">If set to <c>true</c> lock.</param>
    public void lockButtons(bool _lock){
        AdventureButton.block = _lock;
        CupButton.block = _lock;
        MoneyButton.block = _lock;
        ConfigButton.block = _lock;
        QuickRaceButton.block = _lock;
    }

    public void Adventure(){
        GT.Game = GT.TypeGame.Adventure;
        control.unscaleButtons ();
        lockButtons (true);
        GM.inTournament = true;
        LoadInterface();
        GA.API.Design.NewEvent("Menu:Adventure");
        MouseUpdate.Lock();
    }

    void Cups(){
		if(!CupsManager.CanPlayTournament){
            // Both handlers are attached before the request. Each one later clears both events by
            // setting them to null, which also drops any other subscriber.
            Web.GetRankingSuccess += GetRankingSuccess;
            Web.GetRankingFail += GetRankingFail;
			Web.GetRanking(int.MinValue, 0, 0, 0);
            IM.Loader(true);
		}else{
            EnterCups();
		}
	}

    public void EnterCups(){
        GT.Game = GT.TypeGame.Cups;
        control.unscaleButtons ();
        lockButtons(true);
        GM.inTournament = true;
        Invoke("TutorialCups",0.5f);
        LoadInterface();
        GA.API.Design.NewEvent("Menu:Tournament");
        if(!IM.Manager.cupsManager.gameObject.activeSelf){
            IM.Manager.cupsManager.gameObject.SetActive(true);
        }
        MouseUpdate.Lock();
    }

    void GetRankingSuccess(string success){
        Web.GetRankingSuccess = null;
        Web.GetRankingFail = null;
        tryConsult = 0;
        IM.Manager.cupsManager.GetRankingSuccess(success);
        IM.Loader(false);
        EnterCups();
    }
    
    void GetRankingFail(string fail){
        // Retries while fewer than four retries have run, so a request that keeps failing is sent
        // five times in all before the loader is hidden and the handlers are cleared.
        if(tryConsult < 4){
            Web.GetRanking(int.MinValue, 0, 0, 0);
            tryConsult++;
        }else{
            Web.GetRankingSuccess = null;
            Web.GetRankingFail = null;
            IM.Loader(false);
        }
    }

    void TutorialCups(){
        TutorialManager.ShowBadge(TutorialManager.Flag.TournamentBuy);
    }

    void LoadRandomRace(){
        GM.inTournament = false;
        GA.API.Design.NewEvent("Menu:CarreraRapida");
        Application.LoadLevel("LoadCircuit");
    }

    void LoadInterface(){
        GA.API.Design.NewEvent("Menu:Aventura");
        // Cups opens customize in the Cups state; any other game type opens it in the Custom state.
        IM.ShowCustomize((GT.Game == GT.TypeGame.Cups)?OptionsController.CustomState.Cups:OptionsController.CustomState.Custom);
    }

    
    void InitAnim(){
        // Cancelling a pending Die keeps the menu active when it is reopened within a second of
        // EndAnim. When Echo is set, the store tutorial badge is shown as well.
        CancelInvoke("Die");
        gameObject.SetActive(true);
        foreach(ShowAndHideAnim anim in anims){
            anim.Show();
        }

        if(Echo){
            TutorialManager.ShowBadge(TutorialManager.Flag.Store);
        }
    }
    void EndAnim(OptionsController.CustomState state){
        foreach(ShowAndHideAnim anim in anims){
            anim.Hide();
        }
        // The one-second delay lets the hide animations play before the object is switched off.
        Invoke("Die",1f);
    }
    void HideImd(){
        foreach(ShowAndHideAnim anim in anims){
            anim.HideImd();
        }
    }
    void Die(){
        gameObject.SetActive(false);
    }
    public void Switched(bool _value){
        // Fades the background alpha to 1 when true and to 0 when false, over 0.25 s.
        iTween.ColorTo(MainBG.gameObject, iTween.Hash ("a",_value?1:0, "time",0.25f));
    }
}
