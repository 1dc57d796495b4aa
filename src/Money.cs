/*
 * Keeps the player's coin and diamond balances and the two doubler flags as stored int keys,
 * copying each write to CloudStorage, and links them to Google Play in-app billing. PurchaseData
 * queries the store inventory. ProductList caches each returned price and collects the owned
 * doublers and character packs into ExistingPurchases. AddQuantity credits whatever product id it
 * is given, and the character packs grant their unlocks once each, guarded by a GhostPrefs flag.
 * Store event handlers are attached just before each store call and removed again by whichever
 * callback fires.
 */
using UnityEngine;
using System.Collections.Generic;

public class Money {

	public enum InApp
	{
		Coins,Diamonds
	}

	public static Dictionary<string,string> InAppPrices = new Dictionary<string, string>();
	/// <summary>
	/// Maps product id to purchase token for owned doublers and character packs. ProductList
	/// rebuilds it from scratch on every successful inventory query.
	/// </summary>
	public static Dictionary<string,string> ExistingPurchases = new Dictionary<string, string>();

	//INAPPS
	public static string buyStat = string.Empty;
	/// <summary>
	/// Both balance setters clamp to this value before storing.
	/// </summary>
	public const int MAX_MONEY = 9999999;
	public const int MAX_DIAMONDS = 9999999;
	public const string BigBank = "com.elrador.cnrace.bigbank";
	public const string PKMoney = "com.elrador.cnrace.";
	/// <summary>
	/// The three coin packs and three diamond packs are consumables credited by AddQuantity. The
	/// doubler and character-pack ids are the ones ProductList records as owned.
	/// </summary>
	public const string PKMoney01 = "com.elrador.cnrace.coinspack1";
	public const string PKMoney02 = "com.elrador.cnrace.coinspack2";
	public const string PKMoney03 = "com.elrador.cnrace.coinspack3";
	public const string PKDiamonds01 = "com.elrador.cnrace.diamondspack1";
	public const string PKDiamonds02 = "com.elrador.cnrace.diamondspack2";
	public const string PKDiamonds03 = "com.elrador.cnrace.diamondspack3";
	public const string DoubleCoin = "com.elrador.cnrace.doublecoinspack";
	public const string DoubleDiamond = "com.elrador.cnrace.doublediamondspack";
	public const string PKRegularShow = "com.elrador.cnrace.regularshowpack";
	public const string PKBen10 = "com.elrador.cnrace.ben10pack";
	public const string PKGumball = "com.elrador.cnrace.gumballpack";
	public const string PKAdventure = "com.elrador.cnrace.adventuretimepack";
	public const string PKClarence = "com.elrador.cnrace.clarencepack";
	public const string PKStevenUniverse = "com.elrador.cnrace.stevenuniversepack";
	private static Dictionary<string,int> diamMoney;
	private static Dictionary<string,int> gameMoney;
	private static Dictionary<string,int> doubleCoins;
	private static Dictionary<string,int> doubleDiamonds;
	public static string PackageBought = string.Empty;
    /// <summary>
    /// Each array lists the GhostPrefs keys of one content pack. The matching ContentPack method
    /// hands them out in array order and publishes the granted position through UnlockPack.index.
    /// </summary>
    public static readonly string[] RegularShowContent = new string[]{"Mordecai","Muscle","CHS-013","WHL-011","ESC-009"};
    public static readonly string[] GumballContent = new string[]{"Darwin","Richard","CHS-019","WHL-008","ESC-006"};
    public static readonly string[] AdventureTimeContent = new string[]{"Princess","Finn","CHS-018","WHL-015","ESC-015"};
	public static readonly string[] Ben10Content = new string[]{"Gwen","Rook","CHS-021","WHL-029","ESC-018"};

	public delegate void ActionError(string error);
	/// <summary>
	/// Raised when a doubler purchase is refused because it is already owned, or when the store
	/// reports a purchase failure. Handlers receive the message text.
	/// </summary>
	public static event ActionError BuyDoubleFail;
	public delegate void ActionGood(string text);
	/// <summary>
	/// Raised after a successful doubler purchase, with the bought product id.
	/// </summary>
	public static event ActionGood BuyDoubleSuccess;

	/// <summary>
	/// Coin balance, read as 1000 when nothing is stored. The setter clamps to MAX_MONEY before
	/// writing locally and to CloudStorage, so 9999000 plus 5000 saves 9999999. It then rechecks
	/// the coin achievement.
	/// </summary>
	public static int GameMoney {
		get {
			return CryptoPlayerPrefs.GetInt("Money",1000);
		}
		set {
            CryptoPlayerPrefs.SetInt("Money",value < MAX_MONEY ? value : MAX_MONEY);
            CloudStorage.SetInt("Money",value < MAX_MONEY ? value : MAX_MONEY);
			MoneyAchievement();
		}
	}

	/// <summary>
	/// Diamond balance, read as 50 when nothing is stored. Writes are clamped at 9999999, like
	/// coins.
	/// </summary>
	public static int GameDiamonds {
		get {
			return CryptoPlayerPrefs.GetInt("Diamonds",50);
		}
		set {
            CryptoPlayerPrefs.SetInt("Diamonds",value < MAX_MONEY ? value : MAX_MONEY );
            CloudStorage.SetInt("Diamonds",value < MAX_MONEY ? value : MAX_MONEY);
		}
	}

	/// <summary>
	/// Stored as 1 or 0, and any stored value other than 1 reads as false. The cloud copy is taken
	/// by reading back the local value just written.
	/// </summary>
	public static bool DoubleCoins {
		get
		{
			return CryptoPlayerPrefs.GetInt("DoubleCoins",0) == 1 ? true : false;
		}
		set
		{
			CryptoPlayerPrefs.SetInt("DoubleCoins",value == true ? 1 : 0);
			CloudStorage.SetInt("DoubleCoins",CryptoPlayerPrefs.GetInt("DoubleCoins",0));
		}
	}

	public static bool DoubleDiamonds {
		get
		{
			return CryptoPlayerPrefs.GetInt("DoubleDiamonds",0) == 1 ? true : false;
		}
		set
		{
			CryptoPlayerPrefs.SetInt("DoubleDiamonds",value == true ? 1 : 0);
			CloudStorage.SetInt("DoubleDiamonds",CryptoPlayerPrefs.GetInt("DoubleDiamonds",0));
		}
	}

	private static bool BigBankRevelated {
		get
		{
			return CryptoPlayerPrefs.GetInt("BigBankRevelated",0) == 1 ? true : false;
		}
		set
		{
			CryptoPlayerPrefs.SetInt("BigBankRevelated",value == true ? 1 : 0);
		}
	}

	/// <summary>
	/// Reports the achievement at 100 once the balance reaches 10000 coins. It runs on every
	/// GameMoney write, spending included, and stays silent below the threshold.
	/// </summary>
	public static void MoneyAchievement()
	{
        if (GameMoney >= 10000)
            GooglePlayAchievements.ReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER",100f);
	}

    /// <summary>
    /// Shows the balance zero-padded to seven digits, so 1500 becomes 0001500. The other three
    /// Header overloads format the same way.
    /// </summary>
    public static void HeaderMoney(TextMesh text)
    {
        text.text = GameMoney.ToString("0000000");
    }
    public static void HeaderMoney(UILabel text)
    {
        text.text = GameMoney.ToString("0000000");
    }

    public static void HeaderDiamonds(TextMesh text)
    {
        text.text = GameDiamonds.ToString("0000000");
    }
    public static void HeaderDiamonds(UILabel text)
    {
        text.text = GameDiamonds.ToString("0000000");
    }


	/// <summary>
	/// Starts an asynchronous inventory query for all fourteen products. The result arrives through
	/// ProductList or SimpleError, and both of them detach these two handlers.
	/// </summary>
	public static void PurchaseData ()
	{
		string[] skuCodes;

		skuCodes = new string[14] {PKMoney01,PKMoney02,PKMoney03,PKAdventure,PKBen10,PKGumball,PKRegularShow,PKClarence,PKStevenUniverse,DoubleCoin,DoubleDiamond,PKDiamonds01,PKDiamonds02,PKDiamonds03};
		GoogleIABManager.queryInventorySucceededEvent += ProductList;
		GoogleIABManager.queryInventoryFailedEvent += SimpleError;
		GoogleIAB.queryInventory(skuCodes);
	}

	

	/// <summary>
	/// Handles a successful inventory query. Prices are cached for every returned SKU, consumables
	/// included, under the product id followed by "-Price". Ownership is recorded only for the
	/// doublers and character packs; coin and diamond packs fall through the switch.
	/// </summary>
	private static void ProductList (List<GooglePurchase> purchases, List<GoogleSkuInfo> skuinfo)
	{
		GoogleIABManager.queryInventorySucceededEvent -= ProductList;
		GoogleIABManager.queryInventoryFailedEvent -= SimpleError;
		// Clearing first drops products that the store no longer reports as owned.
		ExistingPurchases.Clear ();
		foreach (GoogleSkuInfo sku in skuinfo) {
			CryptoPlayerPrefs.SetString (sku.productId + "-Price", sku.price);
		}

		foreach (GooglePurchase purchase in purchases) {
			
			switch (purchase.productId) {
			case DoubleCoin:
				// The ContainsKey guard stops a product id that appears twice from throwing on
				// Add.
				if (!ExistingPurchases.ContainsKey (purchase.productId)) {
					ExistingPurchases.Add (purchase.productId, purchase.purchaseToken);
					
				}
				break;
			case DoubleDiamond:
				if (!ExistingPurchases.ContainsKey (purchase.productId)) {
					ExistingPurchases.Add (purchase.productId, purchase.purchaseToken);
					
				}
				break;
			case PKAdventure:
				if (!ExistingPurchases.ContainsKey (purchase.productId)) {
					ExistingPurchases.Add (purchase.productId, purchase.purchaseToken);
					
				}
				break;
			case PKBen10:
				if (!ExistingPurchases.ContainsKey (purchase.productId)) {
					ExistingPurchases.Add (purchase.productId, purchase.purchaseToken);
					
				}
				break;
			case PKGumball:
				if (!ExistingPurchases.ContainsKey (purchase.productId)) {
					ExistingPurchases.Add (purchase.productId, purchase.purchaseToken);
					
				}
				break;
			case PKRegularShow:
				if (!ExistingPurchases.ContainsKey (purchase.productId)) {
					ExistingPurchases.Add (purchase.productId, purchase.purchaseToken);
					
				}
				break;
			case PKClarence:
				if (!ExistingPurchases.ContainsKey (purchase.productId)) {
					ExistingPurchases.Add (purchase.productId, purchase.purchaseToken);
					
				}
				break;
			case PKStevenUniverse:
				if (!ExistingPurchases.ContainsKey (purchase.productId)) {
					ExistingPurchases.Add (purchase.productId, purchase.purchaseToken);
					
				}
				break;
			}
		}
		
	}

	

	/// <summary>
	/// Failure path of the inventory query. It only detaches the handlers, so ExistingPurchases and
	/// the cached prices keep their previous values.
	/// </summary>
	private static void SimpleError (string error)
	{
		GoogleIABManager.queryInventorySucceededEvent -= ProductList;
		GoogleIABManager.queryInventoryFailedEvent -= SimpleError;
	}

	/// <summary>
	/// Starts a store purchase for the given id with a fixed payload. The outcome comes through the
	/// store's events, and only exceptions thrown at call time are caught here and logged.
	/// </summary>
	public static void BuyMoreCoins (string code)
	{
		try
		{
			GoogleIAB.purchaseProduct(code,"PurchaseGood");
		}
		catch(System.Exception e)
		{
			Debug.Log("CAN'T PURCHASE BECAUSE: " + e.Message);
		}
	}

	/// <summary>
	/// Credits the reward for a product id. Coin packs add 1500, 4000 or 10000, so 2000 coins plus
	/// the second coin pack gives 6000. Diamond packs add 100, 900 or 3500. Unknown ids change
	/// nothing, and any exception is caught and logged as pending.
	/// </summary>
	public static void AddQuantity (string idCode)
	{
        try { 
		    switch (idCode) {
		    case PKMoney01:
			    GameMoney = GameMoney + 1500;
			    break;
		    case PKMoney02:
			    GameMoney = GameMoney + 4000;
			    break;
		    case PKMoney03:
			    GameMoney = GameMoney + 10000;
			    break;
		    case PKDiamonds01:
			    GameDiamonds = GameDiamonds + 100;
			    break;
		    case PKDiamonds02:
			    GameDiamonds = GameDiamonds + 900;
			    break;
		    case PKDiamonds03:
			    GameDiamonds = GameDiamonds + 3500;
			    break;
		    case DoubleCoin:
			    DoubleCoins = true;
			    break;
		    case DoubleDiamond:
			    DoubleDiamonds = true;
			    break;


		    // For character packs, the popup appears only when the pack is granted for the first
		    // time. After that, the header labels are refreshed when IM.Manager is set; otherwise
		    // Unchase is called on the customize and characters screens.
		    case PKGumball:

			    if(GumballPackStore())
					UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.Congratulations);

			    if(IM.Manager != null)
			    {
				    Money.HeaderMoney(IM.Manager.money);
				    Money.HeaderDiamonds(IM.Manager.diamonds);
			    }
			    else
			    {
				    UIManager.uiManager.uiCustomize.Unchase();
				    UIManager.uiManager.characters.Unchase();
			    }
				
			    break;
		    case PKAdventure:

			    if(AdventureTimePackStore())
                    UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.Congratulations);

			    if(IM.Manager != null)
			    {
				    Money.HeaderMoney(IM.Manager.money);
				    Money.HeaderDiamonds(IM.Manager.diamonds);
			    }
			    else
			    {
				    UIManager.uiManager.uiCustomize.Unchase();
				    UIManager.uiManager.characters.Unchase();
			    }
			    break;
		    case PKRegularShow:

			    if(RegularShowPackStore())
                    UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.Congratulations);

			    if(IM.Manager != null)
			    {
				    Money.HeaderMoney(IM.Manager.money);
				    Money.HeaderDiamonds(IM.Manager.diamonds);
			    }
			    else
			    {
					UIManager.uiManager.uiCustomize.Unchase();
					UIManager.uiManager.characters.Unchase();
			    }
			    break;
		    case PKBen10:

			    if(Ben10PackStore())
                    UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.Congratulations);

			    if(IM.Manager != null)
			    {
				    Money.HeaderMoney(IM.Manager.money);
				    Money.HeaderDiamonds(IM.Manager.diamonds);
			    }
			    else
			    {
					UIManager.uiManager.uiCustomize.Unchase();
					UIManager.uiManager.characters.Unchase();
			    }
			    break;
            case PKClarence:

                if(ClarencePackStore())
                    UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.Congratulations);

                if(IM.Manager != null)
                {
                    Money.HeaderMoney(IM.Manager.money);
                    Money.HeaderDiamonds(IM.Manager.diamonds);
                }
                else
                {
                    UIManager.uiManager.uiCustomize.Unchase();
                    UIManager.uiManager.characters.Unchase();
                }

                break;


            case PKStevenUniverse:

                if(StevenUniversePackStore())
                    UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.Congratulations);

                if(IM.Manager != null)
                {
                    Money.HeaderMoney(IM.Manager.money);
                    Money.HeaderDiamonds(IM.Manager.diamonds);
                }
                else
                {
                    UIManager.uiManager.uiCustomize.Unchase();
                    UIManager.uiManager.characters.Unchase();
                }

                break;

		    }
        }catch(System.Exception)
        {

            Debug.Log("PENDING TRANSACTION: " + idCode);
        }
	}

    /// <summary>
    /// Grants the pack once: if its GhostPrefs flag is already set, it returns false without
    /// changes. Otherwise it unlocks four characters locally and in CloudStorage and adds 1000
    /// coins and 500 diamonds.
    /// </summary>
    public static bool RegularShowPackStore()
    {
        if(System.Convert.ToBoolean(GhostPrefs.GetInt("RegularShowPackStore",0)))
            return false;


        CryptoPlayerPrefs.SetInt("Rigby",1);
        CryptoPlayerPrefs.SetInt("Skips",1);
        CryptoPlayerPrefs.SetInt("Muscle",1);
        CryptoPlayerPrefs.SetInt("Mordecai",1);
        CloudStorage.SetInt("Rigby",1);
        CloudStorage.SetInt("Skips",1);
        CloudStorage.SetInt("Muscle",1);
        CloudStorage.SetInt("Mordecai",1);
        GameMoney += 1000;
        GameDiamonds += 500;
        // The flag is written last, so an exception earlier in the grant leaves the pack grantable
        // again.
        GhostPrefs.SetInt("RegularShowPackStore",1);
        return true;
    }

	/// <summary>
	/// Unlocks the first RegularShowContent key still at 0 and records its position. With the first
	/// two keys already set, the third is unlocked and UnlockPack.index becomes 2. Returns false
	/// once all five are set.
	/// </summary>
	public static bool RegularShowContentPack()
	{
        for(int i = 0; i < RegularShowContent.Length; i ++)
        {
            if(GhostPrefs.GetInt(RegularShowContent[i],0) == 0)
            {
                GhostPrefs.SetInt(RegularShowContent[i],1);
                UnlockPack.index = i;
                return true;
            }
        }

		return false;
	}

    /// <summary>
    /// Same once-only grant, with its own four characters and its own flag.
    /// </summary>
    public static bool GumballPackStore()
    {
        if(System.Convert.ToBoolean(GhostPrefs.GetInt("GumballPackStore",0)))
            return false;

        CryptoPlayerPrefs.SetInt("Gumball",1);
        CryptoPlayerPrefs.SetInt("Penny",1);
        CryptoPlayerPrefs.SetInt("Darwin",1);
        CryptoPlayerPrefs.SetInt("Richard",1);
        CloudStorage.SetInt("Gumball",1);
        CloudStorage.SetInt("Penny",1);
        CloudStorage.SetInt("Darwin",1);
        CloudStorage.SetInt("Richard",1);
        GameMoney += 1000;
        GameDiamonds += 500;
        GhostPrefs.SetInt("GumballPackStore",1);
        return true;
    }

	/// <summary>
	/// Same first-unset-item rule, applied to GumballContent.
	/// </summary>
	public static bool GumballContentPack()
	{
        for(int i = 0; i < GumballContent.Length; i ++)
        {
            if(GhostPrefs.GetInt(GumballContent[i],0) == 0)
            {
                GhostPrefs.SetInt(GumballContent[i],1);
                UnlockPack.index = i;
                return true;
            }
        }

		return false;
	}

    /// <summary>
    /// Same once-only grant, with its own four characters and its own flag.
    /// </summary>
    public static bool AdventureTimePackStore()
    {
        if(System.Convert.ToBoolean(GhostPrefs.GetInt("AdventureTimePackStore",0)))
            return false;


        CryptoPlayerPrefs.SetInt("Marcelline",1);
        CryptoPlayerPrefs.SetInt("Jake",1);
        CryptoPlayerPrefs.SetInt("Princess",1);
        CryptoPlayerPrefs.SetInt("Finn",1);
        CloudStorage.SetInt("Marcelline",1);
        CloudStorage.SetInt("Jake",1);
        CloudStorage.SetInt("Princess",1);
        CloudStorage.SetInt("Finn",1);
        GameMoney += 1000;
        GameDiamonds += 500;
        GhostPrefs.SetInt("AdventureTimePackStore",1);
        return true;
    }

	/// <summary>
	/// Same first-unset-item rule, applied to AdventureTimeContent.
	/// </summary>
	public static bool AdventureTimeContentPack()
	{
        for(int i = 0; i < AdventureTimeContent.Length; i ++)
        {
            if(GhostPrefs.GetInt(AdventureTimeContent[i],0) == 0)
            {
                GhostPrefs.SetInt(AdventureTimeContent[i],1);
                UnlockPack.index = i;
                return true;
            }
        }

		return false;
	}

    /// <summary>
    /// Same once-only grant, with its own four characters and its own flag.
    /// </summary>
    public static bool Ben10PackStore()
    {
        if(System.Convert.ToBoolean(GhostPrefs.GetInt("Ben10PackStore",0)))
            return false;


        CryptoPlayerPrefs.SetInt("Kevin",1);
        CryptoPlayerPrefs.SetInt("Ben",1);
        CryptoPlayerPrefs.SetInt("Gwen",1);
        CryptoPlayerPrefs.SetInt("Rook",1);
        CloudStorage.SetInt("Kevin",1);
        CloudStorage.SetInt("Ben",1);
        CloudStorage.SetInt("Gwen",1);
        CloudStorage.SetInt("Rook",1);
        GameMoney += 1000;
        GameDiamonds += 500;
        GhostPrefs.SetInt("Ben10PackStore",1);
        return true;
    }

	/// <summary>
	/// Same first-unset-item rule, applied to Ben10Content.
	/// </summary>
	public static bool Ben10ContentPack()
	{
        for(int i = 0; i < Ben10Content.Length; i ++)
        {
            if(GhostPrefs.GetInt(Ben10Content[i],0) == 0)
            {
                GhostPrefs.SetInt(Ben10Content[i],1);
                UnlockPack.index = i;
                return true;
            }
        }

		return false;
	}

    /// <summary>
    /// Same once-only grant, but with three characters instead of four.
    /// </summary>
    public static bool ClarencePackStore()
    {
        if(System.Convert.ToBoolean(GhostPrefs.GetInt("ClarencePackStore",0)))
            return false;

        CryptoPlayerPrefs.SetInt("Clarence",1);
        CryptoPlayerPrefs.SetInt("Sumo",1);
        CryptoPlayerPrefs.SetInt("Jeff",1);
        CloudStorage.SetInt("Clarence",1);
        CloudStorage.SetInt("Sumo",1);
        CloudStorage.SetInt("Jeff",1);
        GameMoney += 1000;
        GameDiamonds += 500;
        GhostPrefs.SetInt("ClarencePackStore",1);
        return true;
    }

    /// <summary>
    /// Same once-only grant, with its own four characters and its own flag.
    /// </summary>
    public static bool StevenUniversePackStore()
    {
        if(System.Convert.ToBoolean(GhostPrefs.GetInt("StevenUniversePackStore",0)))
            return false;

        CryptoPlayerPrefs.SetInt("Steven",1);
        CryptoPlayerPrefs.SetInt("Amatist",1);
        CryptoPlayerPrefs.SetInt("Garnett",1);
        CryptoPlayerPrefs.SetInt("Pearl",1);
        CloudStorage.SetInt("Steven",1);
        CloudStorage.SetInt("Amatist",1);
        CloudStorage.SetInt("Garnett",1);
        CloudStorage.SetInt("Pearl",1);
        GameMoney += 1000;
        GameDiamonds += 500;
        GhostPrefs.SetInt("StevenUniversePackStore",1);
        return true;
    }

	/// <summary>
	/// Maps an entered code to a reward. Four codes each unlock the next item of one content pack,
	/// and the fifth sets T4-Unlocked once. It returns true only when something new was unlocked;
	/// unknown codes and exhausted packs give false.
	/// </summary>
	public static bool UnlockPacksWithCode(string code)
	{
		bool wasUnlocked = false;

		switch (code)
		{
		case "158601":
			wasUnlocked = AdventureTimeContentPack();
			break;
		case "158602":
			wasUnlocked = GumballContentPack();
			break;
		case "158603":
			wasUnlocked = Ben10ContentPack();
			break;
		case "158604":
			wasUnlocked = RegularShowContentPack();
			break;
		case "158605":
			if(GhostPrefs.GetInt("T4-Unlocked",0) != 1)
			{
				GhostPrefs.SetInt("T4-Unlocked",1);
				wasUnlocked = true;
			}
			else
				wasUnlocked = false;
			break;
		}

		return wasUnlocked;
	}


	/// <summary>
	/// If the doubler is already owned, it reports that through BuyDoubleFail and stops. Otherwise
	/// it attaches the purchase handlers and starts the purchase, whose outcome reaches buySuccess
	/// or buyFail.
	/// </summary>
	public static void BuyDoubleCoins()
	{
		if(DoubleCoins)
		{
			BuyDoubleFail.Invoke("The user already have this propiety");
			return;
		}

		GoogleIABManager.purchaseSucceededEvent += buySuccess;
		GoogleIABManager.purchaseFailedEvent += buyFail;
		
		GoogleIAB.purchaseProduct(DoubleCoin,"PurchaseGood");
	}

	/// <summary>
	/// Same flow as BuyDoubleCoins, for the diamond doubler.
	/// </summary>
	public static void BuyDoubleDiamonds()
	{
		if(DoubleDiamonds)
		{
			BuyDoubleFail.Invoke("The user already have this propiety");
			return;
		}

		GoogleIABManager.purchaseSucceededEvent += buySuccess;
		GoogleIABManager.purchaseFailedEvent += buyFail;
		
		GoogleIAB.purchaseProduct(DoubleDiamond,"PurchaseGood");
	}


	/// <summary>
	/// Detaches both handlers first, then sets the matching flag in GhostPrefs and through the
	/// property setter, which also updates CloudStorage. BuyDoubleSuccess is raised with the
	/// product id even when the id matches neither case.
	/// </summary>
	private static void buySuccess (GooglePurchase prod)
	{
		GoogleIABManager.purchaseSucceededEvent -= buySuccess;
		GoogleIABManager.purchaseFailedEvent -= buyFail;
		
		switch (prod.productId) 
		{
			case DoubleCoin:
					 GhostPrefs.SetInt("DoubleCoins",1);
					  DoubleCoins = true;
				break;
			case DoubleDiamond:
					GhostPrefs.SetInt("DoubleDiamonds",1);
					 DoubleDiamonds = true;
				break;
		}

		BuyDoubleSuccess.Invoke(prod.productId);
		
		
	}

	/// <summary>
	/// Forwards the store's error text to BuyDoubleFail listeners, then detaches both purchase
	/// handlers.
	/// </summary>
	private static void buyFail(string error,int fire = 0)
	{
        BuyDoubleFail.Invoke(error);
		GoogleIABManager.purchaseSucceededEvent -= buySuccess;
		GoogleIABManager.purchaseFailedEvent -= buyFail;
		
	}
}
