using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-race offer of the three diamond packs, shown when a turbo cannot be paid; a pack is bought
/// behind the parental quiz, and the result is told by the simple in-race pop-up.
/// </summary>
public class BuyDiamondsPopUp : MonoBehaviour
{
	static BuyDiamondsPopUp instance;

	static readonly string[] packs = { Money.PKDiamonds01, Money.PKDiamonds02, Money.PKDiamonds03 };

	[SerializeField]
	private Animator anim;
	[SerializeField]
	private Text[] prices;
	[SerializeField]
	private GameObject loading;

	public void Setup()
	{
		instance = this;
		gameObject.SetActive(false);
		for (int i = 0; i < prices.Length; i++)
			Store.SetInAppPrice(prices[i], packs[i]);
	}

	public static void Show()
	{
		instance.gameObject.SetActive(true);
		instance.anim.ResetTrigger("Hide");
		instance.anim.SetTrigger("Show");
		instance.loading.SetActive(false);
	}

	public void OnBuyPack1() { Buy(packs[0]); }
	public void OnBuyPack2() { Buy(packs[1]); }
	public void OnBuyPack3() { Buy(packs[2]); }

	void Buy(string pack)
	{
		loading.SetActive(true);
		ParentaslControlPopUpIngame.Show((bool activated) =>
		{
			if (!activated)
			{
				loading.SetActive(false);
				return;
			}
			GoogleIABManager.purchaseSucceededEvent += Bought;
			GoogleIABManager.purchaseFailedEvent += Failed;
			Money.BuyMoreCoins(pack);
		});
	}

	void Bought(GooglePurchase purchase)
	{
		GoogleIABManager.purchaseSucceededEvent -= Bought;
		GoogleIABManager.purchaseFailedEvent -= Failed;
		Money.AddQuantity(purchase.productId);
		if (GM.mainCar.changeSecondaryCoin != null)
			GM.mainCar.changeSecondaryCoin();
		SimplePopUpInGame.Show(SimplePopUpInGame.Message.DiamondsBought);
		Hide();
	}

	void Failed(string error, int code)
	{
		GoogleIABManager.purchaseSucceededEvent -= Bought;
		GoogleIABManager.purchaseFailedEvent -= Failed;
		loading.SetActive(false);
		SimplePopUpInGame.Show(SimplePopUpInGame.Message.DiamondsError);
	}

	/// <summary>
	/// Back to the pause menu the turbo opened, where the race goes on.
	/// </summary>
	public void Hide()
	{
		anim.SetTrigger("Hide");
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		GoogleIABManager.purchaseSucceededEvent -= Bought;
		GoogleIABManager.purchaseFailedEvent -= Failed;
	}
}
