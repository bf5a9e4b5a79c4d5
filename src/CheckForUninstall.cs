/*
 * Detects that the installed executable is gone and, when it is, wipes the cached login and VR
 * data and quits through the exit code. CheckFile builds the expected executable path from the
 * company and product names under Program Files or Program Files (x86) on the system drive. When
 * neither folder exists, or the executable is missing, it deletes three JSON caches from the
 * streaming assets folder and empties the saved credential file through CreateCommunication. It
 * then calls CloseApplication.OnClickYes, which logs out when possible and quits. Start only logs
 * the names that the path depends on.
 */
using System;
using System.IO;
using UnityEngine;

public class CheckForUninstall : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Application Directory Name : " + Application.companyName);
        Debug.Log("Exe Name : " + Application.productName);
        Debug.Log("Directory Path : " + Application.streamingAssetsPath);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CheckFile()
    {
        // getPathOfExe returns an empty string when neither install folder exists, and File.Exists
        // is false for it, so "not installed" is handled the same way as "executable deleted".
        if (!File.Exists(getPathOfExe(Application.companyName, Application.productName + ".exe")))
        {
            CloseApplication close = FindObjectOfType<CloseApplication>();
            // The caches are removed before OnClickYes because that method may call
            // Application.Quit at once on its offline branch.
            DeleteFilesOnUninstall();
            close.OnClickYes();
        }
    }

    string getPathOfExe(string companyName, string exeFileName)
    {
        // The root of the system directory, for example C:\, so both Program Files folders are
        // looked up on the drive Windows runs from.
        string sysDrive = new DirectoryInfo(Environment.SystemDirectory).Root.FullName;
        string defaultPath = Path.Combine(sysDrive, "Program Files");
        string x86Path = Path.Combine(sysDrive, "Program Files (x86)");
        // The extension is cut at the first dot, so company "Co" and file "App.exe" give Co\App,
        // while "My.App.exe" gives Co\My.
        string subDirectory = Path.Combine(companyName, exeFileName.Remove(exeFileName.IndexOf(".")));

        // The 64-bit folder is tested first, so if both folders exist the path under Program Files
        // wins.
        string defaultDir = Path.Combine(defaultPath, subDirectory);
        string x86Dir = Path.Combine(x86Path, subDirectory);

        //Check if app is installed in the default path
        if (Directory.Exists(defaultDir))
        {
            return Path.Combine(defaultDir, exeFileName);
        }

        //Check if app is installed in the x86 path
        else if (Directory.Exists(x86Dir))
        {
            return Path.Combine(x86Dir, exeFileName);
        }

        //App is not installed
        return "";
    }


    private void DeleteFilesOnUninstall()
    {
        string streamingAssetsPath = Application.streamingAssetsPath;

        // Each cache file is deleted only if it exists, so a partly cleared folder causes no
        // exception.
        if (File.Exists(Path.Combine(streamingAssetsPath, PlayerPrefsKeys.allVRDataFile)))
        {
            File.Delete(Path.Combine(streamingAssetsPath, PlayerPrefsKeys.allVRDataFile));
        }
        if (File.Exists(Path.Combine(streamingAssetsPath, PlayerPrefsKeys.mySubscribedVRFile)))
        {
            File.Delete(Path.Combine(streamingAssetsPath, PlayerPrefsKeys.mySubscribedVRFile));
        }
        if (File.Exists(Path.Combine(streamingAssetsPath, PlayerPrefsKeys.loginDataFile)))
        {
            File.Delete(Path.Combine(streamingAssetsPath, PlayerPrefsKeys.loginDataFile));
        }

        CreateCommunication._createCommunication.clearFileDataOnLogout();
    }
}
