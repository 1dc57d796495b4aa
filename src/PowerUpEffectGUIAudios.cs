/*
 * Listens for the activation event of its effect index and plays every AudioSource in its list,
 * staggered in time.
 */
using UnityEngine;

public class PowerUpEffectGUIAudios : MonoBehaviour
{
    [SerializeField]
    private int effectIndex;
    [SerializeField]
    private AudioSource[] audios;

    void Awake()
    {
        GM.ActivatePowerUpEffect += ActivateEffect;
    }

    void OnDestroy()
    {
        GM.ActivatePowerUpEffect -= ActivateEffect;
    }

    private void ActivateEffect(int effect)
    {
        if (effectIndex != effect)
            return;

        for (int i = 0; i < audios.Length; i++)
        {
            // Source i waits 0.05·i plus up to 0.01 s; for example, the third source starts after
            // 0.10 to 0.11 s.
            audios[i].PlayDelayed(i * 0.05f + Random.value * 0.01f);
        }
    }
}
