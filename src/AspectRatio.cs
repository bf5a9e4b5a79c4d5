using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks the CanvasScaler match axis from the screen's height/width ratio.
/// </summary>
public class AspectRatio : MonoBehaviour
{
    #region UnityFunctions

    void Start()
    {
        CalcAspect();
    }
    #endregion
    #region Methods
    /// <summary>
    /// To set width and height of game on device
    /// </summary>
    void CalcAspect()
    {
        // Example: 2400/1080 = 2.22 gives "2.22", which is above 2, so match width. 1920/1080 =
        // 1.78 gives "1.78", so match height. An F2 result always has at least four characters.
        if (float.Parse(((decimal)Screen.height / Screen.width).ToString("F2").Substring(0, 4)) > 2f) // if the result is higher then 2
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 0.0f; // set to width
        }
        else
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 1f; // set to height
        }
    }
    #endregion
}
