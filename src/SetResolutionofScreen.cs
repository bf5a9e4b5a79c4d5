/*
 * Each time it is enabled, it sets a windowed screen size from the width and height fields, 1920
 * by 1080 unless changed in the inspector.
 */
using UnityEngine;

public class SetResolutionofScreen : MonoBehaviour
{
    public int width = 1920;
    public int height = 1080;

    #region UnityFunctions

    private void OnEnable()
    {
        Screen.SetResolution(width, height, false);
    }

    #endregion

}
