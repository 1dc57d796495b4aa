/*
 * Runs the end-of-race results screen. Setup hides the screen and waits for EndScore. OnEndScore
 * then shows the table, writes the final time and staggers the scale-in animations, while two
 * coroutines count coins and diamonds upward. Continue slides away and loads the main UI after 0.5
 * s. The double button shows a loading indicator and blocks itself, then Bought2X runs a second
 * count that doubles the earned coins, or Fail2X unblocks the button. The money field passes the
 * coins earned this race from CountCoins to CountCoins2X.
 */
using UnityEngine;
using System.Collections;

public class EndChallengeGUI : MonoBehaviour {
	public GameObject table;
	public TextMesh nameUser;
	public TextMesh nameAdv;
	public TextMesh[] timeAdv;
	public TextMesh[] timeuser;
	public TextMesh[] coins;
	public TextMesh[] diamonds;
	
	public BasicButton buttonDouble;
	public BasicButton buttonContinue;
	
	public SpriteRenderer badge;
	public Sprite winnerBadge;
	
	public SpriteRenderer position;
	public Sprite[] numbers;
	
	public ParticleSystem particles;
	
	public Renderer simpleCoin;
	public Renderer doubleCoin;
	
	public GameObject bagde2x;
	
	public GameObject loading;
	
	/// <summary>
	/// Must run before EndScore fires, since it is what subscribes the screen and deactivates it.
	/// </summary>
	public void Setup () {
		GM.EndScore+= OnEndScore;
		gameObject.SetActive(false);
		loading.SetActive(false);
	}
	
	void OnDestroy(){
		GM.EndScore-= OnEndScore;
	}
	
	void OnEndScore(){
		
		gameObject.SetActive(true);
		
		iTween.ScaleFrom(table,iTween.Hash("scale",V3.zero,"easetype",iTween.EaseType.spring));
		
		string time = Chronometer.GetTimeString(GUIManager.finalTime);
		
		foreach(var text in timeuser)
			text.text = time;
		
		iTween.ScaleFrom(timeuser[0].gameObject,iTween.Hash("scale",V3.zero,"delay",0.5f,"easetype",iTween.EaseType.easeOutExpo,"time",0.5f));
		iTween.ScaleFrom(nameUser.gameObject,iTween.Hash("scale",V3.zero,"delay",0.5f,"easetype",iTween.EaseType.easeOutExpo,"time",0.5f));
		
		iTween.ScaleFrom(timeAdv[0].gameObject,iTween.Hash("scale",V3.zero,"delay",0.75f,"easetype",iTween.EaseType.easeOutExpo,"time",0.5f));
		iTween.ScaleFrom(nameAdv.gameObject,iTween.Hash("scale",V3.zero,"delay",0.75f,"easetype",iTween.EaseType.easeOutExpo,"time",0.5f));
		
		StartCoroutine(CountCoins());
		StartCoroutine(CountDiamonds());
		
		// The placement always shows the numbers[1] sprite.
		position.sprite = numbers[1];

		iTween.ScaleFrom(badge.gameObject,iTween.Hash("scale",V3.zero,"delay",2,"easetype",iTween.EaseType.easeOutElastic));
		
		// The double button is scaled to zero here and stays invisible, because nothing in this
		// class scales it back up.
		buttonDouble.transform.localScale = V3.zero;
		iTween.MoveFrom(buttonContinue.gameObject,iTween.Hash("x",-9,"delay",4,"easetype",iTween.EaseType.easeOutQuad,"islocal",true));

		// These handlers are added on every OnEndScore call.
		buttonContinue.onClick+= ()=>{
			iTween.MoveTo(buttonContinue.gameObject,iTween.Hash("x",9,"easetype",iTween.EaseType.easeInQuad,"islocal",true));
			Invoke("LoadIterface",0.5f);
		};
		
		buttonDouble.onClick+= ()=>{
			loading.SetActive(true);
			buttonDouble.block = true;
		};
	}
	
	void LoadIterface(){
		UIManager.UIZone = UIManager.Zone.Main;
		LoadCircuit.Show("MainUI", null);
	}
	
	void Bought2X(string message){
		StartCoroutine(CountCoins2X());
		loading.SetActive(false);
		buttonDouble.gameObject.SetActive(false);
	}
	
	void Fail2X(string message){
		loading.SetActive(false);
		buttonDouble.block = false;
	}
	
	System.Collections.IEnumerator CountCoins(){
		iTween.ScaleFrom(coins[0].gameObject,iTween.Hash("scale",V3.zero,"delay",1.25f,"easetype",iTween.EaseType.easeOutElastic,"islocal",true));
		simpleCoin.enabled = true;
		doubleCoin.enabled = false;
		foreach(var t in coins)
			t.text = GM.startCircuitMoney.ToString();
		
		yield return new WaitForSeconds(1.75f);
		// The coins earned during this race are the current money minus the money held when the
		// circuit started.
		money = Money.GameMoney - GM.startCircuitMoney;
		
		float counter = 0;
		var wait = new WaitForSeconds(Time.fixedDeltaTime);
		var addTime = Time.fixedDeltaTime;
		while(true){
			// Mathf.Lerp clamps t, so once counter passes 1 the last text written is exactly the
			// start money plus the earned money. With fixedDeltaTime 0.02 and 300 earned coins,
			// about 50 steps of 6 coins run over roughly one second.
			var m = ((int)Mathf.Lerp(0,money,counter)+ GM.startCircuitMoney).ToString();
			foreach(var t in coins)
				t.text = m;
			
			yield return wait;
			if(counter >= 1f)
				break;
			
			counter+= addTime;
		}
	}
	
	System.Collections.IEnumerator CountCoins2X(){
		
		yield return new WaitForSeconds(0.5f);
		simpleCoin.enabled = false;
		doubleCoin.enabled = true;
		iTween.ScaleFrom(doubleCoin.gameObject,doubleCoin.transform.localScale*2,0.5f);
		yield return new WaitForSeconds(0.5f);
		var wait = new WaitForSeconds(Time.fixedDeltaTime);
		
		float counter = 0;
		// A double step makes the second count last about half as long as the first.
		var addTime = Time.fixedDeltaTime*2;
		while(true){
			// Counts from start money plus earned coins up to start money plus twice the earned
			// coins. For example, with 100 at start and 300 earned, it counts from 400 to 700.
			var m = ((int)Mathf.Lerp(money,money*2,counter)+ GM.startCircuitMoney).ToString();
			foreach(var t in coins)
				t.text = m;
			
			yield return wait;
			if(counter >= 1f)
				break;
			
			counter+= addTime;

		}
		iTween.PunchScale(coins[0].gameObject,V3.one*.1f,1);
	}
	
	/// <summary>
	/// Set only by CountCoins after its 1.75 s wait, so CountCoins2X relies on that count having
	/// started first.
	/// </summary>
	int money;
	
	System.Collections.IEnumerator CountDiamonds(){
		iTween.ScaleFrom(diamonds[0].gameObject,iTween.Hash("scale",V3.zero,"delay",1.75f,"easetype",iTween.EaseType.easeOutElastic,"islocal",true));
		yield return new WaitForSeconds(2.25f);
		// Diamonds collected by the main car this race, counted up from 0 over about one second.
		int dia = GM.mainCar.secondaryCoin;
		
		float counter = 0;
		var wait = new WaitForSeconds(Time.fixedDeltaTime);
		while(true){
			var m = ((int)Mathf.Lerp(0,dia,counter)).ToString();
			foreach(var t in diamonds)
				t.text = m;
			
			yield return wait;
			if(counter >= 1f)
				break;
			
			counter+= Time.fixedDeltaTime;
		}
	}
}
