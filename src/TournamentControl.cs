/*
 * Runs the tournament selection menu. SetUp must be called first: it subscribes to IM events and
 * button clicks, immediately hides the animated panels, prepares the four frames and builds a
 * price per tournament; OnDestroy removes the same handlers. Each frame, Update reads the centred
 * index from the TournamentContainer swipe, and when it changes newTournament refreshes the unlock
 * button and title. Clicking an unlocked tournament raises IM.ShowTournament, whose handler
 * punches the item; 0.5 s later TournamentSelected fills the frame matching the circuit count and
 * swaps the list panels for the tournament panels. ShowList and HideList switch them back.
 */
using UnityEngine;
using ZKWCryptoPlayerPrefs;

public class TournamentControl : MonoBehaviour
{
    public GameObject SwipeTournaments;
    public GameObject ModeTournaments;
    public GameObject TournamentName;
    public UIButton returnBtn;

    public PurchaseAdventure purchaseAdv;
    public BasicButton btnUnlock;
    public BasicButton SwipeCol;

    /// <summary>
    /// Static so TournamentFrame can read it for its prefs keys and circuit flags.
    /// </summary>
    public static TournamentMode.TournamentDesc lastTournament;

    public Texture underConstruction;

    public TournamentFrame frame3;
    public TournamentFrame frame4;
    public TournamentFrame frame5;
    public TournamentFrame frame6;

    public Texture unlockedTournament;
    public Texture[] positions;

    public TextMesh tournamentTitle;
    public TextMesh tournamentTitleShadow;

    public TextMesh buttonTitle;
    public TextMesh buttonTitleShadow;

    public TextMesh unlockPrices;

    public TournamentMode tournamentMode;
    public TextMesh stars;
    public TextMesh startLevel;

    public ShowAndHideAnim[] tournamentListAnims;

    public ShowAndHideAnim[] tournamentAnims;

    /// <summary>
    /// Index into orderTournaments and tournamentPrices; an index counts as unlocked when
    /// GT.Tournaments contains it as a key.
    /// </summary>
    public static int CurrentTournamentValue;

    /// <summary>
    /// Compared in Update with the current pick to skip redundant refreshes.
    /// </summary>
    static TournamentMode.TournamentDesc tournamentSelected = null;

    int[] tournamentPrices;

    bool tournamentEnable;

    int price;

    Transform Adventure;

    #region Start

    public void SetUp()
    {
        SwipeCol.onClick += SwipeClick;

        //mostrar indecador
        stars.text = tournamentMode.GetAllStars().ToString();

        //investiga estrelas
        if (tournamentMode.GetAllStars() >= 7 && tournamentMode.GetAllStars() <= 15)
        {
            GooglePlayAchievements.ReportAchievement("YOUR_STARTER_ACHIEVEMENT_ID", 100f);
        }
        else if (tournamentMode.GetAllStars() >= 190)
        {
            GooglePlayAchievements.ReportAchievement("YOUR_CHALLENGE_ACHIEVEMENT_ID", 100f);
        }

        //Event
        IM.ShowCustomize += HideList;
        IM.ShowTournamentList += ShowList;
        IM.ShowTournament += invokingTournament;
        btnUnlock.onClick += UnlockThisTournament;

        SwipeTournaments.SetActive(true);
        TournamentName.SetActive(true);

        foreach (ShowAndHideAnim anim in tournamentListAnims)
        {
            anim.HideImd();
        }

        // The list swipe collider stays off until ShowList turns it on.
        SwipeCol.collider.enabled = false;

        ModeTournaments.SetActive(true);

        frame3.SetUp();
        frame4.SetUp();
        frame5.SetUp();
        frame6.SetUp();

        foreach (ShowAndHideAnim anim in tournamentAnims)
        {
            anim.HideImd();
        }

        // Prices are built before the object is activated, because Update's first newTournament
        // indexes them.
        SetupPricesTournament();

        gameObject.SetActive(true);
    }

    /// <summary>
    /// The tournament centred by the list's swipe is the current one.
    /// </summary>
    void Update()
    {
        int value = transform.FindChild("TournamentContainer").GetComponent<Swipe>().swipeCtrl.currentValue;
        // A refresh happens only when the index or the selected description has changed.
        if (tournamentSelected == tournamentMode.orderTournaments[value] && CurrentTournamentValue == value) return;
        CurrentTournamentValue = value;
        newTournament(tournamentMode.orderTournaments[value]);
    }

    void SetupPricesTournament()
    {
        tournamentPrices = new int[SwipeTournaments.transform.childCount];
        for (int i = 0; i < tournamentPrices.Length; i++)
        {
            // The price is 10 times the index: tournament 0 costs 0 and tournament 3 costs 30. The
            // array length comes from the SwipeTournaments child count.
            tournamentPrices[i] = i * 10;
        }
    }

    void OnDestroy()
    {
        SwipeCol.onClick -= SwipeClick;

        IM.ShowCustomize -= HideList;
        IM.ShowTournamentList -= ShowList;
        IM.ShowTournament -= invokingTournament;
        btnUnlock.onClick -= UnlockThisTournament;
    }
    #endregion

    #region Unlock
    void SwipeClick()
    {
        // While the static Swipe.BlockSwipe is set, clicks do nothing; EnableSwipe clears it when
        // the unlock shake completes.
        if (Swipe.BlockSwipe) return;

        if (tournamentEnable)
        {
            PlaySound.Play("MENU-training-cup");
            SwipeCol.block = true;
            IM.ShowTournament(tournamentSelected);
            IM.Manager.camMove.ThatState = CameraMovement.CameraState.Tournament;
        }
        else
        {
            PlaySound.Play("LevelLocked");
        }
    }

    void UnlockThisTournament()
    {
        if (Swipe.BlockSwipe) return;

        // Index 0 skips this check; any other index needs the previous one unlocked, or the locked
        // sound plays and no purchase dialog opens.
        if (CurrentTournamentValue > 0)
        {
            if (!GT.Tournaments.ContainsKey(CurrentTournamentValue - 1))
            {
                PlaySound.Play("LevelLocked");
                return;
            }
        }

        price = tournamentPrices[CurrentTournamentValue];
        purchaseAdv.Show(price);
    }

    /// <summary>
    /// Stores 1 in GhostPrefs under the tournament's name and adds the index to GT.Tournaments,
    /// then refreshes so the unlock button hides and clicks are accepted.
    /// </summary>
    public void UnlockAction()
    {
        GhostPrefs.SetInt(tournamentMode.orderTournaments[CurrentTournamentValue].name, 1);
        GT.Tournaments.Add(CurrentTournamentValue, tournamentMode.orderTournaments[CurrentTournamentValue].name);

        newTournament(tournamentSelected);
    }

    public void UnlockAnimation()
    {
        // Assumes the container's child order matches the swipe indices.
        Adventure = transform.FindChild("TournamentContainer").GetChild(CurrentTournamentValue);

        Adventure.FindChild("Locked").gameObject.SetActive(false);
        iTween.ColorTo(Adventure.Find("Frame").gameObject, iTween.Hash("a", 0, "time", 0.5f));
        Adventure.FindChild("FrameUnlocked").gameObject.SetActive(true);
        // When the shake finishes, iTween calls EnableSwipe on this object, clearing
        // Swipe.BlockSwipe.
        iTween.ShakePosition(Adventure.gameObject, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.5f, "oncomplete", "EnableSwipe", "oncompletetarget", gameObject));
    }

    void EnableSwipe()
    {
        Swipe.BlockSwipe = false;
    }
    #endregion

    #region Show

    //guarda o torneio selecionado por aqui, passa por todos os itens
    void newTournament(TournamentMode.TournamentDesc obj)
    {
        tournamentSelected = obj;

        //checa se esta liberado, se NAO estiver
        if (!GT.Tournaments.ContainsKey(CurrentTournamentValue))
        {
            // The price text is updated even when the unlock button ends up hidden.
            unlockPrices.text = tournamentPrices[CurrentTournamentValue].ToString();
            
            // The unlock button shows only when index CurrentTournamentValue - 1 is unlocked.
            if (!GT.Tournaments.ContainsKey(CurrentTournamentValue - 1))
            {//diz que anterior e necessario para liberar
                btnUnlock.gameObject.SetActive(false);
            }
            else
            {//diz que prices
                btnUnlock.gameObject.SetActive(true);
            }
            tournamentEnable = false;            
        }
        else
        {//liberado
            btnUnlock.gameObject.SetActive(false);
            tournamentEnable = true;
        }

        //font
        if (obj.textFont != null)
        {
            // Font and material are optional; a null value keeps whatever the previous tournament
            // set.
            buttonTitleShadow.font = buttonTitle.font = obj.textFont;
        }

        //material
        if (obj.textMaterial != null)
        {
            buttonTitleShadow.renderer.material
                = buttonTitle.renderer.material
                = obj.textMaterial;
        }

        //title
        buttonTitleShadow.text = buttonTitle.text =
            StringHelper.StringBreaker(obj.localizedName, 23, (LocalizationManager.UseLanguage == SystemLanguage.Arabic));

    }

    void invokingTournament(TournamentMode.TournamentDesc tournament)
    {
        gameObject.SetActive(true);
        returnBtn.enabled = false;
        // Walks two parents up from SwipeCol to reach the container, so this depends on that
        // hierarchy.
        Swipe tw = SwipeCol.transform.parent.parent.FindChild("TournamentContainer").GetComponent<Swipe>();
        GameObject orign = tw.objs[tw.swipeCtrl.currentValue].gameObject;
        iTween.PunchScale(orign, iTween.Hash("x", 0.25, "y", 0.25));

        //disable swipe
        tw.enabled = false;

        // The panel switch is deferred 0.5 s after the punch starts.
        Invoke("TournamentSelected", 0.5f);
    }

    //Vai lendo e adicionandos os circuitos quando o play eh apertado
    public void TournamentSelected()
    {
        // Stays null until newTournament has run at least once.
        if (tournamentSelected == null) return;

        //pega o que foi selecionado
        TournamentMode.TournamentDesc T = TournamentControl.tournamentSelected;
        lastTournament = T;
        TournamentMode.CircuitDesc[] circuits = T.circuits;

        //por escrito os nomes
        //font
        if (T.textFont != null)
        {
            tournamentTitleShadow.font = tournamentTitle.font = T.textFont;
        }

        //material
        if (T.textMaterial != null)
        {
            tournamentTitleShadow.renderer.material
                = tournamentTitle.renderer.material
                = T.textMaterial;
        }

        //title
        tournamentTitleShadow.text = tournamentTitle.text = 
            StringHelper.StringBreaker(T.localizedName, 18, (LocalizationManager.UseLanguage == SystemLanguage.Arabic));

        // Earned stars over the maximum of 3 per circuit: 7 stars in a 4-circuit tournament shows
        // "7/12".
        startLevel.text = tournamentMode.GetStartsTournament(T).ToString() + "/" + (circuits.Length * 3).ToString();

        // Only 3 to 6 circuits have a frame; any other count shows no frame, but the panels still
        // switch.
        switch (circuits.Length)
        {
            case 3: //configura frames
                frame3.Configure(circuits, underConstruction, positions);
                frame3.anim.Show();
                break;
            case 4:
                frame4.Configure(circuits, underConstruction, positions);
                frame4.anim.Show();
                break;
            case 5:
                frame5.Configure(circuits, underConstruction, positions);
                frame5.anim.Show();
                break;
            case 6:
                frame6.Configure(circuits, underConstruction, positions);
                frame6.anim.Show();
                break;
        }

        foreach (ShowAndHideAnim anim in tournamentAnims)
        {
            anim.Show();
        }

        foreach (ShowAndHideAnim anim in tournamentListAnims)
        {
            anim.Hide();
        }

        SwipeCol.collider.enabled = false;

        // Re-enabled here after invokingTournament disabled it, so the return button works only
        // once the panels have switched.
        returnBtn.enabled = true;
    }

    void ShowList()
    {
        // All four frames are hidden regardless of which one was shown.
        frame3.anim.Hide();
        frame4.anim.Hide();
        frame5.anim.Hide();
        frame6.anim.Hide();

        foreach (ShowAndHideAnim anim in tournamentAnims)
        {
            anim.Hide();
        }

        foreach (ShowAndHideAnim anim in tournamentListAnims)
        {
            anim.Show();
        }

        SwipeCol.collider.enabled = true;
    }

    void HideList(OptionsController.CustomState state)
    {
        foreach (ShowAndHideAnim anim in tournamentListAnims)
        {
            anim.Hide();
        }

        // The list swipe collider is turned off together with the list panels, whatever customize
        // state is passed.
        SwipeCol.collider.enabled = false;
    }

    #endregion
}
