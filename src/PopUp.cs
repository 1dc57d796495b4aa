/*
 * Shows a modal pop-up with a centre panel and a dimmed background. Setup stretches the panel's x
 * scale to fit the screen shape and wires the close button. Show and Hide tween the panel scale
 * and background alpha in and out.
 */
using UnityEngine;

public class PopUp : MonoBehaviour {
    [SerializeField]
    public BasicButton btnClose;
    [SerializeField]
    private GameObject center, bg;

    private Vector3 scale;

    /// <summary>
    /// Must run before Show, because Show tweens to the scale stored here. In landscape, x is
    /// scaled by (height/width)/(2/3); at 1920×1080 that is 0.5625/0.6667 ≈ 0.84. In portrait, x is
    /// scaled by 0.75/(width/height); at 1080×1920 that is about 1.33.
    /// </summary>
    public void Setup() {
        scale = center.transform.localScale;
        if(Screen.height < Screen.width) {
            float sx = 0.6666667f;
            float sz = (float)Screen.height / Screen.width;
            scale.x *= (sz / sx);
        } else {
            float sx = 0.75f;
            float sz = (float)Screen.width / Screen.height;
            scale.x *= (sx / sz);
        }
        center.transform.localScale = scale;
        btnClose.onClick += Hide;
    }

    public void Show() {
        center.transform.localScale = Vector3.zero;
        bg.renderer.material.color  = new Color(0, 0, 0, 0);

        gameObject.SetActive(true);
        
        LeanTween.scale(center, scale, 0.25f).setEase(LeanTweenType.easeSpring);
        iTween.ColorTo(bg, iTween.Hash("a", 0.75f, "time", 0.25f));
    }

    public void Hide() {
        iTween.ColorTo(bg, iTween.Hash("a", 0, "time", 0.25f));
        // The object is deactivated only when the shrink tween completes, so the panel stays
        // visible while it closes.
        LeanTween.scale(center, Vector3.zero, 0.25f).setOnComplete(() => {
            gameObject.SetActive(false);
        });
    }
}
