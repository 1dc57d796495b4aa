/*
 * Shows a hold-to-confirm panel in front of a coin purchase. The player must keep a finger on one
 * button while a per-second countdown runs. Lifting the finger or sliding off the button resets
 * the count. When the count runs out, the stored purchase code is passed to Money.BuyMoreCoins and
 * the panel animates out.
 */
using UnityEngine;

public class ParentalControl : MonoBehaviour
{
    public static ParentalControl restriction;
    /// <summary>
    /// Seconds the button must be held. Start copies it to saveTime so each reset can restore it.
    /// </summary>
    public int timeLimit = 3;
    public BasicButton myCloseButton;
    public Collider myButton;
    public static bool interactuate = false;
    int saveTime = 0;
    public TextMesh title, warning, CounText;
    public GameObject BG, Aspect;
    public GameObject Counter;
    /// <summary>
    /// Static, so Show can store the purchase code before the instance becomes active.
    /// </summary>
    static string Code = string.Empty;
    bool Colliding = false;
    public static event HideAction OnHiding;
    public delegate void HideAction();

    void Start () {
        saveTime = timeLimit;
        title.text      = StringHelper.StringBreaker(title.text   , 15, LocalizationManager.UseLanguage == SystemLanguage.Arabic);
        warning.text    = StringHelper.StringBreaker(warning.text , 25, LocalizationManager.UseLanguage == SystemLanguage.Arabic);

        // The close button calls the OnHiding subscribers once and then clears them. The countdown
        // path reaches OnHide, which clears them without calling them.
        myCloseButton.onClick += () => {
            if(OnHiding != null) {
                OnHiding();
                OnHiding = null;
            }
            OnHide();
        };
    }

    /// <summary>
    /// Reads the shared Mouse touch each frame: a touch that begins on the button starts counting,
    /// a touch that moves off it stops counting, and a touch that ends always stops.
    /// </summary>
    void Update () {
        if(Mouse.GetTouch.state == TouchPhase.Began) {
            if(Mouse.hasCollidedFirst(myButton.collider)) {
                iTween.ColorTo(myButton.gameObject, iTween.Hash("a", 0.75f, "time", 0.25f));
                Colliding = true;
                StartCounting();
            }
        } else if(Mouse.GetTouch.state == TouchPhase.Moved || Mouse.GetTouch.state == TouchPhase.Stationary) {
            if(Mouse.GetTouch.currentColl != myButton)
                StopCounting();
        } else if(Mouse.GetTouch.state == TouchPhase.Ended) {
            StopCounting();
        }
    }

    /// <summary>
    /// Calls itself every second through Invoke. With timeLimit 3 it shows 3, 2 and 1, and the
    /// fourth call finds 0 and makes the purchase, about three seconds after the press.
    /// </summary>
    void StartCounting() {
        if(timeLimit <= 0) {
            Counter.SetActive(false);
            timeLimit = saveTime;
            Money.BuyMoreCoins(Code);
            OnHide();
            return;
        }

        Counter.SetActive(true);
        CounText.text = timeLimit.ToString();
        timeLimit--;
        Invoke("StartCounting", 1f);
    }

    /// <summary>
    /// Only acts while a press started on the button, so touches elsewhere don't reset the count.
    /// </summary>
    void StopCounting() {
        if(Colliding) {
            Colliding = false;
            Counter.SetActive(false);
            timeLimit = saveTime;
            if(IsInvoking("StartCounting"))
                CancelInvoke("StartCounting");
            iTween.ColorTo(myButton.gameObject, iTween.Hash("a", 1, "time", 0.25f));
        }
    }

    /// <summary>
    /// Needs restriction to already hold an instance. Activating the object runs OnEnable, which
    /// plays the opening animation.
    /// </summary>
    public static void Show(string code) {
        Code = code;
        restriction.gameObject.SetActive(true);
    }

    void OnEnable() {
        Aspect.transform.localScale = Vector3.zero;
        BG.renderer.material.color  = new Color(0, 0, 0, 0);

        iTween.ScaleTo(Aspect, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.spring));
        iTween.ColorTo(BG, iTween.Hash("a", 0.5f, "time", 0.5f));
        interactuate        = true;
    }

    /// <summary>
    /// Deactivation waits 0.25 s, the length of the closing tweens, so they can finish first.
    /// </summary>
    void OnHide() {
        interactuate        = false;
        iTween.ScaleTo(Aspect, iTween.Hash("scale", Vector3.zero, "time", 0.25f, "easetype", iTween.EaseType.spring));
        iTween.ColorTo(BG, iTween.Hash("a", 0, "time", 0.25f));
        iTween.ColorTo(myButton.gameObject, iTween.Hash("a", 1, "time", 0.25f));

        if(OnHiding != null) {
            OnHiding = null;
        }

        Invoke("disableMe", 0.25f);
    }

    void disableMe() {
        gameObject.SetActive(false);
    }
}
