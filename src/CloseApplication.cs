using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CloseApplication : MonoBehaviour
{
    public GameObject ExitPanel;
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
        UIContainer._uIContainer.updatePromptYesButton.GetComponent<Button>().onClick.RemoveAllListeners();
        UIContainer._uIContainer.updatePrompt.SetActive(false);

        UIContainer._uIContainer.logoutScreen.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.RemoveAllListeners();
        UIContainer._uIContainer.logoutScreen.SetActive(false);

        ExitPanel.SetActive(true);
    }

    public void OnClickYes()
    {
        string requestData = "{" +
           "\"userId\":\"" + StructureData._structData.userId + "\"" +
           "}";
        Debug.Log("Request => " + requestData);

        if (CheckInternet.isInternetAvailable() && PlayerPrefsKeys.isLoggedIn)
        {
            StartCoroutine(WebServices.instance.POSTRequestData(ApiUrl._apiUrl.unityhubLogout, requestData,
                (string data, bool errorBool, string errorMsg) =>
                {
                    if (errorBool)
                    {
                        Debug.Log("Error Message" + errorMsg);
                        return;
                    }
                    Debug.Log("Response => " + data);

                    JsonData jsonData = JsonMapper.ToObject(data);

                    if (int.Parse(jsonData["statusCode"].ToString()) == 200)
                    {
                        Application.wantsToQuit -= OnQuit;
                        isClose = true;
                        Application.wantsToQuit += OnQuit;
                        Application.Quit();
                    }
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
        return isClose;
    }

    public void OnClickNo()
    {
        isClose = false;
        ExitPanel.SetActive(false);
    }
}
