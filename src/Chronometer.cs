/*
 * Shows the race's running time every frame and freezes the final value when EndRace fires.
 * GetTimeString writes into one static buffer that other screens also call, so every caller shares
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Chronometer : MonoBehaviour { 
	
	[SerializeField] Text text;

	static System.Text.StringBuilder msg = new System.Text.StringBuilder("00:00:00");
	
	void Start(){ 
		// Resets the shared buffer, so the colon separators at indexes 2 and 5 are always present.
		msg = new System.Text.StringBuilder("00:00:00");
		GM.EndRace+= Endrace;
	}
	
	void OnDestroy(){ 
		GM.EndRace-= Endrace;
	}
	
	void LateUpdate () { 
		text.gameObject.SetActive(false);
		text.text = string.Empty;
		text.gameObject.SetActive(true);
		text.text = GetTimeString(GM.runningTime).Trim();
		text.SetAllDirty();
	}
	
	void Endrace(){ 
		enabled = false;
		text.text = GetTimeString(GM.runningTime);
	}
	
	public static char IntToChar(int num)
	{ 
		switch(num)
		{ 
		case 0: return '0';
		case 1: return '1';
		case 2: return '2';
		case 3: return '3';
		case 4: return '4';
		case 5: return '5';
		case 6: return '6';
		case 7: return '7';
		case 8: return '8';
		case 9: return '9';
		// Out-of-range digits, such as those from negative times or minutes of 100 or more, fall
		// back to '0'.
		default: return '0';
		} 
	}
	
	public static string GetTimeString(float time)
	{
		int min = (int)(time / 60);
		int sec = (int)(time % 60);
		// The fraction of a second is scaled to 0–59, not hundredths: 72.5 s gives min 1, sec 12
		// and mil 29.5, so "01:12:29".
		float mil = (time - (int)time ) *59;
		// Minutes above 99 show only their last digit, after a 0: 123 shows as "03".
		msg[0] = IntToChar(min / 10);
		msg[1] = IntToChar(min % 10);
		msg[3] = IntToChar(sec / 10);
		msg[4] = IntToChar(sec % 10);
		msg[6] = IntToChar((int)((mil) / 10));
		msg[7] = IntToChar((int)((mil) % 10));		    
		
		return msg.ToString();
	}
} 
