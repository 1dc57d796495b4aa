/*
 * Holds race-wide state in static fields so any script in the race scene can read it, or raise or
 * hear an event, without a reference to another object. A GM instance in the scene runs Setup,
 * which takes the path and waypoints from its RaceRanking, publishes its camera and resets the
 * pause and control flags. GameplayManager then fills the car, effect, sound and power-up fields,
 * and other scripts subscribe to the Action fields. Clean clears per-race delegates and references
 * so they do not carry into the next scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GM : MonoBehaviour {

    /// <summary>
    /// Signature for handlers that are told the new inverted-controls value.
    /// </summary>
    public delegate void InvertControls(bool invert);
    private static bool _invertedControls;
    public static bool invertedControls
    {
        get { return _invertedControls; }
        // Stores the value before notifying, so a handler that reads invertedControls sees the new
        // value; handlers run on every assignment, even when the value does not change.
        set
        {
            _invertedControls = value;
            if (invertControls != null)
                invertControls(value);
        }
    }
    public static InvertControls invertControls;

    [SerializeField]
    private RaceRanking raceRanking;
    [SerializeField]
    private Cam _gameCamera;
    /// <summary>
    /// Static copy of the serialized _gameCamera, assigned in Setup; it is null until Setup has
    /// run.
    /// </summary>
    public static Cam gameCamera { get; private set; }

    public static int speedPoint { get; private set; }
    public static bool inTutorial;

    /// <summary>
    /// Static flag that lasts across scenes: Clean does not clear TouchWheel or SetCamera, so their
    /// handlers are added only on the first Setup and would otherwise pile up with each race load.
    /// </summary>
    private static bool setup;
    public void Setup()
    {
        inTutorial = false;
        if (!setup)
        {
            TouchWheel += SetIsTouching;
            SetCamera += SetCamIndex;
            setup = true;
        }

        inPause = false;
        // Clean nulls Pause, Continue and EnableControl, so after GameplayManager's OnDestroy each
        // Setup adds these handlers to empty events.
        Pause += () => 
        {
            inPause = true;
        };
        Continue += () => 
        {
            inPause = false;
        };

        controlEnabled = true;
        EnableControl += (enableC) =>
        {
            controlEnabled = enableC;
        };
        
        // RaceRanking must be set up first, because mainPath and Waypoints are read from it right
        // after.
        this.raceRanking.Setup();
        mainPath = this.raceRanking.mainPath;
        checkPoints = this.raceRanking.Waypoints;
        GM.gameCamera = this._gameCamera;
        // Copied here; later upgrades are not seen until the next Setup.
        speedPoint = UpgradeStats.statSpeed;
    }

    /// <summary>
    /// Stays -1 until GameplayManager sets it to the index of the player's car.
    /// </summary>
    public static int playerOverallPosition = -1;
    public static System.Action PressSkip;
    public static System.Action EndStartAnimation;
    public static System.Action<int> CountDown;
    public static System.Action Start;
    public static float startTime;
    public static float CountDownTime = 3;
    public static float pauseTime;
    public static float endTime;
    /// <summary>
    /// Zero before the race clock starts; otherwise the time since start minus the accumulated
    /// pause time, e.g. startTime 10, Time.time 40 and pauseTime 5 give 25 seconds.
    /// </summary>
    public static float runningTime { get { return startTime == 0 ? 0 : Time.time - startTime - pauseTime; } }
    public static System.Action Pause;
    public static System.Action Continue;
    public static bool inPause { get; private set; }
    public static int laps = 3;
    public static float maxVel = 5f;
    public static float carForce = 8;
    public static float maxVelTurbo = 8f;
    public static float carForceTurbo = 15;
    public static Car mainCar;
    public static Car[] cars;
    public static readonly float POWERUP_WAIT = .5f;
    public static Transform[] checkPoints { get; private set; }
    public static Vector3[] mainPath { get; private set; }
    public static float pathDistance;
    public static Action<Car,Collider> carInCheckpoint;
    public static Action NewLap;
    public static System.Action<Vector3> SetWheelRotation;
    public static bool lastTouchSide;
    public static System.Action<bool> EnableControl;
    public static bool controlEnabled { get; private set; }
    public static System.Action<bool> TouchWheel;
    private static bool touchingWheel;
    public static System.Action<int> SetCamera;
    private static int camIndex;
    public static System.Action EndScore;
    public static System.Action EndRace;

    public static float aIVelMulti;

    public static float medDistAI;

    public static System.Action<Cam.Zoom> FarCamZoom;
    public static System.Action<Iten> RepositionIten;
    public static System.Action<Car, Transform> GotTurbo;
    public static System.Action<GameObject> GotCoin;

    public static Car[] positions;
    /// <summary>
    /// Maps each car to its race position; GameplayManager reads it when it records finish places.
    /// </summary>
    public static Dictionary<Car, int> positionsDic;

    public static GameObject[] powerUps;
    public static Texture[] powerUpsImages;
    public static AnimationCurve[] powerUpChances;
    public static System.Action<int> SetPowerUpIcon;
    public static System.Action pressButtonPowerUp;
    public static System.Action releaseButtonPowerUp;
    public static Action<Car> CarBoxCollider;

    public static Action<int> ActivatePowerUpEffect;
    public static Action<int> DeactivatePowerUpEffect;

    /// <summary>
    /// Keeps the last TouchWheel value so IsTouchingWheel can be polled instead of subscribed to.
    /// </summary>
    private static void SetIsTouching(bool t){
        touchingWheel = t;
    }
    public static bool IsTouchingWheel{
        get{ return touchingWheel;}
    }

    /// <summary>
    /// Keeps the last SetCamera value so GetCamIndex can be polled.
    /// </summary>
    private static void SetCamIndex(int t){
        camIndex = t;
    }
    public static int GetCamIndex{
        get{ return camIndex;}
    }

    /// <summary>
    /// Returns -1 while no position dictionary exists; once one does, a car missing from it makes
    /// the dictionary indexer throw KeyNotFoundException.
    /// </summary>
    public static int GetPosition(Car car){
        if (positionsDic == null)
            return -1;
        return positionsDic[car];
    }

    public static string[] chasisNames;
    public static string[] escapeNames;
    public static string[] wheelsNames;
    public static string[] charactersNames;
    public static VehicleProperties mainPlayerProperties;
    public static VehicleProperties[] competitorsProterties;

    public static TournamentMode.TournamentDesc tournamentProperties;
    public static TournamentMode.CircuitDesc currentCircuit;
    /// <summary>
    /// Index of the current circuit within the tournament's circuit array, written by
    /// GameplayManager's EndRace handler.
    /// </summary>
    public static int tournametIndexPist = 0;

    public static Texture[] positionImages;

    public static GameObject effectAsphalt;
    public static GameObject effectDirt;
    public static GameObject effectWood;
    public static GameObject effectWater;
    public static GameObject effectCoin;
    public static GameObject effectDiamond;
    public static GameObject effectRocks;

    public static AudioClip groundClipMetal;
    public static AudioClip groundClipAsphalt;
    public static AudioClip groundClipDirt;
    public static AudioClip groundClipWood;
    public static AudioClip groundClipWater;

    public static GameObject diamond;
   
    public static bool inTournament;

    public static int startCircuitMoney;

    /// <summary>
    /// Drops per-race delegates and references so a new scene does not call into destroyed objects;
    /// the touch and camera handlers added in Setup are not cleared here.
    /// </summary>
    public static void Clean()
    {
        PressSkip = null;
        EndStartAnimation = null;
        CountDown = null;
        Start = null;
        Pause = null;
        Continue = null;
        mainCar = null;
        cars = null;
        checkPoints = null;
        mainPath = null;
        carInCheckpoint=null;
        NewLap = null;
        EndScore = null;
        EndRace = null;
        FarCamZoom = null;
        RepositionIten = null;
        GotCoin = null;
        GotTurbo = null;
        positions = null;
        positionsDic = null;
        powerUps = null;
        pressButtonPowerUp = null;
        releaseButtonPowerUp = null;
        powerUpsImages = null;
        SetPowerUpIcon = null;
        ActivatePowerUpEffect = null;
        DeactivatePowerUpEffect = null;
        positionImages = null;

        // Clearing invertControls drops its handlers but leaves _invertedControls as it is;
        // GameplayManager assigns the property again in both Awake and Start.
        invertControls = null;
        EnableControl = null;

        // Settings such as laps, maxVel, the tournament data, effectDiamond, effectRocks and
        // diamond are not touched here, so they keep their values until the next race assigns
        // them.
        effectCoin = null;
        effectWater = null;
        effectWood = null;
        effectDirt = null;
        effectAsphalt = null;
        groundClipWater = null;
        groundClipWood = null;
        groundClipDirt = null;
        groundClipAsphalt = null;
        groundClipMetal = null;
    }
}
