/*
 * Holds inspector references to screens, buttons, texts, sprites and message objects, so other
 * code can reach them through the static _uIContainer field.
 */
using TMPro;
using UnityEngine;

public class UIContainer : MonoBehaviour
{
    #region Variables

    public static UIContainer _uIContainer;

    /// <summary>
    /// The Header attributes only group these fields under captions in the inspector.
    /// </summary>
    [Header("Screen")]
    public GameObject loginScreen;
    public GameObject MainScreen;
    public GameObject splashScreen;
    public GameObject alreadyOpenVRMsg;
    public GameObject loginUser;
    public GameObject logoutScreen;
    public GameObject updatePrompt;
    public GameObject cancelPrompt;

    [Header("Button")]
    public GameObject loginLogoutButton;
    public GameObject updatePromptYesButton;
    public GameObject updatePromptNoButton;
    public GameObject cancelPromptYesButton;
    public GameObject cancelPromptNoButton;

    [Header("Text")]
    public GameObject subTitleText;
    public TMP_Text username;
    public TMP_Text loginBtnMsg;

    [Header("Sprite")]
    public Sprite loginSprite;
    public Sprite logoutSprite;

    [Header("Messges")]
    public GameObject noInternet;
    public GameObject sessionExpired;
    public GameObject downloadInProgress;

    #endregion

    #region UnityFunctions

    private void OnEnable()
    {
        // Only the first instance to be enabled is stored. Any later instance leaves _uIContainer
        // pointing at the first one.
        if(_uIContainer == null)
        {
            _uIContainer = this;
        }
    }

    #endregion

}
