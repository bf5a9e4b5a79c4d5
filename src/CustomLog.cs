using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Appends every Unity log message to Logfile.txt under streamingAssetsPath while this component is
/// enabled.
/// </summary>
public class CustomLog : MonoBehaviour
{
    #region Variables
    private string fileName = "";
    #endregion
    #region UnityFunctions
    void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps the handler registered at
        // most once.
        Application.logMessageReceived += Log;
        fileName = Path.Combine(Application.streamingAssetsPath, "Logfile.txt");
    }
    void OnDisable()
    {
        Application.logMessageReceived -= Log;
    }
    #endregion
    #region Methods
    /// <summary>
    /// To log several events in file which can be read when the game is launched in permissible devices.
    /// </summary>
    /// <param name="logString"></param>
    /// <param name="stackTrace"></param>
    /// <param name="type"></param>
    public void Log(string logString, string stackTrace, LogType type)
    {
        // The file is reopened in append mode for each message. The stack trace and log type are
        // not written.
        StreamWriter writer = new StreamWriter(fileName, true);
        writer.WriteLine("[ " + DateTime.Now.ToString() + " ]" + logString);
        writer.Close();
    }
    #endregion
}
