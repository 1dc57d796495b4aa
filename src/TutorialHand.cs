/*
 * Tutorial hint image. It starts fully transparent. On the first GM.invertControls event it fades
 * in over 0.75 seconds after a two-second delay and starts listening for wheel input. The first
 * wheel rotation fades it out over 0.2 seconds. Each handler unsubscribes itself, so the sequence
 * runs only once.
 */
using UnityEngine;
using UnityEngine.UI;

public  class TutorialHand : MonoBehaviour
{
    RawImage image;

    void Start()
    {
        GM.invertControls += OnControlEnable;
        image = GetComponent<RawImage>();
        var c = image.color;
        c.a = 0;
        image.color = c;
    }

    void OnDestroy()
    {
        GM.invertControls -= OnControlEnable;
        // Both handlers are removed, because the wheel handler may still be subscribed if no wheel
        // input arrived.
        GM.SetWheelRotation -= OnTouchControls;
    }

	void OnControlEnable(bool en)
    {
        LeanTween.value(gameObject, (val) =>
        {
            Color c = image.color;
            c.a = val;
            image.color = c;
        }, 0, 1, 0.75f).setDelay(2f);
        GM.invertControls -= OnControlEnable;
        GM.SetWheelRotation += OnTouchControls;
    }

    void OnTouchControls(Vector3 dir)
    {
        // The pending or running fade-in is stopped first, so the two tweens do not compete.
        LeanTween.cancel(gameObject);
        LeanTween.update();
        LeanTween.value(gameObject, (val) =>
        {
            Color c = image.color;
            c.a = val;
            image.color = c;
        }, image.color.a, 0, 0.2f);
        GM.SetWheelRotation -= OnTouchControls;
    }
}
