/*
 * Hides its object delayTime seconds after each enable or Reset; Reset stops any pending hide
 * first, so the countdown restarts.
 */
using UnityEngine;
using System.Collections;

public class AudoDelayDeactive : MonoBehaviour
{
    public float delayTime = 1.5f;

    void OnEnable()
    {
        Reset();
    }

    public void Reset()
    {
        StopAllCoroutines();
        gameObject.SetActive(true);
        StartCoroutine(DelayDeactive());
    }

    IEnumerator DelayDeactive()
    {
        yield return new WaitForSeconds(delayTime);
        gameObject.SetActive(false);
    }
}
