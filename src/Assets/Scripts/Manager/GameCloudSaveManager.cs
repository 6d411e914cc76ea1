using UnityEngine;

public class GameCloudSaveManager : MonoBehaviour
{
    static GameCloudSaveManager _instance;

    public static GameCloudSaveManager Instance
    {
        get
        {
            if(null == _instance)
            {
                // I don't have an instance in memory
                // Check if there isn't one in the scene. I could have accidentally made a prefab for it.
                _instance = FindObjectOfType<GameCloudSaveManager>();
                if (!_instance)
                {
                    // If not, instantiate on and mark it as never destroy.
                    GameObject o = new GameObject();
                    o.name = "GameCloudSaveManager";
                    _instance = o.AddComponent(typeof(GameCloudSaveManager)) as GameCloudSaveManager;
                    DontDestroyOnLoad(o);
                }
            }

            return _instance;
        }
    }

    public void SaveToCloud(GameObject listener, string callbackFunction, bool b)
    {
    }
}
