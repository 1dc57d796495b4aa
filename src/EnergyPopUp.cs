/*
 * Drives the energy repair pop-up. Setup, called by HealthMoto, stores the instance statically,
 * sizes the panel for the screen aspect, shows the current batteries and the price, and wires up
 * the close and repair buttons. Show activates the object, and its OnEnable fades the background
 * in and scales the panel up; Hide reverses this and deactivates the object 0.25 s later. Each
 * frame, the remaining-time label copies HealthMoto's timer text.
 */
using UnityEngine;

public class EnergyPopUp : MonoBehaviour {

    /// <summary>
    /// Static handle that lets Show and Die reach the instance registered by Setup, so Show needs
    /// Setup to have run.
    /// </summary>
    private static EnergyPopUp energy;
    private HealthMoto hMoto;

    public BasicButton btnRepair;
    public BasicButton btnClose;
    public GameObject center;
    public GameObject bg;
    public TextMesh remainingTime;
    public TextMesh repairPrice;

    private SpriteRenderer _batery;
    public Transform bateriesContainer;
    public Transform arrow;
    /// <summary>
    /// Target panel scale, computed in Setup and reused by OnEnable for the pop-in.
    /// </summary>
    private Vector3 scale;
    private int price;

    #region Setup
    public void Setup(HealthMoto hm)
    {
        energy = this;
        energy.hMoto = hm;

        //***********Scale Pop Up in diferents screens
        scale = center.transform.localScale;

        if (Screen.height < Screen.width)
        {
            // In landscape, the x scale is adjusted against a 960x640 reference. Example:
            // 1920x1080 gives 0.5625 / 0.6667 = 0.84375, so the panel narrows by about 16%.
            float standarScale = 640 / 960f;
            float multiplier = (float)Screen.height / Screen.width;
            scale.x *= multiplier / standarScale;
        }
        else
        {
            // In portrait, the x scale is adjusted against a 3:4 reference. Example: 768x1024
            // gives 0.75 / 0.75 = 1, so nothing changes, while 1080x1920 gives 0.75 / 0.5625 ≈
            // 1.33.
            float standarScale = 3 / 4f;
            float multiplier = (float)Screen.width / Screen.height;
            scale.x *= standarScale / multiplier;
        }
        //**************************************************
        
        center.transform.localScale = scale;
        // At full health (5) nothing changes here. Otherwise the first health battery sprites are
        // filled and the arrow moves to battery index health, the first empty one.
        if (HealthMoto.health < 5)
        {
            for (int i = 0; i < HealthMoto.health; i++)
            {
                _batery = bateriesContainer.GetChild(i).GetComponent <SpriteRenderer>();
                _batery.sprite = hMoto.FillBatery;
            }
            Vector3 move = arrow.position;
            move.x = bateriesContainer.GetChild(HealthMoto.health).transform.position.x;
            arrow.position = move;
        }
        price = hMoto.PriceDiamonds;
        repairPrice.text = price.ToString();
        btnClose.onClick += Hide;
        // A repair spends diamonds only when the balance covers the price. FullHealth then also
        // hides this pop-up.
        btnRepair.onClick += () =>
        {
            if(Money.GameDiamonds >= price)
            {
                Money.GameDiamonds -= price;
                Money.HeaderDiamonds(IM.Manager.diamonds);
                IM.ShowPopUp(PopUpBasic.PredefMessage.Congratulations);
                hMoto.FullHealth();
            }
            else
            {
                IM.ShowPopUp(PopUpBasic.PredefMessage.NoDiamonds);    
            }
            
        };

    }
    #endregion
    
    void Update()
    {
        remainingTime.text = hMoto.txTime.text;
    }
    #region Show And Hide
    public static void Show()
    {
        // OnEnable plays the pop-in.
        energy.gameObject.SetActive(true);
    }

    void OnEnable()
    {
        //***Re scale pop up to zero *********************
        center.transform.localScale = Vector3.zero;
        //*************************************************

        //***Bg Animation *********************************
        bg.renderer.material.color = new Color(0, 0, 0, 0);
        // The background alpha goes from 0 to 0.75 in 0.25 s while the panel grows from zero to
        // the Setup scale.
        iTween.ColorTo(bg, iTween.Hash("a", 0.75f, "time", 0.25f));
        //*************************************************

        //***Pop up scale animation ***********************
        iTween.ScaleTo(center, iTween.Hash("scale", scale, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", .25f));
    }

    public void Hide()
    {

        iTween.ScaleTo(center, iTween.Hash("scale", Vector3.zero, "islocal", true, "time", .25f));
        iTween.ColorTo(bg, iTween.Hash("a", 0, "time", .25f));
        // Die runs after the same 0.25 s as the closing tweens, so the object is disabled once
        // they finish.
        Invoke("Die", .25f);
    }

    void Die()
    {
        energy.gameObject.SetActive(false);
    }
    #endregion
    
}
