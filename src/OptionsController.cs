/*
 * Drives the bike-customization screen, with four tabs: cups, customize, stats and character.
 * SetUp stores the instance in TC and subscribes the button and IM screen events, and OnDestroy
 * removes the same handlers. Each tab method first closes the tab named by ThisState, then records
 * the new tab and sets the shared flags that decide which purchases and part edits are allowed.
 * The run button steps through the tabs in order. From the character tab it either opens the
 * tournament list or spends one health point and, a second later, records cup scores and loads the
 * circuit.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class OptionsController : MonoBehaviour
{
    #region PopUps
    public BuyUpgrade puUpgrade;
    public BuyCharracter puChar;
    public BuyElement puItems;
    #endregion

    #region GameObjects
    public GameObject menuCustom, menuStats, menuCharacters;
    public GameObject partChasis, partWheels, partEscape, BuyPopUp;
    #endregion

    /// <summary>
    /// Set to the instance by SetUp, so it only refers to a live controller after SetUp has run.
    /// </summary>
    public static OptionsController TC;
    public CameraMovement MainCameraControl;
    public TournamentControl ControlTorneo;
    public MainMenu myMenu;
    public CharracterSelection charsManager;
    /// <summary>
    /// Names the tab that is open now. DeactivateMenu reads it to know which tab to close, so it
    /// must change only after that call.
    /// </summary>
    private CustomState ThisState = CustomState.Custom;
    public Camera MyCam;
    public BasicButton buttonCustomize;
    public Texture buttonCustomizeTextN, buttonCustomizeText;
    public BasicButton buttonStats;
    public Texture buttonStatsTextN, buttonStatsText;
    public BasicButton buttonCharacter;
    public Texture buttonCharacterTextN, buttonCharacterText;
    public BasicButton CustomWheels;
    public Texture buttonWheelsTextN, buttonWheelsText;
    public BasicButton CustomChasis;
    public Texture buttonChasisTextN, buttonChasisText;
    public BasicButton CustomEscape;
    public Texture buttonEscapeTextN, buttonEscapeText;
    public BasicButton buttonRun;
    /// <summary>
    /// Shared across instances. When false, every tab and run handler returns early. BuyAcc,
    /// BuySpeed and BuyTurbo clear it when they open the purchase pop-up.
    /// </summary>
    public static bool canInteractuate = true;
    static bool OneShoot;
    public BasicButton UpgradeAcc, UpgradeSpeed, UpgradeTurbo;
    public Collider collMoto, collItens;
    /// <summary>
    /// True on every tab except stats, so upgrade purchases work only while the stats tab is open.
    /// </summary>
    bool upgradeBlocked = false;
    Swipe tournamentSwipe;
    Vector3 scaleReturn, scaleRun;

    /// <summary>
    /// Must be called once before the buttons respond. Every handler added here is removed in
    /// OnDestroy. The swipe component is found by the child name "TournamentContainer" under
    /// ControlTorneo.
    /// </summary>
    public void SetUp() {
        TC = this;
        CustomPart.canPutTheItem = true;
        TournamentFrame.Frame.cantSelect = false;
        ThisState = CustomState.Custom;
        UIManager.BlockBackButton = false;
        IM.ShowCustomize += InitAnim;
        IM.ShowMainMenu += EndAnim;
        IM.ShowTournamentList += EndAnim;
        IM.ShowTournament += EndAnimT;
        CustomWheels.onClick        += GotoWheelsMenu;
        CustomChasis.onClick        += GotoChasisMenu;
        CustomEscape.onClick        += GotoEscapeMenu;
        UpgradeAcc.onClick          += BuyAcc;
        UpgradeSpeed.onClick        += BuySpeed;
        UpgradeTurbo.onClick        += BuyTurbo;
        buttonCharacter.onClick += GotoCharacter;
        buttonStats.onClick += GotoStats;
        buttonCustomize.onClick += GotoCustomize;
        buttonRun.onClick += ToRunClick;
        tournamentSwipe = ControlTorneo.transform.FindChild("TournamentContainer").GetComponent<Swipe>();
    }

    public void unscaleButtons() { }

    /// <summary>
    /// Writes the localized text to both the named child and its "Shadow" twin, so the text and its
    /// drop shadow stay the same.
    /// </summary>
    void changeTextLanguage(GameObject obj, string son, string text) {
        var l = LocalizationManager.GetText(text);
        obj.transform.FindChild(son).GetComponent<TextMesh>().text = l.text;
        obj.transform.FindChild(son + "Shadow").GetComponent<TextMesh>().text = l.text;
    }

    void OnDestroy() {
        CustomWheels.onClick        -= GotoWheelsMenu;
        CustomChasis.onClick        -= GotoChasisMenu;
        CustomEscape.onClick        -= GotoEscapeMenu;
        UpgradeAcc.onClick          -= BuyAcc;
        UpgradeSpeed.onClick        -= BuySpeed;
        UpgradeTurbo.onClick        -= BuyTurbo;
        IM.ShowCustomize            -= InitAnim;
        IM.ShowMainMenu             -= EndAnim;
        IM.ShowTournamentList       -= EndAnim;
        IM.ShowTournament           -= EndAnimT;
        buttonCharacter.onClick -= GotoCharacter;
        buttonStats.onClick -= GotoStats;
        buttonCustomize.onClick -= GotoCustomize;
        buttonRun.onClick -= ToRunClick;
    }

    /// <summary>
    /// Runs on the show-customize event. It picks the starting tab by game type: customize in
    /// adventure mode, cups otherwise.
    /// </summary>
    private void InitAnim(CustomState state) {
        DeactivateMenu();
        if(GT.Game == GT.TypeGame.Adventure)
            ThisState = CustomState.Custom;
        else
            ThisState = CustomState.Cups;

        // EndAnim is empty; the tab left open earlier was closed above, before ThisState changed.
        EndAnim();
        switch(ThisState) {
            case CustomState.Cups    : GoToCups()       ; break;
            case CustomState.Custom  : GotoCustomize()  ; break;
            case CustomState.Charr   : GotoCharacter()  ; break;
            case CustomState.Stats   : GotoStats()      ; break;
        }

        // Each Goto*Menu returns early when PartType already equals its own part. Setting PartType
        // to a different part first makes the call go through and redraw the selected part.
        // Example: Chasis becomes Escape, then GotoChasisMenu hides the escape part and shows the
        // chassis. If PartType holds none of these three values, no part is shown.
        switch(CustomPart.PartType) {
            case CustomPart.TypeOf.Chasis: CustomPart.PartType = CustomPart.TypeOf.Escape; GotoChasisMenu(); break;
            case CustomPart.TypeOf.Escape: CustomPart.PartType = CustomPart.TypeOf.Chasis; GotoEscapeMenu(); break;
            case CustomPart.TypeOf.Wheels: CustomPart.PartType = CustomPart.TypeOf.Escape; GotoWheelsMenu(); break;
        }
    }
    void EndAnimT(TournamentMode.TournamentDesc obj){ EndAnim(); }
    void EndAnim() { }

    /// <summary>
    /// Ignored while any purchase pop-up is open, while interaction is blocked, or during a
    /// multi-touch. Otherwise it advances cups → customize → stats → character.
    /// </summary>
    void ToRunClick() {
        if(puUpgrade.gameObject.activeInHierarchy || puChar.gameObject.activeInHierarchy || puItems.gameObject.activeInHierarchy)
            return;
        if(!canInteractuate)
            return;
        if(Input.touchCount > 1)
            return;

        switch(ThisState) {
            case CustomState.Cups    : GotoCustomize(); break;
            case CustomState.Custom  : GotoStats()    ; break;
            case CustomState.Stats   : GotoCharacter(); break;
            case CustomState.Charr:
                // The event, sound and buyBlocked are applied before the health check, so they
                // happen even when the energy pop-up stops the run.
                GA.API.Design.NewEvent("Torneo:Avanzar");
                PlaySound.Play("BOTON-verde");
                CharracterSelection.buyBlocked = true;
                if(GT.Game == GT.TypeGame.Adventure) {
                    MouseUpdate.Lock();
                    DeactivateMenu();
                    IM.ShowTournamentList();
                } else {
                    // Outside adventure mode each run costs one saved health point. At zero or
                    // below the energy pop-up opens and nothing else happens.
                    if(HealthMoto.health <= 0) {
                        EnergyPopUp.Show();
                        return;
                    }
                    HealthMoto.health--;
                    HealthMoto.SaveHealth(HealthMoto.health);
                    EndAnim();
                    // ModeCup runs one second later through Unity's Invoke, which finds the method
                    // by its name string.
                    Invoke("ModeCup", 1);
                }
                break;
        }
    }

    /// <summary>
    /// Adds this race's points to each player's saved tournament score: 10 for "Me", and one value
    /// from CalcularNumeros for each other player, in list order. It also records each gain in
    /// CupsManager.oldPoints.
    /// </summary>
    void ModeCup() {
        CupsManager.oldPoints.Clear();
        // Only four values exist, so a fifth non-"Me" player would read past the array and throw.
        // The counter advances only on the other players.
        int[] playerPoint = CalcularNumeros();
        int myCont = 0;
        foreach(string player in CupsManager.InfoTrack.playerNames) {
            int points = GhostPrefs.GetInt(CupsManager.InfoTrack.id + "-Score-" + player, 0);
            if(player == "Me") {
                points += 10;
                // oldPoints is cleared above, so a name repeated in playerNames would make Add
                // throw.
                CupsManager.oldPoints.Add(player, 10);
            } else {
                points += playerPoint[myCont];
                CupsManager.oldPoints.Add(player, playerPoint[myCont]);
                myCont++;
            }

            GhostPrefs.SetInt(CupsManager.InfoTrack.id + "-Score-"+player, points);
        }
		
		// Raises the stored diamond play price by one and caps it at 10. Example: a stored 10
		// becomes 11, which is saved as 10.
		int price = CryptoPlayerPrefs.GetInt(CupsManager.InfoTrack.id + "-PlayPriceDiamond", 0);
		price++;
		CryptoPlayerPrefs.SetInt(CupsManager.InfoTrack.id + "-PlayPriceDiamond", (price > 10)? 10 : price);

        CryptoPlayerPrefs.SetInt(CupsManager.InfoTrack.id + "-Unlocked",0);
        // Night mode is on only when the circuit name appears in CupsManager.CircuitsNight.
        CupsManager.InfoTrack.night = false;

        foreach(string s in CupsManager.CircuitsNight) {
            if(s.Equals(CupsManager.InfoTrack.circuit)) {
                CupsManager.InfoTrack.night = true;
                break;
            }
        }
        // MainMenu.Echo is set before the circuit load starts.
        MainMenu.Echo = true;
        LoadCircuit.Show(CupsManager.InfoTrack.circuit);
    }

    /// <summary>
    /// Sends a tracking string built from a label for the tournament id (T0 to T4), the circuit
    /// name and the saved level, which defaults to 1. Any other id gives an empty label.
    /// </summary>
    void Omniture() {
        string text = string.Empty;
        switch(CupsManager.InfoTrack.id) {
            case "T0": text = "Gumball";        break;
            case "T1": text = "Ben10";          break;
            case "T2": text = "RegularShow";    break;
            case "T3": text = "AdventureTime";  break;
            case "T4": text = "Retro";          break;
        }
        OmnitureiOS.SendData("Tournament:" + text + ":" + CupsManager.InfoTrack.circuit + "_Level-" + GhostPrefs.GetInt(CupsManager.InfoTrack.id + "-Level", 1));
    }

    /// <summary>
    /// Returns the four values 15, 20, 25 and 30 in random order. Each draw is checked against the
    /// slots filled so far, and a repeat is redrawn until a new value comes up. Example: the draws
    /// 25, 25, 15 fill ret[0]=25, then reject the second 25, then store ret[1]=15.
    /// </summary>
    private int[] CalcularNumeros() {
        int[] vals  = new int[] { 15, 20, 25, 30 };
        int[] ret   = new int[4];

        int drawn = 0;
        int filled = 0;
        for(int i = 0; i < ret.Length; i++) {
            drawn = vals[UnityEngine.Random.Range(0, vals.Length)];

            bool m = false;
            while(!m) {
                // The scan includes ret[filled], which is still 0. Since 0 is never drawn, that slot
                // never counts as a match.
                for(int x = 0; x <= filled; x++) {
                    if(drawn == ret[x]) {
                        m = true;
                        // Setting x to filled ends the scan at the first match.
                        x = filled;
                    }
                }

                if(m) {
                    drawn = vals[UnityEngine.Random.Range(0, vals.Length)];
                    m = false;
                } else {
                    m = true;
                    ret[filled] = drawn;
                    filled++;
                }
            }
        }
        return ret;
    }

    #region Torneo:Arriba
    /// <summary>
    /// Goes back by camera state. From the tournament list it reloads the "MainUI" scene. From a
    /// tournament it re-enables swiping and shows the list again, unless
    /// TournamentFrame.Frame.cantSelect is set.
    /// </summary>
    public void RetunClick() {
        switch(MainCameraControl.ThatState) {
            case CameraMovement.CameraState.TournamentList  :
                LoadCircuit.Show("MainUI");
                break;
            case CameraMovement.CameraState.Tournament      :
                if(TournamentFrame.Frame.cantSelect)
                    return;
                ControlTorneo.SwipeCol.block = false;
                tournamentSwipe.enabled = true;
                IM.ShowTournamentList();
                IM.Manager.camMove.ThatState = CameraMovement.CameraState.TournamentList;
                break;
        }
    }

    void BackToMain() {
        CustomPart.noInteractuate = true;
        myMenu.lockButtons(false);
        GA.API.Design.NewEvent("Torneo:Atras:Menu");
        IM.ShowMainMenu();
    }

    /// <summary>
    /// Uses the same pop-up and interaction guards as the other tabs. Opening the cups tab changes
    /// no purchase flags.
    /// </summary>
    public void GoToCups() {
        if(puUpgrade.gameObject.activeInHierarchy || puChar.gameObject.activeInHierarchy || puItems.gameObject.activeInHierarchy)
            return;
        if(!canInteractuate)
            return;
        DeactivateMenu();
        MouseUpdate.Lock();
        ThisState = CustomState.Cups;
        ActiveMenuCups(true);
        GA.API.Design.NewEvent("Copa:Escoger-Copa");
    }
    #endregion
    #region Options Menu
    /// <summary>
    /// Of the tab methods, only this one clears CustomPart.noInteractuate, so parts can be applied
    /// only here. It blocks both upgrade and character buying.
    /// </summary>
    public void GotoCustomize() {
        if(puUpgrade.gameObject.activeInHierarchy || puChar.gameObject.activeInHierarchy || puItems.gameObject.activeInHierarchy)
            return;
        if(!canInteractuate)
            return;
        
        MouseUpdate.Lock();
        DeactivateMenu();
        IM.Manager.mainMenu.Switched(false);
        ThisState                           = CustomState.Custom;
        PlaySound.Play("BOTON-pintura");
        CustomPart.noInteractuate           = false;
        upgradeBlocked                      = true;
        CharracterSelection.buyBlocked      = true;
        ActivateMenuCustom(true);
        GA.API.Design.NewEvent("Torneo:Customizar");
        TutorialManager.ShowBadge(TutorialManager.Flag.Custom);
    }

    /// <summary>
    /// Unblocks upgrade buying and blocks character buying.
    /// </summary>
    public void GotoStats() {
		if(puUpgrade.gameObject.activeInHierarchy || puChar.gameObject.activeInHierarchy || puItems.gameObject.activeInHierarchy)
            return;
        if(!canInteractuate)
            return;
        DeactivateMenu();
        MouseUpdate.Lock();
        IM.Manager.mainMenu.Switched(true);
        ThisState                           = CustomState.Stats;
        PlaySound.Play("BOTON-mecanico");
        CustomPart.noInteractuate           = true;
        upgradeBlocked                      = false;
        CharracterSelection.buyBlocked      = true;
        ActivateMenuStats(true);
        GA.API.Design.NewEvent("Torneo:Stats");
        TutorialManager.ShowBadge(TutorialManager.Flag.Stats);
    }

    /// <summary>
    /// Unlike the other tab methods, this checks only canInteractuate and not the purchase pop-ups.
    /// It unblocks character buying and blocks upgrades.
    /// </summary>
    public void GotoCharacter() {
        if(!canInteractuate)
            return;
        DeactivateMenu();
        MouseUpdate.Lock();
        IM.Manager.mainMenu.Switched(true);
        ThisState                           = CustomState.Charr;
        PlaySound.Play("BOTON-personaje");
        CustomPart.noInteractuate           = true;
        upgradeBlocked                      = true;
        CharracterSelection.buyBlocked      = false;
        ActivateMenuCharacters(true);
        GA.API.Design.NewEvent("Torneo:Personajes");
        TutorialManager.ShowBadge(TutorialManager.Flag.Chars);
    }

    /// <summary>
    /// Closes the tab recorded in ThisState. It has no case for Current, so that state closes
    /// nothing.
    /// </summary>
    void DeactivateMenu() {
        switch(ThisState) {
            case CustomState.Cups       : ActiveMenuCups      (false); break;
            case CustomState.Custom     : ActivateMenuCustom  (false); break;
            case CustomState.Stats      : ActivateMenuStats   (false); break;
            case CustomState.Charr      : ActivateMenuCharacters(false); break;
        }
    }

    void ActiveMenuCups(bool activate) {
    }

    /// <summary>
    /// Swaps the button texture, tweens the button to 1.3x or back to 1, and turns the bike and
    /// item colliders on only while this tab is open.
    /// </summary>
    void ActivateMenuCustom(bool activate) {
        buttonCustomize.renderer.material.mainTexture = activate ? buttonCustomizeText : buttonCustomizeTextN;
        iTween.ScaleTo(buttonCustomize.gameObject, iTween.Hash("scale", activate ? Vector3.one * 1.3f : Vector3.one, "time", 0.2f));
        collItens.enabled
        = collMoto.enabled = activate;
    }

    void ActivateMenuStats(bool activate) {
        buttonStats.renderer.material.mainTexture = activate ? buttonStatsText : buttonStatsTextN;
        iTween.ScaleTo(buttonStats.gameObject, iTween.Hash("scale", activate ? Vector3.one * 1.3f : Vector3.one, "time", 0.2f));
    }

    /// <summary>
    /// Also shows or hides the character-selection arrows together with the tab.
    /// </summary>
    void ActivateMenuCharacters(bool activate) {
        buttonCharacter.renderer.material.mainTexture = activate ? buttonCharacterText : buttonCharacterTextN;
        iTween.ScaleTo(buttonCharacter.gameObject, iTween.Hash("scale", activate ? Vector3.one * 1.3f : Vector3.one, "time", 0.2f));

        charsManager.Arrows(activate);
    }

    /// <summary>
    /// Hides the part shown now, then shows the wheels. It does nothing when the wheels are already
    /// selected.
    /// </summary>
    void GotoWheelsMenu() {
        if(CustomPart.PartType == CustomPart.TypeOf.Wheels) return;
        DeactivateParts();
        CustomPart.PartType = CustomPart.TypeOf.Wheels;
        ActivateWheels(true);
        GA.API.Design.NewEvent("Torneo:Customizar:Ruedas");
    }
    void GotoChasisMenu() {
        if(CustomPart.PartType == CustomPart.TypeOf.Chasis) return;
        DeactivateParts();
        CustomPart.PartType = CustomPart.TypeOf.Chasis;
        ActivateChasis(true);
        GA.API.Design.NewEvent("Torneo:Customizar:Chasis");
    }
    void GotoEscapeMenu() {
        if(CustomPart.PartType == CustomPart.TypeOf.Escape) return;
        DeactivateParts();
        CustomPart.PartType = CustomPart.TypeOf.Escape;
        ActivateEscaoe(true);
        GA.API.Design.NewEvent("Torneo:Customizar:Mofles");
    }

    /// <summary>
    /// Hides whichever part CustomPart.PartType names. It must run before PartType is changed.
    /// </summary>
    void DeactivateParts() {
        switch(CustomPart.PartType) {
            case CustomPart.TypeOf.Wheels: ActivateWheels(false); break;
            case CustomPart.TypeOf.Chasis: ActivateChasis(false); break;
            case CustomPart.TypeOf.Escape: ActivateEscaoe(false); break;
        }
    }

    /// <summary>
    /// The part object is active only while selected, and its button gets the selected texture and
    /// 1.3x scale.
    /// </summary>
    void ActivateWheels(bool activate) {
        partWheels.SetActive(activate);
        CustomWheels.renderer.material.mainTexture = activate ? buttonWheelsText : buttonWheelsTextN;
        iTween.ScaleTo(CustomWheels.gameObject, iTween.Hash("scale", activate ? Vector3.one * 1.3f : Vector3.one, "time", 0.2f));
    }
    void ActivateChasis(bool activate) {
        partChasis.SetActive(activate);
        CustomChasis.renderer.material.mainTexture = activate ? buttonChasisText : buttonChasisTextN;
        iTween.ScaleTo(CustomChasis.gameObject, iTween.Hash("scale", activate ? Vector3.one * 1.3f : Vector3.one, "time", 0.2f));
    }
    void ActivateEscaoe(bool activate) {
        partEscape.SetActive(activate);
        CustomEscape.renderer.material.mainTexture = activate ? buttonEscapeText : buttonEscapeTextN;
        iTween.ScaleTo(CustomEscape.gameObject, iTween.Hash("scale", activate ? Vector3.one * 1.3f : Vector3.one, "time", 0.2f));
    }

    public enum CustomState { Cups, Custom, Stats, Charr, Current }

    #endregion

    #region Stats Menu
    /// <summary>
    /// BuyUpgrade.Upgrade is set before fullUpgrade so the pop-up knows which stat it is buying. An
    /// upgrade already at its limit gives only the punch animation.
    /// </summary>
    void BuyAcc() {
        if(upgradeBlocked) return;
        iTween.PunchScale(UpgradeAcc.transform.parent.FindChild("ButtonColor").gameObject, iTween.Hash("x", 0.15f, "y", 0.5f));
        BuyUpgrade.Upgrade = BuyUpgrade.TypeUpgrade.Acc;
        if(fullUpgrade(BuyUpgrade.Upgrade)) return;
        canInteractuate = false;
        BuyPopUp.SetActive(true);
    }
    void BuySpeed() {
        if(upgradeBlocked) return;
        iTween.PunchScale(UpgradeSpeed.transform.parent.FindChild("ButtonColor").gameObject, iTween.Hash("x", 0.15f, "y", 0.5f));
        BuyUpgrade.Upgrade = BuyUpgrade.TypeUpgrade.Speed;
        if(fullUpgrade(BuyUpgrade.Upgrade)) return;
        canInteractuate = false;
        BuyPopUp.SetActive(true);
    }
    void BuyTurbo() {
        if(upgradeBlocked) return;
        iTween.PunchScale(UpgradeTurbo.transform.parent.FindChild("ButtonColor").gameObject, iTween.Hash("x", 0.15f, "y", 0.5f));
        BuyUpgrade.Upgrade = BuyUpgrade.TypeUpgrade.Turbo;
        if(fullUpgrade(BuyUpgrade.Upgrade)) return;
        canInteractuate = false;
        BuyPopUp.SetActive(true);
    }

    /// <summary>
    /// Maps the upgrade to its saved key and counts it as full at 30 or more. Example: a saved
    /// "Speed" of 30 returns true.
    /// </summary>
    bool fullUpgrade(BuyUpgrade.TypeUpgrade UT) {
        string k = string.Empty;
        switch(UT) {
            case BuyUpgrade.TypeUpgrade.Acc     : k = "Acceleration"; break;
            case BuyUpgrade.TypeUpgrade.Speed   : k = "Speed";        break;
            case BuyUpgrade.TypeUpgrade.Turbo   : k = "Turbo";        break;
        }

        if(GhostPrefs.GetInt(k, 0) >= 30)
            return true;

        return false;
    }

    static Dictionary<string, int> kc;
    #endregion
}
