/*
 * Holds the content API endpoint strings as inspector-editable fields, plus a static token and a
 * static handle to the component, so other code can reach them without a reference.
 */
using UnityEngine;

public class ApiUrl : MonoBehaviour
{
    public static string token;
    public string userLicense;
    /// <summary>
    /// Points at whichever instance was enabled last and is not cleared when that instance is
    /// disabled.
    /// </summary>
    public static ApiUrl _apiUrl;
    private void OnEnable()
    {
        _apiUrl = this;
    }
    public string unityHubLogin = "https://content-api.example/api/authenticate";
    public  string unityhubLogout= "https://content-api.example/api/logout";

    public string individualLogin= "https://content-api.example/api/authenticate-vr";
    public string individualLogout = "https://content-api.example/api/logout-vr";
    
    public string usersubscribedVr = "https://content-api.example/api/my-vr-models/subject-nested/";
    public string allVrContent = "https://content-api.example/api/vr-catalog";
    public string msiDownload = "https://content-api.example/api/my-vr-models/model-msi-content/";

}
