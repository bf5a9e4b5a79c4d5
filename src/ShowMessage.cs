/*
 * Hides its own object a set number of seconds after each enable, and stops that pending hide if
 * the object is disabled first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowMessage : MonoBehaviour
{
    public float timeToShowMessage = 5f;
    private Coroutine countdown;

    void OnEnable()
    {
        countdown = StartCoroutine(EnableMessage());
    }
    IEnumerator EnableMessage()
    {
        yield return new WaitForSeconds(timeToShowMessage);
        this.gameObject.SetActive(false);
    }
    void OnDisable()
    {
        StopCoroutine(countdown);
    }
}
