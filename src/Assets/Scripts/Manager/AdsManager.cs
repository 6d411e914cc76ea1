using UnityEngine;
using System;

public class AdsManager : MonoBehaviour
{
    static AdsManager _instance;

    // In AdMobMediationManager.AdsResult's order.
    public enum AdResult
    {
        Rewarded,
        Closed,
        Failed
    }

    public static AdsManager Instance
    {
        get
        {
            if(null == _instance)
            {
                // I don't have an instance in memory
                // Check if there isn't one in the scene. I could have accidentally made a prefab for it.
                _instance = FindObjectOfType<AdsManager>();
                if (!_instance)
                {
                    // If not, instantiate on and mark it as never destroy.
                    GameObject o = new GameObject();
                    o.name = "AdsManager";
                    _instance = o.AddComponent(typeof(AdsManager)) as AdsManager;
                    DontDestroyOnLoad(o);
                }
            }

            return _instance;
        }
    }

    public void Initialize()
    {
        AdMobMediationManager.Instance.Initialize();
    }

    public void ShowAD(Action<AdsManager.AdResult, string> onResult, Action onLoading)
    {
        AdMobMediationManager.Instance.ShowRewardBasedVideo((adsResult, msg) => onResult((AdResult)adsResult, msg), onLoading);
    }

    public void LoadBanner()
    {
        AdMobMediationManager.Instance.LoadBanner();
    }

    public void DestroyBanner()
    {
        AdMobMediationManager.Instance.DestroyBanner();
    }
}
