/*
 * Shows an Admob interstitial one second after each time this object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadAds : MonoBehaviour
{
    public Admob_Runner Admob;
    private void OnEnable()
    {
        StartCoroutine(StartInterstitial());
    }


    IEnumerator StartInterstitial()
    {
        yield return new WaitForSeconds(1f);
        Admob.ShowInterstitial();
    }
}
