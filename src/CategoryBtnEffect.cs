using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hover tint for a category button. It needs an Image on this object and a TMP_Text on child 0.
/// </summary>
public class CategoryBtnEffect : MonoBehaviour
{
    public Color32 _enteredColorImage;
    public Color32 _exitColorImage;
    public Color32 _enterTextColor;
    public Color32 _exitTextColor;

    #region UnityFunctions

    private void Awake()
    {
    }
    #endregion
    #region Methods
    /// <summary>
    /// Change backgroundImgage color and text color when mouse onter the image or button
    /// </summary>
    public void OnEnterButton()
    {
        GetComponent<Image>().color = _enteredColorImage;
        // The label is found by position, so child 0 must stay the TMP_Text.
        transform.GetChild(0).GetComponent<TMP_Text>().color = _enterTextColor;
    }
    /// <summary>
    /// Change backgroundImgage color and text color when mouse below the image or button
    /// </summary>
    public void OnExitButton()
    {
        GetComponent<Image>().color = _exitColorImage;
        transform.GetChild(0).GetComponent<TMP_Text>().color = _exitTextColor;
    }
    #endregion
}
