/*
 * Drives a race scene. Awake sets up GM, fixes the lap count, matches vehicle property sets to the
 * car objects under carsFather, picks the player's car and copies the serialized effects, sounds
 * and power-ups into GM's statics. Start hands every car except the player's to AI. Update watches
 * lap counts to record each car's finish place and time, and when the player finishes it settles
 * every remaining car and raises GM.EndRace. OnDestroy undoes this wiring and calls GM.Clean.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameplayManager : MonoBehaviour
{
    [SerializeField]
    private GM gm;
    [SerializeField]
    private LoadCars loadCars;

    public int laps = 3;
    public int startCountDown = 3;

    private Car mainCar;

    public Transform carsFather;
    private Car[] cars;

    public GameObject[] powerUps;
    public Texture[] powerUpsImages;
    public AnimationCurve[] powerUpChances;

    public Texture[] positions;

    private bool canPause;

    public GameObject effectAsphalt;
    public GameObject effectDirt;
    public GameObject effectWood;
    public GameObject effectWater;
    public GameObject effectCoin;
    public GameObject effectDiamond;
    [SerializeField]
    private GameObject effectRocks;

    public AudioClip groundClipMetal;
    public AudioClip groundClipAsphalt;
    public AudioClip groundClipDirt;
    public AudioClip groundClipWood;
    public AudioClip groundClipWater;

    public GameObject rain;

    public GameObject diamond;

    [SerializeField]
    private TextAsset resourceList;

    private void Awake()
    {
        // Reserves room for up to 1000 simultaneous LeanTween tweens, before any script's Start
        // queues tweens such as the intro fly-by.
        LeanTween.init(1000);
        canPause = true;
        // GM.Setup must run before the race data below, because it publishes the path, waypoints
        // and camera and resets the pause and control state.
        gm.Setup();

        VehicleManager.Start(resourceList);
        VehicleManager.CreateNewTourment();

        // The circuit is looked up by scene name; a null result keeps the serialized lap count and
        // turns rain off.
        GM.currentCircuit = GM.tournamentProperties.GetCircuit(Application.loadedLevelName);
        if (GM.currentCircuit != null)
        {
            laps = GM.currentCircuit.laps;
            if (rain != null)
                rain.SetActive(GM.currentCircuit.rain);
        }
        else if (rain != null)
            rain.SetActive(false);

        // In cup mode the track's own lap count overrides the tournament circuit's.
        if (GT.Game == GT.TypeGame.Cups)
            laps = CupsManager.InfoTrack.laps;

        // Enforces at least one lap, so Update always has a lap count that a car can pass.
        if (laps < 1)
            laps = 1;

        List<VehicleProperties> vehicleProperties = new List<VehicleProperties>(GM.competitorsProterties.Length + 1);
        vehicleProperties.Add(GM.mainPlayerProperties);
        foreach (var item in GM.competitorsProterties)
        {
            vehicleProperties.Add(item);
        }
        // Sorts by stored position and then renumbers 0..n-1 so positions are dense, e.g. stored
        // positions 5, 2 and 9 become 1, 0 and 2 on the same entries.
        vehicleProperties.Sort(delegate(VehicleProperties x, VehicleProperties y) { return x.position.CompareTo(y.position); });
        for (int i = 0; i < vehicleProperties.Count; i++)
        {
            vehicleProperties[i].position = i;
        }

        cars = carsFather.GetComponentsInChildren<Car>();
        var list = new List<Car>(cars.Length);
        foreach (var item in cars)
        {
            list.Add(item);
        }
        // Cars are sorted by ordinal name so that car i takes property set i; cars beyond the
        // number of property sets are destroyed and removed from the list, because Destroy itself
        // only takes effect at the end of the frame.
        list.Sort(delegate(Car x, Car y) { return string.CompareOrdinal(x.name, y.name); });
        while (list.Count > vehicleProperties.Count)
        {
            GameObject.Destroy(list[list.Count - 1].gameObject);
            list.RemoveAt(list.Count - 1);
        }
        cars = list.ToArray();
        // If there are fewer cars than property sets, the last property sets get no car.
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i].properties = vehicleProperties[i];
        }
        list = null;

        // The player's renumbered position selects the player's car; any value outside
        // 0..cars.Length-1 falls back to the last car.
        GM.playerOverallPosition = GM.mainPlayerProperties.position;
        if (GM.playerOverallPosition < 0)
            GM.playerOverallPosition = cars.Length - 1;
        else if (GM.playerOverallPosition >= cars.Length)
            GM.playerOverallPosition = cars.Length - 1;

        GM.cars = cars;

        GM.CountDownTime = startCountDown;
        GM.startTime = 0;
        GM.laps = laps;

        GM.EndRace += Endrace;

        GM.mainCar = mainCar = cars[GM.playerOverallPosition];

        // Only the player's car receives wheel-touch events.
        GM.TouchWheel += mainCar.SetTouch;
       
        GM.powerUps = powerUps;
        GM.powerUpsImages = powerUpsImages;
        GM.powerUpChances = powerUpChances;

        GM.positionImages = positions;

        GM.effectAsphalt = effectAsphalt;
        GM.effectDirt = effectDirt;
        GM.effectWood = effectWood;
        GM.effectWater = effectWater;
        GM.effectCoin = effectCoin;
        GM.effectDiamond = effectDiamond;
        GM.effectRocks = effectRocks;
        GM.groundClipMetal = groundClipMetal;
        GM.groundClipAsphalt = groundClipAsphalt;
        GM.groundClipDirt = groundClipDirt;
        GM.groundClipWood = groundClipWood;
        GM.groundClipWater = groundClipWater;

        GM.diamond = diamond;

        SoundEffectInGame.Volume = 1f;

        // Assigned here and again in Start; the setter invokes invertControls each time, so
        // handlers that subscribe between Awake and Start also get the current value.
        GM.invertedControls = GameSettings.GameControl == GameSettings.Control.Left;

        // Runs last, after every car has its properties and GM holds the car list.
        loadCars.Setup();
    }

    private void OnDestroy()
    {
        // Unsubscribes first; GM.Clean then nulls the remaining shared events and references,
        // because statics outlive this scene.
        GM.EndRace -= Endrace;
        GM.cars = null;
        GM.powerUps = null;
        GM.powerUpsImages = null;
        GM.mainCar = null;
        GM.positionImages = null;
        GM.Clean();
    }

    private void Start()
    {
        // Frees assets and memory that are unused once the scene has loaded, before racing begins.
        Resources.UnloadUnusedAssets();
        GC.Collect();

        foreach (var item in cars)
        {
            // Every car is set to AI first, then only the player's car is switched back; Update
            // uses the AI flag to tell the player's car from the others.
            item.AI = true;
        }
        mainCar.AI = false;

        GM.invertedControls = GameSettings.GameControl == GameSettings.Control.Left;
    }

	private void Update ()
    {
        for (int i = 0; i < cars.Length; i++)
        {
            Car car = cars[i];
            // A lap counter above laps counts as a finished race.
            if (car.lap > laps)
            {
                // A non-AI car is handled only when it is the main car, and its finish ends the
                // race for every car.
                if (!car.AI)
                {
                    if (car == GM.mainCar)
                    {
                        // Disabling this component stops Update, so the player's finish is
                        // processed only once.
                        enabled = false;
                        car.finishedRace = true;
                        car.properties.lastRacePos = GM.positionsDic[car];
                        car.properties.time = GM.runningTime;
                        foreach (var item in cars)
                        {
                            item.AI = true;
                            if (!item.finishedRace ) 
                            {
                                item.finishedRace = true;
                                item.properties.lastRacePos = GM.positionsDic[item];
                                // Cars still racing get an estimated time of the running time plus
                                // 0.25 to 0.35 seconds per place, e.g. place 3 with Random.value
                                // 0.5 adds 3 × 0.3 = 0.9 s.
                                item.properties.time = GM.runningTime + item.properties.lastRacePos * (.25f + UnityEngine.Random.value * 0.1f);
                            }
                        }
                        // Blocks app-pause events after the finish and keeps the race clock
                        // reading in GM.endTime.
                        canPause = false;
                        GM.endTime = GM.runningTime;
                        if (GM.EndRace != null)
                            GM.EndRace();
                        // Leaves the loop, since every car has now been settled.
                        break;
                    }
                    
                }
                else if (!car.finishedRace)
                {
                    // An AI car records its own place and time once, when it first passes the lap
                    // count.
                    car.finishedRace = true;
                    car.properties.lastRacePos = GM.positionsDic[car];
                    car.properties.time = GM.runningTime;
                }
            }
        }
    }

   
    private void Endrace()
    {
        // Finds this scene's slot among the tournament circuits by name and stores it in
        // GM.tournametIndexPist; null or unnamed entries are skipped, and with no match the stored
        // index stays as it was.
        string keyByCircuit = Application.loadedLevelName;
        TournamentMode.CircuitDesc[] circuits = GM.tournamentProperties.circuits;
        if (circuits == null)
            return;

        for (int i = 0; i < circuits.Length; i++)
        {
            if (circuits[i] == null)
                continue;
            if (string.IsNullOrEmpty(circuits[i].name))
                continue;
            if (circuits[i].name.Equals(keyByCircuit))
            {
                GM.tournametIndexPist = i++;
                break;
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Only a move to the background pauses the game, and only while pausing is allowed and the
        // game is not already paused, so Pause is never raised twice in a row.
        if (pauseStatus && canPause && !GM.inPause)
        {
            if(GM.Pause!=null)
                GM.Pause();
        }
    }
}
