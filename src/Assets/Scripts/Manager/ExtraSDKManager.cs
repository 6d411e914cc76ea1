using UnityEngine;

public class ExtraSDKManager : MonoBehaviour
{
    static ExtraSDKManager _instance;

    public static ExtraSDKManager Instance
    {
        get
        {
            if(null == _instance)
            {
                // I don't have an instance in memory
                // Check if there isn't one in the scene. I could have accidentally made a prefab for it.
                _instance = FindObjectOfType<ExtraSDKManager>();
                if (!_instance)
                {
                    // If not, instantiate on and mark it as never destroy.
                    GameObject o = new GameObject();
                    o.name = "ExtraSDKManager";
                    _instance = o.AddComponent(typeof(ExtraSDKManager)) as ExtraSDKManager;
                    DontDestroyOnLoad(o);
                }
            }

            return _instance;
        }
    }

    public void Retention(string category, string action)
    {
        Debug.Log("Retention: " + category + " / " + action);
    }
}
