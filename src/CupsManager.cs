/*
 * Drives the cup-selection screen. It binds each CupData to the CupFrame at the same index, moves
 * the swipe index with the arrow buttons, fetches the current week's ranking and counts down to
 * the tournament's finish time, asking again when that time passes. A successful current ranking
 * chains a request for the previous week's ranking, then one for the player's rewards, which are
 * shown if any exist. Static helpers store each character's score and the best time under keys
 * built from InfoTrack.id. CustomPart lists vehicle parts as child objects, puts the equipped part
 * first, scrolls the list by drag and fling, and equips or offers to buy a tapped part.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CupsManager : MonoBehaviour
{
	/// <summary>
	/// Each entry is paired with the frame at the same index in Setup, so Frames must have at least
	/// as many entries as Cup.
	/// </summary>
	[System.Serializable]
	public class CupData
	{
		public string id;
		public string name;
		public int currentTrack = 1;
		public float difficultyMin = .5f;
		public float difficultyMax = 1.0f;
		public string[] charracters = new string[5];
		public string[] circuit = new string[4];
	}

	public struct Track
	{
		public string id;
		public string tournamentName;
		public string circuit;
		public int SerieNumber;
		public int laps;
		public int order;
		public float difficultyMax;
		public float difficultyMin;
		public bool night;
		public string[] playerNames;
		public TournamentsManager.UserRanking BestRanking;
	}

	/// <summary>
	/// While InfoTrack.id is null or empty, GetPlayerScore returns 0, and SendTime and SaveScore
	/// log and do nothing.
	/// </summary>
	public static Track InfoTrack;

	public CupData[] Cup = new CupData[5];
	public CupFrame[] Frames = new CupFrame[5];

	[HideInInspector] public SwipeCupControl SwipeCtrl;

	[SerializeField] SliderIndex sldr;
	[SerializeField] WebConnection wbc;

	[SerializeField] TextMesh provisionalTimer;

	public Texture misteryFrameUnlock;
	public Material orangeText;
	public Texture[] myPositions = new Texture[5];

	[SerializeField] BasicButton arrowLeft;
	[SerializeField] BasicButton arrowRight;

	[SerializeField] public PopUp aboutPopUp;
	[SerializeField] RankingTrophies rankingTrophies;
	public BasicButton btnShowTrophies;

	/// <summary>
	/// thisTime is the server time from the last ranking reply and endTime the finish time; Update
	/// adds seconds elapsed since startTime to thisTime, so the countdown runs without further
	/// requests.
	/// </summary>
	TimeSpan Timer;
	DateTime progresiveTime;
	DateTime thisTime;
	DateTime endTime;

	string _thisTime = string.Empty;
	string _endTime = string.Empty;

	int currentWeek = -1;

	#region SingleTrack tournaments
	public static Dictionary<string, int> oldPoints = new Dictionary<string, int>();

	public static int swipePosition;

	public const string GumballId = "T0";
	public const string Ben10Id = "T1";
	public const string RegularShowId = "T2";
	public const string AdventureTimeId = "T3";
	public const string RetroId = "T4";
	public const string StevenId = "T5";
	public const string ClarenceId = "T6";
	#endregion

	public static string[] CircuitsNight =
	{
		"Circuit30",
		"Circuit26",
		"Circuit18N",
		"Circuit52",
		"Circuit19",
		"Circuit12",
		"Circuit15"
	};

	public static string[] PoffPowerGirls =
	{
		"Bombom",
		"Burbuja",
		"Bellota"
	};

	public static bool CanPlayTournament = false;

	/// <summary>
	/// Must run before the arrows are used, since it binds frames, wires both arrow handlers and
	/// sets the initial swipe position from the static swipePosition.
	/// </summary>
	public void Setup()
	{
		gameObject.SetActive(true);
		btnShowTrophies.onClick += RankingTrophies.Show;

		CanPlayTournament = false;
		SwipeCtrl = GetComponent<SwipeCupControl>();

		wbc.Setup();
		wbc = null;

		for (int i = 0; i < Cup.Length; i++)
		{
			Frames[i].Data = Cup[i];
			Frames[i].Setup();
		}

		if (IM.startsIn == IM.StartPoint.Cups)
		{
			Web.GetRankingSuccess += GetRankingSuccess;
			Web.GetRankingFail += GetRankingFail;
			// int.MinValue is passed where the current week is wanted; the previous-week request
			// passes currentWeek - 1 instead.
			Web.GetRanking(int.MinValue);
			IM.Loader(true);
		}

		arrowLeft.onClick += delegate
		{
			if (SwipeCtrl.currentValue <= 0)
				return;
			SwipeCtrl.currentValue--;
			sldr.SetSelected(SwipeCtrl.currentValue);
			LimitArrow(SwipeCtrl.currentValue);
		};
		arrowRight.onClick += delegate
		{
			// The last valid swipe index is this object's child count minus one; LimitArrow uses
			// the same bound.
			if (SwipeCtrl.currentValue >= transform.childCount - 1)
				return;
			SwipeCtrl.currentValue++;
			sldr.SetSelected(SwipeCtrl.currentValue);
			LimitArrow(SwipeCtrl.currentValue);
		};

		rankingTrophies.Setup();
		aboutPopUp.Setup();

		sldr.SetSelected(swipePosition);
		LimitArrow(swipePosition);
		sldr.gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides the left arrow at index 0 and the right one at the last index, so an arrow is drawn
	/// only when it can still move.
	/// </summary>
	void LimitArrow(int value)
	{
		arrowLeft.GetComponent<SpriteRenderer>().enabled = (value <= 0) ? false : true;
		arrowRight.GetComponent<SpriteRenderer>().enabled = (value >= transform.childCount - 1) ? false : true;
	}

	#region Tournament Timer
	bool runningTime = false;

	float progressSecondTime;
	float startTime;

	/// <summary>
	/// Removes every handler this class may have added to Web, so a reply that arrives after
	/// destruction does not call into this object.
	/// </summary>
	void OnDestroy()
	{
		btnShowTrophies.onClick -= RankingTrophies.Show;
		Web.GetRankingSuccess -= GetRankingSuccess;
		Web.GetRankingFail -= GetRankingFail;
		Web.GetRankingSuccess -= GetLastRankingSuccess;
		Web.GetRankingFail -= GetLastRankingFail;
		Web.GetRewardsSuccess -= GetRewardsSuccess;
		Web.GetRewardsFail -= GetRewardsFail;
	}

	/// <summary>
	/// When the projected time reaches endTime, play is disabled, popups close and the ranking is
	/// fetched again, which restarts the timer from the new reply.
	/// </summary>
	void Update()
	{
		if (runningTime)
		{
			progressSecondTime = Time.time - startTime;
			progresiveTime = thisTime.AddSeconds(progressSecondTime);
			if (DateTime.Compare(progresiveTime, endTime) >= 0)
			{
				runningTime = false;
				CanPlayTournament = false;
				aboutPopUp.Hide();
				rankingTrophies.Hide();
				Web.GetRankingSuccess += GetRankingSuccess;
				Web.GetRankingFail += GetRankingFail;
				Web.GetRanking(int.MinValue);
				IM.Loader(true);
			}
			else
			{
				Timer = endTime.Subtract(progresiveTime);
				// Hours come from TotalHours, so they can pass 24: 1 day, 2 h, 3 min, 4 s
				// remaining shows as 26:03:04.
				provisionalTimer.text = ((int)Timer.TotalHours).ToString("00") + ":" + Timer.Minutes.ToString("00") + ":" + Timer.Seconds.ToString("00");
			}
		}
	}
	#endregion

	/// <summary>
	/// One counter is shared by the current-ranking, previous-ranking and rewards retries; each
	/// success resets it to 0.
	/// </summary>
	int tryConsult = 0;

	#region Ranking
	public void GetRankingSuccess(string success)
	{
		// Assigning null drops all subscribers at once, so handlers have to be added again before
		// each new request.
		Web.GetRankingSuccess = null;
		Web.GetRankingFail = null;

		tryConsult = 0;
		IM.Loader(false);

		startTime = Time.time;

		var json = JSON.Parse(success);
		currentWeek = json["tournament"]["week"].AsInt;
		// A week differing from the stored one (default 1) resets and re-sets every frame, shows
		// the finished-tournament popup and stores the new week, so this happens once per week
		// change.
		int oldWeek = CryptoPlayerPrefs.GetInt("CurrentWeekTournaments", 1);
		if (oldWeek != currentWeek)
		{
			foreach (var item in Frames)
			{
				item.ResetTournament();
				item.Setup();
			}
			HidePopUp.Show("txFinishedTournament", HidePopUp.Type.FinishTournament);
			CryptoPlayerPrefs.SetInt("CurrentWeekTournaments", currentWeek);
		}

		foreach (var item in Frames)
		{
			item.UpdateRankingSuccess(success);
		}

		// In week 1 there is no previous week, so neither the previous ranking nor the rewards are
		// requested.
		if (currentWeek > 1)
		{
			Web.GetRankingSuccess += GetLastRankingSuccess;
			Web.GetRankingFail += GetLastRankingFail;
			Web.GetRanking(currentWeek - 1);
		}

		// Slashes become dots to fit the dd.MM.yyyy HH:mm:ss format; a date in another layout
		// makes ParseExact throw, leaving CanPlayTournament false and the timer stopped.
		_thisTime = json["tournament"]["currentDate"].Value.Replace('/', '.');
		_endTime = json["tournament"]["finishDate"].Value.Replace('/', '.');

		endTime = DateTime.ParseExact(_endTime, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
		thisTime = DateTime.ParseExact(_thisTime, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);

		CanPlayTournament = true;
		runningTime = true;
		Debug.Log("Current Ranking Success! " + success);
	}

	/// <summary>
	/// With tryConsult at 0 this retries four times (values 0 to 3) before giving up.
	/// </summary>
	void GetRankingFail(string error)
	{
		if (tryConsult < 4)
		{
			Web.GetRanking(int.MinValue);
			tryConsult++;
		}
		else
		{
			IM.Loader(false);
			Debug.Log("Current Ranking Fail " + error);
		}
	}

	void GetCurrentRanking()
	{
		Web.GetRanking(int.MinValue);
	}

	/// <summary>
	/// Feeds the previous week's data to every frame, then chains the rewards request and frees
	/// unused memory.
	/// </summary>
	void GetLastRankingSuccess(string success)
	{
		Web.GetRankingSuccess = null;
		Web.GetRankingFail = null;

		tryConsult = 0;
		foreach (var item in Frames)
		{
			item.UpdatePreviousWeekSuccess(success);
		}
		Web.GetRewardsSuccess += GetRewardsSuccess;
		Web.GetRewardsFail += GetRewardsFail;
		Web.GetMyRewards();
		CleanMemory();
		Debug.Log("Last Ranking Success " + success);
	}

	/// <summary>
	/// After four retries the previous-week data is skipped but the rewards request still goes out.
	/// </summary>
	void GetLastRankingFail(string error)
	{
		if (tryConsult < 4)
		{
			Web.GetRanking(currentWeek - 1);
			tryConsult++;
		}
		else
		{
			Web.GetRankingSuccess = null;
			Web.GetRankingFail = null;
			tryConsult = 0;
			Web.GetRewardsSuccess += GetRewardsSuccess;
			Web.GetRewardsFail += GetRewardsFail;
			Web.GetMyRewards();
		}
		Debug.Log("Last Ranking Fail " + error);
	}
	#endregion

	#region Rewards
	/// <summary>
	/// Builds a reward from each entry of the rewards array and shows the finish screen only when
	/// at least one exists.
	/// </summary>
	void GetRewardsSuccess(string success)
	{
		Web.GetRewardsSuccess = null;
		Web.GetRewardsFail = null;

		var rewards = new List<CupFinish.Reward>();
		var json = JSON.Parse(success);
		int i = 0;
		// The loop stops at the first index for which the parsed array yields null.
		while (json["rewards"][i] != null)
		{
			var reward = new CupFinish.Reward
			{
				id = json["rewards"][i]["id"].Value,
				serie = json["rewards"][i]["serie"].AsInt,
				position = json["rewards"][i]["position"].AsInt
			};
			rewards.Add(reward);
			i++;
		}

		if (rewards.Count > 0)
			CupFinish.Show(rewards);
		Debug.Log("My rewards success! " + success);
	}

	void GetRewardsFail(string error)
	{
		if (tryConsult < 4)
		{
			Web.GetMyRewards();
			tryConsult++;
		}
		else
		{
			Web.GetRewardsSuccess = null;
			Web.GetRewardsFail = null;
		}
		Debug.Log("My Rewards Fail " + error);
	}
	#endregion

	/// <summary>
	/// GC.Collect runs before Resources.UnloadUnusedAssets.
	/// </summary>
	void CleanMemory()
	{
		GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	#region Save and Send State
	/*
	 * Se pide el puntaje total de cada personaje
	 * charName es el nombre del personaje
	 */
	public static int GetPlayerScore(string charName)
	{
		// Scores are kept per track and character under "<track id>-Score-<character>".
		if (string.IsNullOrEmpty(InfoTrack.id))
			return 0;
		return GhostPrefs.GetInt(InfoTrack.id + "-Score-" + charName);
	}

	public static void SendTime(float time)
	{
		if (string.IsNullOrEmpty(InfoTrack.id))
		{
			Debug.Log("You aren't in tournament");
			return;
		}

		// Kept in a static field so retries and the success handler use the same time; a new call
		// before the reply replaces it.
		totalTime = time;
		float best = CryptoPlayerPrefs.GetFloat(InfoTrack.id + "-SerieTime", float.MaxValue);
		// Only a time that beats the stored best is sent, and saved once the server has it. With no
		// stored value the default float.MaxValue makes the first finished time always count.
		if (totalTime < best)
		{
			Web.SendScoreSuccess += SendScoreSuccess;
			Web.SendScoreFail += SendScoreFail;
			Web.SendScore(InfoTrack.SerieNumber, totalTime);
		}
	}

	static int sendTries = 0;

	/// <summary>
	/// The best time is written only here, after the server accepted it, so a failed send leaves
	/// the old best and a later equal-or-better finish is sent again.
	/// </summary>
	static void SendScoreSuccess(string success)
	{
		Web.SendScoreSuccess = null;
		Web.SendScoreFail = null;
		sendTries = 0;
		CryptoPlayerPrefs.SetFloat(InfoTrack.id + "-SerieTime", totalTime);
		Debug.Log(InfoTrack.id + ": Sended Score Success!! " + success);
	}

	/// <summary>
	/// Resends the same SerieNumber and time up to four times, then removes both handlers.
	/// </summary>
	static void SendScoreFail(string error)
	{
		if (sendTries < 4)
		{
			sendTries++;
			Web.SendScore(InfoTrack.SerieNumber, totalTime);
		}
		else
		{
			Web.SendScoreSuccess = null;
			Web.SendScoreFail = null;
			sendTries = 0;
		}
		Debug.Log(InfoTrack.id + ": Sended Score Fail... " + error);
	}

	static float totalTime = 0;

	/// <summary>
	/// The value stored in oldPoints for the character is taken out before the new score is added:
	/// stored 120, oldPoints 20, score 35 gives 135.
	/// </summary>
	public static void SaveScore(string charName, int score)
	{
		if (string.IsNullOrEmpty(InfoTrack.id))
		{
			Debug.Log("You aren't in tournament");
			return;
		}

		int currScore = GhostPrefs.GetInt(InfoTrack.id + "-Score-" + charName);
		if (oldPoints.ContainsKey(charName))
			currScore -= oldPoints[charName];
		currScore += score;
		GhostPrefs.SetInt(InfoTrack.id + "-Score-" + charName, currScore);
	}
	#endregion
}

/// <summary>
/// Child names must be "order_part_label"; the middle part is the key used for ownership, equipping
/// and ordering.
/// </summary>
public class CustomPart : MonoBehaviour
{
	public enum TypeOf
	{
		Chasis, Wheels, Escape
	}
	
	public static TypeOf PartType;

	public GameObject BuyPopUp;
	public Transform MyMoto;

	/// <summary>
	/// Static, so the vehicle's original part positions are captured only by the first CustomPart
	/// that wakes.
	/// </summary>
	static bool initSetup;

	BuyElement BuyPropieties;
	float CurrPos;
	Vector3 CurrentFingerPos;
	Vector3 CurrentScale;
	Vector3[] ObjectsPosition;
	Vector3 inicPos;

	bool IsSlide;
	bool BuyCollision;

	public float DivisorLine;
	int Posisionator;

	public Camera SlideCam;

	public AudioSource PartSound;

	public Collider StaticCollider;
	public Collider MotoCollider;

	public static string CustomizedPart;

	public Texture[] backBW;
	public Texture[] backColor;
	Material back;

	public Transform parent;
	Transform coll2;
	public static bool noInteractuate;
	public float YLimit = 50f;

	Vector3 StartPosition = Vector3.zero;

	public static bool canPutTheItem = true;

	bool lostOportunity;
	float fingerForce;

	#region MONOBEHAVIOUR METHODS
	void Awake()
	{
		// The parent's starting height is the lowest point the list may scroll to; YLimit is the
		// highest.
		CurrPos = parent.position.y;
		if (!initSetup)
		{
			initSetup = true;
			CustomizeVehicle.GetPartsOriginalPos(MyMoto);
		}
	}

	void Start()
	{
		UnchaseItems();
		ItemOrder();
		DistributeItems();
		inicPos = transform.localPosition;
		StartCoroutine(swipeAnimation());
	}

	/// <summary>
	/// A part whose key is stored as 1 is owned: its price box is hidden, and it gets a colored
	/// background if equipped, or an enabled collider if not. Unowned parts show the price box and
	/// lose their collider.
	/// </summary>
	public void UnchaseItems()
	{
		foreach (Transform child in transform)
		{
			string[] nameParts = child.name.Split('_');
			if (nameParts.Length > 1)
			{

				if (GhostPrefs.GetInt(nameParts[1], 0) == 1)
				{
					string GetPart = "MyWheels";
					switch (PartType)
					{
						case TypeOf.Wheels: GetPart = "MyWheels"; break;
						case TypeOf.Escape: GetPart = "MyEscape"; break;
						case TypeOf.Chasis: GetPart = "MyChasis"; break;
					}
					if (nameParts[1].Equals(GhostPrefs.GetString(GetPart)))
					{
						back = child.renderer.material;
						string backName = back.mainTexture.name;
						// The last character of the texture name picks the matching variant; names
						// ending in another character keep their texture.
						switch (backName[backName.Length - 1])
						{
							case '1': back.mainTexture = backColor[0]; break;
							case '2': back.mainTexture = backColor[1]; break;
							case '3': back.mainTexture = backColor[2]; break;
						}
					}
					else
					{
						child.collider.enabled = true;
					}
					child.FindChild("PriceBoxItems").gameObject.SetActive(false);
				}
				else
				{
					child.collider.enabled = false;
					child.FindChild("PriceBoxItems").gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Starts the list 5 units above its place and eases it back down over 0.75 s; the chassis list
	/// waits 1.35 s, others 0.25 s.
	/// </summary>
	public IEnumerator swipeAnimation()
	{
		transform.localPosition += Vector3.up * 5f;
		if (this.name == "cntChasis")
			yield return new WaitForSeconds(1.35f);
		else
			yield return new WaitForSeconds(0.25f);
		iTween.MoveTo(this.gameObject,
			iTween.Hash(
			"y", inicPos.y,
			"easetype", iTween.EaseType.easeOutCirc,
			"time", 0.75f,
			"islocal", true));
	}

	#region ITEM POSITION
	/// <summary>
	/// Stacks children downward from the parent: with scale.y 1 and DivisorLine 0.5, children sit
	/// at 0, -1.5, -3 and so on relative to the first.
	/// </summary>
	void DistributeItems()
	{
		foreach (Transform Part in transform)
		{
			Part.localPosition = StartPosition;
		}
		Posisionator = 0;
		ObjectsPosition = new Vector3[transform.childCount];
		// arreglo de las posiciones de cada objeto
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform Child = transform.GetChild(i);
			Child.position = new Vector3(Child.position.x,
				Child.position.y + ((Child.localScale.y + DivisorLine) * Posisionator),
				Child.position.z);
			Posisionator--;
			// guards position for compatibility issues in diferent resolutions
			ObjectsPosition[i] = Child.position;
		}
	}
	#endregion
	#region ITEM ORDER

	/// <summary>
	/// Rotates the children so the equipped part comes first and renames their order prefixes; it
	/// does nothing outside the three customizing camera phases.
	/// </summary>
	void ItemOrder()
	{
		string GetPart;
		if (CameraBehaviour.State == CameraBehaviour.Phase.CustomChasis)
			GetPart = CustomizeVehicle.MyChasis;
		else if (CameraBehaviour.State == CameraBehaviour.Phase.CustomEscape)
			GetPart = CustomizeVehicle.MyEscape;
		else if (CameraBehaviour.State == CameraBehaviour.Phase.CustomWheels)
			GetPart = CustomizeVehicle.MyWheels;
		else
			return;

		int i = 0;
		Transform[] orderedChilds = new Transform[transform.childCount];
		for (int j = 0; j < transform.childCount; j++)
		{
			Transform Child = transform.GetChild(j);
			string[] nameParts = Child.name.Split('_');
			// Child names must look like "order_part_label". A name without an underscore throws
			// here, and one without a third part throws in the loop below.
			if (nameParts[1] == GetPart)
			{
				i = j;
			}
		}

		// ORDENACION VISUAL --> cambiar el lugar de los parts en un array
		int ord = 4;
		// The walk starts at the equipped index and wraps; prefixes start at 4 and wrap to 1 after
		// the child count. With five children and the equipped one at index 2, indices 2, 3, 4, 0,
		// 1 get prefixes 4, 5, 1, 2, 3.
		for (int i2 = 0; i2 < orderedChilds.Length; i2++)
		{
			Transform Child = transform.GetChild(i);
			string[] nameParts = Child.name.Split('_');
			Child.name = ord + "_" + nameParts[1] + "_" + nameParts[2];
			orderedChilds[i2] = Child;
			i++;
			ord++;
			if (ord > transform.childCount)
				ord = 1;
			if (i == transform.childCount)
				i = 0;
		}

		// Detaching every child and reattaching them in order makes sibling order match
		// orderedChilds, which DistributeItems then lays out.
		foreach (Transform child in orderedChilds)
		{
			child.parent = null;
		}

		foreach (Transform child in orderedChilds)
		{
			child.parent = transform;
		}
	}
	#endregion
	#region UPDATE

	/// <summary>
	/// While held, a touch on the vehicle rotates it and a touch on the list scrolls it; on
	/// release, a short tap (under 30) equips or offers a part, and a longer drag starts a fling.
	/// </summary>
	void Update()
	{
		if (noInteractuate)
			return;

		if (!OptionsController.canInteractuate)
			return;

		if (Input.GetMouseButton(0))
		{
			if (Input.touchCount > 1)
			{
				// A second finger blocks opening the buy popup until the next release clears the
				// flag.
				lostOportunity = true;
			}
			if (Mouse.hasCollidedFirst(MotoCollider))
			{
				motoRotation(MyMoto);
			}
			else if (Mouse.hasCollided(StaticCollider))
			{
				float swipeSpeed = 2.5f;
				// Vertical finger movement is scaled by 0.025, so a 40-pixel drag moves the list 1
				// unit before clamping.
				float deltaY = Input.GetTouch(0).deltaPosition.y * (.01f * swipeSpeed);
				transform.position += new Vector3(0, deltaY, 0);

				var posCalc = Mathf.Clamp(transform.position.y, CurrPos, YLimit);
				transform.position = new Vector3(transform.position.x, posCalc, transform.position.z);
			}
		}
		else if (Input.GetMouseButtonUp(0) && Mouse.GetTouch.currentColl != null && Mouse.GetTouch.distPosMag < 30f && canPutTheItem && !IM.Manager.tm.gameObject.activeSelf)
		{
			Transform coll = Mouse.GetTouch.currentColl.transform;
			if (coll.parent == transform || coll.parent.parent == transform)
			{
				if (!coll.name.Equals("PriceBoxItems"))
				{
					// Blocks further taps until equipItem runs 0.1 s later.
					canPutTheItem = false;
					CustomizeVehicle.SetPartsOriginalPos(MyMoto);
					coll2 = coll;
					Invoke("equipItem", .1f);
				}
				else
				{
					if (lostOportunity)
						return;
					OptionsController.canInteractuate = false;
					IM.BuyIten += OnBuyItem;
					// The tapped price box sits under its part, so its parent is the item to equip
					// after buying.
					PresentItem = coll.parent;
					BuyPopUp.SetActive(true);
				}
			}
		}
		else if (Input.GetMouseButtonUp(0) && Mouse.GetTouch.distPosMag >= 30f)
		{
			// A long release turns the last vertical finger delta into a fling speed, which
			// SlideForce applies.
			fingerForce = Input.GetTouch(0).deltaPosition.y * .01f;
		}
		if (Input.GetMouseButtonUp(0))
			lostOportunity = false;

		SlideForce();
	}

	/// <summary>
	/// Each frame the fling moves the list and loses 0.01 toward zero, clamped to the scroll range;
	/// a fling of 0.05 moves about 0.04, 0.03, 0.02, 0.01, then stops.
	/// </summary>
	void SlideForce()
	{
		// A fling that has reached the upper limit ends there.
		if (fingerForce == 0f || (transform.position.y == YLimit && fingerForce > 0f))
		{
			fingerForce = 0f;
			return;
		}

		if (fingerForce > 0f)
		{
			if (fingerForce <= .01f)
				fingerForce = 0f;
			else
				fingerForce -= 0.01f;
		}
		else if (fingerForce < 0f)
		{
			if (fingerForce >= -0.01)
				fingerForce = 0f;
			else
				fingerForce += 0.01f;
		}
		transform.position += new Vector3(0, fingerForce, 0);
		var posCalc = Mathf.Clamp(transform.position.y, CurrPos, YLimit);
		transform.position = new Vector3(transform.position.x, posCalc, transform.position.z);
	}

	/// <summary>
	/// Called by name through Invoke, so renaming it breaks the delayed equip.
	/// </summary>
	void equipItem()
	{
		canPutTheItem = true;
		EquipItem(coll2);
	}

	void motoRotation(Transform moto)
	{
		float deltaX = Input.GetTouch(0).deltaPosition.x;

		moto.Rotate(0f, -deltaX, 0f);
	}
	#endregion

	/// <summary>
	/// Equips only when a non-empty item name comes back, and unsubscribes in every case, so each
	/// purchase popup handles one result.
	/// </summary>
	void OnBuyItem(string itemName)
	{
		if (!string.IsNullOrEmpty(itemName))
		{
			EquipItem(PresentItem);
		}
		IM.BuyIten -= OnBuyItem;
	}

	public static Transform PresentItem;

	/// <summary>
	/// Relies on back holding the currently highlighted part's material: that one is returned to
	/// its black-and-white texture before the new part gets the colored one.
	/// </summary>
	void EquipItem(Transform coll)
	{
		PresentItem = coll;
		string[] myPart = coll.name.Split('_');
		// restauracion de la textura
		string bckName = back.mainTexture.name;

		switch (bckName[bckName.Length - 1])
		{
			case '1': back.mainTexture = backBW[0]; break;
			case '2': back.mainTexture = backBW[1]; break;
			case '3': back.mainTexture = backBW[2]; break;
		}
		// cambio de textura
		back = PresentItem.renderer.material;
		bckName = back.mainTexture.name;

		switch (bckName[bckName.Length - 1])
		{
			case '1': back.mainTexture = backColor[0]; break;
			case '2': back.mainTexture = backColor[1]; break;
			case '3': back.mainTexture = backColor[2]; break;
		}
		string type = string.Empty;
		switch (PartType)
		{
			case TypeOf.Wheels:
				type = "MyChasis";
				sendOmniture(type, myPart[1]);
				CustomizeVehicle.Wheels(MyMoto, myPart[1], true);
				GA.API.Design.NewEvent("Torneo:Customizar:Ruedas:" + myPart[2]);
				break;
			case TypeOf.Escape:
				type = "MyWheels";
				sendOmniture(type, myPart[1]);
				CustomizeVehicle.Escape(MyMoto, myPart[1], true);
				GA.API.Design.NewEvent("Torneo:Customizar:Mofles:" + myPart[2]);
				break;
			case TypeOf.Chasis:
				type = "MyWheels";
				sendOmniture(type, myPart[1]);
				CustomizeVehicle.Chasis(MyMoto, myPart[1], true, false);
				GA.API.Design.NewEvent("Torneo:Customizar:Chasis:" + myPart[2]);
				break;
		}
		PartSound.Play();
	}

	void sendOmniture(string myPart, string newPart)
	{
	}
	#endregion
}
