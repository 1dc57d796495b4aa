/*
 * Shows the end-of-race result panel. Setup subscribes to GM.EndScore and hides the panel;
 * OnEndScore then reveals it, plays "Result", sets the place image and, for a league race that
 * beats the saved place, may post a one-time unlock message. The public Start*Count and ShowStars
 * methods start timed count-ups and star reveals, and Update advances each count every frame by
 * lerping from a base value to a target value. Buying double coins or diamonds goes through the
 * parental popup and Money's static events, then re-runs the matching count up to twice the race
 * amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameGUI : MonoBehaviour
{
	[SerializeField]
	private GameObject loading;

	[SerializeField]
	private Text finalTime;
	[SerializeField]
	[Range(0.1f, 5)]
	private float finalTimeTime = 1f;
	/// <summary>
	/// Remaining seconds of the time count-up; any value above zero means Update is still animating
	/// it.
	/// </summary>
	private float animatingTime = 0f;

	[SerializeField]
	private Text coins;
	[SerializeField]
	[Range(0.1f, 5)]
	private float coinsTime = 1f;
	private float animatingCoins = 0f;
	[SerializeField]
	private ParticleSystem coinsParticles;

	[SerializeField]
	private Text diamonds;
	[SerializeField]
	[Range(0.1f, 5)]
	private float diamondsTime = 1f;
	private float animatingDiamonds = 0f;
	[SerializeField]
	private ParticleSystem diamondsParticles;

	[SerializeField]
	private GameObject star01;
	[SerializeField]
	private GameObject star02;
	[SerializeField]
	private GameObject star03;
	[SerializeField]
	[Range(0.1f, 5)]
	private float starsTime = 1f;

	[SerializeField]
	private RawImage position;

	[SerializeField]
	private GameObject buyCoin;
	[SerializeField]
	private GameObject hasDoubleCoins;
	[SerializeField]
	private GameObject buyDiamonds;
	[SerializeField]
	private GameObject hasDoubleDiamonds;

	/// <summary>
	/// Endpoints of the coin count: Update moves the shown number from baseCoins to targetCoins.
	/// </summary>
	private int targetCoins;
	private int baseCoins;
	private int targetDiamonds;
	private int baseDiamonds;
	/// <summary>
	/// Set to 1 for coins or 2 for diamonds; BoughtDouble treats any value other than 1 as
	/// diamonds.
	/// </summary>
	private int buyingWhat;

	[SerializeField]
	private AudioSource coinCount;
	[SerializeField]
	private AudioSource diamondCount;

	[SerializeField]
	private GameObject diamondAnim;
	[SerializeField]
	private Animator anim;

	[SerializeField]
	private Text priceDoubleCoins;
	[SerializeField]
	private Text priceDoubleDiamonds;

	public void Setup()
	{
		// The subscription is made before the object deactivates itself, so the static event can
		// still reach it while it is inactive, and OnEndScore turns it back on.
		GM.EndScore += OnEndScore;

		gameObject.SetActive(false);
		loading.SetActive(false);
		hasDoubleCoins.SetActive(false);
		hasDoubleDiamonds.SetActive(false);

		// A bonus already owned gets no buy button; its doubled amount is shown later by the
		// chained count in Update.
		if (Money.DoubleCoins)
		{
			buyCoin.gameObject.SetActive(false);
		}
		if (Money.DoubleDiamonds)
		{
			buyDiamonds.gameObject.SetActive(false);
		}

		// Store.SetInAppPrice fills each price label for its product id, and SetAllDirty makes the
		// labels redraw.
		Store.SetInAppPrice(priceDoubleCoins, "com.elrador.cnrace.doublecoinspack");
		Store.SetInAppPrice(priceDoubleDiamonds, "com.elrador.cnrace.doublediamondspack");

		priceDoubleCoins.SetAllDirty();
		priceDoubleDiamonds.SetAllDirty();
	}

	public void OnButtonRetry()
	{
		GA.API.Design.NewEvent("Score:Again");
		// Retry reloads the level that is currently loaded.
		LoadCircuit.Show(Application.loadedLevelName);
	}
	public void OnButtonConfigure()
	{
		UIManager.UIZone = UIManager.Zone.Vehicle;
		LoadCircuit.Show("MainUI");
	}
	public void OnButtonNext()
	{
		// Adventure goes to the interactive scene starting at the tournament; other modes go to
		// MainUI in the Tournament zone. The static is set before the load call.
		if(GT.Game == GT.TypeGame.Adventure)
		{
			IM.startsIn = IM.StartPoint.Tournament;
			LoadCircuit.Show("InteractiveInterface");
		}
		else
		{
			UIManager.UIZone = UIManager.Zone.Tournament;
			LoadCircuit.Show("MainUI");
		}
	}

	public void OnBuyDoubleCoins()
	{
		loading.SetActive(true);
		buyingWhat = 1;
		Money.BuyDoubleSuccess += BoughtDouble;
		Money.BuyDoubleFail += ErrorBuy;
		// The purchase starts only if the popup callback reports true. A refusal reuses ErrorBuy
		// to hide the loading view and remove both handlers.
		ParentaslControlPopUpIngame.Show((bool activated) =>
		{
			if(activated)
			{
				Money.BuyDoubleCoins();
			}
			else
			{
				ErrorBuy(string.Empty);
			}
		});
	}
	public void OnBuyDoubleDiamonds()
	{
		loading.SetActive(true);
		buyingWhat = 2;
		Money.BuyDoubleSuccess += BoughtDouble;
		Money.BuyDoubleFail += ErrorBuy;
		ParentaslControlPopUpIngame.Show((bool activated) =>
		{
			if (activated)
			{
				Money.BuyDoubleDiamonds();
			}
			else
			{
				ErrorBuy(string.Empty);
			}
		});
	}

	/// <summary>
	/// Static events keep references to this component, so removing the handlers stops callbacks to
	/// a destroyed panel, including one whose purchase is still pending.
	/// </summary>
	private void OnDestroy()
	{
		GM.EndScore -= OnEndScore;
		Money.BuyDoubleSuccess -= BoughtDouble;
		Money.BuyDoubleFail -= ErrorBuy;
	}

	/// <summary>
	/// Marks the bonus as owned and restarts the matching count from the current target to twice
	/// the race amount. Activating the has-double marker also stops Update from chaining a second
	/// doubling.
	/// </summary>
	private void BoughtDouble(string id)
	{
		if (buyingWhat == 1)
		{
			buyCoin.gameObject.SetActive(false);
			hasDoubleCoins.SetActive(true);

			baseCoins = targetCoins;
			targetCoins = GM.mainCar.primaryCoin * 2;
			animatingCoins = coinsTime;

		}
		else
		{
			buyDiamonds.gameObject.SetActive(false);
			hasDoubleDiamonds.SetActive(true);

			baseDiamonds = targetDiamonds;
			targetDiamonds = GM.mainCar.secondaryCoin * 2;
			animatingDiamonds = diamondsTime;
		}

		loading.SetActive(false);

		// Both handlers come off after a single outcome, so the subscriptions added by the next
		// purchase do not stack on these.
		Money.BuyDoubleSuccess -= BoughtDouble;
		Money.BuyDoubleFail -= ErrorBuy;
	}

	private void ErrorBuy(string error)
	{
		loading.SetActive(false);

		Money.BuyDoubleSuccess -= BoughtDouble;
		Money.BuyDoubleFail -= ErrorBuy;
	}

	private void OnEndScore()
	{
		Debug.Log("Gameplay Adventure GUI");
		gameObject.SetActive(true);
		anim.enabled = true;
		anim.Play("Result");
		// The panel counts as a league when a next unlock exists, and gotDiamonds means this race
		// beat the saved best place (GUIManager.oldPos).
		bool isLeague = TournamentMode.NextUnlock > 0;

		bool gotDiamonds = GUIManager.currentPos < GUIManager.oldPos;

		if (isLeague && gotDiamonds)
		{
			// Stars per place are 3, 2 and 1 for places 0, 1 and 2, and none below that. The old
			// place's stars are removed and the new best place's stars are added. Example:
			// AllStars 10, oldPos 2 and finalPosGeneral 0 give 10 - 1 + 3 = 12.
			int allStarsAtBeginning = TournamentMode.AllStars;
			switch (GUIManager.oldPos)
			{
				case 0:
					allStarsAtBeginning -= 3;
					break;
				case 1:
					allStarsAtBeginning -= 2;
					break;
				case 2:
					allStarsAtBeginning -= 1;
					break;
			}
			switch (GUIManager.finalPosGeneral)
			{
				case 0:
					allStarsAtBeginning += 3;
					break;
				case 1:
					allStarsAtBeginning += 2;
					break;
				case 2:
					allStarsAtBeginning += 1;
					break;
			}
			// The message is posted only if the recomputed count is higher and reaches NextUnlock.
			// The GhostPrefs flag keyed by the tournament name limits it to once.
			if(TournamentMode.AllStars < allStarsAtBeginning)
            {
				if (TournamentMode.NextUnlock <= allStarsAtBeginning)
                {
					if(GhostPrefs.GetInt("Tournament unlocked: " + TournamentMode.NexUnlockName) == 0)
                    {
						LocationText achievements = LocalizationManager.GetText("achievements4");
						string textAchievement = string.Empty;
						// English puts the tournament name before the label, while other languages
						// put the label first. A missing localization entry falls back to the
						// literal label.
						if (LocalizationManager.UseLanguage == SystemLanguage.English)
						{
							textAchievement = TournamentMode.NexUnlockNameLoc + " " + (achievements == null ? "Tournament unlocked:" : achievements.text);
						}
						else
						{
							textAchievement = (achievements == null ? "Tournament unlocked:" : achievements.text) + " " + TournamentMode.NexUnlockNameLoc;
						}
						PopupInGame.AddMessage(StringHelper.StringBreaker(textAchievement, 50, LocalizationManager.UseLanguage == SystemLanguage.Arabic));
						GhostPrefs.SetInt("Tournament unlocked: " + TournamentMode.NexUnlockName, 1);
					}
                }
            }
		}

		if (isLeague && gotDiamonds)
        {
			// Reports the 1-based place, and the coins gained since GUIManager.Awake stored
			// startCircuitMoney.
			GA.API.Design.NewEvent("Torneo:Torneos:" + TournamentControl.lastTournament.name.Replace(" ", string.Empty)
				+ ":" + Application.loadedLevelName
				+ ":Pos", GUIManager.currentPos+1);
			GA.API.Design.NewEvent("Torneo:Torneos:" + TournamentControl.lastTournament.name.Replace(" ", string.Empty)
				+ ":" + Application.loadedLevelName
				+ ":Monedas", Money.GameMoney - GM.startCircuitMoney);
        }

		// positionImages is indexed by the 0-based place, so it needs at least as many entries as
		// there are cars.
		position.texture = GM.positionImages[GUIManager.currentPos];
	}

	private void Update()
	{
		if(animatingTime > 0)
		{
			animatingTime -= Time.deltaTime;
			// Counts the race time up from 0, for example 0.25 s into a 1 s count shows a quarter
			// of finalTime. Lerp clamps t at 0, so the last frame shows the exact time.
			finalTime.text = Chronometer.GetTimeString(Mathf.Lerp(GUIManager.finalTime, 0, animatingTime / finalTimeTime));
			finalTime.SetAllDirty();
		}
		if(animatingDiamonds > 0)
		{
			animatingDiamonds -= Time.deltaTime;
			// Lerp(target, base, remaining/duration) runs from base to target. With base 0, target
			// 8 and 0.5 of 1 s left, it gives 4 and shows "0004"; fractional values round under
			// the "0000" format.
			diamonds.text = Mathf.Lerp(targetDiamonds, baseDiamonds, animatingDiamonds / diamondsTime).ToString("0000");
			diamonds.SetAllDirty();
			if (animatingDiamonds <= 0)
			{
				diamondsParticles.Play();
				diamondCount.Stop();
				// A doubling owned before the race left hasDoubleDiamonds hidden after Setup, so
				// the first finished count chains a second count from single to double. Showing
				// the marker blocks a third run.
				if (Money.DoubleDiamonds && !hasDoubleDiamonds.activeSelf)
				{
					hasDoubleDiamonds.SetActive(true);

					baseDiamonds = targetDiamonds;
					targetDiamonds = GM.mainCar.secondaryCoin * 2;
					animatingDiamonds = diamondsTime;

					diamondCount.Play();
				}
				else
                {
					// For places 0, 1 and 2, diamondAnim flies 3, 2 and 1 times, starting 0.2,
					// 0.75 and 1.3 s after this frame. Each flight calls AddPoint on this object
					// when it completes.
					if (GUIManager.currentPos < 3)
					{
						diamondAnim.SetActive(true);
						iTween.MoveTo(diamondAnim, iTween.Hash("position", diamondsParticles.transform.parent.localPosition + V3.back * 0.1f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo, "time", 0.5f, "delay", 0.2f, "oncomplete", "AddPoint", "oncompletetarget", gameObject));
						if (GUIManager.currentPos < 2)
						{
							iTween.MoveTo(diamondAnim, iTween.Hash("position", diamondsParticles.transform.parent.localPosition + V3.back * 0.1f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo, "time", 0.5f, "delay", 0.75f, "oncomplete", "AddPoint", "oncompletetarget", gameObject));
						}
						if (GUIManager.currentPos < 1)
						{
							iTween.MoveTo(diamondAnim, iTween.Hash("position", diamondsParticles.transform.parent.localPosition + V3.back * 0.1f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo, "time", 0.5f, "delay", 1.3f, "oncomplete", "AddPoint", "oncompletetarget", gameObject));
						}

						// The disable comes just after the last flight ends. Place 0 gives 0.545*3
						// + 0.205 = 1.84 s against a last landing at 1.3 + 0.5 = 1.8 s, and place
						// 2 gives 0.75 s against 0.7 s.
						Invoke("DisableDiamondAnim", (0.545f * (3 - GUIManager.currentPos)) + .205f);
					}
				}
			}
		}
		if(animatingCoins > 0)
		{
			animatingCoins -= Time.deltaTime;
			coins.text = Mathf.Lerp(targetCoins, baseCoins, animatingCoins / coinsTime).ToString("0000");
			coins.SetAllDirty();
			if (animatingCoins <= 0)
			{
				coinsParticles.Play();
				coinCount.Stop();
				// Coins follow the same chained doubling as diamonds but have no flying animation.
				if (Money.DoubleCoins && !hasDoubleCoins.activeSelf)
				{
					hasDoubleCoins.SetActive(true);

					baseCoins = targetCoins;
					targetCoins = GM.mainCar.primaryCoin * 2;
					animatingCoins = coinsTime;

					coinCount.Play();
				}
			}
		}
	}

	public void AddPoint()
	{
		// Sends diamondAnim back to the place image, 0.1 toward the back, for the next flight, and
		// adds one diamond to the shown total.
		diamondAnim.transform.localPosition = position.transform.localPosition + (V3.back * 0.1f);
		targetDiamonds++;
		diamonds.text = targetDiamonds.ToString("0000");
		diamonds.SetAllDirty();
	}

	private void DisableDiamondAnim()
	{
		diamondAnim.SetActive(false);
	}

	/// <summary>
	/// Reveals 3, 2 or 1 stars for places 0, 1 or 2, each one starsTime apart. Invoke calls methods
	/// by name, so renaming ShowStar2 or ShowStar3 breaks this.
	/// </summary>
	public void ShowStars()
	{
		if (GUIManager.currentPos < 3)
		{
			star01.SetActive(true);
		}
		if (GUIManager.currentPos < 2)
		{
			Invoke("ShowStar2", starsTime);
		}
		if (GUIManager.currentPos < 1)
		{
			Invoke("ShowStar3", starsTime * 2);
		}
	}
	private void ShowStar2()
	{
		star02.SetActive(true);
	}
	private void ShowStar3()
	{
		star03.SetActive(true);
	}

	public void StartTimerCount()
	{
		animatingTime = finalTimeTime;
	}
	public void StartDiamondCount()
	{
		animatingDiamonds = diamondsTime;
		// Resetting base to 0 makes a repeated call restart the count from zero at the race
		// amount.
		baseDiamonds = 0;
		targetDiamonds = GM.mainCar.secondaryCoin;
		diamondCount.Play();
	}
	public void StartCoinCount()
	{
		animatingCoins = coinsTime;
		baseCoins = 0;
		targetCoins = GM.mainCar.primaryCoin;
		coinCount.Play();
	}
}
