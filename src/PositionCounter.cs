/*
 * Writes the main car's race position as "place/total" on a TextMesh and rewrites the text only
 * when the position changes.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class PositionCounter : MonoBehaviour
{
    TextMesh text;
    string positions;
    int lastPos = -1;

   void Start()
    {
        text = GetComponent<TextMesh>();
        positions = "/" + GM.cars.Length.ToString();
    }

    void Update()
    {
        int position = GM.GetPosition(GM.mainCar);

        if (lastPos != position)
        {
            // GM.GetPosition is treated as zero-based: a value of 2 with 8 cars shows "3/8".
            text.text = ((lastPos = position) + 1).ToString() + positions;
        }
    }
}
