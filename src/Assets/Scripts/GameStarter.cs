/*
 * Boots the game on Start. It loads prefs, game data and the local user, initializes the singleton
 * services, then picks the stage data for the configured play mode and loads that stage's map
 * scene. Single modes take an entry of singleModeDatase. Modes from Multi_1 through OfflineBattle
 * go through StartBattle, which picks an entry of multiStageDatase, resets NetworkManager's match
 * state and then sets up an AI rival or joins a room. Any other mode uses stageDatase.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStarter : MonoBehaviour
{
    public GamePlayMode gamePlayMode;
    public int stageIndex;
    public bool isMultiAI;

    // entry fee and win prize of Multi_1, Multi_2, Multi_3
    public int[] multiStartNeedPrice = new int[] { 100, 200, 400 };
    public int[] multiWinPrice = new int[] { 200, 400, 800 };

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
        CountryCodeDatabase.Initialize();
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
        else if (gamePlayMode >= GamePlayMode.Multi_1 && gamePlayMode <= GamePlayMode.OfflineBattle)
        {
            StartBattle();
        }
        else
        {
            Common.nowStageData = GameDataBase.GetInstance().stageDatase[stageIndex];
            // the lobby offers only stages that the player has reached
            if (Common.mainUserInfo.currentStageIndex < stageIndex)
                Common.mainUserInfo.currentStageIndex = stageIndex;
        }
        // Runs on every path, so each branch must leave nowStageData set.
        SceneManager.LoadScene(Common.nowStageData.mapSceneName);
#endregion
    }

    void StartBattle()
    {
        // The index is the mode's distance from Multi_1. For example, the mode one step after
        // Multi_1 gives 1, which picks fee 200 and prize 400. OfflineBattle always uses entry 0.
        int battle = (gamePlayMode == GamePlayMode.OfflineBattle ? 0 : gamePlayMode - GamePlayMode.Multi_1);
        Common.nowStageData = GameDataBase.GetInstance().multiStageDatase[battle];
        Common.rivalUserInfo = new UserInfo();
        NetworkManager.Instance.ResetBattleInfo();
        NetworkManager.Instance.isFirstPlayer = true;

        // Offline battles stop here, so GameManager's fee and prize are not set, and no AI rival
        // is set up and no room is joined.
        if (gamePlayMode == GamePlayMode.OfflineBattle)
            return;

        GameManager.Instance.multiStartNeedPrice = multiStartNeedPrice[battle];
        GameManager.Instance.multiWinPrice = multiWinPrice[battle];

        if (isMultiAI)
        {
            MultiAIManager.Instance.isMultiAIStart = true;
            NetworkPlayerInfo aiPlayer = new NetworkPlayerInfo();
            aiPlayer.DisplayName = MultiAIManager.Instance.GetAIPlaterName();
            aiPlayer.countryCode = MultiAIManager.Instance.GetAIPlaterCountryCode();
            aiPlayer.icon = MultiAIManager.Instance.GetAIPlaterIcon();
            NetworkManager.Instance.rivalPlayer = aiPlayer;
        }
        else
        {
            // A real rival is reached through the room, and its player info is filled in from
            // Room.rivalName.
            NetworkManager.Instance.JoinRoom();
        }
    }
}
