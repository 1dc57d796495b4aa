/*
 * Tracks a five-battery health value and a timed repair. Start restores health and the repair
 * state from CryptoPlayerPrefs and fills the battery sprites. When health is below 5 it starts or
 * resumes a 40-minute repair deadline, and then it hands itself to EnergyPopUp.Setup. Update shows
 * the countdown and calls FullHealth once the deadline passes; FullHealth, which the pop-up's paid
 * repair also uses, resets health to 5 and clears the saved repair state.
 */
using UnityEngine;
using System;

public class HealthMoto : MonoBehaviour
{
    #region Public Variables
    /// <summary>
    /// Diamond cost of an instant repair, read by EnergyPopUp.
    /// </summary>
    [HideInInspector]
    public readonly int PriceDiamonds = 20;
    [HideInInspector]
    public readonly int TimeMinutes = 40;

    /// <summary>
    /// Shared health, from 0 to 5. Because it also indexes the battery children, the container
    /// needs at least five of them.
    /// </summary>
    public static int health=5;
    public BasicButton btnRepair;

    public EnergyPopUp energyS;

    private SpriteRenderer batery;
    public Sprite FillBatery;
    public Sprite EmptyBatery;
    public GameObject mnuRepair;
    public Transform bateriesContainer;
    public TextMesh txTime;
    #endregion

    #region Private variables
    private DateTime repairingTime;
    private TimeSpan remainingTime;
    private string minutes;
    private string seconds;
    #endregion

    #region Static variables
    /// <summary>
    /// True if moto is repairing 
    /// </summary>
    public static bool InReparation;
    #endregion

    #region Auxiliar
    private int index=0;
    #endregion


    // Use this for initialization
    void Start()
    {
        // Any stored InRepair value of 1 or more means a repair is in progress.
        InReparation = CryptoPlayerPrefs.GetInt("InRepair",0) < 1 ? false : true;
        health = CryptoPlayerPrefs.GetInt("Health", 5);
      
        Fill();
        if (health < 5)
        {
            if (!InReparation)
            {
                InReparation = true;
                // A deadline saved earlier is reused, so the countdown carries on. Otherwise a new
                // deadline is set 40 minutes ahead, a notification is scheduled for it, and it is
                // saved as text.
                if (!CryptoPlayerPrefs.HasKey("RepairTime"))
                {
                    repairingTime = DateTime.Now.AddMinutes(TimeMinutes);
                    NotificationsManager.CreateNotification(repairingTime, NotificationsManager.Notification.Health);
                    CryptoPlayerPrefs.SetString("RepairTime", repairingTime.ToString());
                }
                else
                { 
                    repairingTime = Convert.ToDateTime(CryptoPlayerPrefs.GetString("RepairTime"));                   
                }
            }
            mnuRepair.SetActive(InReparation);

            Vector3 move = mnuRepair.transform.position;
            // The repair menu is placed over battery index health, the first empty battery.
            move.x = bateriesContainer.GetChild(health).transform.position.x;
            mnuRepair.transform.position = move;
        }
        // Setup must run before the repair button can call EnergyPopUp.Show.
        energyS.Setup(this);
        btnRepair.onClick += EnergyPopUp.Show;
    }

    void Update()
    {
        if (InReparation)
        {
            remainingTime = repairingTime.Subtract(System.DateTime.Now);
            
            // Both fields are padded to two digits, so 12 minutes 5 seconds shows as 12:05.
            // Minutes is only the 0-59 part, which is enough for the 40-minute timer.
            minutes = remainingTime.Minutes < 10 ? "0" + remainingTime.Minutes : remainingTime.Minutes + "";
            seconds = remainingTime.Seconds < 10 ? "0" + remainingTime.Seconds : remainingTime.Seconds + "";
            txTime.text = minutes + ":" + seconds;

            // The repair completes once the current time reaches the deadline.
            if (DateTime.Compare(DateTime.Now, repairingTime) >= 0)
            {
                FullHealth();
            }
        }
    }

    /// <summary>
    /// Fill in 5 batery amount depending of moto health
    /// </summary>
    void Fill()
    {
        // Only the first health batteries get the filled sprite, and the loop counter is the class
        // field index.
        for (index = 0; index < health; index++)
        {
            batery = bateriesContainer.GetChild(index).GetComponent< SpriteRenderer>();
            batery.sprite = FillBatery;
        }
    }

    /// <summary>
    /// Full health moto
    /// </summary>
    public void FullHealth()
    {
        // Clearing InRepair and RepairTime means the next time health drops below 5, Start sets a
        // fresh deadline.
        health = 5;
        SaveHealth(health);
        CryptoPlayerPrefs.SetInt("InRepair", 0);
        InReparation = false;
        mnuRepair.SetActive(InReparation);
        CryptoPlayerPrefs.DeleteKey("RepairTime");

        HidePopUp.Show("EnergyAd", HidePopUp.Type.Energy);
        NotificationsManager.DeleteNotification(NotificationsManager.Notification.Health.ToString());

        // Hides the energy pop-up only if it is currently open.
        if (energyS.gameObject.activeSelf)
            energyS.Hide();
        Fill();
    }

    #region Health Info

    /// <summary>
    /// Save peer's health
    /// </summary>
    /// <param name="healthValue">Player's actual health </param>
    public static void SaveHealth(int healthValue)
    {
        CryptoPlayerPrefs .SetInt("Health", healthValue);
    }

    #endregion
}
