/*
 * Checks whether the device can reach a fixed public website in one of two ways. A static call
 * blocks until a page opens and returns a bool. A coroutine instead waits for a web request to
 * finish and passes the outcome to a callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using UnityEngine.Networking;

public class CheckInternet : MonoBehaviour
{
    #region Methods
    /// <summary>
    /// To check if device has internet connection
    /// </summary>
    /// <returns>bool</returns>
    public static bool isInternetAvailable()
    {
        // Any exception from creating the client or opening the page, such as no network or a DNS
        // or timeout failure, is caught and reported as no internet.
        try
        {
            using (var client = new WebClient())
            {
                // Opening the stream is enough to prove a connection, so nothing is read from it.
                using (client.OpenRead("http://www.google.com"))
                {
                    Debug.Log("Internet Is Available");
                    return true;
                }

            }
        }
        catch
        {
            Debug.Log("Internet Is Not Available");
            return false;
        }
    }
    /// <summary>
    /// Coroutine to check internet connection
    /// </summary>
    /// <param name="action">bool in callback</param>
    /// <returns></returns>
    IEnumerator CheckInternetConnection(System.Action<bool> action)
    {
        UnityWebRequest request = new UnityWebRequest("https://google.com");
        yield return request.SendWebRequest();
        // The request is built with only a URL, so it uses GET, and any error it reports leads to
        // false.
        if (request.error != null)
        {
            Debug.Log("Error");
            action(false);
        }
        else
        {
            Debug.Log("Success");
            action(true);
        }
    }
    #endregion
}
