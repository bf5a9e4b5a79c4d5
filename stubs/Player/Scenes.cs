// Stand-in for the Unity player's scene loading: Unity would load these scenes and prefabs from files
// that are not written here, so they are built in code, as the scripts read them:
// the same objects, child order, components, inspector values and inspector-wired calls.
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    #region Settings
    /// <summary>
    /// The content API's address, which replaces the one that ApiUrl's URLs name.
    /// </summary>
    public static string ContentApiUrl
    {
        get { return Environment.GetEnvironmentVariable("CONTENT_API_URL") ?? "http://127.0.0.1:5080"; }
    }

    /// <summary>
    /// The folder that holds StreamingAssets, persistentDataPath and the PlayerPrefs file.
    /// </summary>
    public static string DataFolder
    {
        get { return Environment.GetEnvironmentVariable("PLAYER_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "PlayerData"); }
    }
    #endregion

    #region Methods
    public static void Load(string scene)
    {
        Action build = scene switch
        {
            "hub" => BuildHub,
            "exe-demo" => BuildExeDemo,
            "davinci" => BuildDavinci,
            "launched-app" => BuildLaunchedApp,
            _ => throw new ArgumentException("Unknown scene " + scene + ": hub, exe-demo, davinci or launched-app")
        };
        // The company and product names are the same fixed pair for every scene, whereas a Unity
        // player reads them from its build's player settings.
        Host.Start(DataFolder, "DefaultCompany", "Hub");
        Host.LoadScene(build);
    }

    private static void BuildHub()
    {
        GameObject canvas = Make("Canvas");
        canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<AspectRatio>();
        canvas.AddComponent<SetResolutionofScreen>();

        GameObject managers = Make("Managers");
        ApiUrl api = managers.AddComponent<ApiUrl>();
        foreach (System.Reflection.FieldInfo url in typeof(ApiUrl).GetFields())
        {
            if (url.FieldType == typeof(string) && !url.IsStatic)
            {
                url.SetValue(api, ((string)url.GetValue(api)).Replace("https://content-api.example", ContentApiUrl));
            }
        }
        api.userLicense = ContentApiUrl + "/api/user-license";
        managers.AddComponent<WebServices>();
        managers.AddComponent<DataStorage>();
        managers.AddComponent<CreateCommunication>();
        UIContainer ui = managers.AddComponent<UIContainer>();
        CloseApplication close = managers.AddComponent<CloseApplication>();
        managers.AddComponent<CustomLog>();
        managers.AddComponent<CheckForUninstall>();
        StructureData data = managers.AddComponent<StructureData>();

        ui.MainScreen = Make("MainScreen");
        GameObject topBar = Make("TopBar", ui.MainScreen);
        topBar.AddComponent<HideTitleBar>();
        ui.username = Text("Username", topBar);
        ui.loginLogoutButton = MakeButton("LoginLogout", topBar, true, data, "OnClickLogoutBtn").gameObject;
        ui.loginBtnMsg = Text("Label", ui.loginLogoutButton, "Login");
        data.catagoryBtn = MakeButton("Category", topBar, true, data, "OnClickCatagoryBtn");
        Text("Label", data.catagoryBtn.gameObject, "Category");
        data.libBtn = MakeButton("Library", topBar, true, data, "OnClickLibBtn");
        Text("Label", data.libBtn.gameObject, "Library");
        GameObject menus = Make("Menus", ui.MainScreen);
        data.categoryScrollview = ScrollView("CategoryScrollView", menus, out data.catagoryListContent);
        data.libScrollView = ScrollView("LibraryScrollView", menus, out data.libListContent);
        data.titleTxt = Text("Title", ui.MainScreen);
        ui.subTitleText = Text("SubTitle", ui.MainScreen).gameObject;
        data.categoryContent = Make("CategoryContent", ui.MainScreen).transform;
        data.libraryContent = Make("LibraryContent", ui.MainScreen).transform;

        data.InfoPopup = Make("InfoPopup", null, false);
        data.descPopupTxt = Text("Text", data.InfoPopup);
        MakeButton("Close", data.InfoPopup, false, data.InfoPopup, "SetActive", false);

        ui.loginScreen = Make("LoginScreen", null, false);
        LoginScript login = ui.loginScreen.AddComponent<LoginScript>();
        login.email_Input = InputField("EMail", ui.loginScreen, login, "usernameSelect");
        login.password_Input = InputField("Password", ui.loginScreen, login, "passwordSelect");
        login.password_Input.contentType = TMP_InputField.ContentType.Password;
        Button showPassword = MakeButton("ShowPassword", login.password_Input.gameObject, true);
        ShowHidePassword eye = showPassword.gameObject.AddComponent<ShowHidePassword>();
        eye.passwordField = login.password_Input;
        eye.showPasswordImage = Blank("show");
        eye.hidePasswordImage = Blank("hide");
        showPassword.GetComponent<Image>().sprite = eye.hidePasswordImage;
        showPassword.onClick.AddPersistentListener(eye, "OnClickShowPassword");
        login.loginBtn = MakeButton("LoginButton", ui.loginScreen, false, login, "OnClickLoginButton");
        login.errorMsg = Text("ErrorMsg", ui.loginScreen);

        ui.splashScreen = Make("SplashScreen");
        SplashScreenAnimation splash = ui.splashScreen.AddComponent<SplashScreenAnimation>();
        Make("Logo", ui.splashScreen).AddComponent<Animator>().playingClip = new AnimationClip("LogoReveal", 1f);
        splash.guidTxt = Make("Guid", ui.splashScreen).AddComponent<TextMeshProUGUI>();

        ui.logoutScreen = Make("LogoutScreen", null, false);
        GameObject panel = Make("Panel", ui.logoutScreen);
        Text("Question", panel, "Do you want to logout?");
        MakeButton("Yes", panel, false, data, "onClickLogoutYesButton");
        MakeButton("No", panel, false, ui.logoutScreen, "SetActive", false);

        ui.updatePrompt = Prompt("UpdatePrompt", out ui.updatePromptYesButton, out ui.updatePromptNoButton);
        ui.cancelPrompt = Prompt("CancelPrompt", out ui.cancelPromptYesButton, out ui.cancelPromptNoButton);

        close.ExitPanel = Make("ExitPanel", null, false);
        MakeButton("Yes", close.ExitPanel, false, close, "OnClickYes");
        MakeButton("No", close.ExitPanel, false, close, "OnClickNo");

        ui.noInternet = Message("NoInternet", "");
        ui.sessionExpired = Message("SessionExpired", "");
        ui.alreadyOpenVRMsg = Message("AlreadyOpenVRMsg", "VR is already running");
        ui.downloadInProgress = Message("DownloadInProgress", "Download in progress");

        data.catagoryListPrefab = CategoryMenuItem();
        data.expDataScrollView = ExpScrollView();
        data.expDataPrefab = ExpData();
        data.downloadSprite = Blank("download");
        data.installSprite = Blank("install");
        data.launchSprite = Blank("launch");
    }

    private static void BuildExeDemo()
    {
        GameObject root = Make("RunExeDemo");
        RunExeDemo demo = root.AddComponent<RunExeDemo>();
        demo.contentDataParent = Make("List", root);

        GameObject item = Make("ExeItem");
        GameObject info = Make("Info", item);
        Text("Name", info);
        Make("Progress", info).AddComponent<Slider>();
        Text("Percent", info);
        MakeButton("Download", item, false);
        MakeButton("Install", item, false);
        MakeButton("Run", item, false);
        Host.MakePrefab(item);
        demo.contentData = item;

        demo._data = new List<Data>
        {
            new Data { _rawData = new List<RawData> { Installer("SimplePendulum"), Installer("OhmsLaw") } },
            new Data { _rawData = new List<RawData> { Installer("AcidBaseTitration") } }
        };
        demo.fileUrl = new List<string>();
        demo._data.ForEach(d => d._rawData.ForEach(r => demo.fileUrl.Add(r.downloadPath)));
    }

    private static void BuildDavinci()
    {
        GameObject simple = Make("Simple");
        SimpleExample example = simple.AddComponent<SimpleExample>();
        example.image = Make("Image1", simple).AddComponent<Image>();
        example.imageUrl = ContentApiUrl + "/images/SimplePendulum.png";

        GameObject placeholders = Make("Placeholders");
        PlaceholdersExample withPlaceholders = placeholders.AddComponent<PlaceholdersExample>();
        withPlaceholders.image_1 = Make("Image1", placeholders).AddComponent<Image>();
        withPlaceholders.image_2 = Make("Image2", placeholders).AddComponent<Image>();
        withPlaceholders.loadingSpr = new Texture2D(4, 4) { name = "loading" };
        withPlaceholders.errorSpr = new Texture2D(4, 4) { name = "error" };
        withPlaceholders.correctUrl = ContentApiUrl + "/images/OhmsLaw.png";
        withPlaceholders.wrongUrl = ContentApiUrl + "/images/Missing.png";
    }

    /// <summary>
    /// Stand-in for the login form of an app that the hub launches, which reads HubData.txt.
    /// </summary>
    private static void BuildLaunchedApp()
    {
        Make("Communication").AddComponent<CreateCommunication>().isRead = true;
        GameObject form = Make("LoginForm");
        Make("EMail", form).AddComponent<TMP_InputField>();
        Make("Password", form).AddComponent<TMP_InputField>().contentType = TMP_InputField.ContentType.Password;
    }
    #endregion

    #region Prefabs
    private static GameObject CategoryMenuItem()
    {
        GameObject item = Make("CategoryMenuItem");
        Button button = item.AddComponent<Button>();
        Image background = item.AddComponent<Image>();
        HideMenuData hide = item.AddComponent<HideMenuData>();
        CategoryBtnEffect effect = item.AddComponent<CategoryBtnEffect>();
        effect._enteredColorImage = new Color32(255, 255, 255, 255);
        effect._exitColorImage = new Color32(255, 255, 255, 0);
        effect._enterTextColor = new Color32(0, 0, 0, 255);
        effect._exitTextColor = new Color32(255, 255, 255, 255);
        EventTrigger pointer = item.AddComponent<EventTrigger>();
        pointer.pointerEnter.AddPersistentListener(effect, "OnEnterButton");
        pointer.pointerExit.AddPersistentListener(effect, "OnExitButton");
        hide.bg = background;
        hide.bg.color = effect._exitColorImage;
        hide.button = button;
        hide.text = Text("Label", item);
        hide.text.color = effect._exitTextColor;
        hide.downloadIndicator = Make("DownloadIndicator", item).AddComponent<Image>();
        hide.downloadIndicator.sprite = Blank("dot");
        hide.downloadIndicator.enabled = false;
        Host.MakePrefab(item);
        return item;
    }

    private static GameObject ExpScrollView()
    {
        GameObject view = Make("ExpScrollView");
        Image background = view.AddComponent<Image>();
        ScrollRect scrollRect = view.AddComponent<ScrollRect>();
        HideScrollViewData hide = view.AddComponent<HideScrollViewData>();
        hide.parent = background;
        hide._scrollView = scrollRect;
        GameObject viewport = Make("Viewport", view);
        hide.child = viewport.AddComponent<Image>();
        Make("Content", viewport);
        hide._scrollBar = Make("Scrollbar", view).AddComponent<Scrollbar>();
        Host.MakePrefab(view);
        return view;
    }

    private static GameObject ExpData()
    {
        GameObject entry = Make("ExpData");
        Image background = entry.AddComponent<Image>();
        HidePracticalData hide = entry.AddComponent<HidePracticalData>();
        hide.subDataPrefabUI = background;
        hide.image = Make("Picture", entry).AddComponent<Image>();
        hide.description_Txt = Text("Description", entry);
        hide.button = MakeButton("Launch", entry, true);
        hide.button.gameObject.AddComponent<CheckForDownload>();
        hide.buttonImage = hide.button.GetComponent<Image>();
        Make("Icon", hide.button.gameObject).AddComponent<Image>();
        hide.buttonTxt = Text("Label", hide.button.gameObject);
        hide.errormsg = Text("Error", entry, "Download failed", false);
        hide.topicName = Text("Topic", entry);
        hide.uninstallBtn = MakeButton("Uninstall", entry, true);
        hide.uninstallBtnImg = hide.uninstallBtn.GetComponent<Image>();
        hide.updateBtn = MakeButton("Update", entry, true);
        hide.updateBtn.gameObject.AddComponent<CheckForDownload>();
        hide.updateBtnImg = hide.updateBtn.GetComponent<Image>();
        hide.updateBtnText = Text("Label", hide.updateBtn.gameObject, "Update");
        hide.readMoreBtn = MakeButton("ReadMore", entry, true);
        hide.readMoreBtnImg = hide.readMoreBtn.GetComponent<Image>();
        hide.readMoreTxt = Text("Label", hide.readMoreBtn.gameObject, "Read More");
        hide.cancelButton = MakeButton("Cancel", entry, true);
        hide.cancelButton.gameObject.SetActive(false);
        hide.cancelBtnImg = hide.cancelButton.GetComponent<Image>();
        hide.cancelTxt = Text("Label", hide.cancelButton.gameObject, "Cancel");
        Host.MakePrefab(entry);
        return entry;
    }
    #endregion

    #region Helpers
    private static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
        {
            g.transform.SetParent(parent.transform);
        }
        g.SetActive(active);
        return g;
    }

    private static TMP_Text Text(string name, GameObject parent, string text = "", bool active = true)
    {
        // TMP_Text is added as it is here, whereas in TextMesh Pro it is abstract and a scene
        // holds a TextMeshProUGUI instead.
        TMP_Text label = Make(name, parent, active).AddComponent<TMP_Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// A button, with an Image when the scene gives it one, and its inspector-wired click if any.
    /// </summary>
    private static Button MakeButton(string name, GameObject parent, bool image, UnityEngine.Object target = null, string method = null, object argument = null)
    {
        GameObject g = Make(name, parent);
        Button button = g.AddComponent<Button>();
        if (image)
        {
            g.AddComponent<Image>();
        }
        if (target != null)
        {
            button.onClick.AddPersistentListener(target, method, argument);
        }
        return button;
    }

    private static TMP_InputField InputField(string name, GameObject parent, LoginScript login, string onSelect)
    {
        TMP_InputField field = Make(name, parent).AddComponent<TMP_InputField>();
        field.onSelect.AddPersistentListener(login, onSelect);
        return field;
    }

    private static GameObject ScrollView(string name, GameObject parent, out Transform content)
    {
        GameObject view = Make(name, parent);
        view.AddComponent<ScrollRect>();
        view.AddComponent<Image>();
        content = Make("Content", Make("Viewport", view)).transform;
        Make("Scrollbar", view).AddComponent<Scrollbar>();
        return view;
    }

    private static GameObject Prompt(string name, out GameObject yes, out GameObject no)
    {
        GameObject prompt = Make(name, null, false);
        yes = MakeButton("Yes", prompt, false, prompt, "SetActive", false).gameObject;
        no = MakeButton("No", prompt, false, prompt, "SetActive", false).gameObject;
        return prompt;
    }

    private static GameObject Message(string name, string text)
    {
        GameObject message = Text(name, null, text, false).gameObject;
        message.AddComponent<ShowMessage>();
        return message;
    }

    private static Sprite Blank(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    private static RawData Installer(string buildName)
    {
        return new RawData
        {
            exeName = buildName + ".exe",
            downloadPath = ContentApiUrl + "/files/" + buildName + ".msi",
            companyName = "DefaultCompany",
            msiName = buildName + ".msi"
        };
    }
    #endregion
}
