// The rules, branches and error paths that the jobs rest on: the login form's errors, the offline login,
// the offline catalogue, the expired session, the offline logout, the exit panel when logged in, the
// library's messages and how WebServices reports failures.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the hub through scripted Run steps, then checks screen text from Show,
/// PlayerPrefs keys and saved files.
/// </summary>
public class RuleTests : HubTest
{
    /// <summary>
    /// Checks the form's errors in order: a missing email comes first, then a missing password,
    /// then a malformed email, then wrong credentials. A failed login leaves no isLoggedin or
    /// password key and keeps the login screen open.
    /// </summary>
    [Fact]
    public void LoginFormErrors()
    {
        GoOnline();
        Start();
        Run("wait 7", "click Login", "click LoginButton");
        TMP_Text error = UIContainer._uIContainer.loginScreen.GetComponent<LoginScript>().errorMsg;
        Assert.Equal("Please Enter Email Address", error.text);
        Run("type EMail anna@example.com", "click LoginButton");
        Assert.Equal("Please Enter Password", error.text);
        Run("type EMail anna.example.com", "type Password anna-pass", "click LoginButton");
        Assert.Equal("Email Address is Not Valid", error.text);
        // The half-second wait lets the server's reply arrive before the error text is read.
        Run("type EMail anna@example.com", "type Password wrong", "click LoginButton", "wait 0.5");
        Assert.Equal("Email id or Password is wrong", error.text);
        Assert.False(PlayerPrefs.HasKey("isLoggedin") || PlayerPrefs.HasKey("password"));
        Assert.False(PlayerPrefsKeys.isLoggedIn);
        Assert.True(UIContainer._uIContainer.loginScreen.activeSelf);

        // A password with quotes and a comma still logs Dan in.
        Run("type EMail dan@example.com", "type Password dan-\"pass\",2", "click LoginButton", "wait 1");
        Assert.Contains("Username: Dan", Show());
    }

    /// <summary>
    /// Logs Ben in online first so the saved files exist, then logs in offline as the saved files
    /// are removed one at a time.
    /// </summary>
    [Fact]
    public void OfflineLoginUsesTheSavedFilesOrSaysWhatIsMissing()
    {
        StartAndLogIn("ben@example.com", "ben-pass");
        // Dropping only the isLoggedin key keeps the files saved by this login.
        PlayerPrefs.DeleteKey("isLoggedin");
        string[] form = { "type EMail ben@example.com", "type Password ben-pass", "click LoginButton" };

        Start();
        Run("wait 7", "click Login");
        GoOffline();
        Run(form);
        Assert.Contains("Username: Ben", Show());
        // Offline, the library holds exactly one category, built from the saved files.
        Assert.Single(StructureData._structData.libUiData.libUiCatagoryDatas);

        // Without mySubscribedVR.json, the offline login says No Record Found.
        File.Delete(Saved("mySubscribedVR.json"));
        GoOnline();
        Start();
        Run("wait 7", "click Login");
        GoOffline();
        Run(form);
        Assert.Equal("No Record Found", UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text);

        // With LoginData.json also gone, the same session reports No Internet Access.
        File.Delete(Saved("LoginData.json"));
        Run(form);
        Assert.Equal("No Internet Access", UIContainer._uIContainer.noInternet.GetComponent<TMP_Text>().text);
    }

    /// <summary>
    /// The online start leaves allVRData.json behind, and the offline start lists it in Physics,
    /// Chemistry, Biology order.
    /// </summary>
    [Fact]
    public void OfflineCatalogueComesFromTheSavedFile()
    {
        GoOnline();
        Start();
        Run("wait 7");
        GoOffline();
        Start();
        Run("wait 7");
        string screen = Show();
        Assert.Matches(@"(?s)\[Physics\].*\[Chemistry\].*\[Biology\]", screen);
        Assert.Contains("Topic: Simple Pendulum", screen);
        Assert.DoesNotContain("NoInternet", screen);

        // The network is up, but the content API is not: the catalogue comes from the saved file too.
        string saved = File.ReadAllText(Saved("allVRData.json"));
        GoOnline();
        // Only the content API address is changed; the network itself stays up.
        Environment.SetEnvironmentVariable("CONTENT_API_URL", FreeUrl());
        try
        {
            Start();
            Run("wait 7");
        }
        finally
        {
            // The finally block restores ServerUrl even if Start throws, so later steps and tests
            // reach the real server.
            Environment.SetEnvironmentVariable("CONTENT_API_URL", ServerUrl);
        }
        Assert.Matches(@"(?s)\[Physics\].*\[Chemistry\].*\[Biology\]", Show());
        // The failed fetch leaves the saved catalogue byte for byte unchanged.
        Assert.Equal(saved, File.ReadAllText(Saved("allVRData.json")));
    }

    /// <summary>
    /// The token lives 6 seconds. The first restart must happen within 4 seconds of login, so the
    /// token is surely still valid then.
    /// </summary>
    [Fact]
    public void ExpiredSessionAtTheSplashLogsOut()
    {
        Stopwatch sinceLogin = Stopwatch.StartNew();
        StartAndLogIn("anna@example.com", "anna-pass", "--TOKEN_LIFETIME_SECONDS=6");

        Start();
        Run("wait 7");
        Assert.True(sinceLogin.Elapsed.TotalSeconds < 4);
        Assert.Contains("Username: Anna", Show());
        Assert.False(UIContainer._uIContainer.sessionExpired.activeSelf);

        // Sleeps until 7 seconds after login. For example, if 3 seconds have passed, it sleeps 4
        // more, which is past the 6-second lifetime.
        Thread.Sleep(TimeSpan.FromSeconds(7) - sinceLogin.Elapsed);
        Start();
        Run("wait 7");
        string screen = Show();
        Assert.Contains("SessionExpired: Your Session is Expired, Please Login.", screen);
        Assert.Contains("LoginLogout: [Login]", screen);
        // The expiry logout removes both the isLoggedin key and the saved login file.
        Assert.False(PlayerPrefs.HasKey("isLoggedin"));
        Assert.False(File.Exists(Saved("LoginData.json")));
    }

    /// <summary>
    /// Logging out offline clears the token, the login file, the isLoggedin key and HubData without
    /// any server call.
    /// </summary>
    [Fact]
    public void OfflineLogoutClearsWithoutTheServerAndLoginThenNeedsTheNetwork()
    {
        StartAndLogIn("anna@example.com", "anna-pass");
        GoOffline();
        Run("click Logout", "click Yes");
        Assert.Contains("LoginLogout: [Login]", Show());
        Assert.Equal("", ApiUrl.token);
        Assert.False(File.Exists(Saved("LoginData.json")));
        Assert.False(PlayerPrefs.HasKey("isLoggedin"));
        Assert.Equal("", File.ReadAllText(HubData));

        // A new login offline shows No Internet Access instead of opening the login screen.
        Run("click Login");
        Assert.Contains("NoInternet: No Internet Access", Show());
        Assert.False(UIContainer._uIContainer.loginScreen.activeSelf);
    }

    [Fact]
    public void ExitWhenLoggedInLogsOutOnTheServerFirstOnlyWhenOnline()
    {
        StartAndLogIn("anna@example.com", "anna-pass");
        Run("close", "click Yes");
        // Online, quitting waits for the server logout, so the host has not quit yet. A tenth of a
        // second later it has.
        Assert.False(Host.HasQuit);
        Run("wait 0.1");
        Assert.True(Host.HasQuit);

        GoOffline();
        Start();
        Run("wait 7", "close", "click Yes");
        // Offline, the quit happens at once.
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void LibraryAsksForALoginOrSaysThereIsNoRecord()
    {
        GoOnline();
        Start();
        Run("wait 7", "click Library");
        Assert.Contains("NoInternet: Please Login", Show());
        Run("click Category", "click Login", "type EMail cara@example.com", "type Password cara-pass", "click LoginButton", "wait 1", "click Library");
        Assert.Contains("NoInternet: No Record Found", Show());
    }

    [Fact]
    public void WebServicesReportOnlyConnectionFailuresAsErrors()
    {
        GoOnline();
        Start();
        ApiUrl.token = "";
        List<string> answers = new List<string>();
        // Records only isError and the data, so the expected strings leave out the error text.
        Action<string, bool, string> keep = (data, isError, error) => answers.Add(isError + " " + data);
        WebServices.instance.StartCoroutine(WebServices.instance.GETRequestData(ServerUrl + "/api/my-vr-models/subject-nested/anna@example.com/AB", keep));
        WebServices.instance.StartCoroutine(WebServices.instance.POSTRequestDataWitoutAuthorization(ServerUrl + "/api/authenticate", "{}", keep));
        // The wait lets both online replies arrive before the network goes down. The assertion
        // also fixes the order in which they arrive.
        Run("wait 0.1");
        GoOffline();
        WebServices.instance.StartCoroutine(WebServices.instance.GETRequestDataWithoutAuthorization(ServerUrl + "/api/vr-catalog", keep));
        Run("wait 0.1");
        Assert.Equal(new[] { "False ", "False {\"errors\":{\"userID\":[\"The e-mail address or the password is wrong.\"]},\"status\":400}", "True " }, answers);
    }
}
