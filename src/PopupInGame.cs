/*
 * Shows toast messages one at a time. AddMessage displays a message at once when the pop-up is
 * idle and otherwise queues it. Show slides the pop-up 100 units down over one second, holds for
 * three seconds, then slides it back. After that it either shows the next queued message or
 * deactivates itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupInGame : MonoBehaviour
{
    static PopupInGame inst = null;
    Queue<string> messages = new Queue<string>();

    [SerializeField]
    Text textMessage;

    private float oPosY;
    
    public void SetUp()
    {
        inst = this;
        gameObject.SetActive(false);
        oPosY = transform.localPosition.y;
    }

    void OnDestroy()
    {
        inst = null;
    }

    public static void AddMessage(string message, Font font = null)
    {
        if (inst == null) return;
        // The object being active is the busy flag; a queued message keeps only its text, so any
        // font passed with it is dropped.
        if (inst.gameObject.activeSelf) inst.messages.Enqueue(message);
        else inst.Show(message, font);
    }

    void Show(string message, Font font)
    {
        gameObject.SetActive(true);
        textMessage.text = message;

        if (font != null)
            textMessage.font = font;

        LeanTween.moveLocalY(gameObject, oPosY - 100, 1f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
        {
            LeanTween.moveLocalY(gameObject, oPosY, 1f).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
            {
                // Queued messages go through Show with a null font, so they keep whatever font was
                // set last.
                if (messages.Count > 0) Show(messages.Dequeue(), null);
                else gameObject.SetActive(false);
            }).setDelay(3f);
        });
    }
}
