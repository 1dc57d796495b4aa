/*
 * Runs the in-game store popup. On enable it subscribes to the billing manager's purchase events,
 * fills price labels from cached values, marks packs already bought and opens the coins tab; on
 * disable it unsubscribes and lets swiping resume. Buy buttons pass a product id to the
 * parental-control popup. Live purchase events and the restore button both end in
 * OnTransactionSuccess, which credits the product, marks a pack as owned and refreshes the money
 * display. Setup must run before the static ShowStore, because it stores the instance that
 * ShowStore uses.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

[RequireComponent(typeof(UIPopUp))]
public class Store : MonoBehaviour {
  /// <summary>
  /// One value per store tab; SelectStoreArea enlarges the matching tab button and activates only
  /// that tab's content area.
  /// </summary>
  enum StoreZone
  {
    Coins,
    Diamonds,
    Packs
  }

  [SerializeField] GameObject areaCoins;
  [SerializeField] GameObject areaDiamonds;
  [SerializeField] GameObject areaPacks;

  [SerializeField] UIButton btnCoins;
  [SerializeField] UIButton btnDiamonds;
  [SerializeField] UIButton btnPacks;

  [SerializeField] UILabel txPriceCoins1;
  [SerializeField] UILabel txPriceCoins2;
  [SerializeField] UILabel txPriceCoins3;

  [SerializeField] UILabel txPriceDiamonds1;
  [SerializeField] UILabel txPriceDiamonds2;
  [SerializeField] UILabel txPriceDiamonds3;

  [SerializeField] UILabel txPriceAdv;
  [SerializeField] UILabel txPriceBen10;
  [SerializeField] UILabel txPriceRegular;
  [SerializeField] UILabel txPriceGumball;
  [SerializeField] UILabel txPriceClarence;
  [SerializeField] UILabel txPriceStevenUniverse;

  /// <summary>
  /// Static, so the price labels are filled once and later enables skip SetPrices; OnDestroy clears
  /// it so a newly created store fills its own labels again.
  /// </summary>
  static bool SetupPrices;

  /// <summary>
  /// The instance ShowStore calls into; it stays null until Setup runs, so Setup is a precondition
  /// of ShowStore.
  /// </summary>
  static Store store = null;
  UIPopUp popUp;

  static Dictionary<string, int> hy;

  public void Setup()
  {
    store = this;
    // RequireComponent on the class puts a UIPopUp on the same object, so this lookup has a
    // component to return.
    popUp = store.GetComponent<UIPopUp>();
  }
  public static void ShowStore()
  {
    store.Show();
  }

  #region " Unity Methods "
  public void Show()
  {
    popUp.Show(0f);
  }
  void OnEnable()
  {
    // Handlers are added on each enable and removed in OnDisable, so purchase results reach the
    // store only while it is active and aren't handled twice.
    GoogleIABManager.purchaseSucceededEvent += SuccessTransaction;
    GoogleIABManager.purchaseFailedEvent += FailTransaction;
    SetPrices();
    ValidatePurchasedPackages();
    // Each opening starts on the coins tab, whatever tab was shown last.
    SelectStoreArea(StoreZone.Coins);
    // Swiping stays blocked while the store is open; OnDisable sets the flag back to false.
    Swipe.BlockSwipe = true;
  }
  #endregion

  #region " Prices "
  void SetPrices()
  {
    if (SetupPrices)
      return;

    SetInAppPrice(txPriceCoins1, "com.elrador.cnrace.coinspack1");
    SetInAppPrice(txPriceCoins2, "com.elrador.cnrace.coinspack2");
    SetInAppPrice(txPriceCoins3, "com.elrador.cnrace.coinspack3");

    SetInAppPrice(txPriceDiamonds1, "com.elrador.cnrace.diamondspack1");
    SetInAppPrice(txPriceDiamonds2, "com.elrador.cnrace.diamondspack2");
    SetInAppPrice(txPriceDiamonds3, "com.elrador.cnrace.diamondspack3");

    SetInAppPrice(txPriceAdv, "com.elrador.cnrace.adventuretimepack");
    SetInAppPrice(txPriceBen10, "com.elrador.cnrace.ben10pack");
    SetInAppPrice(txPriceRegular, "com.elrador.cnrace.regularshowpack");
    SetInAppPrice(txPriceGumball, "com.elrador.cnrace.gumballpack");
    SetInAppPrice(txPriceClarence, "com.elrador.cnrace.clarencepack");
    SetInAppPrice(txPriceStevenUniverse, "com.elrador.cnrace.stevenuniversepack");

    SetupPrices = true;
  }
  void ValidatePurchasedPackages()
  {
    // A pack whose flag is 1 in CryptoPlayerPrefs is shown as owned. The pack root is two levels
    // above its price label, and PackagePurchased looks for the buy button and the purchased
    // marker there.
    if (CryptoPlayerPrefs.GetInt("GumballPackStore", 0) == 1)
    {
      PackagePurchased(txPriceGumball.transform.parent.parent);
    }
    if (CryptoPlayerPrefs.GetInt("AdventureTimePackStore", 0) == 1)
    {
      PackagePurchased(txPriceAdv.transform.parent.parent);
    }
    if (CryptoPlayerPrefs.GetInt("Ben10PackStore", 0) == 1)
    {
      PackagePurchased(txPriceBen10.transform.parent.parent);
    }
    if (CryptoPlayerPrefs.GetInt("RegularShowPackStore", 0) == 1)
    {
      PackagePurchased(txPriceRegular.transform.parent.parent);
    }
    if (CryptoPlayerPrefs.GetInt("ClarencePackStore", 0) == 1)
    {
      PackagePurchased(txPriceClarence.transform.parent.parent);
    }
    if (CryptoPlayerPrefs.GetInt("StevenUniversePackStore", 0) == 1)
    {
      PackagePurchased(txPriceStevenUniverse.transform.parent.parent);
    }
  }
  /// <summary>
  /// Expects _pack to have direct children named btnBuyStorePack and PackagePurchased. It hides the
  /// first and shows the second.
  /// </summary>
  void PackagePurchased(Transform _pack)
  {
    NGUITools.SetActive(_pack.FindChild("btnBuyStorePack").gameObject, false);
    NGUITools.SetActive(_pack.FindChild("PackagePurchased").gameObject, true);
  }
  /// <summary>
  /// The cache key is the product id followed by "-Price". When that key is missing the label keeps
  /// whatever text it already has.
  /// </summary>
  public static void SetInAppPrice(UILabel lbl, string id)
  {
    if (CryptoPlayerPrefs.HasKey(id + "-Price"))
    {
      lbl.text = CryptoPlayerPrefs.GetString(id + "-Price");
    }
  }
  /// <summary>
  /// Same cached-price lookup, for a Unity UI Text instead of an NGUI label.
  /// </summary>
  public static void SetInAppPrice(UnityEngine.UI.Text lbl, string id)
  {
    if (CryptoPlayerPrefs.HasKey(id + "-Price"))
    {
      lbl.text = CryptoPlayerPrefs.GetString(id + "-Price");
    }
  }
  #endregion

  #region " Button Triggers "
  public void OnClickAreaCoins()
  {
    SelectStoreArea(StoreZone.Coins);
  }
  public void OnClickAreaDiamonds()
  {
    SelectStoreArea(StoreZone.Diamonds);
  }
  public void OnClickAreaPacks()
  {
    SelectStoreArea(StoreZone.Packs);
  }
  void SelectStoreArea(StoreZone sz)
  {
    // The chosen tab's button scales to 1.4 over 0.15 s while the other two return to 1. For
    // example, picking Packs grows btnPacks to 1.4 and shrinks btnCoins and btnDiamonds to 1.
    LeanTween.scale(btnCoins.gameObject, (sz == StoreZone.Coins ? Vector3.one * 1.4f : Vector3.one), .15f);
    LeanTween.scale(btnDiamonds.gameObject, (sz == StoreZone.Diamonds ? Vector3.one * 1.4f : Vector3.one), .15f);
    LeanTween.scale(btnPacks.gameObject, (sz == StoreZone.Packs ? Vector3.one * 1.4f : Vector3.one), .15f);

    NGUITools.SetActive(areaCoins, sz == StoreZone.Coins);
    NGUITools.SetActive(areaDiamonds, sz == StoreZone.Diamonds);
    NGUITools.SetActive(areaPacks, sz == StoreZone.Packs);
  }

  public void OnClickCoins1()
  {
    // No purchase starts here; the product id goes to the parental-control popup, with no
    // callback.
    UIParentalControl.Show("com.elrador.cnrace.coinspack1", null);
  }
  public void OnClickCoins2()
  {
    UIParentalControl.Show("com.elrador.cnrace.coinspack2", null);
  }
  public void OnClickCoins3()
  {
    UIParentalControl.Show("com.elrador.cnrace.coinspack3", null);
  }

  public void OnClickDiamonds1()
  {
    UIParentalControl.Show("com.elrador.cnrace.diamondspack1", null);
  }
  public void OnClickDiamonds2()
  {
    UIParentalControl.Show("com.elrador.cnrace.diamondspack2", null);
  }
  public void OnClickDiamonds3()
  {
    UIParentalControl.Show("com.elrador.cnrace.diamondspack3", null);
  }

  //***************************
  //   Buy Packs Callbacks
  //***************************
  public void OnClickAdventurePack()
  {
    // When the stored flag for this pack is 1 the click does nothing.
    if (GhostPrefs.GetInt("AdventureTimePackStore", 0) == 1)
      return;
    UIParentalControl.Show("com.elrador.cnrace.adventuretimepack", null);
  }
  public void OnClickBen10()
  {
    if (GhostPrefs.GetInt("Ben10PackStore", 0) == 1)
      return;
    UIParentalControl.Show("com.elrador.cnrace.ben10pack", null);
  }
  public void OnClickGumballPack()
  {
    if (GhostPrefs.GetInt("GumballPackStore", 0) == 1)
      return;
    UIParentalControl.Show("com.elrador.cnrace.gumballpack", null);
  }
  public void OnClickRegularShowPack()
  {
    if (GhostPrefs.GetInt("RegularShowPackStore", 0) == 1)
      return;
    UIParentalControl.Show("com.elrador.cnrace.regularshowpack", null);
  }
  public void OnClickClarencePack()
  {
    if (GhostPrefs.GetInt("ClarencePackStore", 0) == 1)
      return;
    UIParentalControl.Show("com.elrador.cnrace.clarencepack", null);
  }
  public void OnClickStevenPack()
  {
    if (GhostPrefs.GetInt("StevenUniversePackStore", 0) == 1)
      return;
    UIParentalControl.Show("com.elrador.cnrace.stevenuniversepack", null);
  }

  public void OnClickRestore()
  {
    // Replays each key of Money.ExistingPurchases through OnTransactionSuccess. Each listed
    // product therefore goes through Money.AddQuantity, gets its pack marked if it is a pack, and
    // shows a success message.
    if (Money.ExistingPurchases.Count > 0)
    {
      foreach (KeyValuePair<string, string> id in Money.ExistingPurchases)
      {
        OnTransactionSuccess(id.Key);
      }
    }
  }
  #endregion

  #region " Money Callbacks "
  void SuccessTransaction(GooglePurchase transaction)
  {
    OnTransactionSuccess(transaction.productId);
  }
  void FailTransaction(string error, int i = 0)
  {
    // Hides the loading indicator and shows the predefined buy-failed message.
    UIManager.Loader(false);
    UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.BuyFailed);
  }
  void OnTransactionSuccess(string id)
  {
    UIManager.Loader(false);
    // The product is credited before anything else. Coin and diamond ids match no case below, so
    // they get only this credit and the display refresh.
    Money.AddQuantity(id);
    switch (id)
    {
      case "com.elrador.cnrace.adventuretimepack":
        PackagePurchased(txPriceAdv.transform.parent.parent);
        break;

      case "com.elrador.cnrace.ben10pack":
        PackagePurchased(txPriceBen10.transform.parent.parent);
        break;
      case "com.elrador.cnrace.stevenuniversepack":
        PackagePurchased(txPriceStevenUniverse.transform.parent.parent);
        break;
      case "com.elrador.cnrace.clarencepack":
        PackagePurchased(txPriceClarence.transform.parent.parent);
        break;
      case "com.elrador.cnrace.regularshowpack":
        PackagePurchased(txPriceRegular.transform.parent.parent);
        break;
      case "com.elrador.cnrace.gumballpack":
        PackagePurchased(txPriceGumball.transform.parent.parent);
        break;
    }

    // Refreshes the money shown on screen. It goes through the UI manager when one exists, or else
    // pushes IM.Manager's money and diamonds into the header; with neither present, nothing is
    // refreshed.
    if (UIManager.uiManager != null)
    {
      UIManager.uiManager.ShowEconomy();
    }
    else
    {
      if (IM.Manager != null)
      {
        Money.HeaderMoney(IM.Manager.money);
        Money.HeaderDiamonds(IM.Manager.diamonds);
      }
    }
    UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.BuySuccefull);
  }
  #endregion

  #region "Unity Methods "
  void OnDisable()
  {
    // Removes the same handlers OnEnable added and lets swiping resume.
    GoogleIABManager.purchaseSucceededEvent -= SuccessTransaction;
    GoogleIABManager.purchaseFailedEvent -= FailTransaction;
    Swipe.BlockSwipe = false;
  }
  void OnDestroy()
  {
    // Clears the static flag so the next store instance fills its price labels.
    SetupPrices = false;
  }
  #endregion
}
