using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.IO;

/// <summary>
/// Coroutine wrappers around UnityWebRequest. Each reports back through a callback taking (body,
/// isError, errorText).
/// </summary>
public class WebServices : MonoBehaviour
{
    public static WebServices instance;

    #region UnityFunctions

    private void Awake()
    {
        // Every Awake overwrites the static, so the last instance to wake is the one callers
        // reach.
        instance = this;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Coroutine for GET request without authorization token
    /// </summary>
    /// <param name="uri">API url</param>
    /// <param name="callbackOnFinish">Easy return data to string</param>
    /// <returns></returns>
    public IEnumerator GETRequestDataWithoutAuthorization(string uri, Action<string, bool, string> callbackOnFinish)
    {
        // The dictionary is always empty here, so the header loop below never runs.
        Dictionary<string, string> headerData = new Dictionary<string, string>();
        UnityWebRequest uwr = UnityWebRequest.Get(uri);
        Debug.Log("Request : " + uri);
        if (headerData.Count > 0)
        {

            foreach (KeyValuePair<string, string> head in headerData)
            {
                uwr.SetRequestHeader(head.Key, head.Value);

            }
        }

        yield return uwr.SendWebRequest();

        // Only connection and data-processing failures count as errors. HTTP error statuses such
        // as 401 or 500 take the success path with the server body, so callers must check that
        // body themselves.
        if (uwr.result == UnityWebRequest.Result.ConnectionError || uwr.result == UnityWebRequest.Result.DataProcessingError)
        {
            // error received while trying to get posts
            callbackOnFinish(string.Empty, true, uwr.error);
        }
        else
        {
            callbackOnFinish(uwr.downloadHandler.text, false, string.Empty);
        }

        headerData.Clear();
        uwr.Dispose();
    }
    /// <summary>
    /// Coroutine for GET request with authorization token
    /// </summary>
    /// <param name="uri">API url</param>
    /// <param name="callbackOnFinish">Easy return data to string</param>
    /// <returns></returns>
    public IEnumerator GETRequestData(string uri, Action<string, bool, string> callbackOnFinish)
    {
        // An empty token still sends the header, as "Bearer " with nothing after it.
        Dictionary<string, string> headerData = new Dictionary<string, string>()
        {
            { "Authorization", "Bearer " + ((ApiUrl.token.Length>0)? ApiUrl.token:"" )}
        };

        UnityWebRequest uwr = UnityWebRequest.Get(uri);
        Debug.Log("Request : " + uri);
        if (headerData.Count > 0)
        {

            foreach (KeyValuePair<string, string> head in headerData)
            {
                Debug.Log("Key = " + head.Key);
                uwr.SetRequestHeader(head.Key, head.Value);

            }
        }

        yield return uwr.SendWebRequest();

        if (uwr.result == UnityWebRequest.Result.ConnectionError || uwr.result == UnityWebRequest.Result.DataProcessingError)
        {
            // error received while trying to get posts
            callbackOnFinish(string.Empty, true, uwr.error);
        }
        else
        {
            callbackOnFinish(uwr.downloadHandler.text, false, string.Empty);
        }

        headerData.Clear();
        uwr.Dispose();
    }

    /// <summary>
    /// Coroutine for POST request with authorization token
    /// </summary>
    /// <param name="uri">API url</param>
    /// <param name="json">Data to be sent in json format</param>
    /// <param name="callbackOnFinish">Easy return data to string</param>
    /// <returns></returns>
    public IEnumerator POSTRequestData(string uri, string json, Action<string, bool, string> callbackOnFinish)
    {
        Dictionary<string, string> headerData = new Dictionary<string, string>()
        {
            { "Authorization", "Bearer " + ((ApiUrl.token.Length>0)? ApiUrl.token:"" )}

        };
        UnityWebRequest uwr = new UnityWebRequest(uri, "POST");
        Debug.Log("Request : " + uri);
        // An empty json string sends the POST with no upload handler, so there is no request body.
        if (json != string.Empty)
        {
            byte[] jsonToSend = new System.Text.UTF8Encoding().GetBytes(json);
            uwr.uploadHandler = new UploadHandlerRaw(jsonToSend);
        }
        // Without a DownloadHandlerBuffer the response text would not be readable in the callback.
        uwr.downloadHandler = new DownloadHandlerBuffer();
        // The header loop below runs after this line and sets Authorization again, so the "Bearer
        // " form is the value that gets sent.
        uwr.SetRequestHeader("Authorization", ((ApiUrl.token.Length > 0) ? ApiUrl.token : ""));
        uwr.SetRequestHeader("Content-Type", "application/json");
        if (headerData.Count > 0)
        {

            foreach (KeyValuePair<string, string> head in headerData)
            {
                uwr.SetRequestHeader(head.Key, head.Value);

            }
        }
        yield return uwr.SendWebRequest();

        if (uwr.result == UnityWebRequest.Result.ConnectionError || uwr.result == UnityWebRequest.Result.DataProcessingError)
        {
            // error received while trying to get posts
            callbackOnFinish(string.Empty, true, uwr.error);
        }
        else
        {
            callbackOnFinish(uwr.downloadHandler.text, false, string.Empty);
        }
        uwr.Dispose();
    }

    /// <summary>
    /// Coroutine for POST request without authorization token
    /// </summary>
    /// <param name="uri">API url</param>
    /// <param name="json">Data to be sent in json format</param>
    /// <param name="callbackOnFinish">Easy return data to string</param>
    /// <returns></returns>
    public IEnumerator POSTRequestDataWitoutAuthorization(string uri, string json, Action<string, bool, string> callbackOnFinish)
    {
        Dictionary<string, string> headerData = new Dictionary<string, string>();
        // Same flow as POSTRequestData, minus any Authorization header.
        UnityWebRequest uwr = new UnityWebRequest(uri, "POST");
        Debug.Log("Request : " + uri);
        if (json != string.Empty)
        {
            byte[] jsonToSend = new System.Text.UTF8Encoding().GetBytes(json);
            uwr.uploadHandler = new UploadHandlerRaw(jsonToSend);
        }
        uwr.downloadHandler = new DownloadHandlerBuffer();
        
        uwr.SetRequestHeader("Content-Type", "application/json");
        if (headerData.Count > 0)
        {

            foreach (KeyValuePair<string, string> head in headerData)
            {
                uwr.SetRequestHeader(head.Key, head.Value);

            }
        }
        yield return uwr.SendWebRequest();

        if (uwr.result == UnityWebRequest.Result.ConnectionError || uwr.result == UnityWebRequest.Result.DataProcessingError)
        {
            // error received while trying to get posts
            callbackOnFinish(string.Empty, true, uwr.error);
        }
        else
        {
            callbackOnFinish(uwr.downloadHandler.text, false, string.Empty);
        }
        uwr.Dispose();
    }
    /// <summary>
    /// Coroutine for PUT request with authorization token
    /// </summary>
    /// <param name="uri">API url</param>
    /// <param name="json">Data to be sent in json format</param>
    /// <param name="callbackOnFinish">Easy return data to string</param>
    /// <returns></returns>
    public IEnumerator PUTRequestData(string uri, string json, Action<string, bool, string> callbackOnFinish)
    {
        Dictionary<string, string> headerData = new Dictionary<string, string>()
        {
            { "Authorization", "Bearer " + ((ApiUrl.token.Length>0)? ApiUrl.token:"") }

        };
        // The Authorization header is set twice, as in POST. The later "Bearer " value from the
        // loop is the one kept.
        UnityWebRequest uwr = new UnityWebRequest(uri, "PUT");
        Debug.Log("Request : " + uri);
        if (json != string.Empty)
        {
            byte[] jsonToSend = new System.Text.UTF8Encoding().GetBytes(json);
            uwr.uploadHandler = new UploadHandlerRaw(jsonToSend);
        }
        uwr.downloadHandler = new DownloadHandlerBuffer();
        uwr.SetRequestHeader("Authorization", ((ApiUrl.token.Length > 0) ? ApiUrl.token : ""));
        uwr.SetRequestHeader("Content-Type", "application/json");
        if (headerData.Count > 0)
        {

            foreach (KeyValuePair<string, string> head in headerData)
            {
                uwr.SetRequestHeader(head.Key, head.Value);

            }
        }
        yield return uwr.SendWebRequest();

        if (uwr.result == UnityWebRequest.Result.ConnectionError || uwr.result == UnityWebRequest.Result.DataProcessingError)
        {
            // error received while trying to get posts
            callbackOnFinish(string.Empty, true, uwr.error);
        }
        else
        {
            callbackOnFinish(uwr.downloadHandler.text, false, string.Empty);
        }
        uwr.Dispose();
    }
    /// <summary>
    /// Coroutine for Delete request with authorization token
    /// </summary>
    /// <param name="uri">API url</param>
    /// <param name="callbackOnFinish">Easy return data to string</param>
    /// <returns></returns>
    public IEnumerator DeleteRequestData(string uri, Action<string, bool, string> callbackOnFinish)
    {
        Dictionary<string, string> headerData = new Dictionary<string, string>()
        {
            { "Authorization", "Bearer " + ((ApiUrl.token.Length>0)? ApiUrl.token:"" )}
        };
        UnityWebRequest uwr = UnityWebRequest.Delete(uri);
        // UnityWebRequest.Delete attaches no download handler, so one is added here to read the
        // response.
        uwr.downloadHandler = new DownloadHandlerBuffer();
        Debug.Log("Request : " + uri);
        if (headerData.Count > 0)
        {

            foreach (KeyValuePair<string, string> head in headerData)
            {
                uwr.SetRequestHeader(head.Key, head.Value);

            }
        }

        yield return uwr.SendWebRequest();

        if (uwr.result == UnityWebRequest.Result.ConnectionError || uwr.result == UnityWebRequest.Result.DataProcessingError)
        {
            // error received while trying to get posts
            callbackOnFinish(string.Empty, true, uwr.error);
        }
        else
        {
            callbackOnFinish(uwr.downloadHandler.text, false, string.Empty);
        }
        uwr.Dispose();
    }

    /// <summary>
    /// To load image from URL
    /// </summary>
    /// <param name="URL">Image url</param>
    /// <param name="image">Image to be assigned</param>
    /// <returns></returns>
    public IEnumerator LoadImageFromUrl(string URL, Image image)
    {
        UnityWebRequest request = UnityWebRequestTexture.GetTexture(URL);
        yield return request.SendWebRequest();
        // Any unsuccessful request is skipped; only a successful one runs GetContent below.
        if (request.result != UnityWebRequest.Result.Success)
        {
            Debug.LogError("Download failed");
        }
        else
        {
            Texture2D iconTexture = DownloadHandlerTexture.GetContent(request);

            // The pivot (0,0) puts the sprite origin at the bottom-left, and the rect covers the
            // whole texture.
            Sprite sprite = Sprite.Create(
            iconTexture,
            new Rect(0, 0, iconTexture.width, iconTexture.height),
            new Vector2(0, 0));
            try
            {

                image.sprite = sprite;
                // Full white, opaque colour so the sprite shows untinted even if the Image was
                // dimmed or hidden before.
                image.color = Color.white;

            }
            catch
            {

            }

            

        }
        request.Dispose();
        
    }
    /// <summary>
    /// To download video from URL
    /// </summary>
    /// <param name="url">VideoURL</param>
    /// <param name="fileName">FileName</param>
    /// <returns></returns>
    public IEnumerator DownloadVideo(string url,string fileName)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);
        Debug.Log("Downloading Video..");
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
        }
        else
        {
            // Files land in persistentDataPath/Videos/fileName. The folder is created on first
            // use, and an existing file with the same name is overwritten.
            var filepath = Path.Combine(Application.persistentDataPath, "Videos", fileName);
            if (!Directory.Exists(Path.Combine(Application.persistentDataPath, "Videos")))
            {
                Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Videos"));
            }
            // The whole video is held in memory until it is written out in one call.
            File.WriteAllBytes(filepath, www.downloadHandler.data);

            
        }
        www.Dispose();
    }
    #endregion
}
