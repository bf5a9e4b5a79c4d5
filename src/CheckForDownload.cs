using UnityEngine;

/// <summary>
/// Marks a Launch or Update button of a library entry whose download is running, so that the entry
/// keeps the button off when it is shown again.
/// </summary>
public class CheckForDownload : MonoBehaviour
{
    public bool isDownloading;
}
