/*
 * Ties the visibility and input of an item entry to its component's enabled state. Enabling turns
 * its images, texts and buttons back on. Disabling switches them off, so the entry keeps its place
 * in the layout but shows nothing and accepts no input. The two handlers do not touch the same set
 * of fields, so check both before adding or removing a reference.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HidePracticalData : MonoBehaviour
{
    public Image subDataPrefabUI;
    public Image image;
    public Image buttonImage;
    public Image uninstallBtnImg;
    public Image updateBtnImg;
    public Image readMoreBtnImg;
    public Image cancelBtnImg;
    public Button button;
    public Button uninstallBtn;
    public Button updateBtn;
    public Button readMoreBtn;
    public Button cancelButton;

    public TMP_Text description_Txt;
    public TMP_Text buttonTxt;
    public TMP_Text errormsg;
    public TMP_Text topicName;
    public TMP_Text updateBtnText;
    public TMP_Text readMoreTxt;
    public TMP_Text cancelTxt;


    #region UnityFunctions

    void OnEnable()
    {
        subDataPrefabUI.enabled = true;

        image.enabled = true;
        buttonImage.enabled = true;
        updateBtnImg.enabled = true;
        updateBtnText.enabled = true;
        // For these two buttons the component itself is enabled as well as being made
        // interactable.
        readMoreBtn.enabled = true;
        cancelButton.enabled = true;
        readMoreBtnImg.enabled = true;
        cancelBtnImg.enabled = true;

        button.interactable = true;
        readMoreBtn.interactable = true;
        cancelButton.interactable = true;

        description_Txt.enabled = true;
        readMoreTxt.enabled = true;
        cancelTxt.enabled = true;
        buttonTxt.enabled = true;
        errormsg.enabled = true;
        topicName.enabled = true;
    }
    void OnDisable()
    {
        subDataPrefabUI.enabled = false;

        image.enabled = false;
        buttonImage.enabled = false;
        updateBtnImg.enabled = false;
        updateBtnText.enabled = false;
        updateBtn.interactable = false;
        readMoreBtnImg.enabled = false;
        cancelBtnImg.enabled = false;

        button.interactable = false;
        description_Txt.enabled = false;
        readMoreBtn.interactable = false;
        cancelButton.interactable = false;

        buttonTxt.enabled = false;
        readMoreTxt.enabled = false;
        cancelTxt.enabled = false;
        errormsg.enabled = false;
        topicName.enabled = false;

        // Disabling drops every click handler on the main and update buttons. Code that enables
        // the entry again must add its listeners back before those buttons respond.
        button.onClick.RemoveAllListeners();
        updateBtn.onClick.RemoveAllListeners();
    }
    #endregion

}
