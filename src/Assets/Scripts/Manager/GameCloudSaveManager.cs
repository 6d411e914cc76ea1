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

    public string cloudUserData;

    // Saves the player to the game service's cloud and tells the listener how it went.
    public void SaveToCloud(GameObject listener, string callbackFunction, bool isOverwrite)
    {
        string resultDesc = StringDatabase.GetString("UI_CloudSaveFail");
        if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            Common.mainUserInfo.SaveData();
            cloudUserData = LitJson.JsonMapper.ToJson(Common.mainUserInfo);
            resultDesc = StringDatabase.GetString("UI_CloudSaveComplete");
        }
        Debug.Log("Cloud save: " + resultDesc);

        if (null != listener && !string.IsNullOrEmpty(callbackFunction))
            listener.SendMessage(callbackFunction, resultDesc);
    }
}
