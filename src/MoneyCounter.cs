/*
 * Shows the coin total. money is captured from Money.GameMoney at Start, and each GM.GotCoin shows
 * that amount plus the main car's primaryCoin, so 100 + 7 gives "000107".
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyCounter : MonoBehaviour
{
	[SerializeField]
	private Text text;

	private int money;

	private void Start()
	{
		SetMoneyText(money = Money.GameMoney);
		GM.GotCoin += (c) =>
		{
			SetMoneyText(GM.mainCar.primaryCoin + money);
		};
	}

	private void SetMoneyText(int m)
	{
		text.gameObject.SetActive(false);
		text.text = string.Empty;
		text.gameObject.SetActive(true);
		text.text = m.ToString("000000").Trim();
		text.SetAllDirty();
	}
}
