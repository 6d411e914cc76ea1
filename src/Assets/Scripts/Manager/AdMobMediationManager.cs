using UnityEngine;
using System;

public class AdMobMediationManager : MonoBehaviour
{
    static AdMobMediationManager _instance;

    public enum AdsResult
    {
        Rewarded,
        Closed,
        Failed
    }

    public bool isPlayInterstitial;

    public static AdMobMediationManager Instance
    {
        get
        {
            if(null == _instance)
            {
                // I don't have an instance in memory
                // Check if there isn't one in the scene. I could have accidentally made a prefab for it.
                _instance = FindObjectOfType<AdMobMediationManager>();
                if (!_instance)
                {
                    // If not, instantiate on and mark it as never destroy.
                    GameObject o = new GameObject();
                    o.name = "AdMobMediationManager";
                    _instance = o.AddComponent(typeof(AdMobMediationManager)) as AdMobMediationManager;
                    DontDestroyOnLoad(o);
                }
            }

            return _instance;
        }
    }

    public void Initialize()
    {
    }

#region Banner
    public void LoadBanner()
    {
    }

    public void RequestMiddleBanner()
    {
    }

    public void HideBanner()
    {
    }

    public void DestroyBanner()
    {
    }
#endregion

#region Interstitial
    public void LoadInterstitial()
    {
    }

    public void ShowInterstitial(Action onClose)
    {
    }
#endregion

#region Rewarded
    public void LoadRewarded()
    {
    }

    public void ShowRewardBasedVideo(Action<AdMobMediationManager.AdsResult, string> onResult, Action onLoading)
    {
    }
#endregion
}
