/*
 * Starts one Davinci load of imageUrl into image when the scene starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleExample : MonoBehaviour
{
    public Image image;
    public string imageUrl;

    private void Start()
    {
        Davinci.get().load(imageUrl).into(image).start();
    }

}
