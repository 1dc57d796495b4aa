/*
 * Shows a pop-up with a random multiplication question and reports through a callback whether the
 * typed answer matched. Setup registers the single instance and hides it. The static Show sets the
 * callback, fills in the question, clears the field and plays the "Show" animation. OnButton or
 * OnClose then report a result and fire the "Hide" trigger. The `shown` counter goes up on each
 * Show, so a delayed hide left over from an earlier wrong answer can tell it is stale and do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParentaslControlPopUpIngame : MonoBehaviour
{
    /// <summary>
    /// Assigned only by Setup; until then Show returns without doing anything.
    /// </summary>
    static ParentaslControlPopUpIngame instance = null;

    [SerializeField]
    private Animator anim;
    System.Action<bool> onEnd;
    int timeLimit;
    /// <summary>
    /// Counts calls to Show; OnButton compares its snapshot of this against the current value
    /// before running the delayed hide.
    /// </summary>
    int shown;
    [SerializeField]
    private GameObject incorrect;
    [SerializeField]
    private Text question;
    [SerializeField]
    private InputField field;
    string answer;

    public void Setup()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Reports false to the current callback, then plays the hide animation; it does not clear
    /// `onEnd`.
    /// </summary>
    void OnClose()
    {
        if (onEnd != null)
            onEnd(false);

        Hide();
    }

    public void OnButton()
    {
        // The first answer alone is reported. A wrong one reports false at once but leaves the
        // pop-up up for two seconds so the "incorrect" message can be read, unless it is shown again.
        System.Action<bool> end = onEnd;
        // Captured before anything else, so the delayed lambda can detect that Show ran again
        // during the two seconds.
        int showing = shown;
        // Cleared before the callback is invoked, so a callback that calls Show again keeps the
        // new callback it sets.
        onEnd = null;
        // An exact string comparison: the field text is not trimmed, so " 56" does not match "56".
        if (field.text != answer)
        {
            incorrect.SetActive(true);

            if (end != null)
                end(false);

            Invoker.InvokeDelayed(() => { if (showing == shown) Hide(); }, 2f);
        }
        else
        {
            if (end != null)
                end(true);

            Hide();
        }
    }

    void Hide()
    {
        anim.SetTrigger("Hide");
    }

    public void DisableMe()
    {
        gameObject.SetActive(false);
    }

    public static void Show(System.Action<bool> OnComplete)
    {
        if (instance == null)
            return;
        instance.onEnd = OnComplete;
        instance.shown++;
        instance.gameObject.SetActive(true);
        instance.anim.ResetTrigger("Hide");
        // Cancels a pending delayed DisableMe so it cannot switch off the pop-up that is being
        // shown now.
        if (instance.IsInvoking("DisableMe"))
            instance.CancelInvoke("DisableMe");
        instance.anim.Play("Show");

        // Random.Range with ints excludes the upper bound, so each factor is 1 to 9 and the
        // product is 1 to 81; for example 7 and 8 give the question "7x8=" and the answer "56".
        int n1 = Random.Range(1, 10);
        int n2 = Random.Range(1, 10);
        instance.answer = (n1 * n2).ToString().Trim();

        string ques = n1.ToString() + "x" + n2.ToString() + "=";

        instance.question.text = string.Empty;
        instance.field.text = string.Empty;
        
        instance.question.gameObject.SetActive(false);
        instance.question.text = ques;
        instance.question.gameObject.SetActive(true);

        instance.incorrect.SetActive(false);
    }
}
