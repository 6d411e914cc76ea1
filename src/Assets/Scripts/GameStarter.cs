using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStarter : MonoBehaviour
{
    public GamePlayMode gamePlayMode;
    public int stageIndex;

    void Start()
    {
#region Boot
        Prefs.Initialize();
        GameDataBase.GetInstance().LoadData();
        Common.mainUserInfo = new UserInfo();
        Common.mainUserInfo.LoadData();

        PlatformToolsManager.Instance.Initialize();
        SocialManager.Instance.Initialize();
        MoveOpenMenuManager.Instance.Initialize();
        MultiAIManager.Instance.Initialize();
        AdMobMediationManager.Instance.Initialize();
        UM_GameServiceManager.Instance.Connect();
#endregion

#region Lobby
        GameManager.Instance.gamePlayMode = gamePlayMode;
        if (gamePlayMode == GamePlayMode.Single_Mode || gamePlayMode == GamePlayMode.Single_Mini)
        {
            Common.singleModeData = GameDataBase.GetInstance().singleModeDatase[stageIndex];
            Common.nowStageData = Common.singleModeData.stageData;
        }
        else
        {
            Common.nowStageData = GameDataBase.GetInstance().stageDatase[stageIndex];
        }
        SceneManager.LoadScene(Common.nowStageData.mapSceneName);
#endregion
    }
}
