/*
 * Starts two Davinci image requests when the scene starts. They are set up the same way except for
 * the URL and target Image, so the correct and wrong URLs can be compared side by side.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlaceholdersExample : MonoBehaviour
{
    public Image image_1, image_2;
    public Texture2D loadingSpr, errorSpr;
    public string correctUrl, wrongUrl;

    private void Start()
    {
        Davinci.get()
            .load(correctUrl)
            .setLoadingPlaceholder(loadingSpr)
            .setErrorPlaceholder(errorSpr)
            .setCached(false)
            .into(image_1)
            .start();

        Davinci.get()
            .load(wrongUrl)
            .setLoadingPlaceholder(loadingSpr)
            .setErrorPlaceholder(errorSpr)
            .setCached(false)
            .into(image_2)
            .start();
    }

}
