/*
 * Turbo panel that slides in at GM.Start and out at GM.EndRace; in Cups mode it sits 160 units
 * higher. Pressing turbo fires the car's turbo, disables the button and, while turbos remain,
 * swaps it for a buy button priced at `price * priceIndex`. Buying with enough diamonds deducts
 * the cost, uses up one turbo, brings the turbo button back and raises the next price. Without
 * enough diamonds it pauses the game and opens the diamond purchase pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurboManager : MonoBehaviour
{
    [SerializeField]
    private Button turboButton;
    [SerializeField]
    private Button buyButton;
    [SerializeField]
    private Text counter;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private int price;
    [SerializeField]
    private GameObject deactiveButton;

    /// <summary>
    /// Multiplies the base price, which makes prices escalate: with a price of 10 the buys cost 10,
    /// then 20, then 30.
    /// </summary>
    int priceIndex = 1;

    /// <summary>
    /// A budget of buyable turbos, lowered by each purchase and shown by UpdateCounter.
    /// </summary>
    int turbos = 999; Vector3 oPos, dPos;
    Car car;

    [SerializeField] AudioSource buySound;

    void Start()
    {
        UpdateCounter();

        if (GT.Game == GT.TypeGame.Cups)
            transform.localPosition += V3.up * 160;

        oPos = transform.localPosition;
        dPos = oPos + V3.left * 200 + V3.down * 200;
        transform.localPosition = dPos;
        GM.Start += Show;
        GM.EndRace += Hide;

        car = GM.mainCar;
        car.gotSecondaryCoin += UpdateSecondaryMoney;
        car.changeSecondaryCoin += () => UpdateSecondaryMoney(0, null);
        // Stays disabled until Show runs at race start.
        turboButton.interactable = false;
        turboButton.gameObject.SetActive(true);
        buyButton.gameObject.SetActive(false);
        deactiveButton.SetActive(false);

        UpdateSecondaryMoney(car.secondaryCoin, null);
        if (car.changeSecondaryCoin != null)
            car.changeSecondaryCoin();
    }

    void OnDestroy()
    {
        GM.Start -= Show;
        GM.EndRace -= Hide;
    }

    void Show()
    {
        turboButton.interactable = true;
        LeanTween.cancel(transform.gameObject);
        LeanTween.update();
        LeanTween.moveLocal(transform.gameObject, oPos, 0.5f).setEase(LeanTweenType.easeOutExpo);
    }

    void Hide()
    {
        LeanTween.cancel(transform.gameObject);
        LeanTween.update();
        LeanTween.moveLocal(transform.gameObject, dPos, 0.5f).setEase(LeanTweenType.easeInExpo);
    }

    public void OnClickTurbo()
    {
        car.ActivateTurboFunction();
        UpdateCounter();
        turboButton.interactable = false;


        // While turbos remain, the next turbo must be bought. At zero, only the deactivated
        // placeholder is left visible.
        if (turbos > 0)
        {
            turboButton.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(true);
            priceText.text = (price * priceIndex).ToString();
        }
        else
        {
            deactiveButton.SetActive(true);
            turboButton.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(false);
        }

    }

    void UpdateSecondaryMoney(int money, GameObject nil)
    {
        money = Money.GameDiamonds;
    }

    void UpdateCounter()
    {
        counter.text = turbos.ToString();   
    }

    public void OnClickBuy()
    {
        int p = (price * priceIndex);
        // Diamonds are checked and deducted here, and then listeners on the car are told the
        // balance has changed.
        if (Money.GameDiamonds >= p)
        {
			Money.GameDiamonds -= p;
            if (car.changeSecondaryCoin != null)
                car.changeSecondaryCoin();
            UpdateSecondaryMoney(0, null);
            turbos--;
            UpdateCounter();
            turboButton.gameObject.SetActive(true);
            buyButton.gameObject.SetActive(false);
            priceIndex++;
            buySound.Play();
        }
        else
        {
            // The game is paused before the purchase pop-up opens, which also brings up the pause
            // menu.
            if (GM.Pause != null)
                GM.Pause();

            BuyDiamondsPopUp.Show();
        }
    }
}
