/*
 * Turns saved per-circuit placements into star counts and uses them to set up the tournament
 * trophies placed as children of this object. Each circuit's result sits under the key tournament
 * name + circuit name + "P", where placement 0, 1 or 2 is worth 3, 2 or 1 stars. Awake matches
 * each child to a TournamentDesc by name, localizes its title and switches its locked or unlocked
 * frames. It also tracks the cheapest tournament still locked in static fields and stores how many
 * circuits have a placement. The static AllStars stays -1 until GetAllStars first runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class TournamentMode : MonoBehaviour {
	#region Circuit Descriptors
	[System.Serializable]
	public class CircuitDesc {
		public string name;
		public string music;
		public bool night;
		public bool rain;
		public bool tutorial;
		public int laps = 3;
	}
	#endregion

	#region Class Tournament
	[System.Serializable]
	public class TournamentDesc {
		public string name;
		public string id;
		[HideInInspector]
		public string localizedName;
		public int gameCenterID;
		public int starts;
		public CircuitDesc[] circuits;
		public float difficultyMin = 0.9f;
		public float difficultyMax = 1.1f;
		
		public Material textMaterial{get;set;}
		public Font textFont{get;set;}
		
		/// <summary>
		/// Linear scan with an exact, case-sensitive match; the first match wins and null means no
		/// circuit has that name.
		/// </summary>
		public CircuitDesc GetCircuit(string circuitName)
		{
			foreach(CircuitDesc cd in circuits)
			{
				if(cd.name.Equals(circuitName))
				{
					return cd;
				}
			}
			return null;	
		}
	}
	#endregion

	public TournamentDesc[] tournaments;
	[HideInInspector]
	public TournamentDesc[] orderTournaments;
	/// <summary>
	/// -1 means not computed yet; being static, the value is computed once and then shared by all
	/// instances and scene loads.
	/// </summary>
	public static int AllStars = -1;
	/// <summary>
	/// 1000 is the starting point; Awake lowers it to the smallest star cost among locked
	/// tournaments, and it is never raised again.
	/// </summary>
	public static int NextUnlock = 1000;
	public static string NexUnlockName;
	public static string NexUnlockNameLoc;
	/// <summary>
	/// Missing keys and values other than 0-2 add nothing; for example, placements 0 and 2 give 3 +
	/// 1 = 4. The sum is also cached in AllStars.
	/// </summary>
	public int GetAllStars()
	{
		int stars = 0;
		// Calculate all stars
		for(int i = 0; i < tournaments.Length; i++)
		{
			string tournName = tournaments[i].name;
			for(int j = 0; j < tournaments[i].circuits.Length; j++)
			{
				string circuitName = tournName + tournaments[i].circuits[j].name + "P";
				if(GhostPrefs.HasKey(circuitName))
				{
					switch(GhostPrefs.GetInt(circuitName,0))
					{
						case 0: stars +=3;break;
						case 1: stars +=2;break;
						case 2: stars +=1;break;
					}
				}
			}
		}
		return AllStars = stars;		
	}

	/// <summary>
	/// Same scoring as GetAllStars but for one tournament, reading CryptoPlayerPrefs, and it leaves
	/// AllStars untouched.
	/// </summary>
	public int GetStartsTournament(TournamentDesc tour)
	{
		int stars = 0;
		// Calculate all stars
		string tournName = tour.name;
		foreach(CircuitDesc cd in tour.circuits)
		{
			string circuitName = tournName + cd.name + "P";
			if(CryptoPlayerPrefs.HasKey(circuitName))
			{
				switch(CryptoPlayerPrefs.GetInt(circuitName))
				{
					case 0: stars +=3;break;
					case 1: stars +=2;break;
					case 2: stars +=1;break;
				}
			}
		}
		
		return stars;		
	}

	void Awake()	
	{
		// Get stars
		if(AllStars == -1)
			GetAllStars();
		
		// It will order the tournaments
		List<Transform> children = new List<Transform>(transform.childCount);
		foreach(Transform t in transform)
		{
			children.Add(t);
		}
		
		// Indexed by child position, so each child's name must match a tournament name, and there
		// must be no more children than tournaments.
		orderTournaments = new TournamentDesc[tournaments.Length];

		int placedCircuits = 0;
		int cont = 0;
		int starts = 0;

		for(int i = 0; i < children.Count;i++) {
			Transform child = children[i];
			TournamentDesc t = GetTournament(child.name);
			starts = GetStartsTournament(t);
			orderTournaments[i] = t;
			LocationText txtT = LocalizationManager.GetText(t.id);
			if(txtT == null) {
				t.localizedName = t.name;
			} else {
				t.localizedName = txtT.text;
				Font font = FontStore.GetFont(txtT.font);
				if(font != null) {
					t.textFont = font; t.textMaterial = font.material;
				}
			}
			
			/***************** SHOW LOCKED TROPHIES *****************/
			if(AllStars < t.starts)
			{
				// Locked while total stars are below the cost, showing the cost; for example, 10
				// stars against starts 15 shows "15".
				child.FindChild("Locked").FindChild("Need").GetComponent<TextMesh>().text = t.starts.ToString();
				child.FindChild("Frame").gameObject.SetActive(true);
				child.FindChild("FrameUnlocked").gameObject.SetActive(false);
				// Keeps the lowest cost seen so far as the next unlock, together with its raw and
				// localized names.
				if(NextUnlock > t.starts)
				{
					NextUnlock = t.starts;
					NexUnlockName = t.name;
					NexUnlockNameLoc = t.localizedName;
				}
			}
			else
			{
				child.FindChild("Locked").gameObject.SetActive(false);
				// Saves an unlocked flag under the tournament's name; the index is added below
				// only if it is not there yet.
				GhostPrefs.SetInt(t.name,1);
				if(!GT.Tournaments.ContainsKey(i))
				{
					GT.Tournaments.Add(i,t.name);
				}
				child.FindChild("Frame").gameObject.SetActive(false);
				child.FindChild("FrameUnlocked").gameObject.SetActive(true);

				// Fully cleared when every circuit scored 3; for example, 4 circuits need 12
				// stars.
				if(starts >= t.circuits.Length * 3)
				{
					child.FindChild("ClearTournament").gameObject.SetActive(true);
				}
			}
			/***************** SHOW LOCKED TROPHIES *****************/

			/***************** SHOW LOCKED TROPHIES *****************/
			if(CryptoPlayerPrefs.GetInt(t.name,0) == 0)
			{
				// This check on the saved flag runs after the star check, so its frame settings
				// are the ones left in place; a flag of 0 or a missing flag counts as locked.
				child.FindChild("Locked").FindChild("Need").GetComponent<TextMesh>().text = t.starts.ToString();
				child.FindChild("Frame").gameObject.SetActive(true);
				child.FindChild("FrameUnlocked").gameObject.SetActive(false);
				if(NextUnlock > t.starts)
				{
					NextUnlock = t.starts;
					NexUnlockName = t.name;
					NexUnlockNameLoc = t.localizedName;
				}
			}
			else
			{
				child.FindChild("Locked").gameObject.SetActive(false);
				CryptoPlayerPrefs.SetInt(t.name,1);
				if(!GT.Tournaments.ContainsKey(i))
				{
					GT.Tournaments.Add(i,t.name);
				}
				child.FindChild("Frame").gameObject.SetActive(false);
				child.FindChild("FrameUnlocked").gameObject.SetActive(true);
			}
			/***************** SHOW LOCKED TROPHIES *****************/

			cont += t.circuits.Length;
			// Counts circuits with a placement of 0-2; other values and missing keys are skipped.
			for(int j = 0; j < t.circuits.Length; j++) {
				string circuitName = t.name+t.circuits[j].name+"P";
				
				if(CryptoPlayerPrefs.HasKey(circuitName)) {
					switch(CryptoPlayerPrefs.GetInt(circuitName)) {
						case 0:
						case 1:
						case 2: placedCircuits++; break;
					}
				}
			}
		}
		// Written only when the count changed, so an unchanged total causes no write.
		if(GhostPrefs.GetInt("TUN",0) != placedCircuits) {
			GhostPrefs.SetInt("TUN",placedCircuits);
		}
	}
	
	/// <summary>
	/// Exact name lookup; null if no tournament has that name.
	/// </summary>
	TournamentDesc GetTournament(string code) {
		for(int i = 0; i < tournaments.Length; i++) {
			if(tournaments[i].name == code)
				return tournaments[i];
		}
		return null;
	}
}
