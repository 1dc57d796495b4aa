/*
 * Marks one child as current by giving its SpriteRenderer the current sprite and resetting the
 * previous one to normal; out-of-range indices clamp to the first or last child.
 */
using UnityEngine;

public class SliderIndex : MonoBehaviour
{

    [SerializeField]
    Sprite current;

    [SerializeField]
    Sprite normal;

    SpriteRenderer currentSprite;

    public void SetSelected(int index)
    {
        index = Mathf.Clamp(index, 0, transform.childCount - 1);

        if (currentSprite != null)
        {
            currentSprite.sprite = normal;
        }
        currentSprite = transform.GetChild(index).GetComponent<SpriteRenderer>();
        currentSprite.sprite = current;
    }
}
