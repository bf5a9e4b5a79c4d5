/*
 * Holds the PlayerPrefs key names and cache file names shared by the login, exit and uninstall
 * code, plus static in-memory flags. ClearUserData deletes the stored email, password and login
 * marker, so the next Start skips the cached sign-in.
 */
using UnityEngine;

public class PlayerPrefsKeys : MonoBehaviour
{
    /// <summary>
    /// The preference key name; it differs only in letter case from the bool isLoggedIn below.
    /// </summary>
    public static string isLoggedin = "isLoggedin";
    public static string userName = "userName";
    public static string passoWord = "password";

    public static bool isLoggedIn;
    public static bool isClose;

    public static string exeNameWithoutExtension = "exeNameWithoutExtension";
    public static string exeLocation = "exeLocation";
    public static string loginDataFile = "LoginData.json";
    public static string allVRDataFile = "allVRData.json";
    public static string mySubscribedVRFile = "mySubscribedVR.json";
    public static string licenseAgreementFile = "licenseAgreement.json";

    public static void ClearUserData()
    {
        PlayerPrefs.DeleteKey(userName);
        PlayerPrefs.DeleteKey(passoWord);
        PlayerPrefs.DeleteKey(isLoggedin);
    }
}
