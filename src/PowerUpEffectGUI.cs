/*
 * Plays or stops its particle system when GM raises the power-up effect events with the index set
 * in the inspector, with optional sound. It subscribes in Awake and unsubscribes in OnDestroy, so
 * destroyed objects are not called.
 */
using UnityEngine;

public class PowerUpEffectGUI : MonoBehaviour
{
    [SerializeField]
    private int effectIndex;
    [SerializeField]
    private bool playSound;

    void Awake()
    {
        // Stays stopped until a matching activation arrives.
        particleSystem.Stop();

        GM.ActivatePowerUpEffect += ActivateEffect;
        GM.DeactivatePowerUpEffect += DeactivateEffect;
    }

    void OnDestroy()
    {
        GM.ActivatePowerUpEffect -= ActivateEffect;
        GM.DeactivatePowerUpEffect -= DeactivateEffect;
    }

    private void ActivateEffect(int effect)
    {
        if (effectIndex != effect)
            return;

        particleSystem.Play();
        if (playSound) audio.Play();
    }

    private void DeactivateEffect(int effect)
    {
        if (effectIndex != effect)
            return;

        particleSystem.Stop();
    }
}
