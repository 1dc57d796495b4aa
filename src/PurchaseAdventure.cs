/*
 * Unlocks a tournament with diamonds and offers three diamond packs for in-app purchase. Show
 * records the price, fills the price labels and opens the pop-up, and OnClickPurchase spends
 * diamonds when the balance covers that price. While enabled, the component listens for billing
 * success and failure events and blocks swiping. OnDisable unsubscribes, keeps swiping blocked
 * only if a purchase just went through, and then resets that flag. Each pack button routes through
 * the parental-control pop-up.
 */
using UnityEngine;

/// <summary>
/// Purchase adventure.
/// </summary>
public class PurchaseAdventure : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Pop Up.
    /// </summary>
    [SerializeField]
    private UIPopUp popUp;
    /// <summary>
    /// Tournament control.
    /// </summary>
    [SerializeField]
    private TournamentControl tournControl;

    /// <summary>
    /// Tournament price.
    /// </summary>
    [SerializeField]
    private UILabel txUpgradePrice;

    /// <summary>
    /// Package 1 label.
    /// </summary>
    [SerializeField]
    private UILabel txPack1;
    /// <summary>
    /// Pack 2 label.
    /// </summary>
    [SerializeField]
    private UILabel txPack2;
    /// <summary>
    /// Pack 3 label.
    /// </summary>
    [SerializeField]
    private UILabel txPack3;

    /// <summary>
    /// Tournament price variable.
    /// </summary>
    int tournamentPrice;
    /// <summary>
    /// Purchased
    /// </summary>
    bool purchased = false;
    #endregion
    #region Awake & Update
    /// <summary>
    /// Show the specified price.
    /// </summary>
    /// <param name="price">Price.</param>
    public void Show(int price)
    {
        // Stored for OnClickPurchase, which compares the balance against it and subtracts it.
        tournamentPrice = price;
        txUpgradePrice.text = price.ToString();

        // Store fills each pack label with the price for its product identifier.
        Store.SetInAppPrice(txPack1, "com.elrador.cnrace.diamondspack1");
        Store.SetInAppPrice(txPack2, "com.elrador.cnrace.diamondspack2");
        Store.SetInAppPrice(txPack3, "com.elrador.cnrace.diamondspack3");

        popUp.Show();
    }
    #endregion
    #region Main Methods
    /// <summary>
    /// Click purchase button.
    /// </summary>
    public void OnClickPurchase()
    {
        // For example, with 150 diamonds and a price of 100, the balance drops to 50, the
        // tournament unlocks and the pop-up closes. With 90 diamonds, only the NoDiamonds message
        // appears.
        if (Money.GameDiamonds >= tournamentPrice)
        {
            Money.GameDiamonds -= tournamentPrice;
            this.tournControl.UnlockAction();
            // Read by OnDisable when the pop-up closes, which then leaves Swipe.BlockSwipe set.
            this.purchased = true;
            UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.Congratulations);
            Money.HeaderDiamonds(IM.Manager.diamonds);
            // The unlock animation is scheduled on the tournament control for 1.5 seconds after
            // the pop-up's hide duration, so it starts after the pop-up is gone.
            this.tournControl.Invoke("UnlockAnimation", this.popUp.time + 1.5f);
            this.popUp.Hide();
        }
        else
        {
            UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.NoDiamonds);
        }
    }

    /// <summary>
    /// Purchase package 1.
    /// </summary>
    public void OnClickPack1()
    {
        // Sends the product identifier to the parental-control pop-up with no callback; the other
        // two pack buttons do the same.
        UIParentalControl.Show("com.elrador.cnrace.diamondspack1", null);
    }

    /// <summary>
    /// Purchase package 2.
    /// </summary>
    public void OnClickPack2()
    {
        UIParentalControl.Show("com.elrador.cnrace.diamondspack2", null);
    }

    /// <summary>
    /// Purchase package 3.
    /// </summary>
    public void OnClickPack3()
    {
        UIParentalControl.Show("com.elrador.cnrace.diamondspack3", null);
    }

    /// <summary>
    /// Set listeners events.
    /// </summary>
    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the handlers attached only while
        // the pop-up is enabled and prevents duplicate subscriptions.
        GoogleIABManager.purchaseSucceededEvent += SuccesTransaction;
        GoogleIABManager.purchaseFailedEvent += FailTransaction;
        Swipe.BlockSwipe = true;
    }

    /// <summary>
    /// Destroy listener events.
    /// </summary>
    void OnDisable()
    {
        GoogleIABManager.purchaseSucceededEvent -= SuccesTransaction;
        GoogleIABManager.purchaseFailedEvent -= FailTransaction;
        if (purchased == false) Swipe.BlockSwipe = false;
        purchased = false;
    }

    /// <summary>
    /// Successfull purchase.
    /// </summary>
    /// <param name="Transaction">Purchase info.</param>
    void SuccesTransaction(GooglePurchase Transaction)
    {
        // Hides the loader before crediting the product identifier from the purchase.
        UIManager.Loader(false);
        this.OnTransactionSucces(Transaction.productId);
    }


    /// <summary>
    /// On successufull purchase.
    /// </summary>
    /// <param name="id">Indentifier.</param>
    private void OnTransactionSucces(string id)
    {
        int moneyGained = 0;
        string moneyType = string.Empty;

        switch (id)
        {
            case "com.elrador.cnrace.coinspack1":
                moneyType = "Coins";
                moneyGained = 5000;
                break;
            case "com.elrador.cnrace.coinspack2":
                moneyType = "Coins";
                moneyGained = 12000;
                break;
            case "com.elrador.cnrace.coinspack3":
                moneyType = "Coins";
                moneyGained = 25000;
                break;

            case "com.elrador.cnrace.diamondspack1":
                moneyType = "Diamonds";
                moneyGained = 1000;
                break;
            case "com.elrador.cnrace.diamondspack2":
                moneyType = "Diamonds";
                moneyGained = 2000;
                break;
            case "com.elrador.cnrace.diamondspack3":
                moneyType = "Diamonds";
                moneyGained = 3000;
                break;
        }
        // The product identifier is credited through Money, and the diamond header is then
        // refreshed from IM.Manager.
        Money.AddQuantity(id);
        Money.HeaderDiamonds(IM.Manager.diamonds);
        UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.BuySuccefull);
    }

    /// <summary>
    /// Failled transaction.
    /// </summary>
    /// <param name="error">Error msg.</param>
    void FailTransaction(string error, int fire = 0)
    {
        // A failure hides the loader and shows the BuyFailed message; the error text is not
        // displayed.
        UIManager.Loader(false);
        UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.BuyFailed);
    }
    #endregion
}
