/*
 * Shows the device identifier, then waits for the splash animation's current clip plus an extra
 * delay before swapping the splash for the main screen. When online and logged in, it decodes the
 * stored login token, reads its exp claim as Unix seconds and logs the user out with a session
 * message once that time has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using LitJson;

public class SplashScreenAnimation : MonoBehaviour
{

    public float waitTimer = 5f;
    Animator anim;
    public TextMeshProUGUI guidTxt;
    // Start is called before the first frame update
    void Start()
    {
        guidTxt.text = StructureData.GetMacAddress();
        anim = transform.GetChild(0).GetComponent<Animator>();
        // Uses the first clip playing on animator layer 0; indexing throws if none is playing.
        var waitTimeAfterAnim = anim.GetCurrentAnimatorClipInfo(0)[0].clip.length;
        StartCoroutine(ShowMainScreen(waitTimeAfterAnim + waitTimer));

    }

    IEnumerator ShowMainScreen(float time)
    {
        yield return new WaitForSeconds(time);
        UIContainer._uIContainer.MainScreen.SetActive(true);
        UIContainer._uIContainer.splashScreen.SetActive(false);
        

        if (CheckInternet.isInternetAvailable())
        {
            if (PlayerPrefsKeys.isLoggedIn)
            {

                var tokenS = StructureData._structData.login.token;
                string secretKey = "YOUR_JWT_SECRET_KEY";
                var decodedToken = JwtTokenVerifier.TokenDecode(tokenS, secretKey);
                var jsonToken = JsonMapper.ToObject(decodedToken);
                var date = jsonToken["exp"];
                // exp counts seconds since the Unix epoch, so an exp of 3600 is one hour after the
                // epoch, converted to local time.
                DateTime expireDate = DateTimeOffset.FromUnixTimeSeconds(long.Parse(date.ToString())).LocalDateTime;
                Debug.Log("expiry Date : " + expireDate.ToString());
                // Both sides are local time, so the session ends as soon as the current time
                // passes exp.
                if (expireDate < DateTime.Now)
                {
                    Debug.Log("token expired.");
                    GameObject t = UIContainer._uIContainer.sessionExpired;
                    t.GetComponent<TMP_Text>().text = "Your Session is Expired, Please Login.";
                    t.SetActive(true);
                    StructureData._structData.onClickLogoutYesButton();
                    

                }
                else
                {
                    Debug.Log("token valid.");
                }
            }

        }

        StopCoroutine("ShowMainScreen");
    }

}
