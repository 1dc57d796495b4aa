/*
 * Tutorial overlay, used only on circuits whose `tutorial` flag is set; on any other circuit it
 * destroys itself in Start. Five game events each open their own panel: race start, a new lap, a
 * power-up icon, a coin pickup and the main car hitting a box. Each handler unsubscribes itself,
 * so every panel can appear at most once. Opening a panel nearly freezes the game, and the close
 * button restores normal speed and hides all panels. The subscriptions are made in Awake, so
 * OnDestroy removes them even when Start destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialGame : MonoBehaviour
{
    public GameObject tutorialBox;
    public GameObject tutorialCoins;
    public GameObject tutorialControl;
    public GameObject tutorialPowerUps;
    public GameObject tutorialTouch;
    public Collider pauseCollider;
    bool touch = false;
    public BasicButton closeButton;
    public GameObject back;

    void Awake()
    {
        GM.Start += RaceStarted;
        GM.NewLap += RotateWheel;
        GM.SetPowerUpIcon += ShowPowerUp;
        GM.GotCoin += GotCoin;
        GM.CarBoxCollider += BoxCollision;
        closeButton.onClick += closeClick;
    }

    void OnDestroy()
    {
        GM.Start -= RaceStarted;
        GM.NewLap -= RotateWheel;
        GM.SetPowerUpIcon -= ShowPowerUp;
        GM.GotCoin -= GotCoin;
        GM.CarBoxCollider -= BoxCollision;
        closeButton.onClick -= closeClick;
    }

    void Start()
    {
        if (GM.currentCircuit == null || !GM.currentCircuit.tutorial)
        {
            Destroy(gameObject);
            return;
        }

        tutorialBox.SetActive(false);
        tutorialCoins.SetActive(false);
        tutorialControl.SetActive(false);
        tutorialPowerUps.SetActive(false);
        tutorialTouch.SetActive(false);
        back.SetActive(false);
        closeButton.gameObject.SetActive(false);
    }

    void RaceStarted()
    {
        if (!touch)
        {
            ActivateTutorial(tutorialTouch);
        }
        GM.Start -= RaceStarted;
    }

    void RotateWheel()
    {
        ActivateTutorial(tutorialControl);
        GM.NewLap -= RotateWheel;
    }

    void ShowPowerUp(int i)
    {
        ActivateTutorial(tutorialPowerUps);
        GM.SetPowerUpIcon -= ShowPowerUp;
    }

    void GotCoin(GameObject o)
    {
        ActivateTutorial(tutorialCoins);
        GM.GotCoin -= GotCoin;
    }

    void BoxCollision(Car c)
    {
        // Collisions by other cars are ignored and leave the handler subscribed until the main car
        // hits a box.
        if (c == GM.mainCar)
        {
            ActivateTutorial(tutorialBox);
            GM.CarBoxCollider -= BoxCollision;
        }
    }

    void ActivateTutorial(GameObject tut)
    {
        // Disables the pause collider while a panel is up; GoNormal turns it back on.
        pauseCollider.enabled = false;
        tut.SetActive(true);
        back.SetActive(true);
        // Physics steps per real second equal timeScale / fixedDeltaTime, here 0.01 / 0.001 = 10.
        // In normal play it is 1 / 0.03, about 33, so the slowed game still moves in small steps.
        Time.fixedDeltaTime = 0.001f;
        Time.timeScale = 0.01f;
        AudioListener.volume = 0.1f;
        closeButton.gameObject.SetActive(true);
    }

    void GoNormal()
    {
        pauseCollider.enabled = true;
        // Every panel is hidden, covering the case where several events fired before the player
        // closed the first one.
        DeactivateAll();
        Time.fixedDeltaTime = 0.03f;
        Time.timeScale = 1;
        AudioListener.volume = 1;
    }

    void DeactivateAll()
    {
        tutorialBox.SetActive(false);
        tutorialCoins.SetActive(false);
        tutorialControl.SetActive(false);
        tutorialPowerUps.SetActive(false);
        tutorialTouch.SetActive(false);
        closeButton.gameObject.SetActive(false);
        back.SetActive(false);
    }

    void closeClick()
    {
        GoNormal();
    }
}
