/*
 * Shows or hides a menu entry's background, button and label along with the component's enabled
 * state, and turns off background raycasts so a hidden entry takes no clicks.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HideMenuData : MonoBehaviour
{
    public Image bg;
    public Image downloadIndicator;
    public Button button;
    public TMP_Text text;

    #region UnityFunctions
    void OnEnable()
    {
        bg.enabled = true;
        bg.raycastTarget = true;
        button.interactable = true;
        text.enabled = true;
    }
    void OnDisable()
    {
        bg.enabled = false;
        bg.raycastTarget = false;
        button.interactable = false;
        text.enabled = false;
    }
    #endregion
}
