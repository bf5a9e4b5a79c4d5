/*
 * Gates quitting behind an exit confirmation panel. Start hooks OnQuit into
 * Application.wantsToQuit, so any quit request made while isClose is false is cancelled and the
 * panel is shown instead. ShowPanel also hides the update prompt and the logout screen and removes
 * their button listeners. OnClickYes sends a logout request when the user is online and logged in,
 * then sets isClose and calls Application.Quit on every branch, which the gate lets through.
 * OnClickNo re-arms the gate.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CloseApplication : MonoBehaviour
{
    public GameObject ExitPanel;
    /// <summary>
    /// The value OnQuit returns to Unity; it stays false until the user confirms in OnClickYes.
    /// </summary>
    bool isClose = false;


    void Start()
    {
        Application.wantsToQuit += OnQuit;
    }

    void OnApplicationQuit()
    {
        Debug.Log("OnApplicationQuit");
        ShowPanel();
    }

    public void ShowPanel()
    {
        // Listeners are removed as well as the objects being hidden, so those yes buttons carry no
        // old handlers when the prompts appear again.
        UIContainer._uIContainer.updatePromptYesButton.GetComponent<Button>().onClick.RemoveAllListeners();
        UIContainer._uIContainer.updatePrompt.SetActive(false);

        UIContainer._uIContainer.logoutScreen.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.RemoveAllListeners();
        UIContainer._uIContainer.logoutScreen.SetActive(false);

        ExitPanel.SetActive(true);
    }

    public void OnClickYes()
    {
        // LitJson's ToJson quotes and escapes the value, so a user id "abc" gives
        // {"userId":"abc"}; the id is the one SetLoginData stored.
        string requestData = "{" +
           "\"userId\":" + new JsonData(StructureData._structData.userId).ToJson() +
           "}";
        Debug.Log("Request => " + requestData);

        // The logout call is skipped when offline or when the in-memory login flag is false, and
        // the app then quits directly.
        if (CheckInternet.isInternetAvailable() && PlayerPrefsKeys.isLoggedIn)
        {
            StartCoroutine(WebServices.instance.POSTRequestData(ApiUrl._apiUrl.unityhubLogout, requestData,
                (string data, bool errorBool, string errorMsg) =>
                {
                    if (errorBool)
                    {
                        Debug.Log("Error Message" + errorMsg);
                    }
                    else
                    {
                        Debug.Log("Response => " + data);

                        JsonData jsonData = JsonMapper.ToObject(data);

                        if (int.Parse(jsonData["statusCode"].ToString()) != 200)
                        {
                            Debug.Log("Logout Data Error");
                        }
                    }
                    // The user confirmed the exit: the program quits whatever the logout's answer.
                    Application.wantsToQuit -= OnQuit;
                    // isClose must be true before Application.Quit, because Quit runs OnQuit
                    // through wantsToQuit and only a true return lets the quit proceed.
                    isClose = true;
                    Application.wantsToQuit += OnQuit;
                    Application.Quit();
                }));
        }
        else
        {
            Application.wantsToQuit -= OnQuit;
            isClose = true;
            Application.wantsToQuit += OnQuit;
            Application.Quit();
        }
       
    }

    bool OnQuit()
    {
        // A quit that is not confirmed yet is cancelled, and the exit panel asks first.
        if (!isClose)
        {
            ShowPanel();
        }
        // Returning false cancels the pending quit.
        return isClose;
    }

    public void OnClickNo()
    {
        // Resetting the flag means the next quit request is cancelled again and shows the panel.
        isClose = false;
        ExitPanel.SetActive(false);
    }
}
