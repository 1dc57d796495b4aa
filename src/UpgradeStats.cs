/*
 * Shows and upgrades three stats (acceleration, speed and turbo). Each is a level from 1 to 16,
 * stored in CryptoPlayerPrefs and mirrored to CloudStorage. Setup must run first: it sets the
 * diamond price icons, draws each stat's lit pieces, band number and price, and subscribes to
 * PurchaseStatSuccess. A click opens pUpgrade with the current price. When PurchaseStatSuccess
 * fires, the stat is incremented, its price moves to the next table entry and AnimatedUpgrade
 * fills the newly earned piece. LockedStats ignores clicks until the animation chain ends.
 */
using UnityEngine;
using System;

public class UpgradeStats : MonoBehaviour
{
	/// <summary>
	/// Static event; OnDestroy clears all of its subscribers, not only this instance's handler.
	/// </summary>
	public static Action <Upgrade> PurchaseStatSuccess;

	public enum Upgrade {Acc, Speed, Turbo}

	[SerializeField] private PurchaseUpgrade pUpgrade;

	//Sprites
	[SerializeField] private Sprite iconCoin;
	[SerializeField] private Sprite iconDiamond;
	[SerializeField] private Sprite iconAcc;
	[SerializeField] private Sprite iconSpeed;
	[SerializeField] private Sprite iconTurbo;
	[SerializeField] private Sprite fillSpeed;
	[SerializeField] private Sprite fillAcc;
	[SerializeField] private Sprite fillTurbo;
	[SerializeField] private UI2DSprite iconPriceAcc;
	[SerializeField] private UI2DSprite iconPriceSpeed;
	[SerializeField] private UI2DSprite iconPriceTurbo;

	//Labels
	[SerializeField] private UILabel txPriceAcc;
	[SerializeField] private UILabel txPriceSpeed;
	[SerializeField] private UILabel txPriceTurbo;
	[SerializeField] private UILabel txLevelAcc;
	[SerializeField] private UILabel txLevelTurbo;
	[SerializeField] private UILabel txLevelSpeed;

	//Lists
	[SerializeField] private Transform listAcc;
	[SerializeField] private Transform listSpeed;
	[SerializeField] private Transform listTurbo;

	//Objects
	[SerializeField] private GameObject statsShine;

	private int priceAcc = 0;
	private int priceSpeed = 0;
	private int priceTurbo = 0;
	/// <summary>
	/// Price icons are drawn at the diamond texture size divided by 2.75, so a 110 px texture
	/// becomes 40 px.
	/// </summary>
	private float diamondScale = 2.75f;
	/// <summary>
	/// Indexed by stat level minus 1: level 1 costs 3 and level 15 costs 180. Level 16 maps to 0
	/// and cannot be bought because the click handlers stop at the maximum.
	/// </summary>
	private int[] prices ={3, 5, 15, 20, 35, 54, 63, 72, 81, 90, 108, 126, 144, 162, 180, 0};

	/// <summary>
	/// Scratch values shared by all three stats; each calculation overwrites them before use.
	/// </summary>
	private int maxLevelStat = 0;
	private int maxLevelRange = 0;
	private int statAprox = 0;
	private int vectorArea = 0;
	/// <summary>
	/// True while an upgrade animation runs; the click handlers return early while it is set.
	/// </summary>
	private bool LockedStats = false;

    public static readonly float speedAdd       = 0.05f;
    public static readonly float accAdd         = 0.25f;
    public static readonly float turboAdd       = 0.25f;
    /// <summary>
    /// Upper limit for all three stats; the getters and setters below clamp to it.
    /// </summary>
    private static readonly int  MAX_STATLEVEL  = 16;

    /// <summary>
    /// Unset stats read as 1. Reads and writes clamp only the top end, so 20 is stored and returned
    /// as 16. Each write goes to both local and cloud storage.
    /// </summary>
    public static int statSpeed
    {
        get {
            int charSaved = CryptoPlayerPrefs.GetInt("Speed", 1);
            return (charSaved >= MAX_STATLEVEL) ? MAX_STATLEVEL : charSaved;
        }
        set
        {
            CryptoPlayerPrefs.SetInt("Speed", value <= MAX_STATLEVEL ? value : MAX_STATLEVEL);
            CloudStorage.SetInt("Speed", value <= MAX_STATLEVEL ? value : MAX_STATLEVEL);
        }
    }
    public static int statAcc
    {
        get {
            int charSaved = CryptoPlayerPrefs.GetInt("Acceleration", 1);
            return (charSaved >= MAX_STATLEVEL) ? MAX_STATLEVEL : charSaved;
        }
        set
        {
            CryptoPlayerPrefs.SetInt("Acceleration", value <= MAX_STATLEVEL ? value : MAX_STATLEVEL);
            CloudStorage.SetInt("Acceleration", value <= MAX_STATLEVEL ? value : MAX_STATLEVEL);
        }
    }
    public static int statTurbo
    {
        get {
            int charSaved = CryptoPlayerPrefs.GetInt("Turbo", 1);
            return (charSaved >= MAX_STATLEVEL) ? MAX_STATLEVEL : charSaved;
        }
        set
        {
            CryptoPlayerPrefs.SetInt("Turbo", value <= MAX_STATLEVEL ? value : MAX_STATLEVEL);
            CloudStorage.SetInt("Turbo", value <= MAX_STATLEVEL ? value : MAX_STATLEVEL);
        }
    }
	/// <summary>
	/// Maps a stat to a band of three levels: 1–3 gives 1, 4–6 gives 2, and so on, with 13–16 all
	/// giving 5. Anything below 1 gives 0.
	/// </summary>
	private int levelAcc
	{
		get{
			if(statAcc>=1 && statAcc<=3)return 01;
			if(statAcc>=4 && statAcc<=6)return 02;
			if(statAcc>=7 && statAcc<=9)return 03;
			if(statAcc>=10 && statAcc<=12)return 04;
			if(statAcc>=13 && statAcc<=MAX_STATLEVEL)return 05;
			return 00;
		}
	}
	private int levelSpeed
	{
		get{
			if(statSpeed>=1 && statSpeed <=3)return 01;
			if(statSpeed>=4 && statSpeed <=6)return 02;
			if(statSpeed>=7 && statSpeed <=9)return 03;
			if(statSpeed>=10 && statSpeed <=12)return 04;
			if(statSpeed>=13 && statSpeed <=MAX_STATLEVEL)return 05;
			return 00;
		}
	}
	private int levelTurbo
	{
		get{
			if(statTurbo>=1 && statTurbo <=3)return 01;
			if(statTurbo>=4 && statTurbo <=6)return 02;
			if(statTurbo>=7 && statTurbo <=9)return 03;
			if(statTurbo>=10 && statTurbo <=12)return 04;
			if(statTurbo>=13 && statTurbo <=MAX_STATLEVEL)return 05;
			return 00;
		}
	}
	public void Setup()
	{
		iconPriceAcc.sprite2D = iconDiamond;
		iconPriceAcc.SetDimensions((int)(iconDiamond.texture.width/diamondScale), (int)(iconDiamond.texture.height/diamondScale));
		iconPriceTurbo.sprite2D = iconDiamond;
		iconPriceTurbo.SetDimensions((int)(iconDiamond.texture.width/diamondScale), (int)(iconDiamond.texture.height/diamondScale));
		iconPriceSpeed.sprite2D = iconDiamond;
		iconPriceSpeed.SetDimensions((int)(iconDiamond.texture.width/diamondScale), (int)(iconDiamond.texture.height/diamondScale));

		// With L as the band and C as the list's child count, these steps reduce to piece = stat −
		// 1 − (L − 1) × C. With three children, stat 4 gives 0, stat 5 gives 1 and stat 16 gives
		// 3.
		maxLevelStat = levelAcc * listAcc.childCount;
		maxLevelRange = (maxLevelStat/levelAcc) -1 ;
		statAprox =  statAcc + maxLevelRange;
		vectorArea = statAprox - maxLevelStat;
		AnimatedUpgrade(Upgrade.Acc, vectorArea);
		priceAcc = prices[statAcc-1];
		txLevelAcc.text = levelAcc.ToString();
		txPriceAcc.text = priceAcc.ToString();

		maxLevelStat = levelSpeed * listSpeed.childCount;
		maxLevelRange = (maxLevelStat/levelSpeed) -1 ;
		statAprox =  statSpeed + maxLevelRange;
		vectorArea = statAprox - maxLevelStat;
		AnimatedUpgrade(Upgrade.Speed, vectorArea);
		priceSpeed = prices[statSpeed-1];
		txLevelSpeed.text = levelSpeed.ToString();
		txPriceSpeed.text = priceSpeed.ToString();

		maxLevelStat = levelTurbo * listTurbo.childCount;
		maxLevelRange = (maxLevelStat/levelTurbo) -1 ;
		statAprox =  statTurbo + maxLevelRange;
		vectorArea = statAprox - maxLevelStat;
		AnimatedUpgrade(Upgrade.Turbo, vectorArea);
		priceTurbo = prices[statTurbo-1];
		txLevelTurbo.text = levelTurbo.ToString();
		txPriceTurbo.text = priceTurbo.ToString();

		// Handlers are added to a static event, so each call to Setup adds another subscription.
		PurchaseStatSuccess += OnPurchaseStatSuccess;
	}

	/// <summary>
	/// Finds the list, band, stat, level label and price holder for one stat. Without animation it
	/// redraws the lit pieces at once. With animation it fills the single new piece and runs a
	/// tween chain that clears LockedStats when it ends. Any exception is logged with the paid
	/// amount and closes pUpgrade's popup.
	/// </summary>
	private void AnimatedUpgrade( Upgrade upgrd , int piece, bool animated = false, int money = 0)
	{
		UILabel     txCurrentLevel  = null;
		Transform	currentList     = null;
		Transform   currentPrice    = null;
		int         valCurrentLevel = 0;
		int         valCurrentStat  = 0;
		float       stayTime        = 2f;
		float       toMax           = 0.5f;
		try
		{
			switch(upgrd)
			{
				case Upgrade.Acc:
					currentList     = listAcc;
					valCurrentLevel = levelAcc;
					valCurrentStat  = statAcc;
					txCurrentLevel  = txLevelAcc;
					currentPrice    = txPriceAcc.transform.parent;
					break;
				case Upgrade.Speed:
					currentList     = listSpeed;
					valCurrentLevel = levelSpeed;
					valCurrentStat  = statSpeed;
					txCurrentLevel  = txLevelSpeed;
					currentPrice    = txPriceSpeed.transform.parent;
					break;
				case Upgrade.Turbo:
					currentList     = listTurbo;
					valCurrentLevel = levelTurbo;
					valCurrentStat  = statTurbo;
					txCurrentLevel  = txLevelTurbo;
					currentPrice    = txPriceTurbo.transform.parent;
					break;
			}
			if(!animated)
			{
				ResetList(currentList);
				// Enables the first piece children, so piece must not exceed the child count.
				for(int i=0;i<piece;i++)
				{
					currentList.GetChild(i).GetComponent<UI2DSprite>().enabled = true;
				}
				// At the maximum level the price label's grandparent is enlarged, moved to y −0.15
				// and the price hidden, matching the end state of the animated path below.
				if(valCurrentStat >= MAX_STATLEVEL)
				{
					currentPrice.transform.parent.localScale = Vector3.one * 1.15f;
					Vector3 scrPos = currentPrice.transform.parent.position;
					scrPos.y = -0.15f;
					currentPrice.transform.parent.position = scrPos;
					NGUITools.SetActive(currentPrice.gameObject, false);
				}
			}
			else
			{
				LockedStats = true;
				UI2DSprite myStat = null;
				// The bound is inclusive so that piece equal to the child count can be matched;
				// the loop breaks on the match, so i still equals piece when the callbacks run.
				for(int i=0;i<=currentList.childCount;i++)
				{
					if(i==piece)
					{
						// A piece of 0 means the stat just entered a new band. The last piece
						// fills, then the band label updates and the list empties.
						if(piece == 0)
						{
							myStat                   = currentList.GetChild( currentList.childCount - 1 ).GetComponent<UI2DSprite>();
							myStat.enabled           = true;
							myStat.fillAmount        = 0;
							LeanTween.value( myStat.gameObject , delegate( float value ){
								myStat.fillAmount = value;
							} , 0 , 1 , toMax ).setDelay( stayTime ).setOnComplete(delegate{
								statsShine.transform.position = myStat.transform.position;
								for(int j=0;j<currentList.childCount;j++)
								{
									LeanTween.scale( currentList.GetChild( j ).gameObject, Vector3.one , 1f).setEase(LeanTweenType.punch);
								}
								LeanTween.scale( statsShine, Vector3.one * 1.5f, 0.25f ).setLoopPingPong().setLoopCount(2).setOnComplete(delegate{ 
									txCurrentLevel.text = valCurrentLevel.ToString();
									LeanTween.scale( txCurrentLevel.gameObject, Vector3.one * 1.5f, 0.75f ).setEase(LeanTweenType.punch);
									ResetList(currentList);
									LockedStats = false;
								});
							});
						}
						else
						{
							// Otherwise the newest piece, at index piece − 1, fills and the pieces
							// before it pulse.
							myStat                   = currentList.GetChild( piece - 1).GetComponent<UI2DSprite>();
							myStat.enabled           = true;
							myStat.fillAmount        = 0;
							LeanTween.value( myStat.gameObject , delegate( float value ){
								myStat.fillAmount = value;
							} , 0 , 1 , toMax ).setDelay( stayTime ).setOnComplete(delegate{
								statsShine.transform.position =myStat.transform.position;
								for(int j=0;j<piece;j++)
								{
									LeanTween.scale( currentList.GetChild( j ).gameObject, Vector3.one , 1f).setEase(LeanTweenType.punch);
								}
								LeanTween.scale( statsShine, Vector3.one * 1.5f, 0.25f ).setLoopPingPong().setLoopCount(2).setOnComplete(delegate{ 
									// The lock is released here only when the list is not yet
									// full; a full list unlocks after the price finishes hiding.
									if(i<currentList.childCount)
									{
										LockedStats = false;
									}
								});
								if(i>= currentList.childCount)
								{
									LockedStats = true;
									LeanTween.scale( currentPrice.gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(delegate{
										// The move is skipped if that object is already tweening,
										// but the enlarge step always runs. oPos is updated so
										// ShowAndHide keeps the new y.
										if(!LeanTween.isTweening(currentPrice.transform.parent.gameObject))
										{
											LeanTween.moveY( currentPrice.transform.parent.gameObject , -0.15f, 0.25f );
										}
										LeanTween.scale( currentPrice.transform.parent.gameObject, Vector3.one * 1.15f ,  0.25f );
										currentPrice.transform.parent.GetComponent<ShowAndHide>().oPos.y  = -0.15f;
										LockedStats = false;
									});
								}
							});
						}
						break;
					}
				}
			}
		}
		catch(Exception e)
		{
			Debug.Log("We have an error when try purchase an stat, money: " + money + " error is:" + e.Message);
			if (pUpgrade != null) {
				pUpgrade.popUp.Hide ();
			}
		}
	}

	private void ResetList( Transform list )
	{
		for( int i= 0; i<list.childCount; i++)
		{
			list.GetChild(i).GetComponent<UI2DSprite>().enabled = false;
		}
	}

	/// <summary>
	/// Each stat is incremented first, so it is saved through the setter. The amount paid is the
	/// old price and the new price comes from the raised level: acceleration going from 3 to 4
	/// records 15 paid and shows 20 next.
	/// </summary>
	private void OnPurchaseStatSuccess(Upgrade upgrade)
	{
		int money = 0;
		switch(upgrade)
		{
			case Upgrade.Acc:
				statAcc++;
				// The list is looked up again by name when the serialized reference is missing.
				if(listAcc == null)
				{
					listAcc = GameObject.Find("grdAccPoints").transform;
				}
				maxLevelStat = levelAcc * listAcc.childCount;
				maxLevelRange = (maxLevelStat/levelAcc) -1 ;
				statAprox =  statAcc + maxLevelRange;
				vectorArea = statAprox - maxLevelStat;
				money = priceAcc;
				priceAcc = prices[statAcc-1];
				txPriceAcc.text = priceAcc.ToString();
				break;
			case Upgrade.Turbo:
				statTurbo++;
				if(listTurbo == null)
				{
					listTurbo = GameObject.Find("grdTurboPoints").transform;
				}
				maxLevelStat = levelTurbo * listTurbo.childCount;
				maxLevelRange = (maxLevelStat/levelTurbo) -1 ;
				statAprox =  statTurbo + maxLevelRange;
				vectorArea = statAprox - maxLevelStat;
				money = priceTurbo;
				priceTurbo = prices[statTurbo-1];
				txPriceTurbo.text = priceTurbo.ToString();
				break;
			case Upgrade.Speed:
				statSpeed++;
				if(listSpeed == null)
				{
					listSpeed = GameObject.Find("grdSpeedPoints").transform;
				}
				maxLevelStat = levelSpeed * listSpeed.childCount;
				maxLevelRange = (maxLevelStat/levelSpeed) -1 ;
				statAprox =  statSpeed + maxLevelRange;
				vectorArea = statAprox - maxLevelStat;
				money = priceSpeed;
				priceSpeed = prices[statSpeed-1];
				txPriceSpeed.text = priceSpeed.ToString();
				break;
		}
		AnimatedUpgrade(upgrade, vectorArea, true, money);
	}

	public void OnClickSpeed()
	{
		// At the maximum level, or while an animation runs, the click does nothing.
		if(statSpeed>=MAX_STATLEVEL || LockedStats)
		{
			return;
		}
		pUpgrade.Show( priceSpeed , iconSpeed , Upgrade.Speed , true );
	}
	public void OnClickAcc()
	{
		if(statAcc>=MAX_STATLEVEL || LockedStats)
		{
			return;
		}
		pUpgrade.Show( priceAcc , iconAcc , Upgrade.Acc , true );
	}

	public void OnClickTurbo()
	{
		if(statTurbo>=MAX_STATLEVEL || LockedStats)
		{
			return;
		}
		pUpgrade.Show( priceTurbo , iconTurbo , Upgrade.Turbo , true );
	}
	/// <summary>
	/// Sets the static event to null, which removes every subscriber, including other instances'
	/// handlers.
	/// </summary>
	void OnDestroy()
	{
		PurchaseStatSuccess = null;
	}



}
