/*
 * Runs a Unity launcher screen that lists VR content in two tabs: a catalogue fetched from a web
 * service or read from a saved JSON file, and the signed-in user's library read from a saved
 * subscription file. Start fills uiData from the catalogue and libUiData from stored login data,
 * then records uninstall shortcut paths. Each tab builds its menu buttons, one scroll view per
 * subject and one entry per model on first open only, and later finds them purely by child index,
 * so prefab child order is part of the contract. A library entry moves through Download, Install,
 * Launch and Update: a signed URL is requested, the Download coroutine saves the .msi to the
 * user's Downloads folder, msiexec installs it, and the exe under Program Files is started.
 * Concurrent downloads, the cancel prompt and Update share the button and indicator lists, the
 * request list and the timer and isconnected flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Linq;
using System.Threading;
using Debug = UnityEngine.Debug;


/// <summary>
/// Scene component that holds both tabs and the install flow; OnEnable publishes the instance
/// through _structData, which is how other classes reach it.
/// </summary>
public class StructureData : MonoBehaviour
{
    /// <summary>
    /// Instantiated once per subject as a menu button in both tabs; child 0 holds the label, and in
    /// the library tab child 1 is an Image shown as the update marker.
    /// </summary>
    [Header("----------Catagory/Lib List Panel---------")]
    public GameObject catagoryListPrefab;
    /// <summary>
    /// Its child 0/0 holds the category menu items, each with a HideMenuData, and child 1 holds the
    /// Scrollbar that the category tab attaches and the library tab detaches.
    /// </summary>
    public GameObject categoryScrollview;
    /// <summary>
    /// Child 0/0 of this view is read as the library menu items, in subject order; their
    /// HideMenuData.downloadIndicator flags subjects with work in progress or updates pending.
    /// </summary>
    public GameObject libScrollView;
    public Transform catagoryListContent;
    public Transform libListContent;
    /// <summary>
    /// Tab buttons; child 0 is the label, and the selected tab gets a black label on an opaque
    /// background while the other gets a white label on a transparent one.
    /// </summary>
    public Button catagoryBtn, libBtn;

    [Header("-----------Experiment Data Panel----------")]
    public GameObject expDataPrefab;
    public TMP_Text titleTxt, descPopupTxt;
    /// <summary>
    /// Each holds one expDataScrollView per subject, in the same order as the data lists, so child
    /// i belongs to subject i and its child 0/0 holds that subject's entries.
    /// </summary>
    public Transform libraryContent, categoryContent;
    public GameObject expDataScrollView;
    public GameObject InfoPopup;
    /// <summary>
    /// Launch buttons of downloads in progress; when the connection drops, the Download loop resets
    /// and clears all of them at once.
    /// </summary>
    public List<Button> downloadButtons;
    /// <summary>
    /// Update buttons of updates being downloaded, reset together with downloadButtons when the
    /// connection drops.
    /// </summary>
    public List<Button> updateButtons;
    /// <summary>
    /// Menu indicators to hide when the connection drops; Download adds one only when no model of
    /// that subject has an update pending, so subjects with pending updates keep their marker.
    /// </summary>
    public List<GameObject> downloadIndicators;

    [Header("-----------Data----------")]
    public UIData uiData;
    public LibUiData libUiData;
    public LoginData login;

    [Header("--------Variables--------")]
    public bool isAnyVRRunning;
    /// <summary>
    /// Each tab builds its list only while its flag is false; logout clears the library flag so the
    /// next visit rebuilds it from fresh data.
    /// </summary>
    public bool isCategoryDataLoaded, islibraryDataLoaded;
    /// <summary>
    /// Seconds between connectivity checks in Update while a download is running.
    /// </summary>
    public float wait = 5f;
    /// <summary>
    /// Gates the progress text in the Download loop; it is cleared when the loop sees the
    /// connection drop.
    /// </summary>
    private bool isNetAvailable = true;
    /// <summary>
    /// Makes Update read the connection once on the first timed frame, so isconnected has a value
    /// before the first full wait has passed.
    /// </summary>
    private bool isfirstTime = true;

    [Header("-------ButtonSprite------")]
    public Sprite downloadSprite;
    public Sprite installSprite;
    public Sprite launchSprite;

    [Header("-------------Catched Path-----------------")]
    public List<string> installedAppPath;

    public static StructureData _structData;
    /// <summary>
    /// Set by SetLoginData; it is placed in the download URL and in the logout request body.
    /// </summary>
    public string userId;

    /// <summary>
    /// The enumerator of the most recently started Download; each Download reads it on its first
    /// step into a local, so a cancel stops its own download and not a later one.
    /// </summary>
    private IEnumerator downloadCoroutine;
    // The requests of the downloads in progress, disposed also where their coroutine is stopped.
    private List<UnityWebRequest> downloadRequests = new List<UnityWebRequest>();

    /// <summary>
    /// While true, Update polls the connection; GenerateURLForDownload sets it and it is cleared
    /// when the last download finishes, is cancelled or fails.
    /// </summary>
    public bool timer;
    /// <summary>
    /// Seconds gathered since the last successful connectivity check.
    /// </summary>
    public float timing;
    /// <summary>
    /// Last connectivity result from Update; the Download loop aborts every download when it reads
    /// false.
    /// </summary>
    private bool isconnected;


    #region Private Unity Methods

    /// <summary>
    /// Lets Update and running download coroutines keep going while the window is not focused.
    /// </summary>
    private void Awake()
    {
        Application.runInBackground = true;
    }
    private void OnEnable()
    {
        _structData = this;
    }
    /// <summary>
    /// Order matters: GetData starts the catalogue load, GetOfflineData then fills libUiData from
    /// saved login data, and setCatchedPath reads libUiData, so it comes last. The online catalogue
    /// arrives later through a callback.
    /// </summary>
    private void Start()
    {
        // Davinci's cached files are cleared on every start, so entry images are fetched again
        // when shown.
        Davinci.ClearAllCachedFiles();
        GetData();
        GetOfflineData();
        setCatchedPath();

    }
    #endregion

    #region  Private Methods
    /// <summary>
    /// Loads the catalogue into uiData.catagoryDatas, from the web service when a connection is
    /// reported and from the saved file otherwise, then opens the category tab. Entries are
    /// appended, and only Start calls this, so the list is filled once.
    /// </summary>
    private void GetData()
    {
        if (CheckInternet.isInternetAvailable())
        {
            UIContainer._uIContainer.noInternet.SetActive(false);
            // The callback runs later, when the request finishes; on success the reply is saved so
            // the offline branch can show the same catalogue next time.
            StartCoroutine(WebServices.instance.GETRequestDataWithoutAuthorization(ApiUrl._apiUrl.allVrContent, (string data, bool iserror, string errorMsg) =>
            {
                if (iserror)
                {
                    // The request failed: the saved catalogue is read, as offline.
                    data = DataStorage._dataStorage.readJsonData(PlayerPrefsKeys.allVRDataFile);
                    // With neither a reply nor a saved copy there is nothing to show, so the
                    // message is raised and the tab is not opened.
                    if (data == string.Empty)
                    {
                        UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "No Internet Access";
                        UIContainer._uIContainer.noInternet.SetActive(true);
                        return;
                    }
                }
                Debug.Log("Response All VR : " + data);

                // The reply must be a JSON array of subjects, each with a vrModels array;
                // sequenceNo must hold an integer and updatedOn a string that DateTime.Parse
                // accepts.
                JsonData catalogue = JsonMapper.ToObject(data);

                //Call For Write Data
                DataStorage._dataStorage.writeJsonData(PlayerPrefsKeys.allVRDataFile, data);

                for (int i = 0; i < catalogue.Count; i++)
                {
                    CatagoryData catagoryData = new CatagoryData();

                    catagoryData.subjectID = catalogue[i]["subjectID"]?.ToString() ?? "";
                    catagoryData.subjectName = catalogue[i]["subjectName"]?.ToString() ?? "";
                    catagoryData.sequenceNo = int.Parse(catalogue[i]["sequenceNo"]?.ToString() ?? "");
                    // The subject is added before its models are filled; the list holds the same
                    // object, so the models loaded below appear through it.
                    uiData.catagoryDatas.Add(catagoryData);

                    catagoryData.catagorySubDatas = new List<vrModels>();

                    for (int j = 0; j < catalogue[i]["vrModels"].Count; j++)
                    {
                        vrModels vr = new vrModels();

                        vr.uuid = catalogue[i]["vrModels"][j]["uuid"]?.ToString() ?? "";
                        vr.name = catalogue[i]["vrModels"][j]["name"]?.ToString() ?? "";
                        vr.description = catalogue[i]["vrModels"][j]["description"]?.ToString() ?? "";
                        vr.overView = catalogue[i]["vrModels"][j]["overview"]?.ToString() ?? "";
                        vr.imageURL = catalogue[i]["vrModels"][j]["imageURL"]?.ToString() ?? "";
                        vr.url = catalogue[i]["vrModels"][j]["url"]?.ToString() ?? "";
                        vr.updatedOn = DateTime.Parse(catalogue[i]["vrModels"][j]["updatedOn"]?.ToString() ?? "");
                        vr.category = catalogue[i]["vrModels"][j]["category"]?.ToString() ?? "";
                        vr.subCategory = catalogue[i]["vrModels"][j]["subCategory"]?.ToString() ?? "";
                        vr.level = catalogue[i]["vrModels"][j]["level"]?.ToString() ?? "";
                        vr.folderName = catalogue[i]["vrModels"][j]["folderName"]?.ToString() ?? "";

                        catagoryData.catagorySubDatas.Add(vr);
                    }

                }
                //Here we call OnClick of Category Button
                OnClickCatagoryBtn();

            }));
        }
        else
        {
            // Offline branch: the same parsing as above, but from the saved file and without
            // writing it back.
            string data = DataStorage._dataStorage.readJsonData(PlayerPrefsKeys.allVRDataFile);
            if (data != string.Empty)
            {
                JsonData catalogue = JsonMapper.ToObject(data);

                for (int i = 0; i < catalogue.Count; i++)
                {
                    CatagoryData catagoryData = new CatagoryData();

                    catagoryData.subjectID = catalogue[i]["subjectID"]?.ToString() ?? "";
                    catagoryData.subjectName = catalogue[i]["subjectName"]?.ToString() ?? "";
                    catagoryData.sequenceNo = int.Parse(catalogue[i]["sequenceNo"]?.ToString() ?? "");
                    uiData.catagoryDatas.Add(catagoryData);

                    catagoryData.catagorySubDatas = new List<vrModels>();

                    for (int j = 0; j < catalogue[i]["vrModels"].Count; j++)
                    {
                        vrModels vr = new vrModels();

                        vr.uuid = catalogue[i]["vrModels"][j]["uuid"]?.ToString() ?? "";
                        vr.name = catalogue[i]["vrModels"][j]["name"]?.ToString() ?? "";
                        vr.description = catalogue[i]["vrModels"][j]["description"]?.ToString() ?? "";
                        vr.overView = catalogue[i]["vrModels"][j]["overview"]?.ToString() ?? "";
                        vr.imageURL = catalogue[i]["vrModels"][j]["imageURL"]?.ToString() ?? "";
                        vr.url = catalogue[i]["vrModels"][j]["url"]?.ToString() ?? "";
                        vr.updatedOn = DateTime.Parse(catalogue[i]["vrModels"][j]["updatedOn"]?.ToString() ?? "");
                        vr.category = catalogue[i]["vrModels"][j]["category"]?.ToString() ?? "";
                        vr.subCategory = catalogue[i]["vrModels"][j]["subCategory"]?.ToString() ?? "";
                        vr.level = catalogue[i]["vrModels"][j]["level"]?.ToString() ?? "";
                        vr.folderName = catalogue[i]["vrModels"][j]["folderName"]?.ToString() ?? "";

                        catagoryData.catagorySubDatas.Add(vr);

                    }

                }
                //Here we call OnClick of Category Button
                OnClickCatagoryBtn();
            }
            else
            {
                // The connection is checked a second time here; the message is raised only when it
                // is still reported missing.
                if (!CheckInternet.isInternetAvailable())
                {
                    Debug.Log("GetData Else");
                    UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "No Internet Access";
                    UIContainer._uIContainer.noInternet.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Shows the category tab. On first use it builds one menu button and one scroll view per
    /// subject, then selects the first subject in both cases; with no subjects it only switches the
    /// tab styling.
    /// </summary>
    public void OnClickCatagoryBtn()
    {
        // The last sibling is drawn on top, which places the category view over the library view.
        categoryScrollview.transform.SetAsLastSibling();
        // Reattaches the scrollbar that OnClickLibBtn removed.
        categoryScrollview.GetComponent<ScrollRect>().verticalScrollbar = categoryScrollview.transform.GetChild(1).GetComponent<Scrollbar>();
        EnableDisbleAllCategoryMenuData(true);
        EnableDisbleAllLibraryMenuData(false);

        catagoryBtn.transform.GetChild(0).GetComponent<TMP_Text>().color = Color.black;
        catagoryBtn.GetComponent<Image>().color = new Color(255, 255, 255, 255);

        libBtn.transform.GetChild(0).GetComponent<TMP_Text>().color = Color.white;
        // Alpha 0 leaves the library tab background transparent.
        libBtn.GetComponent<Image>().color = new Color32(255, 255, 255, 0);

        if (uiData.catagoryDatas.Count == 0)
        {
            return;
        }
        // Set here and again inside the branch; selecting subject 0 below also sets it.
        titleTxt.text = uiData.catagoryDatas[0].subjectName;
        if (!isCategoryDataLoaded)
        {
            titleTxt.text = uiData.catagoryDatas[0].subjectName;
            for (int i = 0; i < uiData.catagoryDatas.Count; i++)
            {
                GameObject menu = Instantiate(catagoryListPrefab, catagoryListContent);

                menu.transform.GetChild(0).GetComponent<TMP_Text>().text = uiData.catagoryDatas[i].subjectName;

                // A copy per iteration: the lambda captures this variable, whereas i is one
                // variable shared by the whole loop, so every button would receive
                // catagoryDatas.Count instead of its own index.
                int index = i;

                menu.GetComponent<Button>().onClick.AddListener(() => OnClickCategoryMenuButton(index, true));

                GameObject expObject = Instantiate(expDataScrollView, categoryContent);

                for (int j = 0; j < uiData.catagoryDatas[i].catagorySubDatas.Count; j++)
                {
                    Transform scrollContent = expObject.transform.GetChild(0).GetChild(0);
                    GameObject expData = Instantiate(expDataPrefab, scrollContent);

                    HidePracticalData hidePracticalData = expData.GetComponent<HidePracticalData>();

                    hidePracticalData.topicName.text = uiData.catagoryDatas[i].catagorySubDatas[j].name;
                    // Catalogue entries are display only, so the launch, uninstall, update and
                    // cancel buttons are hidden.
                    hidePracticalData.button.gameObject.SetActive(false);
                    hidePracticalData.uninstallBtn.gameObject.SetActive(false);
                    hidePracticalData.updateBtn.gameObject.SetActive(false);
                    hidePracticalData.cancelButton.gameObject.SetActive(false);                
                }
            }

            //This invoked our Zero index Button OnClick
            catagoryListContent.GetChild(0).GetComponent<Button>().onClick?.Invoke();

            isCategoryDataLoaded = true;
            // The main screen is deactivated after the first build.
            UIContainer._uIContainer.MainScreen.SetActive(false);

        }
        else
        {
            //This invoked our Zero index Button OnClick
            catagoryListContent.GetChild(0).GetComponent<Button>().onClick?.Invoke();
        }       
        
    }    
    /// <summary>
    /// Enables the HideScrollViewData and HidePracticalData components of the chosen subject and
    /// disables them on every other subject, filling the chosen subject's entries through
    /// OnClickListButtons.
    /// </summary>
    public void OnClickCategoryMenuButton(int buttonindex, bool isCategory)
    {
        for (int i = 0; i < categoryContent.childCount; i++)
        {
            if (i == (buttonindex))
            {
                Debug.Log("Enable Index : i" + i);
                titleTxt.text = uiData.catagoryDatas[buttonindex].subjectName;

                OnClickListButtons(buttonindex, true);

                categoryContent.GetChild(i).GetComponent<HideScrollViewData>().enabled = true;

                for (int j = 0; j < categoryContent.GetChild(i).GetChild(0).GetChild(0).childCount; j++)
                {
                    // buttonindex equals i in this branch, so this touches the same scroll view as
                    // the loop bound.
                    categoryContent.GetChild(buttonindex).GetChild(0).GetChild(0).GetChild(j).GetComponent<HidePracticalData>().enabled = true;
                }
            }
            else
            {
                categoryContent.GetChild(i).GetComponent<HideScrollViewData>().enabled = false;

                for (int j = 0; j < categoryContent.GetChild(i).GetChild(0).GetChild(0).childCount; j++)
                {

                    categoryContent.GetChild(i).GetChild(0).GetChild(0).GetChild(j).GetComponent<HidePracticalData>().enabled = false;
                }
            }

        }
    }
    /// <summary>
    /// Library counterpart of OnClickCategoryMenuButton; it also keeps disabled any button whose
    /// download or update is still running.
    /// </summary>
    public void OnClickLibraryMenuButton(int buttonindex, bool isCategory)
    {
        for (int i = 0; i < libraryContent.childCount; i++)
        {
            if (i == (buttonindex))
            {
                Debug.Log("Enable Index : i" + i);
                titleTxt.text = libUiData.libUiCatagoryDatas[buttonindex].subjectName;

                libraryContent.GetChild(i).GetComponent<HideScrollViewData>().enabled = true;

                // OnClickListButtons makes launch buttons interactable again, so the loop below
                // has to run after it to switch off those with a download in progress.
                OnClickListButtons(buttonindex, false);
                for (int j = 0; j < libraryContent.GetChild(i).GetChild(0).GetChild(0).childCount; j++)
                {
                    libraryContent.GetChild(buttonindex).GetChild(0).GetChild(0).GetChild(j).GetComponent<HidePracticalData>().enabled = true;
                    // isDownloading is set by Download and cleared when it ends, fails or is
                    // cancelled.
                    if (libraryContent.GetChild(buttonindex).GetChild(0).GetChild(0).GetChild(j).GetComponent<HidePracticalData>().button.GetComponent<CheckForDownload>().isDownloading)
                    {
                        libraryContent.GetChild(buttonindex).GetChild(0).GetChild(0).GetChild(j).GetComponent<HidePracticalData>().button.interactable = false;
                    }

                    if (libraryContent.GetChild(buttonindex).GetChild(0).GetChild(0).GetChild(j).GetComponent<HidePracticalData>().updateBtn.GetComponent<CheckForDownload>().isDownloading)
                    {
                        libraryContent.GetChild(buttonindex).GetChild(0).GetChild(0).GetChild(j).GetComponent<HidePracticalData>().updateBtn.interactable = false;
                    }
                }
            }
            else
            {
                libraryContent.GetChild(i).GetComponent<HideScrollViewData>().enabled = false;
                for (int j = 0; j < libraryContent.GetChild(i).GetChild(0).GetChild(0).childCount; j++)
                {
                    libraryContent.GetChild(i).GetChild(0).GetChild(0).GetChild(j).GetComponent<HidePracticalData>().enabled = false;
                }
            }

        }
    }
    /// <summary>
    /// Shows the library tab, building its menus from libUiData on first use and showing a status
    /// message when there are no subjects.
    /// </summary>
    public void OnClickLibBtn()
    {
        // The shared scrollbar is detached and hidden so it no longer drives the category view
        // while the library view is on top.
        categoryScrollview.GetComponent<ScrollRect>().verticalScrollbar = null;
        categoryScrollview.transform.GetChild(1).gameObject.SetActive(false);

        libScrollView.transform.SetAsLastSibling();
        EnableDisbleAllCategoryMenuData(false);
        EnableDisbleAllLibraryMenuData(true);

        catagoryBtn.transform.GetChild(0).GetComponent<TMP_Text>().color = Color.white;
        catagoryBtn.GetComponent<Image>().color = new Color(255, 255, 255, 0);

        libBtn.transform.GetChild(0).GetComponent<TMP_Text>().color = Color.black;
        libBtn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);

        if (!islibraryDataLoaded)
        {
            for (int i = 0; i < libUiData.libUiCatagoryDatas.Count; i++)
            {
                GameObject menu = Instantiate(catagoryListPrefab, libListContent);

                menu.transform.GetChild(0).GetComponent<TMP_Text>().text = libUiData.libUiCatagoryDatas[i].subjectName;
                int index = i;
                menu.GetComponent<Button>().onClick.AddListener(() => OnClickLibraryMenuButton(index, true));

                GameObject expObject = Instantiate(expDataScrollView, libraryContent);

                for (int j = 0; j < libUiData.libUiCatagoryDatas[i].libCatagorySubData.Count; j++)
                {
                    Transform scrollContent = expObject.transform.GetChild(0).GetChild(0);
                    GameObject expData = Instantiate(expDataPrefab, scrollContent);

                    HidePracticalData hidePracticalData = expData.GetComponent<HidePracticalData>();
                    hidePracticalData.topicName.text = libUiData.libUiCatagoryDatas[i].libCatagorySubData[j].name;
                    // Any model with an update shows the marker on its subject's menu button.
                    if (libUiData.libUiCatagoryDatas[i].libCatagorySubData[j].isUpdateAvailable)
                    {
                        menu.transform.GetChild(1).GetComponent<Image>().enabled = true;
                    }
                }
            }
            // The loaded flag is set only when at least one menu exists, so with no subjects the
            // build is tried again on the next visit, and the else branch below always finds child
            // 0.
            if (libListContent.childCount > 0)
            {
                libListContent.GetChild(0).GetComponent<Button>().onClick?.Invoke();
                islibraryDataLoaded = true;
            }
            else
            {
               
                    if (CheckInternet.isInternetAvailable())
                    {
                        // Online, "Please Login" is shown unless the enrolment count is set and
                        // the saved login file exists; "No Record Found" replaces the text only
                        // when the count is zero, and any other count keeps the previous text.
                        if (login.numberOfCourseEnroll != string.Empty && File.Exists(Path.Combine(Application.streamingAssetsPath, PlayerPrefsKeys.loginDataFile)))
                        {
                            Debug.Log("Internet Available : " + login.numberOfCourseEnroll);
                            if (int.Parse(login.numberOfCourseEnroll) == 0)
                            {
                                UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "No Record Found";

                            }
                        }
                        else
                        {
                            UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "Please Login";
                        }

                        UIContainer._uIContainer.noInternet.SetActive(true);
                    }
                    else
                    {
                        // Offline, only the enrolment count decides, without the file check.
                        if (login.numberOfCourseEnroll != string.Empty)
                        {
                            if (int.Parse(login.numberOfCourseEnroll) == 0)
                            {
                                UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "No Record Found";
                            }
                        }
                        else
                        {
                            UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "Please Login";
                        }
                        UIContainer._uIContainer.noInternet.SetActive(true);
                    }
            }

            // Runs after the first subject was selected, so on the first build the title ends
            // empty even when subjects exist.
            titleTxt.text = "";

        }
        else
        {
            libListContent.GetChild(0).GetComponent<Button>().onClick?.Invoke();
        }
    }
    /// <summary>
    /// Fills the entries of subject k. For the library (isCategory false) it also chooses each
    /// entry's button state from what is installed and what sits in Downloads, then returns;
    /// otherwise it fills catalogue entries.
    /// </summary>
    public void OnClickListButtons(int k, bool isCategory)
    {
        if (!isCategory)
        {

            // No library subjects: "No Record Found" when the isLoggedin key exists, "No Internet
            // Access" when offline and not logged in, otherwise the previous text stays.
            if (libUiData.libUiCatagoryDatas.Count == 0)
            {

                
                if (PlayerPrefs.HasKey(PlayerPrefsKeys.isLoggedin))
                {
                    UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "No Record Found";
                }
                else
                {
                    if (!CheckInternet.isInternetAvailable())
                    {
                        UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "No Internet Access";
                    }
                }
                UIContainer._uIContainer.noInternet.SetActive(true);
                UIContainer._uIContainer.subTitleText.SetActive(false);
                return;
            }
            titleTxt.text = libUiData.libUiCatagoryDatas[k].subjectName;

            for (int i = 0; i < libUiData.libUiCatagoryDatas[k].libCatagorySubData.Count; i++)
            {
                // Copied per iteration so the listeners added below keep their own index.
                int expIndex = i;

                Debug.Log("K : " + k + " D : " + expIndex);

                GameObject expData = libraryContent.GetChild(k).GetChild(0).GetChild(0).GetChild(expIndex).gameObject;

                string imageURL = libUiData.libUiCatagoryDatas[k].libCatagorySubData[expIndex].imageURL;
                string renameFileName = libUiData.libUiCatagoryDatas[k].libCatagorySubData[expIndex].buildName;

                //Here we add same variable for use anywhere (window user drive copy automaticaly)
                string path = Path.Combine(new DirectoryInfo(Environment.SystemDirectory).Root.FullName + "Users\\" + Environment.UserName + "\\Downloads");

                GameObject expDescription = expData.transform.GetChild(1).gameObject;

                TMP_Text launchButtonTxt = expData.transform.GetChild(2).GetChild(1).GetComponent<TMP_Text>();
                Button launchButton = expData.transform.GetChild(2).GetComponent<Button>();

                Image expImage = libraryContent.GetChild(k).GetChild(0).GetChild(0).GetChild(expIndex).GetComponent<HidePracticalData>().image;

                TMP_Text descriptionTxt = expDescription.GetComponent<TMP_Text>();
                // The library menu item of subject k, whose indicator is switched on when an
                // update is available.
                HideMenuData topParentMenu = libScrollView.transform.GetChild(0).GetChild(0).GetChild(k).GetComponent<HideMenuData>();
                Debug.Log("imageUrl : " + imageURL);
                if (imageURL != null)
                {
                    // The image is loaded into the entry with no fade.
                    Davinci.get().setFadeTime(0).load(imageURL).into(expImage).start();
                }

                Button readMoreBtn = expData.transform.GetChild(7).GetComponent<Button>();
                Button uninstallButton = expData.transform.GetChild(6).GetComponent<Button>();
                TMP_Text uninstallButtonTxt = expData.transform.GetChild(6).GetChild(0).GetComponent<TMP_Text>();
                // Hidden first and shown only by the update branches below, so an update button
                // from an earlier state does not linger.
                uninstallButton.gameObject.SetActive(false);

                // With an empty description, the text and the read-more listener are left as they
                // were.
                if (libUiData.libUiCatagoryDatas[k].libCatagorySubData[expIndex].description != string.Empty)
                {

                    if (libUiData.libUiCatagoryDatas[k].libCatagorySubData[expIndex].overView != string.Empty)
                    {
                        // Description and overview are joined under a bold, enlarged rich-text
                        // heading.
                        descriptionTxt.text = libUiData.libUiCatagoryDatas[k].libCatagorySubData[expIndex].description +
                         "\n\n<b><size=120%>Overview</size></b>\n\n" + libUiData.libUiCatagoryDatas[k].libCatagorySubData[expIndex].overView;

                    }
                    else
                    {
                        descriptionTxt.text = libUiData.libUiCatagoryDatas[k].libCatagorySubData[expIndex].description;
                    }

                    // Selecting the subject again would otherwise stack another listener on the
                    // same button.
                    readMoreBtn.onClick.RemoveAllListeners();

                    InfoPopup.SetActive(false);
                    descPopupTxt.text = "";
                    readMoreBtn.onClick.AddListener(() =>
                    {
                        InfoPopup.SetActive(true);
                        // The text is changed in place on each click, so after the first click the
                        // replacement finds nothing.
                        descriptionTxt.text = descriptionTxt.text.Replace("||", "\n");
                        descPopupTxt.text = descriptionTxt.text;
                    });
                }

                // State choice for the entry: installed exe and no .msi in Downloads gives Launch,
                // plus Update when flagged; a .msi present gives Install or Install Update;
                // neither gives Download. For example an installed model with a newer build
                // flagged shows Launch and an Update button.
                if (isFileInstalled(getPathOfExe(libUiData.libUiCatagoryDatas[k].libCatagorySubData[expIndex].folderName, libUiData.libUiCatagoryDatas[k].libCatagorySubData[expIndex].buildName + ".exe")) &&
                    !File.Exists(Path.Combine(path, renameFileName + ".msi")))
                {

                    Debug.Log("If Launch");

                    if (libUiData.libUiCatagoryDatas[k].libCatagorySubData[expIndex].isUpdateAvailable)
                    {
                        Debug.Log("isUpdateAvailable123 : " + libUiData.libUiCatagoryDatas[k].libCatagorySubData[expIndex].isUpdateAvailable.ToString());

                        uninstallButton.gameObject.SetActive(true);
                        uninstallButton.onClick.RemoveAllListeners();
                        uninstallButton.interactable = true;
                        uninstallButtonTxt.text = "Update";
                        uninstallButton.GetComponent<Image>().sprite = downloadSprite;
                        topParentMenu.downloadIndicator.enabled = true;

                        // Yes on this prompt downloads a new installer as an update (both flags
                        // true).
                        uninstallButton.onClick.AddListener(() => ShowUpdateConfirmationPrompt(k, expIndex, uninstallButtonTxt, true, true));
                    }

                    launchButton.onClick.RemoveAllListeners();
                    launchButton.interactable = true;
                    launchButtonTxt.text = "Launch";
                    launchButton.GetComponent<Image>().sprite = launchSprite;
                    launchButton.onClick.AddListener(() => runExe(k, expIndex));
                }
                else if (File.Exists(Path.Combine(path, renameFileName + ".msi")))
                {
                    if (libUiData.libUiCatagoryDatas[k].libCatagorySubData[expIndex].isUpdateAvailable)
                    {
                        uninstallButton.onClick.RemoveAllListeners();
                        uninstallButton.interactable = true;
                        uninstallButtonTxt.text = "Install Update";
                        uninstallButton.GetComponent<Image>().sprite = installSprite;
                        launchButton.onClick.RemoveAllListeners();
                        launchButton.interactable = true;

                        launchButtonTxt.text = "Launch";
                        launchButton.GetComponent<Image>().sprite = launchSprite;
                        if (isFileInstalled(getPathOfExe(libUiData.libUiCatagoryDatas[k].libCatagorySubData[expIndex].folderName, libUiData.libUiCatagoryDatas[k].libCatagorySubData[expIndex].buildName + ".exe")))
                        {
                            Debug.Log("If Launch 11");
                            // Installed and the new installer already downloaded: yes on the
                            // prompt takes the uninstall path, whose exit handler installs the
                            // downloaded .msi.
                            uninstallButton.onClick.AddListener(() => ShowUpdateConfirmationPrompt(k, expIndex, uninstallButtonTxt, false, true));
                            launchButton.onClick.AddListener(() => runExe(k, expIndex));
                        }
                        else
                        {
                            // Not installed, so launching is hidden and the update button runs the
                            // installer directly.
                            uninstallButton.onClick.AddListener(() => InstallExe(k, expIndex, expData));
                            launchButton.gameObject.SetActive(false);
                        }
                        uninstallButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        Debug.Log("Else If Install");

                        launchButton.onClick.RemoveAllListeners();
                        launchButton.interactable = true;
                        launchButtonTxt.text = "Install";
                        launchButton.GetComponent<Image>().sprite = installSprite;
                        launchButton.onClick.AddListener(() => InstallExe(k, expIndex, expData));
                    }

                }
                else
                {
                    Debug.Log("Else Download");
                    launchButton.onClick.RemoveAllListeners();
                    launchButtonTxt.text = "Download";
                    launchButton.GetComponent<Image>().sprite = downloadSprite;
                    // Starts a first download of the installer, not an update.
                    launchButton.onClick.AddListener(() => DownloadInstaller(k, expIndex, ApiUrl._apiUrl.msiDownload, false));
                }
            }

            // The library path ends here so the catalogue code below does not run on it.
            return;
        }


        // A catalogue subject with entries clears any earlier status message and shows the
        // subtitle.
        UIContainer._uIContainer.noInternet.SetActive(false);
        UIContainer._uIContainer.subTitleText.SetActive(true);

        titleTxt.text = uiData.catagoryDatas[k].subjectName;
        for (int i = 0; i < uiData.catagoryDatas[k].catagorySubDatas.Count; i++)
        {
            Debug.Log("K : " + k + " I : " + i);

            int expIndex = i;
            GameObject expData = categoryContent.GetChild(k).GetChild(0).GetChild(0).GetChild(i).gameObject;
            string imageURL = uiData.catagoryDatas[k].catagorySubDatas[expIndex].imageURL;

            Image expImage = expData.transform.GetChild(0).GetComponent<Image>();

            TMP_Text launchButtonTxt = expData.transform.GetChild(2).GetChild(1).GetComponent<TMP_Text>();
            Button launchButton = expData.transform.GetChild(2).GetComponent<Button>();

            TMP_Text descriptionTxt = expData.transform.GetChild(1).GetComponent<TMP_Text>();

            Button readMoreBtn = expData.transform.GetChild(7).GetComponent<Button>();

            Debug.Log("imageUrl : " + imageURL);
            if (imageURL != null)
            {
                Davinci.get().setFadeTime(0).load(imageURL).into(expImage).start();
            }
            if (uiData.catagoryDatas[k].catagorySubDatas[expIndex].description != string.Empty)
            {

                if (uiData.catagoryDatas[k].catagorySubDatas[expIndex].overView != string.Empty)
                {
                    descriptionTxt.text = uiData.catagoryDatas[k].catagorySubDatas[expIndex].description +
                        "\n\n<b><size=120%>Overview</size></b>\n\n" + uiData.catagoryDatas[k].catagorySubDatas[expIndex].overView;

                }
                else
                {
                    descriptionTxt.text = uiData.catagoryDatas[k].catagorySubDatas[expIndex].description;
                }

                readMoreBtn.onClick.RemoveAllListeners();

                InfoPopup.SetActive(false);
                descPopupTxt.text = "";
                readMoreBtn.onClick.AddListener(() =>
                {
                    InfoPopup.SetActive(true);
                    descriptionTxt.text = descriptionTxt.text.Replace("||", "\n");
                    descPopupTxt.text = descriptionTxt.text;
                });
            }
            // Catalogue entries cannot be launched, so the button at child 2 is hidden.
            expData.transform.GetChild(2).GetComponent<Button>().gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Builds the file name and request URL for the installer of one library model and starts the
    /// download unless a file with that name already sits in Downloads, in which case nothing
    /// happens and no message appears.
    /// </summary>
    public void DownloadInstaller(int categoryIndex, int expIndex, string downloadUrl, bool isUpdate = false)
    {
        Debug.Log("Download Installer Call");

        string uuid     = libUiData.libUiCatagoryDatas[categoryIndex].libCatagorySubData[expIndex].uuid;
        string fileName = libUiData.libUiCatagoryDatas[categoryIndex].libCatagorySubData[expIndex].buildName;

        // Built only to take the last path segment: for uuid U1 and address M1 the file name
        // becomes U1M1.msi.
        string filenameToDownload = downloadUrl + "/" + userId + "/" + uuid + GetMacAddress() + ".msi";

        // The name the file gets after the download, which Install later looks for.
        fileName = fileName + ".msi";

        filenameToDownload = Path.GetFileName(filenameToDownload);

        // Unlike the name above, the base URL is followed directly by userId, then uuid and the
        // network address, separated by slashes.
        downloadUrl = downloadUrl + userId + "/" + uuid + "/" + GetMacAddress();

        Debug.Log("Download Url : " + downloadUrl);
        Debug.Log("File Name : " + filenameToDownload);

        string path = Path.Combine(new DirectoryInfo(Environment.SystemDirectory).Root.FullName + "Users\\" + Environment.UserName + "\\Downloads");

        if (!File.Exists(Path.Combine(path, filenameToDownload)))
        {
            Debug.Log("In !FileExist");
            // Both branches differ only in the isUpdate value passed on.
            if (isUpdate)
            {
                Debug.Log("In IsUpdate");
                GenerateURLForDownload(categoryIndex, expIndex, downloadUrl, path, filenameToDownload, fileName, isUpdate);
            }
            else
            {
                Debug.Log("In IsUpdate else");
                GenerateURLForDownload(categoryIndex, expIndex, downloadUrl, path, filenameToDownload, fileName);
            }
        }

    }
    /// <summary>
    /// Asks the server for a download URL and starts the Download coroutine with it. fileName is
    /// the name the bytes are written under and rename the name they are moved to afterwards.
    /// </summary>
    private void GenerateURLForDownload(int categoryIndex, int expIndex, string downloadUrl, string path, string fileName, string rename = "", bool isUpdate = false)
    {
        Debug.Log("Call GenerateURLForDownload");
        if (CheckInternet.isInternetAvailable())
        {
            // Starts the connectivity polling in Update that the Download loop relies on.
            timer = true;
            StartCoroutine(WebServices.instance.GETRequestData(downloadUrl, (string data, bool errorBool, string errStr) =>
            {
                Debug.Log("In Coouroutine");

                if (errorBool)
                {
                    Debug.Log("Error Occurs");
                    UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "Please Check Internet";
                    UIContainer._uIContainer.noInternet.SetActive(true);
                    return;
                }

                Debug.Log("Genrated URL : " + data);
                Debug.Log("Removed doubleQute : " + data.Substring(1, data.Length - 2));

                // The reply is a JSON string literal, so its first and last characters, the
                // quotes, are removed; the body must be at least two characters long.
                string generatedUrl = data.Substring(1, data.Length - 2);
                if (isUpdate)
                {

                    // The field is assigned before StartCoroutine, which runs the iterator to its
                    // first yield at once; that is how Download's first line reads its own
                    // enumerator.
                    downloadCoroutine = Download(categoryIndex, expIndex, generatedUrl, path, fileName, rename, isUpdate);
                    StartCoroutine(downloadCoroutine);
                }
                else
                {
                    downloadCoroutine = Download(categoryIndex, expIndex, generatedUrl, path, fileName, rename,false);
                    StartCoroutine(downloadCoroutine);

                }


            }));
        }
        else
        {
            UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "Please Check Internet";
            UIContainer._uIContainer.noInternet.SetActive(true);
        }
    }

    /// <summary>
    /// While timer is on, gathers frame time and checks the connection every wait seconds. timing
    /// is reset only after a successful check, so once offline it checks every frame until the
    /// connection returns: with wait 5, the first check comes after about 5 seconds, then each
    /// frame while offline.
    /// </summary>
    private void Update()
    {

        if (timer)
        {
            if (timing < wait)
            {
                timing += Time.deltaTime;
            }
            else
            {
                isconnected = CheckInternet.isInternetAvailable();
                if (isconnected)
                {
                    timing = 0f;
                }
            }

            // isfirstTime is never set back, so this early check happens only for the first
            // download of the component's life; later downloads start with the value left from
            // before.
            if (isfirstTime)
            {
                isconnected = CheckInternet.isInternetAvailable();
                isfirstTime = false;
            }
        }
    }
    /// <summary>
    /// Shared counter used by DisableIndicators and Download; both reset it to 0 after use.
    /// </summary>
    private int cnt = 0;
    /// <summary>
    /// Hides a library subject's indicator when no entry shows a percentage in its button text and
    /// no model has an update pending. With three entries, one showing "45 %", the count is 2, not
    /// 3, and the indicator stays on.
    /// </summary>
    private void DisableIndicators(int index)
    {
        for (int i = 0; i < libraryContent.GetChild(index).GetChild(0).GetChild(0).childCount; i++)
        {
            if (libraryContent.GetChild(index).GetChild(0).GetChild(0).GetChild(i).GetComponent<HidePracticalData>().buttonTxt.text.Contains("%"))
            {

            }
            else
            {

                if (libUiData.libUiCatagoryDatas[index].libCatagorySubData[i].isUpdateAvailable)
                {

                }
                else
                {
                    cnt++;
                }
            }
        }

        if (cnt == libraryContent.GetChild(index).GetChild(0).GetChild(0).childCount)
        {
            libScrollView.transform.GetChild(0).GetChild(0).GetChild(index).GetComponent<HideMenuData>().downloadIndicator.enabled = false;
        }
        cnt = 0;
    }
    /// <summary>
    /// Downloads one installer while showing progress on the entry's launch or update button. A
    /// connection drop resets every download in progress; success writes the file and sets up
    /// install or update; in all cases that reach the end, the request is disposed and the file is
    /// renamed.
    /// </summary>
    IEnumerator Download(int categoryIndex, int expIndex, string downloadUrl, string path, string fileName, string rename = "", bool isUpdate = false)
    {
        // Read on the first step, while the field still holds this coroutine's enumerator.
        var me = downloadCoroutine;

        Debug.Log("Download Url from Download : " + downloadUrl);

        Transform expObject = libraryContent.GetChild(categoryIndex).GetChild(0).GetChild(0);

        Button downloadBtn = expObject.GetChild(expIndex).GetChild(2).GetComponent<Button>();
        Button updateBtn = expObject.GetChild(expIndex).GetChild(6).GetComponent<Button>();
        Button cancelBtn = expObject.GetChild(expIndex).GetChild(8).GetComponent<Button>();
        cancelBtn.gameObject.SetActive(true);

        UnityWebRequest www = UnityWebRequest.Get(downloadUrl);
        // Listed so that a cancel, a connection drop or OnDestroy can dispose it.
        downloadRequests.Add(www);

        // The listener carries this download's own coroutine and request, so a cancel stops only
        // this download.
        cancelBtn.onClick.AddListener(() => ShowCancelConfirmationPrompt(updateBtn, downloadBtn, cancelBtn, categoryIndex, me, www, rename, isUpdate));

        // The cancel button is placed on the side of whichever button is in use: x 96 for a
        // download, -96 for an update.
        if (!isUpdate)
        {
            cancelBtn.transform.localPosition = new Vector3(96, cancelBtn.transform.localPosition.y, cancelBtn.transform.localPosition.z);
            downloadBtn.interactable = false;
            downloadButtons.Add(downloadBtn);
        }
        else
        {
            cancelBtn.transform.localPosition = new Vector3(-96, cancelBtn.transform.localPosition.y, cancelBtn.transform.localPosition.z);
            updateBtn.interactable = false;
            updateButtons.Add(updateBtn);
        }

        // Starts the request without waiting; the check just below runs before any frame passes.
        www.SendWebRequest();

        // Failing here skips the progress loop and falls through to disposal and renaming at the
        // end of the method.
        if (www.result == UnityWebRequest.Result.DataProcessingError || CheckInternet.isInternetAvailable() == false)
        {
            if (isUpdate)
            {
                updateBtn.interactable = true; 
            }
            else
            {
                downloadBtn.interactable = true;
            }

            libScrollView.transform.GetChild(0).GetChild(0).GetChild(categoryIndex).GetComponent<HideMenuData>().downloadIndicator.enabled = false;
            Debug.Log("Download Data Error");
            UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "No Internet Access";
            UIContainer._uIContainer.noInternet.SetActive(true);
        }
        else
        {
            TMP_Text percTxt = downloadBtn.transform.GetChild(1).GetComponent<TMP_Text>();
            TMP_Text updateTxt = updateBtn.transform.GetChild(0).GetComponent<TMP_Text>();

            // Guarded because the indicator is reached through the library menu, which may be
            // empty.
            if (libScrollView.transform.GetChild(0).GetChild(0).childCount != 0)
                libScrollView.transform.GetChild(0).GetChild(0).GetChild(categoryIndex).GetComponent<HideMenuData>().downloadIndicator.enabled = true;

            // Counts models without a pending update; only when all lack one is the indicator
            // listed for the reset on a connection drop. With 4 models and 1 update pending the
            // count is 3, so it is not listed.
            for (int j = 0; j < libUiData.libUiCatagoryDatas[categoryIndex].libCatagorySubData.Count; j++)
            {
                if (libUiData.libUiCatagoryDatas[categoryIndex].libCatagorySubData[j].isUpdateAvailable)
                {

                }
                else
                {
                    cnt++;
                }
            }
            if (libUiData.libUiCatagoryDatas[categoryIndex].libCatagorySubData.Count == cnt)
            {

                if (!downloadIndicators.Contains(libScrollView.transform.GetChild(0).GetChild(0).GetChild(categoryIndex).GetComponent<HideMenuData>().downloadIndicator.gameObject))
                {
                    downloadIndicators.Add(libScrollView.transform.GetChild(0).GetChild(0).GetChild(categoryIndex).GetComponent<HideMenuData>().downloadIndicator.gameObject);
                }
            }
            cnt = 0;

            // Read by OnClickLibraryMenuButton so a button stays disabled when its subject is
            // shown again.
            if (isUpdate)
            {
                updateBtn.GetComponent<CheckForDownload>().isDownloading = true;
            }
            else
            {
                downloadBtn.GetComponent<CheckForDownload>().isDownloading = true;
            }

            bool isDownloadFailed = false;
            // i rises only once the request is done, so this runs once per frame (the yield at the
            // end) until completion or a break.
            for (int i = 0; i < 1;)
            {
               
                if (!www.isDone)
                {

                    // Only isconnected from Update ends a download here; the result checks that
                    // follow only log.
                    if (isconnected == false) 
                    {
                        if (www.result == UnityWebRequest.Result.ConnectionError)
                            Debug.Log("No Connection, Error while downloading , ConnectionError : " + UnityWebRequest.Result.ConnectionError);
                        if (www.result == UnityWebRequest.Result.DataProcessingError)
                            Debug.Log("No Connection, Error while downloading , DataProcessingError : " + UnityWebRequest.Result.DataProcessingError);
                        if (www.result == UnityWebRequest.Result.ProtocolError)
                            Debug.Log("No Connection, Error while downloading , ProtocolError : " + UnityWebRequest.Result.ProtocolError);

                        isNetAvailable = false;
                        timer = false;

                        // Every download and update in progress is reset, not just this one,
                        // because StopAllCoroutines below ends all of them.
                        for (int ct = 0; ct < updateButtons.Count; ct++)
                        {
                            updateButtons[ct].interactable = true;
                            updateButtons[ct].transform.GetChild(0).GetComponent<TMP_Text>().text = "Update";
                            updateButtons[ct].GetComponent<CheckForDownload>().isDownloading = false;
                            updateButtons[ct].transform.parent.GetChild(8).gameObject.SetActive(false);
                        }
                        updateButtons.Clear();

                        for (int ct = 0; ct < downloadButtons.Count; ct++)
                        {
                            downloadButtons[ct].interactable = true;
                            downloadButtons[ct].transform.GetChild(1).GetComponent<TMP_Text>().text = "Download";
                            downloadButtons[ct].GetComponent<CheckForDownload>().isDownloading = false;
                            downloadButtons[ct].transform.parent.GetChild(8).gameObject.SetActive(false);
                        }

                        downloadButtons.Clear();


                        for (int ct = 0; ct < downloadIndicators.Count; ct++)
                        {
                            downloadIndicators[ct].GetComponent<Image>().enabled = false;

                        }
                        downloadIndicators.Clear();

                        UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "Downloading Or Updating Failed, Please Check Internet";
                        UIContainer._uIContainer.noInternet.SetActive(true);
                        cancelBtn.gameObject.SetActive(false);
                        // All requests are disposed here, so the shared list is cleared in the
                        // same step.
                        downloadRequests.ForEach(request => request.Dispose());
                        downloadRequests.Clear();
                        // Stops every coroutine on this component; the current step still runs to
                        // the end of the method, as there is no yield after the loop.
                        StopAllCoroutines();

                        isDownloadFailed = true;
                        break;
                    }
                    if (www.result == UnityWebRequest.Result.ConnectionError)
                        Debug.Log("Connection, Error while downloading , ConnectionError : " + UnityWebRequest.Result.ConnectionError);
                    if (www.result == UnityWebRequest.Result.DataProcessingError)
                        Debug.Log("Connection, Error while downloading , DataProcessingError : " + UnityWebRequest.Result.DataProcessingError);
                    if (www.result == UnityWebRequest.Result.ProtocolError)
                        Debug.Log("Connection, Error while downloading , ProtocolError : " + UnityWebRequest.Result.ProtocolError);

                    isNetAvailable = true;
                }
                else
                {
                    i++;
                }
                // downloadProgress runs from 0 to 1; 0.456 shows as "46 %" on a download and
                // "Updating...46%" on an update.
                if (isNetAvailable)
                {
                    if (!isUpdate)
                    {
                        var perc = (www.downloadProgress * 100f);
                        percTxt.text = Mathf.Round(perc).ToString() + " %";
                    }
                    else
                    {
                        string perctg = Mathf.Round(www.downloadProgress * 100f).ToString() + "%";

                        updateTxt.text = "Updating..." + perctg;
                    }
                }
                yield return null;
            }

            if (!isDownloadFailed)
            {
                // A finished request that did not succeed shows the failure object at child 3 and
                // puts the button back in its earlier state.
                if (www.result != UnityWebRequest.Result.Success)
                {
                    Debug.Log("webRequestResultProtocolError : " + www.result.ToString());
                    expObject.GetChild(expIndex).GetChild(3).gameObject.SetActive(true);
                    if (isUpdate)
                    {
                        updateTxt.text = "Update";
                        updateBtn.interactable = true;
                        updateBtn.GetComponent<CheckForDownload>().isDownloading = false;
                        updateButtons.Remove(updateBtn);
                    }
                    else
                    {
                        percTxt.text = "Download";
                        downloadBtn.interactable = true;
                        downloadBtn.GetComponent<CheckForDownload>().isDownloading = false;
                        downloadButtons.Remove(downloadBtn);
                    }

                    libScrollView.transform.GetChild(0).GetChild(0).GetChild(categoryIndex).GetComponent<HideMenuData>().downloadIndicator.enabled = false;
                }
                else
                {
                    Debug.Log("isUpdate : " + isUpdate.ToString());
                    if (www.isDone)
                    {
                        if (isUpdate)
                        {
                            // Written under the downloaded name; the move at the end of the method
                            // gives it the build name.
                            File.WriteAllBytes(Path.Combine(path, fileName), www.downloadHandler.data);

                            for (int i = 0; i < updateButtons.Count; i++)
                            {
                                if (updateButtons[i].gameObject == updateBtn.gameObject)
                                {
                                    updateButtons.Remove(updateButtons[i]);
                                }
                            }
                            updateBtn.GetComponent<CheckForDownload>().isDownloading = false;

                            updateBtn.interactable = true;
                            updateBtn.onClick.RemoveAllListeners();

                            updateBtn.GetComponent<Image>().sprite = downloadSprite;
                            updateBtn.transform.GetChild(0).GetComponent<TMP_Text>().text = "Updating...";

                            // Runs the uninstaller; its exit handler is posted to the main thread
                            // and runs after this step, so the rename below is done by the time
                            // Install looks for the build name.
                            OnClickUninstall(categoryIndex, expIndex, updateBtn.transform.GetChild(0).GetComponent<TMP_Text>());
                        }
                        else
                        {
                            File.WriteAllBytes(Path.Combine(path, fileName), www.downloadHandler.data);

                            Debug.Log("unityWebRequest.downloadHandler.data : " + www.downloadHandler.data);

                            for (int i = 0; i < downloadButtons.Count; i++)
                            {
                                if (downloadButtons[i].gameObject == downloadBtn.gameObject)
                                {
                                    downloadButtons.Remove(downloadButtons[i]);
                                }
                            }
                            downloadBtn.GetComponent<CheckForDownload>().isDownloading = false;

                            downloadBtn.interactable = true;
                            downloadBtn.onClick.RemoveAllListeners();

                            downloadBtn.GetComponent<Image>().sprite = installSprite;
                            downloadBtn.transform.GetChild(1).GetComponent<TMP_Text>().text = "Install";

                            // The entry root is passed so Install can reach its buttons by child
                            // index.
                            downloadBtn.onClick.AddListener(() => InstallExe(categoryIndex, expIndex, expObject.GetChild(expIndex).gameObject));
                        }

                        DisableIndicators(categoryIndex);

                        // The connectivity polling stops once no download or update is left.
                        if (downloadButtons.Count == 0 && updateButtons.Count == 0)
                        {
                            timer = false;
                        }
                    }
                }
            }
           
        }

        downloadRequests.Remove(www);
        www.Dispose();
       
        cancelBtn.gameObject.SetActive(false);

        string renamePath = Path.Combine(path, rename);
        Debug.Log("Rename Path : " + renamePath);

        // File.Move throws if a file with the target name already exists in Downloads.
        if (File.Exists(Path.Combine(path, fileName)))
            File.Move(Path.Combine(path, fileName), Path.Combine(path, rename));
    }

    /// <summary>
    /// Shows the cancel prompt; yes resets the button, disposes the request and stops the given
    /// coroutine, so the method end that writes and renames the file never runs for it.
    /// </summary>
    private void ShowCancelConfirmationPrompt(Button updateBtn, Button downloadBtn, Button cancelBtn, int categoryIndex, IEnumerator ienum, UnityWebRequest request, string rename, bool isUpdate = false)
    {
        UIContainer._uIContainer.cancelPrompt.SetActive(true);

        Button yesBtn = UIContainer._uIContainer.cancelPromptYesButton.GetComponent<Button>();

        // The prompt button is shared, so its previous listener, bound to another download, is
        // removed.
        yesBtn.onClick.RemoveAllListeners();
        yesBtn.onClick.AddListener(() =>
        {
            // At most one entry in each list means only the download being cancelled is left, so
            // polling stops.
            if (downloadButtons.Count <= 1 && updateButtons.Count <= 1)
            {
                timer = false;
            }

            Debug.Log("Cancel Button Clicked");
            if (isUpdate)
            {
                Debug.Log("In Update Button");
                updateBtn.interactable = true;
                updateBtn.transform.GetChild(0).GetComponent<TMP_Text>().text = "Update";
                updateBtn.GetComponent<CheckForDownload>().isDownloading = false;
                updateButtons.Remove(updateBtn);
            }
            else
            {
                Debug.Log("In Download Button");
                downloadBtn.interactable = true;
                downloadBtn.transform.GetChild(1).GetComponent<TMP_Text>().text = "Download";
                downloadBtn.GetComponent<CheckForDownload>().isDownloading = false;
                downloadButtons.Remove(downloadBtn);
            }

            DisableIndicators(categoryIndex);

            // Drops the last four characters, the ".msi" of the build file name, for the message;
            // a shorter name throws.
            string renameTxt = rename.Substring(0, rename.Length - 4);


            UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "Downloading or updating cancelled for " + renameTxt;
            UIContainer._uIContainer.noInternet.SetActive(true);
            cancelBtn.gameObject.SetActive(false);
            downloadRequests.Remove(request);
            request.Dispose();
            StopCoroutine(ienum);

        }
       );

    }
    /// <summary>
    /// Installs the downloaded .msi of a library model from the user's Downloads folder.
    /// </summary>
    public void InstallExe(int catindex, int expIndex, GameObject currentObject)
    {
        string path = Path.Combine(new DirectoryInfo(Environment.SystemDirectory).Root.FullName + "Users\\" + Environment.UserName + "\\Downloads");

        Install(catindex, expIndex, path, currentObject);
    }

    /*Install Exe File*/
    public void Install(int categoryIndex, int expIndex, string path, GameObject currentObject)
    {
        Button updateBtn = currentObject.transform.GetChild(6).GetComponent<Button>();
        TMP_Text updateBtnText = updateBtn.transform.GetChild(0).GetComponent<TMP_Text>();

        Button btn = currentObject.transform.GetChild(2).GetComponent<Button>();
        TMP_Text btnText = btn.transform.GetChild(1).GetComponent<TMP_Text>();

        HideMenuData hmd = libScrollView.transform.GetChild(0).GetChild(0).GetChild(categoryIndex).GetComponent<HideMenuData>();


        Debug.Log("1. Installer Path : " + path);
        // The file name must match the rename that Download applied.
        path = Path.Combine(path, libUiData.libUiCatagoryDatas[categoryIndex].libCatagorySubData[expIndex].buildName + ".msi");
        Debug.Log("2. Installer Path : " + path);

        btn.interactable = false;
        updateBtn.interactable = false;

        Process process = new Process();

        // Configure the process using the StartInfo properties.
        ProcessStartInfo startInfo = new ProcessStartInfo
        {
            Arguments = "/i " + '"' + path.Replace("\"", string.Empty) + '"',
            FileName = "msiexec",
            UseShellExecute = true
        };

        process.StartInfo = startInfo;
        // Without this the Exited event is not raised.
        process.EnableRaisingEvents = true;

        // Captured before start, because the success branch clears the model's flag and the
        // failure branch needs the value from before.
        bool isUpdateAvailble = libUiData.libUiCatagoryDatas[categoryIndex].libCatagorySubData[expIndex].isUpdateAvailable;
        // Exited comes on a worker thread: the entry is updated on the main thread.
        SynchronizationContext mainThread = SynchronizationContext.Current;

        process.Exited += (object sender, EventArgs e) => mainThread.Post(state =>
        {


            // Success is judged only by the exe being present in Program Files, not by the
            // installer's exit code.
            if (isFileInstalled(getPathOfExe(libUiData.libUiCatagoryDatas[categoryIndex].libCatagorySubData[expIndex].folderName, libUiData.libUiCatagoryDatas[categoryIndex].libCatagorySubData[expIndex].buildName + ".exe")))
            {

                Debug.Log("1. Installed Succesfully : ");
                btn.onClick.RemoveAllListeners();
                btn.interactable = true;
                btn.GetComponent<Image>().sprite = launchSprite;
                btnText.text = "Launch";
                File.Delete(path);

                updateBtn.gameObject.SetActive(false);

                // The saved file is indexed with the same positions as libUiData, which
                // SetMyVRData built from it in the same order; the cleared flag is written back so
                // the next start shows no update.
                JsonData subscribedVrData = JsonMapper.ToObject(DataStorage._dataStorage.readJsonData(PlayerPrefsKeys.mySubscribedVRFile));
                subscribedVrData[categoryIndex]["vrModels"][expIndex]["isUpdateAvailable"] = false;
                libUiData.libUiCatagoryDatas[categoryIndex].libCatagorySubData[expIndex].isUpdateAvailable = false;

                File.WriteAllText(Path.Combine(Application.streamingAssetsPath, PlayerPrefsKeys.mySubscribedVRFile), JsonMapper.ToJson(subscribedVrData));

                btn.onClick.AddListener(() => runExe(categoryIndex, expIndex));

                btn.gameObject.SetActive(true);

                hmd.downloadIndicator.enabled = false;

            }
            else
            {
                if (isUpdateAvailble)
                {

                    Debug.Log("Install : isUpdateAvailable");

                    updateBtn.interactable = true;
                    updateBtn.onClick.RemoveAllListeners();
                    updateBtn.GetComponent<Image>().sprite = installSprite;
                    Debug.Log("VVVVVVVVVVVVVVVVVVVVVVVVV");
                    updateBtnText.text = "Install Update";
                    updateBtn.onClick.AddListener(() => InstallExe(categoryIndex, expIndex, currentObject));
                }
                else
                {
                    Debug.Log("Not Installed Succesfully");
                    btn.interactable = true;
                    btn.onClick.RemoveAllListeners();
                    btn.onClick.AddListener(() => InstallExe(categoryIndex, expIndex, currentObject));
                }

            }

            // Disposed inside the handler, after the process has ended.
            process.Dispose();
        }, null);
        // Started only after the handler is attached, so a quick exit is not missed.
        process.Start();
    }
    /*Run Exe*/
    public void runExe(int k, int d)
    {

        string exeLocation;

        string exe;

        string exeNameWithoutExtension;

        bool isProcessRunning;

        while (true)
        {
            exeLocation = getPathOfExe(libUiData.libUiCatagoryDatas[k].libCatagorySubData[d].folderName, libUiData.libUiCatagoryDatas[k].libCatagorySubData[d].buildName + ".exe");

             exe = libUiData.libUiCatagoryDatas[k].libCatagorySubData[d].buildName + ".exe";

             // Cut at the first dot, so a build named App.v2 gives the process name App.
             exeNameWithoutExtension = exe.Remove(exe.IndexOf("."));
            Debug.Log("Launch Button Event Call " + exeNameWithoutExtension);

            Debug.Log("1. RunExe Path : " + exeLocation);

            isProcessRunning = false;

            if (!isAnyVRRunning)
            {
                //clear memory of previous VR data
                PlayerPrefs.DeleteKey(PlayerPrefsKeys.exeLocation);
                PlayerPrefs.DeleteKey(PlayerPrefsKeys.exeNameWithoutExtension);
                // A process matches when its name equals the build name and its main module lies
                // under the expected path.
                isProcessRunning = Process.GetProcessesByName(exeNameWithoutExtension).FirstOrDefault(p => p.MainModule.FileName.StartsWith(exeLocation)) != null;

                PlayerPrefs.SetString(PlayerPrefsKeys.exeNameWithoutExtension, exeNameWithoutExtension); 
                PlayerPrefs.SetString(PlayerPrefsKeys.exeLocation, exeLocation);

                isAnyVRRunning = true;
                Debug.Log("Is Running : " + isProcessRunning.ToString());
                if (isProcessRunning)
                {
                    // Process is already open, so do nothing
                    Debug.Log("Program is already open");
                    UIContainer._uIContainer.alreadyOpenVRMsg.SetActive(true);
                    return;
                }
                else
                {
                    Process pr = new Process();

                    string processName = Path.GetFileName(libUiData.libUiCatagoryDatas[k].libCatagorySubData[d].buildName + ".exe");
                    Debug.Log("2.  RunExe Path : " + processName);

                    pr.StartInfo.FileName = exeLocation;
                    pr.StartInfo.UseShellExecute = true;
                    pr.StartInfo.Arguments = "/select";

                    pr.Start();
                    // Only the handle is released; the started program keeps running.
                    pr.Dispose();
                }

                break;
            } else
            {
                exeLocation = PlayerPrefs.GetString(PlayerPrefsKeys.exeLocation); 
                 exeNameWithoutExtension = PlayerPrefs.GetString(PlayerPrefsKeys.exeNameWithoutExtension);

                isProcessRunning = Process.GetProcessesByName(exeNameWithoutExtension).FirstOrDefault(p => p.MainModule.FileName.StartsWith(exeLocation)) != null;

                
                if (isProcessRunning)
                {
                    Debug.Log("VR is Already Running...");
                    UIContainer._uIContainer.alreadyOpenVRMsg.SetActive(true);
                    break;
                }
            }
            // Reached only when the recorded program is no longer running; the next pass takes the
            // launch branch.
            isAnyVRRunning = false;
           

        }

    }

    /// <summary>
    /// For an update: runs the uninstall shortcut beside the exe and, when it exits, installs the
    /// downloaded .msi. If this model is the recorded running program, it shows a message and
    /// re-arms the update button.
    /// </summary>
    public void OnClickUninstall(int k, int d, TMP_Text btn_text)
    {
        bool isProcessRunning = false;

        //Get VR is Running
        string exeRunning = PlayerPrefs.GetString(PlayerPrefsKeys.exeLocation);
        string exeNameWithoutExtension = PlayerPrefs.GetString(PlayerPrefsKeys.exeNameWithoutExtension);

       

        Button btn = btn_text.transform.parent.GetComponent<Button>();

        string exeLocation = getPathOfExe(libUiData.libUiCatagoryDatas[k].libCatagorySubData[d].folderName, libUiData.libUiCatagoryDatas[k].libCatagorySubData[d].buildName + ".exe");

        Debug.Log("exeLocation : " + exeLocation + " exeRunning : " + exeRunning);
        //Check current VR is Running or not.
        if (exeRunning != string.Empty || exeNameWithoutExtension != string.Empty)
        {
            if (exeLocation.Equals(exeRunning))
            {
                Debug.Log("exeLocation == exeRunning");
                isProcessRunning = Process.GetProcessesByName(exeNameWithoutExtension).FirstOrDefault(p => p.MainModule.FileName.StartsWith(exeRunning)) != null;
            }
        }

        string unInstallPath = exeLocation.Replace(libUiData.libUiCatagoryDatas[k].libCatagorySubData[d].buildName + ".exe", "uninstall.lnk");

        if (!isProcessRunning)
        {
            Debug.Log("Uninstall : " + unInstallPath);

            // The launch button at child 2 of the entry is hidden while the update runs.
            GameObject btnParent = btn_text.transform.parent.parent.GetChild(2).gameObject;

            btn_text.text = "Updating...";
            btnParent.SetActive(false);
            btn.interactable = false;

            Process process = new Process
            {
                StartInfo = { Arguments = "/q", FileName = unInstallPath },
                EnableRaisingEvents = true
            };
            // Exited comes on a worker thread: the install starts from the main thread.
            SynchronizationContext mainThread = SynchronizationContext.Current;
            process.Exited += (object sender, EventArgs e) => mainThread.Post(state =>
            {
                Debug.Log("Exited Call");
                // The entry root is the grandparent of the update button's label.
                InstallExe(k, d, btn_text.transform.parent.parent.gameObject);
                process.Dispose();
            }, null);
            process.Start();

        }
        else
        {
            //Show Msg
            UIContainer._uIContainer.alreadyOpenVRMsg.SetActive(true);
            btn.interactable = true;
            btn_text.text = "Install Update";
            btn.onClick.RemoveAllListeners();
            btn.GetComponent<Image>().sprite = installSprite;
            // The update prompt with its first flag false leads back into this method on yes.
            btn.onClick.AddListener(() => ShowUpdateConfirmationPrompt(k, d, btn_text, false, true));
        }

    }
    /// <summary>
    /// Toggles the tab buttons and every library menu button together, showing the in-progress
    /// notice whenever they are disabled.
    /// </summary>
    public void DisableButtonsOnDownload(bool isInteractable)
    {

        catagoryBtn.interactable = isInteractable;
        libBtn.interactable = isInteractable;

        UIContainer._uIContainer.downloadInProgress.SetActive(!isInteractable);
        for (int i = 0; i < libListContent.childCount; i++)
        {
            libListContent.GetChild(i).GetComponent<Button>().interactable = isInteractable;
        }

    }

    /// <summary>
    /// Returns false for the empty string that getPathOfExe returns when no folder is found,
    /// otherwise whether the file exists.
    /// </summary>
    public bool isFileInstalled(string installPath)
    {
        Debug.Log("File Installed Path : " + installPath);
        if (installPath != string.Empty)
        {
            if (File.Exists(installPath))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// Finds the install folder of an exe under Program Files, then Program Files (x86). For
    /// companyName Co and App.exe it checks &lt;drive&gt;\Program Files\Co\App and returns that
    /// folder plus App.exe when the folder exists, even if the exe is not there, which is why
    /// callers check File.Exists; with neither folder it returns "".
    /// </summary>
    public string getPathOfExe(string companyName, string exeFileName)
    {
        string winDrive = new DirectoryInfo(Environment.SystemDirectory).Root.FullName;

        Debug.Log("Primary Drive : " + winDrive);

        Debug.Log("Exe Name : " + exeFileName);

        string programFilesFolderPath = Path.Combine(winDrive, "Program Files");
        string programFilesFolderPathx86 = Path.Combine(winDrive, "Program Files (x86)");

        // Callers always pass a name ending in .exe, so a dot is present; the name is cut at the
        // first dot.
        string folderName = Path.Combine(companyName, exeFileName.Remove(exeFileName.IndexOf(".")));

        string programExePath = Path.Combine(programFilesFolderPath, folderName);
        string programExePathx86 = Path.Combine(programFilesFolderPathx86, folderName);

        if (Directory.Exists(programExePath))
        {
            return Path.Combine(programExePath, exeFileName);
        }
        else if (Directory.Exists(programExePathx86))
        {
            return Path.Combine(programExePathx86, exeFileName);
        }

        return "";
    }
    /// <summary>
    /// Appends the subscribed subjects and models from the JSON string to libUiData, then hands the
    /// credentials to CreateCommunication and shows the main screen as logged in. Logout clears the
    /// list, so repeated logins do not pile up.
    /// </summary>
    public void SetMyVRData(string subscribedVrDataStr, string email, string password)
    {
        Debug.Log("subscribedVrDataStr " + subscribedVrDataStr);

        JsonData subscribedVrData = JsonMapper.ToObject(subscribedVrDataStr);

        Debug.Log("subscribedVrData.count " + subscribedVrData.Count.ToString());

        for (int i = 0; i < subscribedVrData.Count; i++)
        {
            LibUiCatagoryData libUiCatagoryData = new LibUiCatagoryData();

            libUiCatagoryData.subjectID = subscribedVrData[i]["subjectID"]?.ToString() ?? "";
            libUiCatagoryData.subjectName = subscribedVrData[i]["subjectName"]?.ToString() ?? "";
            libUiCatagoryData.sequenceNo = int.Parse(subscribedVrData[i]["sequenceNo"]?.ToString() ?? "");
            libUiData.libUiCatagoryDatas.Add(libUiCatagoryData);

            libUiCatagoryData.libCatagorySubData = new List<LibVrModels>();
            for (int j = 0; j < subscribedVrData[i]["vrModels"].Count; j++)
            {
                LibVrModels libVr = new LibVrModels();

                libVr.uuid = subscribedVrData[i]["vrModels"][j]["uuid"]?.ToString() ?? "";
                libVr.name = subscribedVrData[i]["vrModels"][j]["name"]?.ToString() ?? "";
                libVr.buildName = subscribedVrData[i]["vrModels"][j]["buildName"]?.ToString() ?? "";
                libVr.description = subscribedVrData[i]["vrModels"][j]["description"]?.ToString() ?? "";
                libVr.overView = subscribedVrData[i]["vrModels"][j]["overview"]?.ToString() ?? "";
                libVr.imageURL = subscribedVrData[i]["vrModels"][j]["imageURL"]?.ToString() ?? "";
                libVr.url = subscribedVrData[i]["vrModels"][j]["url"]?.ToString() ?? "";
                libVr.updatedOn = DateTime.Parse(subscribedVrData[i]["vrModels"][j]["updatedOn"]?.ToString() ?? "");
                libVr.category = subscribedVrData[i]["vrModels"][j]["category"]?.ToString() ?? "";
                libVr.subCategory = subscribedVrData[i]["vrModels"][j]["subCategory"]?.ToString() ?? "";
                libVr.level = subscribedVrData[i]["vrModels"][j]["level"]?.ToString() ?? "";
                libVr.folderName = subscribedVrData[i]["vrModels"][j]["folderName"]?.ToString() ?? "";
                // The explicit cast needs a JSON boolean in isUpdateAvailable.
                libVr.isUpdateAvailable = (bool)subscribedVrData[i]["vrModels"][j]["isUpdateAvailable"];

                libUiCatagoryData.libCatagorySubData.Add(libVr);
            }
        }
        UIContainer._uIContainer.loginScreen.SetActive(false);

        string[] credentials = new string[] { email, password };
        CreateCommunication._createCommunication.WriteData(credentials);

        UIContainer._uIContainer.MainScreen.SetActive(true);

        UIContainer._uIContainer.noInternet.SetActive(false);
        
        UIContainer._uIContainer.loginBtnMsg.text = "Logout";

    }
    /// <summary>
    /// Copies the login reply into login as strings and publishes the token and user id that the
    /// download and logout requests use.
    /// </summary>
    public void SetLoginData(JsonData dataJson)
    {

       

        login.userID = dataJson["userID"]?.ToString() ?? "";
        login.firstname = dataJson["firstName"]?.ToString() ?? "";
        login.lastname = dataJson["lastName"]?.ToString() ?? "";
        login.clientCode = dataJson["clientCode"]?.ToString() ?? "";
        login.roleCode = dataJson["roleCode"]?.ToString() ?? "";
        login.token = dataJson["token"]?.ToString() ?? "";
       

        login.numberOfCourseEnroll = dataJson["numberOfCourseEnroll"]?.ToString() ?? "";
        login.userType = dataJson["userType"]?.ToString() ?? "";
        login.isProfileUpdated = dataJson["isProfileUpdated"]?.ToString() ?? "";
        login.mobile = dataJson["mobile"]?.ToString() ?? "";
        login.isSocialLogin = dataJson["isSocialLogin"]?.ToString() ?? "";
        login.provider = dataJson["provider"]?.ToString() ?? "";

        ApiUrl.token = login.token;
        userId = login.userID;
       
        UIContainer._uIContainer.username.text = login.firstname;
        UIContainer._uIContainer.loginBtnMsg.text = "Logout";
        PlayerPrefsKeys.isLoggedIn = true;

    }

    /// <summary>
    /// Doubles as login: with no token it opens the login screen when online, and with a token it
    /// asks for logout confirmation.
    /// </summary>
    public void OnClickLogoutBtn()
    {
        Debug.Log(ApiUrl.token);
        UIContainer._uIContainer.downloadInProgress.SetActive(false);

        if (ApiUrl.token == null || ApiUrl.token.Equals(string.Empty))
        {
            Debug.Log("Login Button Click");

            if (!CheckInternet.isInternetAvailable())
            {
                Debug.Log("onClickLogoutButton if");
                UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "No Internet Access";
                UIContainer._uIContainer.noInternet.SetActive(true);
            }
            else
            {
                UIContainer._uIContainer.loginScreen.SetActive(true);
                UIContainer._uIContainer.MainScreen.SetActive(false);

            }
        }
        else
        {
            UIContainer._uIContainer.logoutScreen.SetActive(true);
        }
    }
    /// <summary>
    /// Logs out through the server when online and logged in, otherwise only locally. Both paths
    /// clear the token, library data, built library objects and stored user data, then show the
    /// catalogue tab.
    /// </summary>
    public void onClickLogoutYesButton()
    {
        // JsonData.ToJson writes userId as a quoted, escaped JSON string: U1 gives
        // {"userId":"U1"}.
        string requestData = "{\"userId\":" + new JsonData(userId).ToJson() + "}";
        Debug.Log("Request => " + requestData);

        if (CheckInternet.isInternetAvailable() && PlayerPrefsKeys.isLoggedIn)
        {
            StartCoroutine(WebServices.instance.POSTRequestData(ApiUrl._apiUrl.unityhubLogout, requestData, (string data, bool errorBool, string errorMsg) =>
            {
                // On a failed request only the flag is cleared; the screen and data stay as they
                // were.
                if (errorBool)
                {
                    PlayerPrefsKeys.isLoggedIn = false;

                    Debug.Log("Error Message" + errorMsg);

                    return;
                }
                Debug.Log("Response => " + data);

                int statusCode = int.Parse(JsonMapper.ToObject(data)["statusCode"].ToString());
                if (statusCode == 200)
                {
                    ApiUrl.token = "";
                    libUiData.libUiCatagoryDatas.Clear();

                    // Destroy takes effect at the end of the frame, so children keep their indices
                    // during the loop and every one is reached.
                    for (int i = 0; i < libraryContent.childCount; i++)
                    {
                        Destroy(libraryContent.GetChild(i).gameObject);
                    }

                    for (int i = 0; i < libListContent.childCount; i++)
                    {
                        Destroy(libListContent.GetChild(i).gameObject);
                    }

                    DataStorage._dataStorage.DeleteFileOfUserData();

                    CreateCommunication._createCommunication.clearFileDataOnLogout();

                    // The next library visit rebuilds its list from whatever data a later login
                    // loads.
                    islibraryDataLoaded = false;

                    UIContainer._uIContainer.username.text = string.Empty;
                    UIContainer._uIContainer.loginBtnMsg.text = "Login";
                    UIContainer._uIContainer.logoutScreen.SetActive(false);

                    PlayerPrefsKeys.isLoggedIn = false;

                    PlayerPrefsKeys.ClearUserData();

                    OnClickCatagoryBtn();
                }
                else
                {
                    Debug.Log("Logout Data Error");
                    UIContainer._uIContainer.logoutScreen.SetActive(false);
                    PlayerPrefsKeys.isLoggedIn = false;
                }
            }));
        }
        else
        {
            CreateCommunication._createCommunication.clearFileDataOnLogout();

            ApiUrl.token = "";
            libUiData.libUiCatagoryDatas.Clear();

            for (int i = 0; i < libraryContent.childCount; i++)
            {
                Destroy(libraryContent.GetChild(i).gameObject);
            }

            for (int i = 0; i < libListContent.childCount; i++)
            {
                Destroy(libListContent.GetChild(i).gameObject);
            }

            DataStorage._dataStorage.DeleteFileOfUserData();
            islibraryDataLoaded = false;

            UIContainer._uIContainer.username.text = string.Empty;
            PlayerPrefsKeys.isLoggedIn = false;
            UIContainer._uIContainer.loginBtnMsg.text = "Login";
            UIContainer._uIContainer.logoutScreen.SetActive(false);

            PlayerPrefsKeys.ClearUserData();

            OnClickCatagoryBtn();
        }

    }

    /// <summary>
    /// Returns the first non-empty physical address of an Ethernet interface as hex digits without
    /// separators, or "" when there is none; it becomes part of the download file name and URL.
    /// </summary>
    public static string GetMacAddress()
    {
        string macAddress = "";
        foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
            {
                macAddress = nic.GetPhysicalAddress().ToString();
                Debug.Log("Physcial Address : " + macAddress);
                if (macAddress != "")
                {
                    break;
                }
            }
        }
        return macAddress;
    }
    /// <summary>
    /// Restores a previous session at start: when the isLoggedin key exists and login data is
    /// saved, it sets the login and loads the saved library. With no saved library and no
    /// connection it only shows a message.
    /// </summary>
    public void GetOfflineData()
    {

        string loginData = DataStorage._dataStorage.readJsonData(PlayerPrefsKeys.loginDataFile);
        Debug.Log("LoginData : " + loginData);
        if (PlayerPrefs.HasKey(PlayerPrefsKeys.isLoggedin))
        {

            Debug.Log("GetOfflineData if");

            if (loginData != string.Empty)
            {
                JsonData dataJson = JsonMapper.ToObject(loginData);
                SetLoginData(dataJson);

                string subscribedVrDataStr = DataStorage._dataStorage.readJsonData(PlayerPrefsKeys.mySubscribedVRFile);

                // Offline with no saved library there is nothing to list, so login data stays set
                // but the library is not loaded.
                if (subscribedVrDataStr == string.Empty && !CheckInternet.isInternetAvailable())
                {
                    Debug.Log("GetOfflineData else");
                    UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text = "No Internet Access";
                    UIContainer._uIContainer.noInternet.SetActive(true);

                    return;
                }

                string email = PlayerPrefs.GetString(PlayerPrefsKeys.userName);
                string password = PlayerPrefs.GetString(PlayerPrefsKeys.passoWord);

                SetMyVRData(subscribedVrDataStr, email, password);
            }
        }
    }
    /// <summary>
    /// Enables or disables the HideMenuData, HideScrollViewData and HidePracticalData components
    /// across all category menus, scroll views and entries.
    /// </summary>
    private void EnableDisbleAllCategoryMenuData(bool isEnabled)
    {
        //catagory

        int menuCount = categoryScrollview.transform.GetChild(0).GetChild(0).childCount;

        for (int k = 0; k < menuCount; k++)
        {
            categoryScrollview.transform.GetChild(0).GetChild(0).GetChild(k).GetComponent<HideMenuData>().enabled = isEnabled;
        }
        for (int i = 0; i < categoryContent.childCount; i++)
        {

            categoryContent.GetChild(i).GetComponent<HideScrollViewData>().enabled = isEnabled;

            for (int j = 0; j < categoryContent.GetChild(i).GetChild(0).GetChild(0).childCount; j++)
            {
                categoryContent.GetChild(i).GetChild(0).GetChild(0).GetChild(j).GetComponent<HidePracticalData>().enabled = isEnabled;
            }
        }
    }
    /// <summary>
    /// Library counterpart of EnableDisbleAllCategoryMenuData over the library menus, scroll views
    /// and entries.
    /// </summary>
    private void EnableDisbleAllLibraryMenuData(bool isEnabled)
    {
        //library

        int menuCount = libScrollView.transform.GetChild(0).GetChild(0).childCount;

        for (int k = 0; k < menuCount; k++)
        {
            libScrollView.transform.GetChild(0).GetChild(0).GetChild(k).GetComponent<HideMenuData>().enabled = isEnabled;
        }
        for (int i = 0; i < libraryContent.childCount; i++)
        {
            libraryContent.GetChild(i).GetComponent<HideScrollViewData>().enabled = isEnabled;

            for (int j = 0; j < libraryContent.GetChild(i).GetChild(0).GetChild(0).childCount; j++)
            {
                libraryContent.GetChild(i).GetChild(0).GetChild(0).GetChild(j).GetComponent<HidePracticalData>().enabled = isEnabled;
            }
        }



    }

    /// <summary>
    /// For each library model whose exe exists, stores the path of uninstall.lnk in the exe's
    /// folder. It runs once from Start, so models loaded by a later login are not added.
    /// </summary>
    private void setCatchedPath()
    {
        for (int i = 0; i < libUiData.libUiCatagoryDatas.Count; i++)
        {
            for (int j = 0; j < libUiData.libUiCatagoryDatas[i].libCatagorySubData.Count; j++)
            {
                Debug.Log("Catched Path : " + getPathOfExe(libUiData.libUiCatagoryDatas[i].libCatagorySubData[j].folderName, libUiData.libUiCatagoryDatas[i].libCatagorySubData[j].buildName + ".exe"));
                if (File.Exists(getPathOfExe(libUiData.libUiCatagoryDatas[i].libCatagorySubData[j].folderName, libUiData.libUiCatagoryDatas[i].libCatagorySubData[j].buildName + ".exe")))
                {
                    string exefilePath = getPathOfExe(libUiData.libUiCatagoryDatas[i].libCatagorySubData[j].folderName, libUiData.libUiCatagoryDatas[i].libCatagorySubData[j].buildName + ".exe");
                    string exefile = Path.GetFileName(exefilePath);

                    // The exe file name is replaced by the shortcut name, which keeps the folder
                    // part.
                    string uninstallPath = exefilePath.Replace(exefile, "uninstall.lnk");

                    installedAppPath.Add(uninstallPath);
                }
            }
        }
    }

    /// <summary>
    /// Disables the clicked button and opens the update prompt; no re-enables it, and yes either
    /// downloads the installer again (first flag true) or runs OnClickUninstall (false).
    /// </summary>
    private void ShowUpdateConfirmationPrompt(int catagoryIndex, int subCatagoryIndex, TMP_Text updateBtnTxt, bool isDownloadOrUnInstall, bool isUpdate = false)
    {
        updateBtnTxt.transform.parent.GetComponent<Button>().interactable = false;
        UIContainer._uIContainer.updatePrompt.SetActive(true);
        Button yesBtn = UIContainer._uIContainer.updatePromptYesButton.GetComponent<Button>();
        Button noBtn = UIContainer._uIContainer.updatePromptNoButton.GetComponent<Button>();

        // The prompt buttons are shared between entries, so earlier listeners are removed before
        // new ones are added.
        noBtn.onClick.RemoveAllListeners();
        noBtn.onClick.AddListener(() =>
        {
            updateBtnTxt.transform.parent.GetComponent<Button>().interactable = true;
        }
         );

        if (isDownloadOrUnInstall)
        {
            Debug.Log("if isDownloadOrUnInstall");
            yesBtn.onClick.RemoveAllListeners();
            yesBtn.onClick.AddListener(() =>
            {
                DownloadInstaller(catagoryIndex, subCatagoryIndex, ApiUrl._apiUrl.msiDownload, isUpdate);
                updateBtnTxt.transform.parent.GetComponent<Button>().interactable = false;
            }
           );
        }
        else
        {
            Debug.Log("else isDownloadOrUnInstall");
            yesBtn.onClick.RemoveAllListeners();
            yesBtn.onClick.AddListener(() =>
            {
                updateBtnTxt.transform.parent.GetComponent<Button>().interactable = false;
                OnClickUninstall(catagoryIndex, subCatagoryIndex, updateBtnTxt);
            }
           );
        }


    }
    /// <summary>
    /// Disposes every request still listed and stops the coroutines so none of them runs on after
    /// the component is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        downloadRequests.ForEach(request => request.Dispose());
        StopAllCoroutines();
    }
    #endregion


}
