// Stand-in for the Davinci image loader, a Unity asset that is not a package here, written from its
// callers in src/ and nothing else. start() puts the loading placeholder into the Image, downloads the
// URL with UnityWebRequest in a coroutine, decodes it and sets the Image's sprite, or the error
// placeholder when that fails. Cached (the default) keeps the bytes under persistentDataPath.
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Davinci : MonoBehaviour
{
    #region Variables
    private string url;
    private Texture2D loadingPlaceholder, errorPlaceholder;
    private bool cached = true;
    private Image target;

    private static string CacheFolder
    {
        get { return Path.Combine(Application.persistentDataPath, "davinci"); }
    }
    #endregion

    #region Methods
    public static Davinci get()
    {
        return new GameObject("Davinci").AddComponent<Davinci>();
    }

    public Davinci load(string url)
    {
        this.url = url;
        return this;
    }

    public Davinci setLoadingPlaceholder(Texture2D placeholder)
    {
        loadingPlaceholder = placeholder;
        return this;
    }

    public Davinci setErrorPlaceholder(Texture2D placeholder)
    {
        errorPlaceholder = placeholder;
        return this;
    }

    public Davinci setCached(bool cached)
    {
        this.cached = cached;
        return this;
    }

    /// <summary>
    /// Nothing is drawn here, so the picture has no fade.
    /// </summary>
    public Davinci setFadeTime(float fadeTime)
    {
        return this;
    }

    public Davinci into(Image image)
    {
        target = image;
        return this;
    }

    public void start()
    {
        if (loadingPlaceholder != null)
        {
            target.sprite = ToSprite(loadingPlaceholder);
        }
        StartCoroutine(Load());
    }

    public static void ClearAllCachedFiles()
    {
        if (Directory.Exists(CacheFolder))
        {
            Directory.Delete(CacheFolder, true);
        }
    }

    private IEnumerator Load()
    {
        string cacheFile = Path.Combine(CacheFolder, System.Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))));
        byte[] data = null;
        if (cached && File.Exists(cacheFile))
        {
            data = File.ReadAllBytes(cacheFile);
        }
        else
        {
            UnityWebRequest www = UnityWebRequest.Get(url);
            yield return www.SendWebRequest();
            if (www.result == UnityWebRequest.Result.Success)
            {
                data = www.downloadHandler.data;
            }
            www.Dispose();
        }

        Texture2D texture = new Texture2D(2, 2) { name = Path.GetFileName(url.Split('?')[0]) };
        if (data != null && texture.LoadImage(data))
        {
            if (cached)
            {
                Directory.CreateDirectory(CacheFolder);
                File.WriteAllBytes(cacheFile, data);
            }
            target.sprite = ToSprite(texture);
        }
        else if (errorPlaceholder != null)
        {
            target.sprite = ToSprite(errorPlaceholder);
        }
        Destroy(gameObject);
    }

    private static Sprite ToSprite(Texture2D texture)
    {
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        sprite.name = texture.name;
        return sprite;
    }
    #endregion
}
