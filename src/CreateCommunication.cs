/*
 * Stores the last email and password as Base64 text in a file named HubData.txt in the user's
 * profile folder, and reads them back into the login fields. Each instance publishes itself in the
 * static _createCommunication when enabled. LoginScript calls WriteData through it after loading
 * the VR list, and CheckForUninstall calls clearFileDataOnLogout. WriteData joins the strings with
 * commas, encodes their UTF-8 bytes as Base64, truncates and rewrites the file, then switches to
 * the main screen. ReadData runs at Start only when isRead is set; it decodes the file and splits
 * it at the first comma into email and password.
 */
using System;
using System.IO;
using UnityEngine;
using System.Text;
using UnityEngine.UI;
using TMPro;
using System.Diagnostics;

public class CreateCommunication : MonoBehaviour
{
    public static CreateCommunication _createCommunication;
    /// <summary>
    /// Set in the Inspector; when true, Start fills the EMail and Password fields from the saved
    /// file.
    /// </summary>
    public bool isRead = false;

    private void OnEnable()
    {
        // Assigned on every enable, so the static always refers to the most recently enabled
        // instance.
        _createCommunication = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        UnityEngine.Debug.Log(Application.streamingAssetsPath);
        if (isRead)
        {
            ReadData();
        }
    }

    public void WriteData(string[] login)
    {
        string systemDrive = Path.GetPathRoot(Environment.SystemDirectory);
        string userProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

        UnityEngine.Debug.Log("SystemDrive : " + systemDrive + "User : " + userProfilePath);

        string[] paths = { userProfilePath };

        // With the profile folder as the only candidate, this returns that folder, or an empty
        // string if it is missing. In that case nothing is written and the screens are not
        // switched.
        string hubDataFolder = checkPathForFile(paths);

        if (Directory.Exists(hubDataFolder))
        {
            // Both branches write the same content; OpenOrCreate makes the file when it does not
            // exist yet.
            if (File.Exists(hubDataFolder + "\\HubData.txt"))
            {
                string[] newArrayData = new string[login.Length];

                for (int i = 0; i < login.Length; i++)
                {
                    if (i == login.Length - 1)
                    {
                        newArrayData[i] = login[i];
                    }
                    else
                    {
                        newArrayData[i] = login[i] + ",";
                    }
                }

                FileStream file = new FileStream(hubDataFolder + "\\HubData.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                // Truncating before the write means a shorter payload leaves no bytes from the
                // earlier content behind.
                file.SetLength(0);
                file.Flush();

                string data = "";
                for (int i = 0; i < login.Length; i++)
                {
                    data += newArrayData[i];
                }

                UnityEngine.Debug.Log("Login data prepared");

                // For example, "a,b" encodes to "YSxi". Base64 output is pure ASCII, so the ASCII
                // bytes below are exactly the encoded text.
                string encodedData = Convert.ToBase64String(Encoding.UTF8.GetBytes(data));

                file.Write(Encoding.ASCII.GetBytes(encodedData));
                file.Close();
                // The screen switch happens only after the file is closed; on the empty-folder
                // path above it does not happen at all.
                UIContainer._uIContainer.loginScreen.SetActive(false);
                UIContainer._uIContainer.MainScreen.SetActive(true);
            }
            else
            {
                string[] newArrayData = new string[login.Length];

                for (int i = 0; i < login.Length; i++)
                {
                    if (i == login.Length - 1)
                    {
                        newArrayData[i] = login[i];
                    }
                    else
                    {
                        newArrayData[i] = login[i] + ",";
                    }
                }

                // Create a new file     
                FileStream file = new FileStream(hubDataFolder + "\\HubData.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                file.SetLength(0);

                string data = "";
                for (int i = 0; i < login.Length; i++)
                {
                    data += newArrayData[i];
                }

                UnityEngine.Debug.Log("Login data prepared");

                string encodedData = Convert.ToBase64String(Encoding.UTF8.GetBytes(data));

                file.Write(Encoding.ASCII.GetBytes(encodedData));
                file.Close();
                UIContainer._uIContainer.loginScreen.SetActive(false);
                UIContainer._uIContainer.MainScreen.SetActive(true);
            }
        }
    }

    void ReadData()
    {
        // The fields are found by object name at Start, so objects named EMail and Password must
        // be active in the scene then.
        TMP_InputField userNameInput = GameObject.Find("EMail").GetComponent<TMP_InputField>();
        TMP_InputField userPassInput = GameObject.Find("Password").GetComponent<TMP_InputField>();

        string userProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

        // This reads straight from the profile folder, which is the same folder WriteData settles
        // on.
        if (File.Exists(userProfilePath + "\\HubData.txt"))
        {
            var base64EncodedBytes = System.Convert.FromBase64String(File.ReadAllText(userProfilePath + "\\HubData.txt"));
            string[] data = Encoding.UTF8.GetString(base64EncodedBytes).Split(",", 2);
            if (data.Length > 1)
            {
                userNameInput.text = data[0];
                userPassInput.text = data[1];
            }
        }
    }

    public void clearFileDataOnLogout()
    {
        string userProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

        if (File.Exists(userProfilePath + "\\HubData.txt"))
        {
            // The file is emptied rather than deleted, so it still exists but ReadData then finds
            // no email and password pair.
            FileStream file = new FileStream(userProfilePath + "\\HubData.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            file.SetLength(0);
            file.Close();
        }
    }

    /// <summary>
    /// Returns the last existing directory in the list, or an empty string when none exist.
    /// </summary>
    string checkPathForFile(string[] path)
    {
        string _path = "";

        foreach (string cPath in path)
        {
            if (Directory.Exists(cPath))
            {
                _path = cPath;
            }
        }
        return _path;
    }
}
