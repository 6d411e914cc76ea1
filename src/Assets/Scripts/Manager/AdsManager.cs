using UnityEngine;
using System;

public class AdsManager : MonoBehaviour
{
    static AdsManager _instance;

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
    }

    public void ShowAD(Action<AdsManager.AdResult, string> onResult, Action onLoading)
    {
    }

    public void LoadBanner()
    {
    }

    public void DestroyBanner()
    {
    }
}
