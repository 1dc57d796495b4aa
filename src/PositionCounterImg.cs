/*
 * Starting one second in and then every half second, checks the main car's position. When it
 * changes, the matching texture from GM.positionImages is shown and a punch-scale tween plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class PositionCounterImg : MonoBehaviour
{
    string positions;
    int lastPos = -1;
    Texture[] pos;
    [SerializeField]
    RawImage image;

    Vector3 oScale;

    void Start()
    {
        pos = GM.positionImages;
        oScale = transform.localScale;
        InvokeRepeating("Calculate", 1f, 0.5f);
    }

    void Calculate()
    {
        int position = GM.GetPosition(GM.mainCar);

        if (lastPos != position)
        {
            lastPos = position;
            // Clamped to the last index of the image array.
            int i = Mathf.Clamp(position, 0, pos.Length - 1);
            image.texture = pos[i];
            // Stops any running tween and resets the scale, so a new punch starts from the
            // original size rather than from a mid-tween scale.
            LeanTween.cancel(gameObject);
            LeanTween.update();
            transform.localScale = oScale;
            LeanTween.scale(gameObject, oScale * 0.5f, 1f).setEase(LeanTweenType.punch);
        }
    }
}
