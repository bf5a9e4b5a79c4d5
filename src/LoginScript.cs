/*
 * Runs the login screen: keyboard focus, input checks, the online login exchange, and an offline
 * fallback that reuses cached JSON. Online, OnClickLoginButton posts the credentials and saves
 * them together with the raw response. It copies the user fields into this object and
 * StructureData through SetLoginData. When terms are not yet accepted it sends a license request.
 * It then fetches the VR list for this email and machine address, caches it, and builds the
 * library through SetMyVRData. Offline, and at Start when the isLoggedin preference exists, the
 * cached login and VR files are parsed instead. SetMyVRData finishes by saving the credentials
 * through CreateCommunication and showing the main screen.
 */
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoginScript : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start rather than in OnEnable, so it is null until this object's Start has run.
    /// </summary>
    public static LoginScript _LoginScript;
    public TMP_InputField email_Input, password_Input;
    public Button loginBtn;
    public LoginData login = new LoginData();

    public TMP_Text errorMsg;

    /// <summary>
    /// Focus index: 0 is the email field, 1 the password field, 2 the login button.
    /// </summary>
    public int selectInput = 0;

    /// <summary>
    /// The fields and the message are cleared each time this object is enabled, so a returning
    /// login screen starts empty.
    /// </summary>
    private void OnEnable()
    {
        email_Input.text = "";
        email_Input.caretPosition = 0;

        password_Input.text = "";
        password_Input.caretPosition = 0;

        errorMsg.text = "";
    }

    // Start is called before the first frame update
    void Start()
    {
        _LoginScript = this;
        Debug.Log("PlayerPrefs.HasKey(PlayerPrefsKeys.isLoggedin) "+ PlayerPrefs.HasKey(PlayerPrefsKeys.isLoggedin));

        // This is the persisted preference key, not the in-memory PlayerPrefsKeys.isLoggedIn flag.
        // It is only set after a full online login, so an automatic sign-in happens only after one
        // succeeded earlier.
        if (PlayerPrefs.HasKey(PlayerPrefsKeys.isLoggedin))
        {
            string loginData = DataStorage._dataStorage.readJsonData(PlayerPrefsKeys.loginDataFile);
            if (loginData == string.Empty && !CheckInternet.isInternetAvailable())
            {
                Debug.Log("LoginScript : Start LoginData");
                UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "No Internet Access";
                UIContainer._uIContainer.noInternet.SetActive(true);
                return;
            }
            // A missing cache while online simply leaves the login screen up for a manual login.
            if (loginData == string.Empty)
            {
                return;
            }
            JsonData jsondata = JsonMapper.ToObject(loginData);
            SetLoginData(jsondata);


            string subscribedVrData = DataStorage._dataStorage.readJsonData(PlayerPrefsKeys.mySubscribedVRFile);
            if (subscribedVrData == string.Empty && !CheckInternet.isInternetAvailable())
            {
                Debug.Log("LoginScript : Start myVrData");
                UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "No Internet Found";
                UIContainer._uIContainer.noInternet.SetActive(true);
                return;
            }
            JsonData mysubscribedVrData = JsonMapper.ToObject(subscribedVrData);
            // The credentials saved at the last online login are passed on, so SetMyVRData
            // rewrites HubData with them.
            string email = PlayerPrefs.GetString(PlayerPrefsKeys.userName);
            string password = PlayerPrefs.GetString(PlayerPrefsKeys.passoWord);
            SetMyVRData(mysubscribedVrData, email, password);
        }
    }

    void Update()
    {
        // Shift+Tab is tested first because it also satisfies the plain Tab test. Backward
        // movement stops at 0, while forward movement wraps: Tab at 2 gives 3, which becomes 0.
        if ((Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Tab)))
        {
            selectInput--;
            if (selectInput < 0)
            {
                selectInput = 0;
            }
            selectInputField();
        }
        else if (Input.GetKeyDown(KeyCode.Tab))
        {
            selectInput++;
            if (selectInput > 2)
            {
                selectInput = 0;
            }
            selectInputField();
        }
    }

    public void selectInputField()
    {
        switch (selectInput)
        {
            case 0:
                email_Input.Select();
                break;
            case 1:
                password_Input.Select();
                break;
            case 2:
                loginBtn.Select();
                break;
        }
    }

    public void usernameSelect()
    {
        // Setting the index here means the next Tab press moves on from the email field.
        selectInput = 0;
    }

    public void passwordSelect()
    {
        selectInput = 1;
    }

    public void OnClickLoginButton()
    {
        string email = email_Input.text;
        string password = password_Input.text;

        // The empty-field checks run before the connectivity check, so both the online and the
        // offline path need non-empty input.
        if (email == string.Empty)
        {
            Debug.Log("Please Enter Email ");
            errorMsg.gameObject.SetActive(true);
            errorMsg.text = "Please Enter Email Address";
            return;
        }
        else if (password == string.Empty)
        {
            Debug.Log("Please Enter Password ");
            errorMsg.gameObject.SetActive(true);
            errorMsg.text = "Please Enter Password";
            return;
        }

        if (CheckInternet.isInternetAvailable())
        {
            // Only the format is checked here; the server decides whether the account exists.
            if (isValidEmail(email))
            {
                Debug.Log("Email Address is Valid");

                string requestData = "{" +
                "\"userID\":" + new JsonData(email).ToJson() + ", " +
                "\"password\":" + new JsonData(password).ToJson() +
                "}";

                Debug.Log("Request => userID " + email);

                StartCoroutine(WebServices.instance.POSTRequestDataWitoutAuthorization(ApiUrl._apiUrl.unityHubLogin, requestData, (string data, bool errorBool, string errStr) =>
                {
                    // A transport failure leaves the user logged out and stops before anything is
                    // stored.
                    if (errorBool)
                    {
                        errorMsg.gameObject.SetActive(true);
                        errorMsg.text = "Something went wrong";
                        PlayerPrefsKeys.isLoggedIn = false;
                        return;
                    }


                    Debug.Log("Response = > " + data);

                    JsonData loginData = JsonMapper.ToObject(data);

                    // Server-side failures come back with an "errors" key. Only status 400 gets
                    // the wrong-credentials message; any other status is only logged, and both
                    // cases stop here.
                    if (loginData.Keys.Contains("errors"))
                    {
                        if (int.Parse(loginData["status"].ToString()) == 400)
                        {
                            errorMsg.gameObject.SetActive(true);
                            errorMsg.text = "Email id or Password is wrong";
                        }
                        Debug.Log("Error Comes From Server...");
                        PlayerPrefsKeys.isLoggedIn = false;
                        return;
                    }
                    // The credentials and the raw response are saved before parsing continues; the
                    // Start path and the offline path read exactly these.
                    PlayerPrefs.SetString(PlayerPrefsKeys.userName, email);
                    PlayerPrefs.SetString(PlayerPrefsKeys.passoWord, password);

                    DataStorage._dataStorage.writeJsonData(PlayerPrefsKeys.loginDataFile, data);


                    SetLoginData(loginData);

                    // The cast requires isTermsAccepted to be a JSON boolean; LitJson throws
                    // InvalidCastException for other types.
                    if (!(bool)loginData["isTermsAccepted"])
                    {

                        string licenseRequestData = "{" +
                       "\"userID\":" + new JsonData(email).ToJson() + ", " +
                       "\"clientCode\":\"" + loginData["clientCode"] + "\", " +
                       "\"roleCode\":\"" + loginData["roleCode"] + "\"}";

                        Debug.Log("licenseRequestData "+ licenseRequestData);

                        // This coroutine starts alongside the subscribed VR request below. Nothing
                        // waits for it, and its result is only stored when statusCode is 200.
                        StartCoroutine(WebServices.instance.PUTRequestData(ApiUrl._apiUrl.userLicense, licenseRequestData, (string licenseResponse, bool licenseError, string licenseErrorMsg) =>
                        {
                            if (licenseError)
                            {
                                Debug.Log("Error Message" + licenseErrorMsg);
                                return;
                            }
                            Debug.Log("Response for user agreement => " + licenseResponse);
                            JsonData res = JsonMapper.ToObject(licenseResponse);

                            if (res.Keys.Contains("statusCode"))
                            {
                                if (int.Parse(res["statusCode"].ToString()) == 200)
                                {
                                    Debug.Log("User License agreement successfull");
                                    DataStorage._dataStorage.writeJsonData(PlayerPrefsKeys.licenseAgreementFile, licenseResponse);
                                }

                            }
                            else
                            {
                                Debug.Log("Key not found...");
                            }
                        }));
                    }

                    // The URL is the usersubscribedVr base followed by the email, a slash and the
                    // machine's MAC address from StructureData.
                    StartCoroutine(WebServices.instance.GETRequestData(ApiUrl._apiUrl.usersubscribedVr + email + "/" + StructureData.GetMacAddress(), (string subscribedVrResponse, bool vrError, string vrErrorMsg) =>
                    {
                        if (vrError)
                        {
                            errorMsg.gameObject.SetActive(true);
                            errorMsg.text = "Something went wrong";
                            return;
                        }

                        errorMsg.gameObject.SetActive(true);
                        errorMsg.text = "Login Successful";

                        Debug.Log("Response for Subscribed VR = " + subscribedVrResponse);

                        DataStorage._dataStorage.writeJsonData(PlayerPrefsKeys.mySubscribedVRFile, subscribedVrResponse);

                        // The persistent login marker is written only once the VR list has been
                        // cached, so Start finds both cache files on later runs.
                        PlayerPrefs.SetString(PlayerPrefsKeys.isLoggedin, "true");

                        JsonData mysubscribedVrData = JsonMapper.ToObject(subscribedVrResponse);

                        SetMyVRData(mysubscribedVrData, email, password);
                    }));

                }));
            }
            else
            {
                errorMsg.gameObject.SetActive(true);
                errorMsg.text = "Email Address is Not Valid";
                Debug.Log("Email Address is Not Valid");
            }
        }
        else
        {
            // The offline path reuses the cached login JSON without checking the typed credentials
            // against it.
            string loginData = DataStorage._dataStorage.readJsonData(PlayerPrefsKeys.loginDataFile);
            if (loginData == string.Empty && !CheckInternet.isInternetAvailable())
            {
                Debug.Log("OnLoginButton Click");
                UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "No Internet Access";
                UIContainer._uIContainer.noInternet.SetActive(true);
                return;
            }
            JsonData jsondata = JsonMapper.ToObject(loginData);
            SetLoginData(jsondata);

            string subscribedVrData = DataStorage._dataStorage.readJsonData(PlayerPrefsKeys.mySubscribedVRFile);
            // The login data has already been applied at this point; only the library stays empty
            // when the VR cache is missing.
            if (subscribedVrData == string.Empty)
            {
                Debug.Log("OnLoginClick Button myVrData");
                UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "No Record Found";
                UIContainer._uIContainer.noInternet.SetActive(true);
                return;
            }
            JsonData mysubscribedVrData = JsonMapper.ToObject(subscribedVrData);
            // The typed credentials, not the stored ones, are passed on and written to HubData.
            SetMyVRData(mysubscribedVrData, email, password);
        }
    }

    /// <summary>
    /// Each field is copied both into this object's login and into StructureData's shared login.
    /// The key must exist, and a key whose value is JSON null becomes an empty string.
    /// </summary>
    public void SetLoginData(JsonData d)
    {
        Debug.Log("SetLoginData...0");
        login.userID = d["userID"]?.ToString() ?? "";
        StructureData._structData.login.userID = d["userID"]?.ToString() ?? "";

        login.firstname = d["firstName"]?.ToString() ?? "";
        StructureData._structData.login.firstname = d["firstName"]?.ToString() ?? "";

        login.lastname = d["lastName"]?.ToString() ?? "";
        StructureData._structData.login.lastname = d["lastName"]?.ToString() ?? "";

        login.clientCode = d["clientCode"]?.ToString() ?? "";
        StructureData._structData.login.clientCode = d["clientCode"]?.ToString() ?? "";

        login.roleCode = d["roleCode"]?.ToString() ?? "";
        StructureData._structData.login.roleCode = d["roleCode"]?.ToString() ?? "";

        login.token = d["token"]?.ToString() ?? "";
        StructureData._structData.login.token = d["token"]?.ToString() ?? "";

        login.numberOfCourseEnroll = d["numberOfCourseEnroll"]?.ToString() ?? "";
        StructureData._structData.login.numberOfCourseEnroll = d["numberOfCourseEnroll"]?.ToString() ?? "";

        login.userType = d["userType"]?.ToString() ?? "";
        StructureData._structData.login.userType = d["userType"]?.ToString() ?? "";

        login.isProfileUpdated = d["isProfileUpdated"]?.ToString() ?? "";
        StructureData._structData.login.isProfileUpdated = d["isProfileUpdated"]?.ToString() ?? "";

        login.mobile = d["mobile"]?.ToString() ?? "";
        StructureData._structData.login.mobile = d["mobile"]?.ToString() ?? "";

        login.isSocialLogin = d["isSocialLogin"]?.ToString() ?? "";
        StructureData._structData.login.isSocialLogin = d["isSocialLogin"]?.ToString() ?? "";

        login.provider = d["provider"]?.ToString() ?? "";
        StructureData._structData.login.provider = d["provider"]?.ToString() ?? "";

        // The token and user id are shared statically; CloseApplication's logout request sends
        // this userId.
        ApiUrl.token = login.token;
        StructureData._structData.userId = login.userID;

        UIContainer._uIContainer.username.text = login.firstname;
        UIContainer._uIContainer.loginBtnMsg.text = "Logout";
        // The in-memory flag that CloseApplication checks before sending the logout request; it is
        // not persisted.
        PlayerPrefsKeys.isLoggedIn = true;
        Debug.Log("SetLoginData...1");
    }

    /// <summary>
    /// Expects a JSON array of subjects, each with a vrModels array. Every subject is appended to
    /// libUiCatagoryDatas, and the existing entries stay in place.
    /// </summary>
    public void SetMyVRData(JsonData subscribedVrData, string email, string password)
    {
        for (int i = 0; i < subscribedVrData.Count; i++)
        {
            LibUiCatagoryData newdata = new LibUiCatagoryData();
            newdata.subjectID = subscribedVrData[i]["subjectID"]?.ToString() ?? "";
            newdata.subjectName = subscribedVrData[i]["subjectName"]?.ToString() ?? "";
            // sequenceNo must hold an integer string; "3" gives 3. updatedOn below is parsed with
            // DateTime.Parse under the current culture.
            newdata.sequenceNo = int.Parse(subscribedVrData[i]["sequenceNo"]?.ToString() ?? "");
            // The subject is added before its model list is created. The list is filled through
            // the same reference, so the models still show up in the stored entry.
            StructureData._structData.libUiData.libUiCatagoryDatas.Add(newdata);
            newdata.libCatagorySubData = new System.Collections.Generic.List<LibVrModels>();
            for (int j = 0; j < subscribedVrData[i]["vrModels"].Count; j++)
            {
                LibVrModels data = new LibVrModels();
                data.uuid = subscribedVrData[i]["vrModels"][j]["uuid"]?.ToString() ?? "";
                data.name = subscribedVrData[i]["vrModels"][j]["name"]?.ToString() ?? "";
                data.buildName = subscribedVrData[i]["vrModels"][j]["buildName"]?.ToString() ?? "";
                data.description = subscribedVrData[i]["vrModels"][j]["description"]?.ToString() ?? "";
                data.overView = subscribedVrData[i]["vrModels"][j]["overview"]?.ToString() ?? "";
                data.imageURL = subscribedVrData[i]["vrModels"][j]["imageURL"]?.ToString() ?? "";
                data.url = subscribedVrData[i]["vrModels"][j]["url"]?.ToString() ?? "";
                data.updatedOn = System.DateTime.Parse(subscribedVrData[i]["vrModels"][j]["updatedOn"]?.ToString() ?? "");
                data.category = subscribedVrData[i]["vrModels"][j]["category"]?.ToString() ?? "";
                data.subCategory = subscribedVrData[i]["vrModels"][j]["subCategory"]?.ToString() ?? "";
                data.level = subscribedVrData[i]["vrModels"][j]["level"]?.ToString() ?? "";
                data.folderName = subscribedVrData[i]["vrModels"][j]["folderName"]?.ToString() ?? "";
                // Like isTermsAccepted, this must be a JSON boolean for the cast to succeed.
                data.isUpdateAvailable = (bool)subscribedVrData[i]["vrModels"][j]["isUpdateAvailable"];
                newdata.libCatagorySubData.Add(data);
            }
        }
        UIContainer._uIContainer.loginScreen.SetActive(false);
        string[] loginData = new string[]
                {
                    email, password
                };
        // WriteData also switches the login and main screens itself, but only when the profile
        // folder exists; the lines around it do the same switch regardless.
        CreateCommunication._createCommunication.WriteData(loginData);
        UIContainer._uIContainer.MainScreen.SetActive(true);
        StructureData._structData.OnClickCatagoryBtn();
        UIContainer._uIContainer.loginBtnMsg.text = "Logout";
    }

    private bool isValidEmail(string emailInput)
    {
        try
        {
            // An empty string would raise ArgumentException instead of FormatException; the caller
            // has already rejected empty input.
            new System.Net.Mail.MailAddress(emailInput);
            return true;
        }
        catch (System.FormatException)
        {
            return false;
        }
    }
}
