using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TextMesh))]
/// <summary>
/// Hard text trick.
/// </summary>
public class HardTextTrick : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// My text.
    /// </summary>
    private TextMesh myText;
    /// <summary>
    /// Sync text.
    /// </summary>
    [SerializeField]
    private Text syncText;
    #endregion

    #region Start & Update
    /// <summary>
    /// The UI Text stays hidden; it only supplies text that the TextMesh shows.
    /// </summary>
    void Start()
    {
        myText = GetComponent<TextMesh>();
        syncText.enabled = false;
    }

    /// <summary>
    /// The text is copied every frame so the mesh follows changes.
    /// </summary>
    void Update() 
    {
        myText.text = syncText.text;
    }
    #endregion
}
