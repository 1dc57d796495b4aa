/*
 * Runs the settings menu as a single registered instance: Setup stores it in a static field, hides
 * the object, and OnDestroy clears it. Show opens the main window, and the help, game settings and
 * credits windows are tracked by the static SettingsArea, which OnClickBack and Escape use to step
 * back one level. The control side and max age are saved through CryptoPlayerPrefs. The sound and
 * music toggles set volumes to 1 or 0 and slide lever sprites, and a marker follows the picked
 * language entry. Setup must run before Show, which uses the static instance without a null check.
 */
using UnityEngine;
using System;

/// <summary>
/// Game settings.
/// </summary>
public class GameSettings : MonoBehaviour
{
    #region Static Variables
    /// <summary>
    /// Game settings.
    /// </summary>
    private static GameSettings gameSettings;

    /// <summary>
    /// Current menu.
    /// </summary>
    public static GameSettings.Setting SettingsArea;

    /// <summary>
    /// Game controls.
    /// </summary>
    public enum Control
    {
        Left,
        Right
    }
    /// <summary>
    /// Runtime copy of the control side. Setup reloads it from the stored "GameControl" string,
    /// where any value other than "Right" selects Left, and the two OnControlChange handlers write
    /// it back.
    /// </summary>
    public static Control GameControl = Control.Right;

    /// <summary>
    /// Settings areas.
    /// </summary>
    public enum Setting
    {
        /// <summary>
        /// Main is the root of the menu. OnClickBack returns Helps and GameSettings to it, and
        /// returns Credits to GameSettings or Main depending on where credits were opened.
        /// </summary>
        Main,
        Helps,
        GameSettings,
        Credits,
        Language
    }

    /// <summary>
    /// User Max age.
    /// </summary>
    public static int MaxAge
    {
        // Falls back to 13 while the "MaxAge" key has never been saved; the setter writes through
        // to storage at once.
        get { return CryptoPlayerPrefs.GetInt("MaxAge", 13); }
        set { CryptoPlayerPrefs.SetInt("MaxAge", value); }
    }
    #endregion

    #region Variables
    /// <summary>
    /// Language pop up.
    /// </summary>
    [SerializeField]
    private UIPopUp popUpLanguage;

    /// <summary>
    /// Window settings.
    /// </summary>
    [SerializeField]
    private UIPopUp wSettings;
    /// <summary>
    /// Window helpers.
    /// </summary>
    [SerializeField]
    private UIPopUp wHelp;

    /// <summary>
    /// Window game settings.
    /// </summary>
    [SerializeField]
    private UIPopUp wGameSettings;
    /// <summary>
    /// Window credits.
    /// </summary>
    [SerializeField]
    private UIPopUp wCredits;
    /// <summary>
    /// Back button.
    /// </summary>
    [SerializeField]
    private ShowAndHide btnSettingsBack;
    /// <summary>
    /// Title settings.
    /// </summary>
    [SerializeField]
    private SettingsTitle title;
    /// <summary>
    /// Enable/Disable sound.
    /// </summary>
    [SerializeField]
    private UIToggle tglSound;
    /// <summary>
    /// Enable/Disable music.
    /// </summary>
    [SerializeField]
    private UIToggle tglMusic;


    /// <summary>
    /// Rate game button.
    /// </summary>
    [SerializeField]
    private UIButton btnRateGame;
	/// <summary>
    /// More games button.
    /// </summary>
    [SerializeField]
    private UIButton btnMoreGames;
	/// <summary>
    /// Settings and help button.
    /// </summary>
    [SerializeField]
    private UIButton btnSettings;


    /// <summary>
    /// User age.
    /// </summary>
    [SerializeField]
    private UILabel txUserAge;
    /// <summary>
    /// User language.
    /// </summary>
    [SerializeField]
    private UILabel txUserLanguage;

    /// <summary>
    /// Control marker sprite.
    /// </summary>
    [SerializeField]
    private Transform controlMarker;
    /// <summary>
    /// Lang marker.
    /// </summary>
    [SerializeField]
    private Transform languageMarker;
    /// <summary>
    /// Enable/Disable music toggle.
    /// </summary>
    [SerializeField]
    private Transform leverMusic;
    /// <summary>
    /// Enable/Disable sound toggle.
    /// </summary>
    [SerializeField]
    private Transform leverSounds;

    /// <summary>
    /// Credits grid.
    /// </summary>
    [SerializeField]
    private Transform grdCredits;
    /// <summary>
    /// Languages grid.
    /// </summary>
    [SerializeField]
    private Transform grdLanguages;

    /// <summary>
    /// Current language;
    /// </summary>
    private Transform currentLanguage;

    /// <summary>
    /// Original sound position.
    /// </summary>
    private Vector3 oSoundPos;
    /// <summary>
    /// Original music position.
    /// </summary>
    private Vector3 oMusicPos;
    /// <summary>
    /// Original control position.
    /// </summary>
    private Vector3 oControlPos;
    /// <summary>
    /// Original language position.
    /// </summary>
    private Vector3 oLangMarkerPos;
    /// <summary>
    /// Original credits position.
    /// </summary>
    private Vector3 oCreditsPos;
    /// <summary>
    /// Former zone.
    /// </summary>
    private UIManager.Zone provZone;
    /// <summary>
    /// Former setting area.
    /// </summary>
    private Setting provSetting;
    #endregion

    #region Awake & Start
    /// <summary>
    /// Set.
    /// </summary>
    public void Setup()
    {
        // Registers this instance for Show, UpdateAge and UpdateLanguage. Until this runs, Show
        // throws a NullReferenceException because the static field is still null.
        GameSettings.gameSettings = this;
        title.Setup();
        // Lever rest positions must be captured before OnMusicChange and OnSoundChange run below,
        // because both handlers place the off position relative to them.
        oMusicPos = this.leverMusic.localPosition;
        oSoundPos = this.leverSounds.localPosition;

        wSettings.Setup();
        wGameSettings.Setup();
        wHelp.Setup();
        wCredits.Setup();

        // A toggle starts on only when the volume is exactly 1. For example, a stored volume of
        // 0.5 shows the toggle off, and the handler call below then forces that volume to 0.
        tglSound.value = SoundEffectsStatic.Volume == 1;
        tglMusic.value = MusicStatic.Volume == 1;

        // Running the handlers applies each toggle state to its volume and slides each lever to
        // the matching place.
        this.OnMusicChange();
        this.OnSoundChange();

        // Captured before either control handler runs, since both place the marker relative to it:
        // Left at this x, Right at x + 215.
        oControlPos = this.controlMarker.localPosition;
        if (CryptoPlayerPrefs.GetString("GameControl", "Right") == "Right")
            this.OnControlChangeRight();
        else
            this.OnControlChangeLeft();

        // Set boxes:
        this.txUserAge.text = UserInfo.Age.ToString();
        // Fills the language label with localized text before the grid scan below moves the
        // selection marker.
        this.LocalizedLanguage();
        // Looks for a grid child whose name equals the active SystemLanguage name, such as a child
        // named "English". The first match places the marker, still subject to the touch-distance
        // check in OnLanguageChanged. If no child matches, the marker stays where it is.
        for (int i = 0; i < this.grdLanguages.transform.childCount; i++)
        {
            if (this.grdLanguages.transform.GetChild(i).name == LocalizationManager.UseLanguage.ToString())
            {
                this.OnLanguageChanged(this.grdLanguages.transform.GetChild(i));
                break;
            }
        }

        // Start position of the credits scroll; LeanLoop snaps the grid back here on every pass.
        oCreditsPos = this.grdCredits.transform.localPosition;

        NGUITools.SetActive(gameSettings.btnMoreGames.gameObject, true);
        NGUITools.SetActive(gameSettings.btnRateGame.gameObject, true);

        // The menu starts hidden until OnShow reactivates it. While the GameObject is inactive,
        // Unity does not call Update, so Escape is ignored.
        NGUITools.SetActive(gameSettings.gameObject, false);
    }
    #endregion

    #region Awake Methods
    /// <summary>
    /// Localized language.
    /// </summary>
    private void LocalizedLanguage()
    {
        // Maps the active language to a localization key. Languages without a case leave locText
        // null, and the label then shows LocalizationManager.UseLanguageString unchanged.
        LocationText locText = null;
        switch (LocalizationManager.UseLanguage)
        {
            case SystemLanguage.Spanish:
                locText = LocalizationManager.GetText("es");
                break;
            case SystemLanguage.English:
                locText = LocalizationManager.GetText("en");
                break;
            case SystemLanguage.Portuguese:
                locText = LocalizationManager.GetText("pt");
                break;
            case SystemLanguage.French:
                locText = LocalizationManager.GetText("fr");
                break;
            case SystemLanguage.Italian:
                locText = LocalizationManager.GetText("it");
                break;
            case SystemLanguage.Russian:
                locText = LocalizationManager.GetText("ru");
                break;
            case SystemLanguage.German:
                locText = LocalizationManager.GetText("ger");
                break;
            case SystemLanguage.Arabic:
                locText = LocalizationManager.GetText("ar");
                break;
            case SystemLanguage.Turkish:
                locText = LocalizationManager.GetText("tr");
                break;
            case SystemLanguage.Japanese:
                locText = LocalizationManager.GetText("ja");
                break;
            case SystemLanguage.Chinese:
                locText = LocalizationManager.GetText("ch");
                break;
            case SystemLanguage.Korean:
                locText = LocalizationManager.GetText("ko");
                break;
        }

        // The label font is swapped only when the entry names a font and FontStore returns one, so
        // an unknown font name keeps the current font.
        if (locText != null && !string.IsNullOrEmpty(locText.font))
        {
            Font newFont = FontStore.GetFont(locText.font);
            if (newFont != null) this.txUserLanguage.trueTypeFont = newFont;
        }

        // Found text passes through StringHelper.StringBreaker with 0 and a flag that is true only
        // for Arabic.
        this.txUserLanguage.text = locText == null ? LocalizationManager.UseLanguageString : StringHelper.StringBreaker(locText.text, 0, LocalizationManager.UseLanguage == SystemLanguage.Arabic);
    }
    #endregion

    #region Main Methods
    /// <summary>
    /// Show UIGameSettings.
    /// </summary>
    public static void Show()
    {
        gameSettings.OnShow();
    }

    /// <summary>
    /// On Show window.
    /// </summary>
    private void OnShow()
    {
        // Blocks re-entry. A second Show in the Settings zone would overwrite provZone with
        // Settings, and Back could then no longer return to the earlier zone.
        if (UIManager.UIZone == UIManager.Zone.Settings)
            return;

        // The saved zone is what the Main case of OnClickBack restores.
        this.provZone = UIManager.UIZone;
        UIManager.UIZone = UIManager.Zone.Settings;
        SettingsArea = Setting.Main;

        // The open button stays disabled until UnableInvoke runs after the close delay, so the
        // menu cannot be reopened while it is closing.
        btnSettings.enabled = false;
        NGUITools.SetActive(this.gameObject, true);

        wSettings.Show();
        btnSettingsBack.Show();
        AnimationsManager.Change(UIManager.UIZone);
    }

    /// <summary>
    /// Escape acts as Back except while the language grid is active in the hierarchy, which keeps
    /// it from unwinding the menu beneath the language pop-up.
    /// </summary>
    void Update()
    {
        // BACK BUTTON PRESSED
        if (Input.GetKeyDown(KeyCode.Escape) && !grdLanguages.gameObject.activeInHierarchy)
            this.OnClickBack();
    }

    /// <summary>
    /// Back button.
    /// </summary>
    public void OnClickBack()
    {
        // Special menus:
        switch (SettingsArea)
        {
            // Closing from the root restores the zone at once. The object is deactivated later by
            // UnableInvoke, after wSettings.time, so the hide animation can play out.
            case Setting.Main:
                UIManager.UIZone = this.provZone;
                wSettings.Hide();

                // Cancelling any pending call first means repeated Back presses leave only one
                // scheduled deactivation, timed from the latest hide.
                if (IsInvoking("UnableInvoke")) this.CancelInvoke("UnableInvoke");
                base.Invoke("UnableInvoke", wSettings.time);

                btnSettingsBack.Hide();
                AnimationsManager.Change(UIManager.UIZone);

                break;

            case Setting.Helps:
                GameSettings.SettingsArea = Setting.Main;
                this.wHelp.Hide();
                this.wSettings.Show();
                this.title.Hide();
                break;

            case Setting.GameSettings:
                GameSettings.SettingsArea = Setting.Main;
                this.wGameSettings.Hide();
                this.wSettings.Show();
                this.title.Hide();
                break;

            // Credits return to the window they were opened from. provSetting, recorded in
            // OnClickCredits, selects GameSettings, or Main for anything else, and the title is
            // hidden for Main and shown otherwise.
            case Setting.Credits:
                GameSettings.SettingsArea = this.provSetting == Setting.GameSettings ? Setting.GameSettings : Setting.Main;
                if (GameSettings.SettingsArea == Setting.Main)
                    this.title.Hide();
                else
                    this.title.Show(GameSettings.SettingsArea);

                // The scroll is paused rather than stopped, so OnClickCredits can resume it from
                // the same point on the next visit.
                LeanTween.pause(this.grdCredits.gameObject);
                this.wCredits.Hide();
                if (this.provSetting == Setting.GameSettings)
                    this.wGameSettings.Show();
                else
                    this.wSettings.Show();

                break;
        }
    }

    /// <summary>
    /// Unable object.
    /// </summary>
    private void UnableInvoke()
    {
        // Runs on a delay from the Main case of OnClickBack and ends the close begun there.
        btnSettings.enabled = true;
        NGUITools.SetActive(gameSettings.gameObject, false);
    }

    /// <summary>
    /// On Click helpful.
    /// </summary>
    public void OnClickHelp()
    {
        // SettingsArea is set before the title and windows change, so the title and a later
        // OnClickBack both see the new area; OnClickSettingsGame follows the same order.
        GameSettings.SettingsArea = Setting.Helps;
        this.title.Show(GameSettings.SettingsArea);
        this.wSettings.Hide();
        this.wHelp.Show();
    }

    /// <summary>
    /// On Click Settings.
    /// </summary>
    public void OnClickSettingsGame()
    {
        GameSettings.SettingsArea = Setting.GameSettings;
        this.title.Show(GameSettings.SettingsArea);
        this.wSettings.Hide();
        this.wGameSettings.Show();
    }

    /// <summary>
    /// On Click rate handler.
    /// </summary>
    public void OnClickRate()
    {
        // The store page opens only from the parental-control pop-up's callback, which is given an
        // empty identifier.
        UIParentalControl.Show(string.Empty, delegate()
        {
            Application.OpenURL("market://details?id=com.example.fcallstars");
        });
    }

    /// <summary>
    /// OnClickCredits.
    /// </summary>
    public void OnClickCredits()
    {
        // Both parent windows are hidden because credits can be opened from either Main or
        // GameSettings.
        this.wSettings.Hide();
        this.wGameSettings.Hide();
        this.wCredits.Show();

        // Must be recorded before SettingsArea becomes Credits below, because OnClickBack reads it
        // to decide which window to reopen.
        this.provSetting = GameSettings.SettingsArea;
        // A tween paused on an earlier visit is resumed. Otherwise a new loop starts from
        // oCreditsPos.
        if (LeanTween.isTweening(this.grdCredits.gameObject))
            LeanTween.resume(this.grdCredits.gameObject);
        else
            this.LeanLoop();

        GameSettings.SettingsArea = Setting.Credits;
        this.title.Show(GameSettings.SettingsArea);
    }

    /// <summary>
    /// Lean Loop Credits.
    /// </summary>
    private void LeanLoop()
    {
        // Each pass snaps the grid to its start and tweens its Y to 14 over 30 seconds. The
        // completion callback calls LeanLoop again, so the scroll repeats until it is paused.
        this.grdCredits.transform.localPosition = this.oCreditsPos;
        LeanTween.moveY(this.grdCredits.gameObject, 14.0f, 30f).setOnComplete(LeanLoop);
    }

    /// <summary>
    /// Click leaderboards button.
    /// </summary>
    public void OnClickLeaderboards()
    {
        // Leaderboards and achievements send the same content request; for an unauthenticated user
        // the only extra step is a log line.
        Playhaven.sendContentRequest("game_gamecenter", false, true);
        if (!UserInfo.IsAutenticated)
            Debug.Log("Leaderboards: You are not logged in GC");
    }

    /// <summary>
    /// Click achievements button.
    /// </summary>
    public void OnClickAchievements()
    {
        Playhaven.sendContentRequest("game_gamecenter", false, true);
        if (!UserInfo.IsAutenticated)
            Debug.Log("Achievements: You are not logged in GC");
    }

    /// <summary>
    /// Click More button.
    /// </summary>
    public void OnClickMore()
    {
        Debug.Log("More clicked");
    }

    /// <summary>
    /// Click Restore button.
    /// </summary>
    public void OnClickRestore()
    {
        // Replays the success path for each key in ExistingPurchases. With no entries, nothing
        // happens and no message appears.
        if (Money.ExistingPurchases.Count > 0)
        {
            foreach (var id in Money.ExistingPurchases)
                this.OnTransactionSuccess(id.Key);
        }
    }

    /// <summary>
    /// Transaction successfult.
    /// </summary>
    /// <param name="id">Identifier.</param>
    private void OnTransactionSuccess(string id)
    {
        // Hides the loader, credits the product, then refreshes currency. It uses the UI manager
        // when one exists, otherwise the header counters from IM.Manager, and when both are null
        // it only shows the message.
        UIManager.Loader(false);
        Money.AddQuantity(id);
        if (UIManager.uiManager != null) UIManager.uiManager.ShowEconomy();
        else if (IM.Manager != null)
        {
            Money.HeaderMoney(IM.Manager.money);
            Money.HeaderDiamonds(IM.Manager.diamonds);
        }
        UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.BuySuccefull);
    }

    /// <summary>
    /// Change music value.
    /// </summary>
    public void OnMusicChange()
    {
        // On sets volume 1 and returns the lever to its captured x. Off sets 0 and slides the
        // lever to 110 units left of that x. Both moves take 0.15 seconds.
        if (tglMusic.value)
        {
            MusicStatic.Volume = 1;
            LeanTween.moveLocalX(this.leverMusic.gameObject, this.oMusicPos.x, 0.15f);
        }
        else
        {
            MusicStatic.Volume = 0;
            LeanTween.moveLocalX(this.leverMusic.gameObject, this.oMusicPos.x - 110, 0.15f);
        }
    }

    /// <summary>
    /// Change sound value.
    /// </summary>
    public void OnSoundChange()
    {
        // Follows the same scheme as OnMusicChange, applied to sound effects and their lever.
        if (tglSound.value)
        {
            SoundEffectsStatic.Volume = 1;
            LeanTween.moveLocalX(this.leverSounds.gameObject, this.oSoundPos.x, 0.15f);
        }
        else
        {
            SoundEffectsStatic.Volume = 0;
            LeanTween.moveLocalX(this.leverSounds.gameObject, this.oSoundPos.x - 110, 0.15f);
        }
    }

    /// <summary>
    /// Change controls to left.
    /// </summary>
    public void OnControlChangeLeft()
    {
        // Left puts the marker at the captured x, and OnControlChangeRight puts it 215 units
        // further along. The side is saved as the enum name, which Setup compares against "Right".
        GameSettings.GameControl = Control.Left;
        LeanTween.moveLocalX(this.controlMarker.gameObject, this.oControlPos.x, 0.15f);
        CryptoPlayerPrefs.SetString("GameControl", GameControl.ToString());
    }

    /// <summary>
    /// Change controls to right.
    /// </summary>
    public void OnControlChangeRight()
    {
        GameSettings.GameControl = Control.Right;
        LeanTween.moveLocalX(this.controlMarker.gameObject, this.oControlPos.x + 215, 0.15f);
        CryptoPlayerPrefs.SetString("GameControl", GameControl.ToString());
    }

    /// <summary>
    /// Change age button.
    /// </summary>
    public void OnClickChangeAge()
    {
        UIManager.uiManager.popUpAge.Show();
    }

    /// <summary>
    /// Change language button.
    /// </summary>
    public void OnClickChangeLanguage()
    {
        this.popUpLanguage.Show();
    }

    /// <summary>
    /// On Language changed.
    /// </summary>
    public void OnLanguageChanged(Transform lang)
    {
        // A pick counts only when the touch distance is 20 or less. The call made from Setup is
        // checked the same way.
        if (Mouse.GetTouch.distPosMag > 20) return; // Scroll.

        // The old local position is read before re-parenting, then reapplied under the chosen
        // entry with y set to 0. The marker keeps its local x and z and lines up with the entry's
        // vertical position.
        this.oLangMarkerPos = this.languageMarker.localPosition;
        this.languageMarker.parent = lang;
        this.oLangMarkerPos.y = 0;
        this.languageMarker.localPosition = oLangMarkerPos;
        // Remembered for ChangeLanguage, which applies the pick.
        this.currentLanguage = lang;
    }

    /// <summary>
    /// Changes the language button.
    /// </summary>
    public void ChangeLanguage()
    {
        // The picked grid child's name is used both as the label text and as the language passed
        // to LoadCircuit together with the current level name.
        this.txUserLanguage.text = currentLanguage.name;
        UIManager.UIZone = UIManager.Zone.Main;
        LoadCircuit.Show(Application.loadedLevelName, currentLanguage.name);
    }
    #endregion

    #region Difference Sessions
    /// <summary>
    /// Update age.
    /// </summary>
    public static void UpdateAge()
    {
        // Does nothing before Setup or after OnDestroy, when no instance is registered;
        // UpdateLanguage has the same guard.
        if (gameSettings == null) return;

        gameSettings.txUserAge.text = UserInfo.Age.ToString();
        NGUITools.SetActive(gameSettings.btnMoreGames.gameObject, true);
        NGUITools.SetActive(gameSettings.btnRateGame.gameObject, true);
        CryptoPlayerPrefs.SetInt("AgeValidated", 1);
    }

    /// <summary>
    /// Update language.
    /// </summary>
    public static void UpdateLanguage()
    {
        if (gameSettings == null) return;

        // Shows the raw enum name, whereas Setup shows localized text through LocalizedLanguage.
        gameSettings.txUserLanguage.text = LocalizationManager.UseLanguage.ToString();
    }
    #endregion

    #region Destructor
    void OnDestroy()
    {
        // Clearing the static field lets UpdateAge and UpdateLanguage return early instead of
        // reaching a destroyed object.
        gameSettings = null;
    }
    #endregion
}
