using UnityEngine;

public class BuyDiamondsPopUp : MonoBehaviour
{
	static BuyDiamondsPopUp instance;

	public void Setup()
	{
		instance = this;
		gameObject.SetActive(false);
	}

	public static void Show()
	{
		// pending: show the not-enough-diamonds pop-up
	}
}
