using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggles a TMP password field between masked and plain text and swaps the button sprite to match.
/// </summary>
public class ShowHidePassword : MonoBehaviour
{
    public bool isShowPassword;

    /// <summary>
    /// The button sprite is read from an Image on this same object.
    /// </summary>
    public TMP_InputField passwordField;

    //For Changing Show And Hide Password Button Sprite
    public Sprite showPasswordImage;
    public Sprite hidePasswordImage;

    #region Methods
    /// <summary>
    /// To show and hide password
    /// </summary>
    public void OnClickShowPassword()
    {
        isShowPassword = !isShowPassword;
        //If Show Password Then
        if (isShowPassword)
        {
            //Changing Background Sprite From Show To Hide Password Image
            GetComponent<Image>().sprite = showPasswordImage;
            //Changing Content Type From Password To Normal To Show Password
            passwordField.contentType = TMP_InputField.ContentType.Standard;
        }
        else//If Hide Password Then
        {
            //Changing Background Sprite From Hide To Show Password Image
            GetComponent<Image>().sprite = hidePasswordImage;
            //Changing Content Type From Normal To Password To Hide Password
            passwordField.contentType = TMP_InputField.ContentType.Password;
        }
        // A change of content type does not refresh the displayed text by itself, so the label is
        // redrawn here.
        passwordField.ForceLabelUpdate();
    }
    #endregion
}
