/*
 * Shows the league result panel, using the same setup, purchase and count-up pattern as the race
 * result panel but with a points line that shows the race time. Setup hides it until GM.EndScore,
 * when it plays "Result" and sets the place image. Update then advances the points, diamond and
 * coin counts once their public Start methods arm the timers. Double-coin and double-diamond
 * purchases run through the parental popup and Money's static success and fail events, and both
 * handlers are removed after either outcome.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndLeagueGUI : MonoBehaviour
{
	[SerializeField]
	private GameObject loading;

	[SerializeField]
	private Text points;
	[SerializeField]
	[Range(0.1f, 5)]
	private float pointsTime = 1f;
	private float animatingPoints = 0f;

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
	private RawImage position;

	[SerializeField]
	private GameObject buyCoin;
	[SerializeField]
	private GameObject hasDoubleCoins;
	[SerializeField]
	private GameObject buyDiamonds;
	[SerializeField]
	private GameObject hasDoubleDiamonds;

	private int targetCoins;
	private int baseCoins;
	private int targetDiamonds;
	private int baseDiamonds;
	/// <summary>
	/// Set to 1 for coins and 2 for diamonds; BoughtDouble handles any other value as diamonds.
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
		GM.EndScore += OnEndScore;

		// Hidden right after the static subscription is made; OnEndScore reactivates it.
		gameObject.SetActive(false);
		loading.SetActive(false);
		hasDoubleCoins.SetActive(false);
		hasDoubleDiamonds.SetActive(false);

		// A bonus already owned hides its buy button; the doubled amount appears later through the
		// chained count in Update.
		if (Money.DoubleCoins)
		{
			buyCoin.SetActive(false);
		}
		if (Money.DoubleDiamonds)
		{
			buyDiamonds.SetActive(false);
		}

		Store.SetInAppPrice(priceDoubleCoins, "com.elrador.cnrace.doublecoinspack");
		Store.SetInAppPrice(priceDoubleDiamonds, "com.elrador.cnrace.doublediamondspack");

		priceDoubleCoins.SetAllDirty();
		priceDoubleDiamonds.SetAllDirty();
	}

	/// <summary>
	/// Removing the static handlers stops callbacks to a destroyed panel, even when a purchase is
	/// still pending.
	/// </summary>
	private void OnDestroy()
	{
		GM.EndScore -= OnEndScore;
		Money.BuyDoubleSuccess -= BoughtDouble;
		Money.BuyDoubleFail -= ErrorBuy;
	}
	public void OnButtonNext()
	{
		// Adventure returns to MainUI in the Main zone, while other modes open the Tournament
		// zone. The zone is set before the load call.
		if(GT.Game == GT.TypeGame.Adventure)
		{
			UIManager.UIZone = UIManager.Zone.Main;
			LoadCircuit.Show("MainUI");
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
		// Money.BuyDoubleCoins runs only when the popup reports true. A refusal goes through
		// ErrorBuy, which hides the loading view and drops both handlers.
		ParentaslControlPopUpIngame.Show((bool activated) =>
		{
			if (activated)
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
	private void BoughtDouble(string id)
	{
		if(buyingWhat == 1)
		{
			buyCoin.SetActive(false);
			hasDoubleCoins.SetActive(true);

			// Counts from the shown total to double the race amount, e.g. 8 to 16 coins.
			baseCoins = targetCoins;
			targetCoins = GM.mainCar.primaryCoin * 2;
			animatingCoins = coinsTime;
		}
		else
		{
			buyDiamonds.SetActive(false);
			hasDoubleDiamonds.SetActive(true);

			baseDiamonds = targetDiamonds;
			targetDiamonds = GM.mainCar.secondaryCoin * 2;
			animatingDiamonds = diamondsTime;
		}

		loading.SetActive(false);

		// With both handlers removed after one outcome, a later purchase's subscriptions do not
		// add to these.
		Money.BuyDoubleSuccess -= BoughtDouble;
		Money.BuyDoubleFail -= ErrorBuy;
	}

	private void ErrorBuy(string error)
	{
		loading.SetActive(false);

		Money.BuyDoubleSuccess -= BoughtDouble;
		Money.BuyDoubleFail -= ErrorBuy;
	}

	/// <summary>
	/// No count starts here; the counts wait for StartPointsCount, StartDiamondCount and
	/// StartCoinCount. Unlike the race panel, this panel does no star or unlock handling.
	/// </summary>
	private void OnEndScore()
	{
		gameObject.SetActive(true);
		anim.Play("Result");
		position.texture = GM.positionImages[GUIManager.currentPos];
	}

	private void Update()
	{
		// The points text counts the race time up from 0. With pointsTime 1 and finalTime 60, a
		// point 0.25 s in gives t = 0.75 and shows 15 s.
		if (animatingPoints > 0)
		{
			animatingPoints -= Time.deltaTime;
			points.text = Chronometer.GetTimeString(Mathf.Lerp(GUIManager.finalTime, 0, animatingPoints / pointsTime));
			points.SetAllDirty();
			if (animatingPoints <= 0)
			{
				// The last frame writes the exact final time.
				points.text = Chronometer.GetTimeString(GUIManager.finalTime);
				points.SetAllDirty();
			}
		}
		if (animatingDiamonds > 0)
		{
			animatingDiamonds -= Time.deltaTime;
			// With base 0, target 8 and 0.5 of 1 s left, Lerp gives 4 and shows "0004". Lerp
			// clamps t, so the final frame lands on the target.
			diamonds.text = Mathf.Lerp(targetDiamonds, baseDiamonds, animatingDiamonds / diamondsTime).ToString("0000");
			diamonds.SetAllDirty();
			if (animatingDiamonds <= 0)
			{
				diamondsParticles.Play();
				diamondCount.Stop();
				// A doubling owned before the race was hidden by Setup, so the end of the first
				// count starts a second count to twice the race amount. The now-visible marker
				// prevents another chain.
				if (Money.DoubleDiamonds && !hasDoubleDiamonds.activeSelf)
				{
					hasDoubleDiamonds.SetActive(true);

					baseDiamonds = targetDiamonds;
					targetDiamonds = GM.mainCar.secondaryCoin * 2;
					animatingDiamonds = diamondsTime;

					diamondCount.Play();
				}
			}
		}
		if (animatingCoins > 0)
		{
			animatingCoins -= Time.deltaTime;
			coins.text = Mathf.Lerp(targetCoins, baseCoins, animatingCoins / coinsTime).ToString("0000");
			coins.SetAllDirty();
			if (animatingCoins <= 0)
			{
				coinsParticles.Play();
				coinCount.Stop();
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
	/// <summary>
	/// Adds one diamond to the shown total and returns diamondAnim to the place image, 0.1 toward
	/// the back.
	/// </summary>
	public void AddPoint()
	{
		diamondAnim.transform.localPosition = position.transform.localPosition + (V3.back * 0.1f);
		targetDiamonds++;
		diamonds.text = targetDiamonds.ToString("0000");
		diamonds.SetAllDirty();
	}

	private void DisableDiamondAnim()
	{
		diamondAnim.SetActive(false);
	}

	public void StartPointsCount()
	{
		animatingPoints = pointsTime;
	}
	/// <summary>
	/// Resetting the base to 0 and the target to the race amount makes every call restart the count
	/// from zero.
	/// </summary>
	public void StartDiamondCount()
	{
		animatingDiamonds = diamondsTime;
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
