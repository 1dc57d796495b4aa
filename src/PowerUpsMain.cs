/*
 * Power-up button that waits offscreen, 200 units left and 200 down from its placed position. When
 * GM.SetPowerUpIcon fires, it slides into place and spins its anchor to the angle set for that
 * power-up index. One click uses the main car's power-up and slides the button away until the next
 * icon event. After the race ends it stops listening for icons, so it stays hidden.
 */
using UnityEngine;

public class PowerUpsMain : MonoBehaviour
{
    Vector3 oPos, dPos;
    [SerializeField]
    Transform anchor;
    [SerializeField]
    float[] angles;

    bool canClick;

    void Start()
    {
        oPos = transform.localPosition;
        dPos = oPos + V3.left * 200 + V3.down * 200;
        transform.localPosition = dPos;
        GM.SetPowerUpIcon += Show;
        GM.EndRace += OnEndRace;
    }

    void OnDestroy()
    {
        GM.SetPowerUpIcon -= Show;
        GM.EndRace -= OnEndRace;
    }

    void OnEndRace()
    {
        GM.SetPowerUpIcon -= Show;
        Hide();
    }

    void Show(int index)
    {
        // Running tweens are cancelled first, so the slide and spin start from wherever the button
        // and anchor are now.
        LeanTween.cancel(transform.gameObject);
        LeanTween.cancel(anchor.gameObject);
        LeanTween.update();
        LeanTween.moveLocal(transform.gameObject, oPos, 0.5f).setEase(LeanTweenType.easeOutExpo);
        // The spin starts two full turns past its target; for example, an angle of 90 animates
        // from 810 down to 90. The index must be within `angles`.
        LeanTween.value(anchor.gameObject, (val) => anchor.localEulerAngles = new Vector3(0, 0, val), angles[index] + 720, angles[index], 1.5f).setEase(LeanTweenType.easeOutElastic);
        canClick = true;
    }

    void Hide()
    {
        LeanTween.cancel(transform.gameObject);
        LeanTween.update();
        LeanTween.moveLocal(transform.gameObject, dPos, 0.5f).setEase(LeanTweenType.easeInExpo);
    }

    public void OnClick()
    {
        // Only the first click after each Show counts; later clicks do nothing until the icon is
        // shown again.
        if (!canClick) return;
        canClick = false;
        Hide();
        GM.mainCar.UsePowerUp();
    }

    /// <summary>
    /// Press and release only raise the GM events, and they are not gated by canClick.
    /// </summary>
    public void OnPress()
    {
        if (GM.pressButtonPowerUp != null)
            GM.pressButtonPowerUp();
    }

    public void OnRelease()
    {
        if (GM.releaseButtonPowerUp != null)
            GM.releaseButtonPowerUp();
    }
}
