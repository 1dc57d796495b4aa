/*
 * Copies `level` into the image material's "_Level" float whenever it changes. Reactivate makes
 * the button clickable again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpTurbo : MonoBehaviour
{
    [SerializeField]
    Image image;
    [SerializeField]
    Button button;
    public float level = 1;

    /// <summary>
    /// Starts at -1, which differs from the default level of 1, so the first Update always writes
    /// the value.
    /// </summary>
    float oldlevel = -1;

    void Update()
    {
        if (oldlevel != level)
        {
            oldlevel = level;
            image.material.SetFloat("_Level", level);
        }
    }

    public void Reactivate()
    {
        button.interactable = true;
    }
}
