/*
 * Puts a multiplication question in front of a purchase. Show stores the purchase id and an
 * optional callback and poses a random product. A wrong answer closes the pop-up after a delay. A
 * right answer checks the connection, then runs the callback or starts the coin purchase. Setup
 * must run first to set the static instance.
 */
using UnityEngine;

[RequireComponent( typeof(UIPopUp) )]
public class UIParentalControl : MonoBehaviour {
	static UIParentalControl parental;
	[SerializeField] UILabel mathOperation;
	[SerializeField] UILabel userResult;
	[SerializeField] GameObject errorBadge;
	[SerializeField] GameObject acceptButton;
	UIPopUp popUp;
	TouchScreenKeyboard keyboard;
	System.Action CallBack;
	string PurchaseId;
	int value1, value2, result;
	bool CanTouchKeyboard;


	public void Setup(){
		parental = this;
		popUp = parental.GetComponent<UIPopUp>();
	}

	public static void Show(string purchaseId, System.Action callback = null){
		parental.PurchaseId = purchaseId;
		parental.CallBack = callback;
		parental.OnShow();
	}

	void OnShow(){
		// Integer Random.Range excludes the upper bound, so each factor is 1 to 9; for 7 and 8 the
		// label reads "7x8" and the expected answer is "56".
		value1 = Random.Range(1, 10);
		value2 = Random.Range(1, 10);
		result = (value1 * value2);
		mathOperation.text = value1 + "x" + value2;
		userResult.text = string.Empty;
		CanTouchKeyboard = true;
		keyboard = null;
		NGUITools.SetActive(acceptButton, true);
		NGUITools.SetActive(errorBadge, false);
		popUp.Show();
	}

	void Update(){
		if(keyboard != null && keyboard.active){
			userResult.text = keyboard.text;
		}
	}



	public void OnClickKeyboard(){
		if(!CanTouchKeyboard) return;
		keyboard = TouchScreenKeyboard.Open(userResult.text, TouchScreenKeyboardType.NumberPad);
	}

	public void OnClickAccept(){
		// Stops OnClickKeyboard from reopening the keyboard once an answer is given, until the
		// next OnShow.
		CanTouchKeyboard = false;
		if(userResult.text.Trim() == result.ToString()){
			AnswerSuccess();
		}else{
			NGUITools.SetActive(acceptButton, false);
			NGUITools.SetActive(errorBadge, true);
			// The error badge stays up for 2 seconds before AnswerFail closes the pop-up.
			Invoke("AnswerFail", 2);
		}
	}

	void AnswerSuccess(){

		StartCoroutine(UIManager.CheckInternet(() => { 
		       popUp.Hide();
		       // The callback is cleared after use, so a later Show without one takes the purchase
		       // path.
		       if (CallBack != null) {
                    CallBack();
                    CallBack = null;
               } else {
                    UIManager.Loader(true);
                    Money.BuyMoreCoins(PurchaseId);
               }
		},
		() => { 
			popUp.Hide();
			UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.NoInternet);
		}));
	}

	void AnswerFail(){
		popUp.Hide();
	}
}
