// One short test for each thing the hub does that runs on this machine, through the scripts of src/
// in the scenes that stubs/Player builds, driven with the Player's commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts from HubTest's fresh data folder and profile, either brings the content API
/// server up with GoOnline or leaves it down, starts a scene with Start, and then checks three
/// things: the scripts' statics, the files under streamingAssetsPath and the text that Show prints.
/// The tests run one at a time, because the server, the environment variables and the statics are
/// shared between them.
/// </summary>
public class JobTests : HubTest
{
    [Fact]
    public void SplashShowsTheMacAddressThenTheMainScreen()
    {
        GoOnline();
        Start();
        // At 5.9 s the splash must still be up, and the next wait takes the clock to 6.1 s.
        // Together the two checks bracket the moment the main screen replaces the splash.
        Run("wait 5.9");
        // The label must show exactly what StructureData.GetMacAddress returns on the machine
        // running the test, so the expected text is never written into the test.
        Assert.Equal(StructureData.GetMacAddress(), UnityEngine.Object.FindObjectOfType<SplashScreenAnimation>().guidTxt.text);
        Assert.True(UIContainer._uIContainer.splashScreen.activeSelf);
        Run("wait 0.2");
        Assert.False(UIContainer._uIContainer.splashScreen.activeSelf);
        Assert.True(UIContainer._uIContainer.MainScreen.activeSelf);
    }

    [Fact]
    public void CatalogueListsSubjectsAndTheirModels()
    {
        GoOnline();
        Start();
        // Seven seconds is past the 6.1 s at which the splash is already gone, and it also leaves
        // room for the catalogue request to finish.
        Run("wait 7");
        string screen = Show();
        // The (?s) flag lets .* cross line breaks, so this checks only that the three subjects
        // appear in this order, with Physics in its plain #FFFFFF00 form.
        Assert.Matches(@"(?s)\[Physics\] #FFFFFF00.*\[Chemistry\].*\[Biology\]", screen);
        Assert.Contains("Title: Physics", screen);
        Assert.Contains("Picture: <SimplePendulum.png>", screen);
        Assert.Contains("Topic: Ohm's Law", screen);
        Assert.Contains("Overview</size></b>", screen);
        // The catalogue screen must not list Acid Base Titration, although the library shows it to
        // a subscribed user.
        Assert.DoesNotContain("Acid Base Titration", screen);
        // Saved resolves names against Application.streamingAssetsPath, which Application.Reset
        // puts under the data folder in <product>_Data/StreamingAssets.
        Assert.True(File.Exists(Saved("allVRData.json")));

        Run("click Chemistry", "click Read More");
        Assert.True(StructureData._structData.InfoPopup.activeSelf);
        // The expected popup text keeps its line breaks, so a description that ran its sentences
        // together would fail here.
        Assert.Contains("HCl.\nIndicator: phenolphthalein.\n", StructureData._structData.descPopupTxt.text);

        Run("click Close", "click Library");
        // The pattern leaves out the closing bracket, so with nobody logged in the library may
        // show no Physics entry in either its plain or its hovered form.
        Assert.DoesNotContain("[Physics", Show());
    }

    [Fact]
    public void LoginWithTermsToAccept()
    {
        StartAndLogIn("ben@example.com", "ben-pass");
        string screen = Show();
        Assert.Contains("Username: Ben", screen);
        Assert.Contains("LoginLogout: [Logout]", screen);
        Assert.Contains("Title: Physics", screen);
        Assert.False(UIContainer._uIContainer.loginScreen.activeSelf);
        Assert.True(File.Exists(Saved("LoginData.json")));
        Assert.True(File.Exists(Saved("mySubscribedVR.json")));
        // The file must contain the 200 that a user-license answer carries, as the WebServices
        // test below shows.
        Assert.Contains("200", File.ReadAllText(Saved("licenseAgreement.json")));
        // The flag is the string "true" under the key isLoggedin, spelled exactly like that, and
        // PlayerPrefs has already written it to PlayerPrefs.json.
        Assert.Equal("true", PlayerPrefs.GetString("isLoggedin"));
        // The library data is checked without Library ever being clicked, so it must be built from
        // the subscriptions as part of the login itself.
        Assert.Equal("Ohm's Law", StructureData._structData.libUiData.libUiCatagoryDatas[0].libCatagorySubData[0].name);
    }

    [Fact]
    public void StoredLoginLogsInAtTheNextStart()
    {
        StartAndLogIn("anna@example.com", "anna-pass");
        // The server is stopped before the second start, so this login can come only from what the
        // first run stored under the same data folder. Start clears the token and the logged-in
        // flag, as a new process would.
        GoOffline();
        Start();
        Run("wait 7");
        Assert.Contains("Username: Anna", Show());
        // Anna's stored subscriptions give two library categories; the library test shows them as
        // Physics and Chemistry.
        Assert.Equal(2, StructureData._structData.libUiData.libUiCatagoryDatas.Count);
        Assert.False(UIContainer._uIContainer.loginScreen.activeSelf);
    }

    [Fact]
    public void LibraryShowsSubscribedSubjectsAndTheUpdateDot()
    {
        StartAndLogIn("anna@example.com", "anna-pass");
        Run("click Library");
        string screen = Show();
        // A DownloadIndicator showing <dot> must follow the Chemistry entry. The line after
        // Physics is the Chemistry entry itself, so Physics has no dot.
        Assert.Matches(@"\[Physics\] #FFFFFF00\n\s+CategoryMenuItem\(Clone\): \[Chemistry\] #FFFFFF00\n\s+DownloadIndicator: <dot>\n", screen);
        Assert.DoesNotContain("[Biology", screen);
        // The Library tab takes the same form as a hovered entry, while the Category tab keeps the
        // plain one.
        Assert.Contains("Category: [Category] #FFFFFF00\n    Library: [Library #000000FF]", screen);
        Assert.Contains("Topic: Simple Pendulum", screen);
        Assert.Contains("Topic: Acid Base Titration", screen);
    }

    [Fact]
    public void TabAndShiftTabMoveThroughTheForm()
    {
        GoOnline();
        Start();
        // Typing into Password leaves selectInput at 1, the index of that field; the email field
        // is 0, as the Shift+Tab step shows.
        Run("wait 7", "click Login", "type Password x");
        LoginScript login = UIContainer._uIContainer.loginScreen.GetComponent<LoginScript>();
        Assert.Equal(1, login.selectInput);
        // From Password, one Tab selects the login button, and a second Tab wraps round to the
        // email field.
        Run("key Tab");
        Assert.Equal(login.loginBtn.gameObject, Host.Selected);
        Run("key Tab");
        Assert.Equal(login.email_Input.gameObject, Host.Selected);
        // Both keys are held for a single frame. With the email field selected, Shift+Tab must
        // leave it selected and set selectInput to 0.
        Run("key LeftShift+Tab");
        Assert.Equal(0, login.selectInput);
        Assert.Equal(login.email_Input.gameObject, Host.Selected);
    }

    [Fact]
    public void LogoutClearsTheSession()
    {
        StartAndLogIn("anna@example.com", "anna-pass");
        Run("click Logout");
        Assert.Contains("Question: Do you want to logout?", Show());
        // Yes confirms the logout, and the one-second wait lets what it starts run out before the
        // checks.
        Run("click Yes", "wait 1");
        Assert.Contains("LoginLogout: [Login]", Show());
        // The token must end as an empty string, not as the null that Start sets.
        Assert.Equal("", ApiUrl.token);
        Assert.Empty(StructureData._structData.libUiData.libUiCatagoryDatas);
        Assert.Equal(0, StructureData._structData.libraryContent.childCount);
        Assert.False(File.Exists(Saved("LoginData.json")));
        Assert.False(File.Exists(Saved("mySubscribedVR.json")));
        // HasKey is true for any stored key, even one whose value is empty, so all three keys must
        // actually have been removed.
        Assert.False(PlayerPrefs.HasKey("isLoggedin") || PlayerPrefs.HasKey("userName") || PlayerPrefs.HasKey("password"));
        // HubData.txt is kept but emptied, whereas LoginData.json and mySubscribedVR.json are
        // deleted.
        Assert.Equal("", File.ReadAllText(HubData));
    }

    [Fact]
    public void CloseAsksFirst()
    {
        GoOnline();
        Start();
        // A close request must not quit at once; the hub shows a Yes/No question instead.
        Run("wait 7", "close");
        Assert.Contains("  Yes: [Yes]", Show());
        Run("click No");
        Assert.DoesNotContain("Yes", Show());
        Assert.False(Host.HasQuit);
        // Quitting happens only when Yes answers the second close request.
        Run("close", "click Yes");
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void EyeButtonShowsAndHidesThePassword()
    {
        GoOnline();
        Start();
        Run("wait 7", "click Login", "type Password secret");
        // Six stars stand for the six letters of secret, because a password content type shows one
        // star per character.
        Assert.Contains("Password: {******}", Show());
        // In TMP_InputField as used here, changing contentType alone leaves the label as it was
        // until there is a new text or ForceLabelUpdate, so these checks show that the script
        // redraws the label. Each click also flips the button's picture along with it.
        Run("click ShowPassword");
        Assert.Matches(@"Password: \{secret\}\n\s+ShowPassword: \[ShowPassword\]  <show>", Show());
        Run("click ShowPassword");
        Assert.Matches(@"Password: \{\*{6}\}\n\s+ShowPassword: \[ShowPassword\]  <hide>", Show());
    }

    [Fact]
    public void HoverTintsACategoryEntry()
    {
        GoOnline();
        Start();
        // The entry must take its #000000FF form while the pointer is on it. After the pointer
        // leaves it must return to its plain form, and the trailing \n makes sure nothing else
        // follows on that line.
        Run("wait 7", "enter CategoryMenuItem(Clone)");
        Assert.Contains("CategoryMenuItem(Clone): [Physics #000000FF]\n", Show());
        Run("exit CategoryMenuItem(Clone)");
        Assert.Contains("CategoryMenuItem(Clone): [Physics] #FFFFFF00\n", Show());
    }

    [Fact]
    public void NoCatalogueOfflineSaysSoAndTheMessageHides()
    {
        // The server is never started in this test.
        Start();
        Run("wait 1");
        string screen = Show();
        Assert.Contains("NoInternet: No Internet Access", screen);
        Assert.DoesNotContain("CategoryMenuItem", screen);
        // The message is still up at 1 s and gone by 5.1 s.
        Run("wait 4.1");
        Assert.DoesNotContain("NoInternet", Show());
    }

    [Fact]
    public void EveryLogLineGoesToTheLogFile()
    {
        Start();
        Run("wait 0.1");
        // Debug.Log sends its text only to standard error and to the handlers on
        // Application.logMessageReceived. For the test's own line to appear in Logfile.txt, the
        // hub must therefore write the file from such a handler.
        Debug.Log("a line of the test");
        string log = File.ReadAllText(Saved("Logfile.txt"));
        // Each line is searched for right after a closing bracket, so whatever prefix the file
        // writes must end in ].
        Assert.Contains("]Internet Is Not Available", log);
        Assert.Contains("]a line of the test", log);
    }

    [Fact]
    public void ScreenIsFullHdMatchingHeight()
    {
        Start();
        Run("wait 0.1");
        // Screen.width and Screen.height are set only by SetResolution. A CanvasScaler
        // matchWidthOrHeight of 1 scales the canvas by height alone.
        Assert.StartsWith("Screen 1920 x 1080, canvas match 1\n", Show());
    }

    [Fact]
    public void HubDataHandsTheLoginToALaunchedApp()
    {
        StartAndLogIn("anna@example.com", "anna-pass");
        Assert.Equal(Convert.ToBase64String(Encoding.ASCII.GetBytes("anna@example.com,anna-pass")), File.ReadAllText(HubData));

        GoOffline();
        Start("launched-app");
        Run("wait 0.1");
        // The launched-app scene runs offline and fills its form from HubData.txt; the nine stars
        // are one for each character of anna-pass.
        Assert.EndsWith("EMail: {anna@example.com}\n  Password: {*********}", Show());
    }

    [Fact]
    public void ExeDemoListsOneEntryPerDataItem()
    {
        Start("exe-demo");
        Run("wait 0.1");
        string screen = Show();
        Assert.Contains("Name: OhmsLaw.exe", screen);
        Assert.Contains("Name: AcidBaseTitration.exe", screen);
        // The regex must find exactly two Run buttons shown as (off), one for each entry.
        Assert.Equal(2, Regex.Matches(screen, @"Run: \[Run\] \(off\)").Count);
    }

    [Fact]
    public void DavinciLoadsPicturesWithPlaceholders()
    {
        GoOnline();
        Start("davinci");
        // A single frame with no wait catches the second picture while it is still loading.
        Commands.Frame();
        Assert.Contains("Image2: <loading>", Show());
        Run("wait 0.5");
        // A picture that cannot be fetched must end at the <error> placeholder rather than staying
        // at <loading>.
        Assert.Matches(@"Image1: <SimplePendulum.png>\n\s+Image1: <OhmsLaw.png>\n\s+Image2: <error>", Show());
    }

    [Fact]
    public void WebServicesCallsDoWhatTheyNameAgainstTheServer()
    {
        GoOnline();
        Start();
        Run("wait 0.1");
        string api = ServerUrl + "/api/";
        List<string> answers = new List<string>();
        // The callback stores the body, or "error " followed by the message when isError is set,
        // so each answer's index matches the order of the calls.
        Action<string, bool, string> keep = (data, isError, error) => answers.Add(isError ? "error " + error : data);
        void Call(IEnumerator routine)
        {
            // The coroutine runs up to its first yield here, and the wait then carries its request
            // through to the callback before the next call starts.
            WebServices.instance.StartCoroutine(routine);
            Run("wait 0.1");
        }

        Call(WebServices.instance.POSTRequestDataWitoutAuthorization(api + "authenticate", "{\"userID\":\"ben@example.com\",\"password\":\"ben-pass\"}", keep));
        // The token from authenticate must be in ApiUrl.token before any of the calls that send
        // authorization.
        ApiUrl.token = JsonMapper.ToObject(answers[0])["token"].ToString();
        Call(WebServices.instance.GETRequestData(api + "my-vr-models/subject-nested/ben@example.com/AB", keep));
        Call(WebServices.instance.GETRequestDataWithoutAuthorization(api + "vr-catalog", keep));
        Call(WebServices.instance.PUTRequestData(api + "user-license", "{\"userID\":\"ben@example.com\"}", keep));
        Call(WebServices.instance.POSTRequestData(api + "logout", "{\"userId\":\"ben@example.com\"}", keep));
        Call(WebServices.instance.DeleteRequestData(api + "logout", keep));
        Assert.Contains("\"name\":\"Ohm's Law\"", answers[1]);
        Assert.Contains("\"subjectName\":\"Biology\"", answers[2]);
        Assert.Equal("{\"statusCode\":200}", answers[3]);
        Assert.Equal("{\"statusCode\":200}", answers[4]);
        // DELETE on logout must answer with an empty body rather than an error.
        Assert.Equal("", answers[5]);

        Image picture = new GameObject("Picture").AddComponent<Image>();
        Call(WebServices.instance.LoadImageFromUrl(ServerUrl + "/images/OhmsLaw.png", picture));
        // A width of 8 shows that the sprite was built from the downloaded texture.
        Assert.Equal(8, picture.sprite.texture.width);
        Call(WebServices.instance.DownloadVideo(ServerUrl + "/files/OhmsLaw.msi", "intro.mp4"));
        // The file is saved under persistentDataPath/Videos with the given name, whatever the URL
        // calls it.
        Assert.Contains("Ohm's Law", File.ReadAllText(Path.Combine(Application.persistentDataPath, "Videos", "intro.mp4")));
        Call(WebServices.instance.DownloadVideo(ServerUrl + "/files/Missing.msi", "missing.mp4"));
        // A failed download must leave no file behind.
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "Videos", "missing.mp4")));
    }

    [Fact]
    public void DataStorageFilesAndTheConnectionCheck()
    {
        GoOnline();
        Start();
        DataStorage._dataStorage.writeJsonData("LoginData.json", "{\"a\":1}");
        DataStorage._dataStorage.writeJsonData("mySubscribedVR.json", "[]");
        Assert.Equal("{\"a\":1}", DataStorage._dataStorage.readJsonData("LoginData.json"));
        DataStorage._dataStorage.DeleteFileOfUserData();
        // Reading a file that has been deleted gives "" rather than an error.
        Assert.Equal("", DataStorage._dataStorage.readJsonData("LoginData.json"));
        Assert.False(File.Exists(Saved("mySubscribedVR.json")));
        // Reachability follows the content API server alone: true while it runs and false as soon
        // as it stops.
        Assert.True(CheckInternet.isInternetAvailable());
        GoOffline();
        Assert.False(CheckInternet.isInternetAvailable());
    }
}
