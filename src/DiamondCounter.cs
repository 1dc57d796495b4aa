/*
 * Shows the game's diamond total as six zero-padded digits, for example 42 shows as "000042". It
 * refreshes at start and whenever the main car gains or changes secondary coins.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondCounter : MonoBehaviour {
	
	[SerializeField] Text text;
	
	void Start () {
		GM.mainCar.gotSecondaryCoin += (quantity, obj)=>{
			Change();
		};
		GM.mainCar.changeSecondaryCoin += Change;
		Change();
	}
	
	void Change(){
		text.gameObject.SetActive(false);
		text.text = string.Empty;
		text.gameObject.SetActive(true);
		text.text = Money.GameDiamonds.ToString("000000").Trim();
		text.SetAllDirty();
	}
}
