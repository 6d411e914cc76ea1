/*
 * Runs one game session for every play mode: single stage, score and mini modes, local two-player
 * battle, and online or AI multiplayer. Awake starts Initilaize, which hooks network events,
 * instantiates the stage prefab into stageController and sets up the shooters. Start then enters
 * SetGameState, a state machine whose states hand over by starting SetGameState again with the
 * next InGameFlowState. Public methods such as ReachedBullet, AddScore and OnChangeWind are the
 * entry points for shots and wind, and shared state lives in Common, GameManager and
 * NetworkManager. Result screens, continues, reward ads, rematch handshakes and packet handlers
 * hang off this flow, while Update polls timers, zoom time and the back key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Assets.Scripts.Util;
using Soomla.Store;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class InGameManager : MonoBehaviour
{
    public UIRoot uiRoot;
    public GameObject magzineInfoUI;

    public UIButton contButton;
    public UIButton zoomButton;
    public UIButton fireButton;

    public GameObject inGameTimmerObject;
    public UILabel remainTimeLabel;

    public GameObject startGroup;
    public GameObject stageSuccessResultGroup;
    public GameObject stageFailResultGroup;
    public GameObject rushResultGroup;
    public GameObject levelupGroup;

    public GameObject exitButton;

    public GameObject loadingTopPanel;

    public UISprite remainScopeTimeGameOutUI;
    public UISprite remainScopeTimeGameZoomUI;
    public UISprite warringAlertUI;

    public GameObject windContainer;
    /// <summary>
    /// Handle of the running stageController.LogicUpdate coroutine. Every place that starts a new
    /// loop stops this one first, so a restarted or continued stage never has two logic loops
    /// ticking at once.
    /// </summary>
    Coroutine stageControlLogicUpdate;

    public GameObject comboGroups;

    public GameObject loadingPanel;

    public GameObject playerTurnGroup;

    /// <summary>
    /// Set when the rival drops out mid-match through OnDisconnectRival. After that ReachedBullet
    /// ignores further hits, and the flag is passed to the result screen in Network_End.
    /// </summary>
    public bool isRivalDisConnected;

    public GameObject setWinnerGroup;
    public GameObject[] player_WinEffectObject;
    public GameObject confettiEffect;
    public GameObject multiTurnTimeOut;
    public GameObject multiResultContainer;

    /// <summary>
    /// Raised by ContinueStage and consumed by the next Wait state, which passes it to ChangeBullet
    /// and then clears it, so only the first shot after a continue sees true.
    /// </summary>
    public bool isUsedContinue;

    public GameObject readyLabel, goLabel;

    /// <summary>
    /// Prefab name of the stage that the last Restart loaded. Restart compares it with the new
    /// stage to decide whether the old StageLevelData prefab can be unloaded.
    /// </summary>
    public string beforeStagePrefName;

    public StageInfoTopInfoContainer stageInfoTop;
    public SingleModeTopInfoContainer singleModeInfoTop;
    public MultiTurnBaseTopInfoContaier multiTunbaseInfoTop;

    /// <summary>
    /// Live instance of the stage prefab. Initilaize, Restart and ContinueStage each destroy the
    /// old instance and store a new one here, so other code should read this field each time rather
    /// than keep its own reference.
    /// </summary>
    public StageControllerBase stageController;

    public GameObject uiPopupCenterPanel;

    public UIGrid leftButtonsGrid;

    public GameObject changeWeaponButton;

    public GameObject disableWindUseItemButton;
    public GameObject zoomUseItemButton;

    public GameObject noWindItemEffect;
    public GameObject zoomItemEffect;

    /// <summary>
    /// True from a zoom item's use until StageObjectResetPosition moves the stage back. It tells
    /// that method the compressed positions need to be undone.
    /// </summary>
    private bool isUsedZoomItemInTurn;
    private bool isUsedNoWindItemInTurn;

    /// <summary>
    /// Last bullet passed to ReachedBullet. Inside that method the parameter of the same name hides
    /// this field until the final assignment.
    /// </summary>
    public GameObject bulletController;

    public PlayerManager mainPlayer;
    /// <summary>
    /// Second shooter. In OfflineBattle, Initilaize swaps offlineBattlePlayer2 into this field, so
    /// the battle code can treat online and local opponents through the same reference.
    /// </summary>
    public PlayerManager rivalPlayer;
    public PlayerManager offlineBattlePlayer2;

    public UILabel zoomValueLabel;

    public UILabel reloadSpeedValueLabel;
    public UILabel bulletSpeedValueLabel;
    public UILabel windMinValueLabel;
    public UILabel windMaxValueLabel;
    public UILabel decWindPowerLabel;
    public UILabel attachWindLabel;

    public GameObject debugButtonGroups;
    public UITextList debugView;

    public GameObject tutorial_1_EquipRifle_Desc;
    public GameObject tutorial_2_Aim_Desc;
    public GameObject tutorial_3_Shot_Desc;

    /// <summary>
    /// Wind applied to the current shot. OnChangeWind writes it and OnUseNoWindItem sets it to
    /// zero.
    /// </summary>
    public Vector3 windVector = Vector3.zero;

    /// <summary>
    /// Current step of the SetGameState machine. It is written at the start of every SetGameState
    /// call, so a state started from inside another state replaces it before the outer state
    /// resumes.
    /// </summary>
    public InGameFlowState gameFlowState;
    /// <summary>
    /// Set once the multiplayer Start state has sent its loading-complete message. Update waits for
    /// this and NetworkManager's isRivalLoadingComplete before starting the first turn.
    /// </summary>
    public bool isInitialize;
    /// <summary>
    /// Wind strength bounds for CreateWindVector. They are copied from the stage data in the
    /// Initilaize state and can be nudged from the debug panel. A max of 0 makes OnChangeWind turn
    /// the wind off completely.
    /// </summary>
    public float windMaxValue;
    public float windMinValue;

    /// <summary>
    /// Seconds the emoticon picker stays open before FixedUpdate closes it.
    /// </summary>
    private int emoticonWaitingTime = 5;
    public GameObject emoticonButton;
    public GameObject emoticonGroups;
    /// <summary>
    /// Number of bonus parachute boxes spawned this game. The Wait state stops spawning at 3, and
    /// the Start state resets the count.
    /// </summary>
    private int apearBonusCount;
    /// <summary>
    /// The bonus box currently in the stage. Unity's null check returns true for a destroyed
    /// object, so once the box is gone the Wait state may spawn the next one.
    /// </summary>
    GameObject bonusTargetObject;
    /// <summary>
    /// Wind shared for the coming multiplayer turn. The shooter draws it and sends it with
    /// StartWait, the other side fills it from the packet, and Network_Wait applies it on both
    /// screens.
    /// </summary>
    Vector3 netRivalWind = Vector3.zero;


    public UILabel rifleRepairNoticeLabel;
    public UILabel rifleRepairCompleteNoticeLabel;
    public UILabel changeDefaltBulletNoticeLabel;

    public GameObject bulletRemainCountGroup;

    public GameObject rivalTurnAlertUI;

    public GameObject UnlockNewItem;
    public GameObject weaponRepairAlert;

    public UIAnchor topAnchor;
    public UIAnchor topLeftAnchor;
    public UIAnchor topRightAnchor;

    /// <summary>
    /// Makes OnApplicationPause leave the multiplayer room only once for the life of this manager.
    /// </summary>
    bool isMultiPauseLeaveRoom = false;
    /// <summary>
    /// True from the Initilaize state, or from a continue, until a result state. It gates the exit
    /// dialog, the back key, re-entry into End and the rematch handlers.
    /// </summary>
    bool isGamePlaying;
    /// <summary>
    /// Repair costs read just before an automatic repair, so RifleRepairCompleteNotice can report
    /// what was paid. That notice zeroes both afterwards.
    /// </summary>
    int rifleRepairDiaPrice;
    int rifleRepairGoldPrice;
    float emoticonTimer;
    /// <summary>
    /// Length of the current run of hits scoring 10 or more, capped at 5. ReachedBullet uses it to
    /// choose which voice_high_ clip to play.
    /// </summary>
    int soundComboCount;

    /// <summary>
    /// Index into Common.stageContinueCashValue for the next continue's price. The Initilaize state
    /// resets it to 0 and ContinueStage raises it up to the last index.
    /// </summary>
    int stageContinueCount;
    /// <summary>
    /// When raised, the ReachedBullet state shows the default-bullet notice once and clears the
    /// flag.
    /// </summary>
    public bool isChangeDefaltBullet;
    /// <summary>
    /// False until the Start state finishes its mode setup. The item buttons ignore presses while
    /// it is false, and a rematch clears it again.
    /// </summary>
    public bool isGameStart;

    /// <summary>
    /// A bullet that was hidden by its hit, kept so the next ReachedBullet call can destroy it.
    /// </summary>
    GameObject beforeBonusHitBulletObj;

    public GameObject stageClearBonusCoinRewardButton;
    public UILabel stageClearBonusCoinReward;

    /// <summary>
    /// Whether the last reward video paid out fully. It selects the success or failure wording once
    /// the reward gold has been granted.
    /// </summary>
    bool isRewardAdsSuccess = false;
    /// <summary>
    /// Extra gold from the stage-clear reward video. The End state seeds it with rewardGold times
    /// the bonus multiplier, and OnRewardAdCallback turns it into the amount actually granted.
    /// </summary>
    int rewardVideoPrice = 0;
    /// <summary>
    /// Base gold for the cleared stage, kept so the prize label can show base plus video bonus.
    /// SetGameState zeroes this field and rewardVideoPrice on every state change.
    /// </summary>
    int stageClearCoin = 0;


    /// <summary>
    /// Rematch handshake flags: this one marks that this side asked for a rematch, the next that a
    /// rival request is pending here. Each send and receive handler checks them to reject messages
    /// that arrive out of order.
    /// </summary>
    bool isSendMultiRematchRequest;
    bool isRecMultiRematchRequest;
    /// <summary>
    /// Set as soon as the leave-to-lobby path starts, so the exit dialog and the back key stop
    /// reacting. The Initilaize state clears it.
    /// </summary>
    bool isGoMainLobby = false;

#region UnityFunction
    /// <summary>
    /// Registers this manager as Common.InGmaeManager, fits the UI root to the device and runs
    /// Initilaize. StartCoroutine runs a coroutine synchronously up to its first yield. Initilaize
    /// only yields at its end or on its early-exit paths, so its setup is normally finished before
    /// Start runs.
    /// </summary>
    void Awake()
    {
        Common.InGmaeManager = this;
        // On devices flagged by isiPhoneXDevice, the UI fits width instead of height and the three
        // top anchors move down 100 pixels; all other devices fit height.
        if (PlatformToolsManager.Instance.isiPhoneXDevice)
        {
            uiRoot.fitWidth = true;
            uiRoot.fitHeight = false;
            topAnchor.pixelOffset = new Vector2(0, -100);
            topLeftAnchor.pixelOffset = new Vector2(0, -100);
            topRightAnchor.pixelOffset = new Vector2(0, -100);
        }
        else
        {
            uiRoot.fitWidth = false;
            uiRoot.fitHeight = true;
        }
        isGameStart = false;
        StartCoroutine(Initilaize());        
    }

    /// <summary>
    /// Prepares the scene for one session. It resets the rematch and lobby flags, hooks network
    /// events, loads placeholder data when nothing was chosen, instantiates the stage prefab into
    /// stageController and activates the shooters for the mode. MultiRematch runs it again before a
    /// rematch.
    /// </summary>
    IEnumerator Initilaize()
    {
        isChangeDefaltBullet = false;
        isMultiPauseLeaveRoom = false;
        isSendMultiRematchRequest = false;
        isRecMultiRematchRequest = false;
        isGoMainLobby = false;

        // These are plain assignments, not additions, so a rerun from MultiRematch replaces the
        // handlers instead of stacking them.
        NetworkManager.Instance.OnDisconnectedRival = OnDisconnectedRival;
        NetworkManager.Instance.OnDisconnected = OnDisconnected;
        //멀티확장 네트워크 게임 리시브 셋팅
        if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7
            && MultiAIManager.Instance.isMultiAIStart == false)
        {
            // Packet handlers are registered only for live network matches in the Multi_1 to
            // Multi_7 range. AI matches and the other modes get no packets here, so their flow is
            // driven entirely on this device.
            NetworkManager.Instance.SetEventRecvFunction<string>(PacketHeader.StartWait, OnRecvStartWait);
            NetworkManager.Instance.SetEventRecvFunction<string>(PacketHeader.EquipWeapon, OnRecvEquipWeapon);
            NetworkManager.Instance.SetEventRecvFunction<string>(PacketHeader.EquipWeaponCancel, OnRecvEquipWeaponCancel);
            NetworkManager.Instance.SetEventRecvFunction<string>(PacketHeader.MoveAim, OnRecvMoveAim);
            NetworkManager.Instance.SetEventRecvFunction<string>(PacketHeader.ShootBullet, OnRecvShootBullet);
            NetworkManager.Instance.SetEventRecvFunction<string>(PacketHeader.ChangeWeapon, OnRecvChangeWeapon);
            NetworkManager.Instance.SetEventRecvFunction<string>(PacketHeader.EmoticonChat, OnRecvEmoticonChat);
            NetworkManager.Instance.SetEventRecvFunction<string>(PacketHeader.TurnTimeOut, OnTurnTimeOut);

            NetworkManager.Instance.SetEventRecvFunction<string>(PacketHeader.RematchRequest, RecvMultiRematchRequest);
            NetworkManager.Instance.SetEventRecvFunction<string>(PacketHeader.RematchRequestCancel, RecvMultiRematchRequestCancel);
            NetworkManager.Instance.SetEventRecvFunction<string>(PacketHeader.RematchAccept, RecvMultiRematchAccept);
            NetworkManager.Instance.SetEventRecvFunction<string>(PacketHeader.RematchCancel, RecvMultiRematchCancel);
            NetworkManager.Instance.SetEventRecvFunction<string>(PacketHeader.RematchStart, RecvOnMultiRematch);
        }

        // The emoticon button exists only in the Multi_1 to Multi_7 range. The picker itself
        // starts closed in every mode.
        if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
        {
            emoticonButton.SetActive(true);
            emoticonGroups.SetActive(false);
        }
        else
        {
            emoticonButton.SetActive(false);
            emoticonGroups.SetActive(false);
        }
        //기존 테스트를 대비한 로드 코드
        if (GameDataBase.GetInstance().stageDatase.Count <= 0)
        {
            Prefs.Initialize();

            GameDataBase.GetInstance().LoadData();
            Common.mainUserInfo = new UserInfo();
            Common.mainUserInfo.LoadData();
            Common.mainUserInfo.currentStageIndex = 300;
        }

        //기존 테스트를 대비한 맵, 스테이지 셋팅 코드 
        if(Common.nowStageData == null)
        {
            stageController = GameObject.FindObjectOfType<StageControllerBase>();
            int stageIndex = int.Parse(stageController.gameObject.name.Replace("Stage_",string.Empty));
            GameManager.Instance.gamePlayMode = GamePlayMode.Single_Stage;
   

            // Linear search over stageDatase. If no entry matches, Common.nowStageData stays null.
            for(int i = 0; i< GameDataBase.GetInstance().stageDatase.Count; i++)
            {
                StageData tempStageData = GameDataBase.GetInstance().stageDatase[i];
                if(tempStageData.stagePrefName == stageController.name)
                {
                    Common.nowStageData = GameDataBase.GetInstance().stageDatase[i];
                    break;
                }   
            }
            
            


            Common.mainUserInfo.currentStageIndex = 300;

            Common.mainUserInfo.zoomItemCount = 99;
            Common.mainUserInfo.noWindItemCount = 99;
        }

        stageInfoTop.gameObject.SetActive(false);
        singleModeInfoTop.gameObject.SetActive(false);
        multiTunbaseInfoTop.gameObject.SetActive(false);
        // The turn timer panel calls OnMultiTurnTimeOut on this object by name when a turn runs
        // out.
        multiTunbaseInfoTop.eventListener = this.gameObject;
        multiTunbaseInfoTop.eventListenerFunction = "OnMultiTurnTimeOut";

        inGameTimmerObject.SetActive(false);

        changeWeaponButton.SetActive(false);
        disableWindUseItemButton.SetActive(false);
        zoomUseItemButton.SetActive(false);

        bulletRemainCountGroup.gameObject.SetActive(false);
        rifleRepairNoticeLabel.gameObject.SetActive(false);
        rifleRepairCompleteNoticeLabel.gameObject.SetActive(false);
        weaponRepairAlert.SetActive(false);

        comboGroups.SetActive(false);
        exitButton.SetActive(false);
        stageSuccessResultGroup.SetActive(false);
        stageFailResultGroup.SetActive(false);
        rushResultGroup.SetActive(false);
        startGroup.SetActive(false);
        windContainer.SetActive(false);
        remainScopeTimeGameZoomUI.gameObject.SetActive(false);
        warringAlertUI.gameObject.SetActive(false);
        levelupGroup.SetActive(false);

        loadingTopPanel.SetActive(false);
        
        // Loads the stage prefab named by the stage data and instantiates it. The new instance's
        // StageControllerBase becomes stageController below.
        GameObject stageLevelDataSource = Instantiate(Common.ResourceLoad("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName, FileType.prefab, false)) as GameObject;
        if(null == stageLevelDataSource)
        {
            Debug.LogError("Not found stage level data.");
            yield return null;
        }

        // Any controller found in the scene or left from an earlier run is destroyed before the
        // new instance takes its place.
        if (null != stageController)
            Destroy(stageController.gameObject);

        stageController = stageLevelDataSource.GetComponent<StageControllerBase>();
        stageController.stageData = Common.nowStageData;

        // With progress at stage 0 in Single_Stage, the stage's TutorialPointSphere child is
        // hidden.
        if (Common.mainUserInfo.currentStageIndex == 0 && null != stageController.transform.FindChild("TutorialPointSphere")
            && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
        {
            stageController.transform.FindChild("TutorialPointSphere").gameObject.SetActive(false);
        }

        if (Common.mainUserInfo != null)
        {
            mainPlayer.userInfo = Common.mainUserInfo;
        }
        mainPlayer.Initilaize();

        
        // Single modes show only the main shooter. Battle modes decide which model is visible from
        // who shoots first.
        if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || 
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode ||
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
        {
            mainPlayer.gameObject.SetActive(true);
            rivalPlayer.gameObject.SetActive(false);
        }
        else
        {
            // OfflineBattle reuses the rival field for the second local player.
            if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
            {
                rivalPlayer = offlineBattlePlayer2;
            }

            // A live network match with no rival info, a disconnected rival or no connection goes
            // back to the lobby.
            if ((GameManager.Instance.gamePlayMode != GamePlayMode.OfflineBattle && MultiAIManager.Instance.isMultiAIStart == false)
                && (Common.rivalUserInfo == null || NetworkManager.Instance.isDisconnectedRival || NetworkManager.Instance.isConnected == false))
            {
                OnMoveLobby();
                yield return null;
            }
            else
            {
                rivalPlayer.userInfo = Common.rivalUserInfo;
                rivalPlayer.Initilaize();

                // The first player's model is shown at load time; Network_Wait switches visibility
                // again on every turn.
                mainPlayer.gameObject.SetActive(NetworkManager.Instance.isFirstPlayer);
                rivalPlayer.gameObject.SetActive(!NetworkManager.Instance.isFirstPlayer);
            }
        }

        // The turn timer is reset for whichever side moves first.
        multiTunbaseInfoTop.ResetTimmer(NetworkManager.Instance.isFirstPlayer);

        tutorial_1_EquipRifle_Desc.SetActive(false);
        tutorial_2_Aim_Desc.SetActive(false);
        tutorial_3_Shot_Desc.SetActive(false);

        // The equipped rifle's shot sound is loaded ahead of the first shot.
        SoundManager.Instance.PreloadSFX(Common.mainUserInfo.GetEquipRifleData().shotSoundName);

        // Repair prices and the emoticon timer start clean. The Initilaize state fills the prices
        // again just before an automatic repair.
        rifleRepairDiaPrice = 0;
        rifleRepairGoldPrice = 0;
        emoticonTimer = 0;
        emoticonWaitingTime = 5;

        yield return null;
    }

    /// <summary>
    /// Releases the prefabs loaded for the equipped rifle, bullet and arm, then destroys the stage
    /// instance. Instantiate placed that instance at the scene root, not under this object, so it
    /// is destroyed here explicitly.
    /// </summary>
    void OnDestroy()
    {
        Common.ResourceUnload("Prefabs/Bullet/" + GameDataBase.GetInstance().GetRifleData(Common.mainUserInfo.currentRiffleIndex).prefName);
        Common.ResourceUnload("Prefabs/Bullet/" + GameDataBase.GetInstance().GetBulletData(Common.mainUserInfo.currentBulletIndex).prefName);
        Common.ResourceUnload("Prefabs/Bullet/" + GameDataBase.GetInstance().GetRifleData(Common.mainUserInfo.currentArmIndex).prefName);
        if (null != stageController)
            Destroy(stageController.gameObject);
    }

	/// <summary>
	/// Removes any banner ad, preloads an interstitial for later restart or lobby transitions,
	/// binds the fire button to continuous shooting and starts the state machine at Initilaize.
	/// </summary>
	void Start()
    {
        AdMobMediationManager.Instance.DestroyBanner();
        AdMobMediationManager.Instance.LoadInterstitial();

        // UIEventListener.onPress reports both the press (true) and the release (false), and
        // OnContiShoot forwards that state to the player.
        UIEventListener.Get(fireButton.gameObject).onPress = OnContiShoot;

        StartCoroutine(SetGameState(InGameFlowState.Initilaize));
	}

#endregion

#region RamainView Process

    /// <summary>
    /// Leaves the result screen or the game and returns to the lobby, closing the network side
    /// first. Live Multi_1 to Multi_7 matches clear the AI flag and leave the room, while modes at
    /// or after MultiClassic_1 reset battle info. The back key and the exit confirmation also end
    /// up here.
    /// </summary>
    public void OnResultConfirm()
    {
        if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
        {
            MultiAIManager.Instance.isMultiAIStart = false;
            NetworkManager.Instance.LeaveRoom();
        }
        else if (GameManager.Instance.gamePlayMode >= GamePlayMode.MultiClassic_1)
        {
            NetworkManager.Instance.ResetBattleInfo();
        }
        OnMoveLobby();
    }

    /// <summary>
    /// Single-mode result button: goes to the lobby without touching the network.
    /// </summary>
    public void OnResultConfirmSingleMode()
    {
        //only single mode;
        OnMoveLobby();
    }

    /// <summary>
    /// The price rises with each continue. stageContinueCount indexes
    /// Common.stageContinueCashValue, and ContinueStage advances it until the last entry, which
    /// then repeats. For example, with prices {10, 20, 30} the continues cost 10, 20, 30, 30 and so
    /// on.
    /// </summary>
    public void OnStageContinueUseCash()
    {
        // When cash is short, the popup offers the shop through OnMoveCharge instead of
        // continuing.
        if (Common.stageContinueCashValue[stageContinueCount] > Common.mainUserInfo.cash)
        {
            PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_NotEnoughCashDesc"), PopupType.MB_OKCancle, this.gameObject, "OnMoveCharge", string.Empty, string.Empty);
            return;
        }

        // The confirmation popup names the price, and its OK button calls
        // StageContinueUseCashStartSave on this object by name.
        PopupDialogController.Create(StringDatabase.GetString("UI_StageContinueUseCashTitle"),
            string.Format(StringDatabase.GetString("UI_StageContinueUseCashDesc"), Common.stageContinueCashValue[stageContinueCount]), PopupType.MB_OKCancle, this.gameObject, "StageContinueUseCashStartSave", string.Empty, string.Empty);
    }

    /// <summary>
    /// Charges the continue price first and records a retention event. It then either saves to the
    /// cloud and continues from StageContinueUseCashEndSave, or continues at once when the game
    /// service is not connected.
    /// </summary>
    public void StageContinueUseCashStartSave()
    {
        Common.mainUserInfo.SetUserCash(-1 * Common.stageContinueCashValue[stageContinueCount], "StageContinue_" + Common.nowStageData.index);
        ExtraSDKManager.Instance.Retention(GameManager.Instance.gamePlayMode.ToString(), "Continue");

        if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            // The loading overlay blocks input and the back key until the save callback hides it.
            loadingTopPanel.SetActive(true);
            GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "StageContinueUseCashEndSave", true);
        }
        else
        {
            this.ContinueStage();
        }
    }

    /// <summary>
    /// Cloud-save callback. The result text is not shown, and play continues whatever the save
    /// outcome.
    /// </summary>
    public void StageContinueUseCashEndSave(string endCloudSaveResultDesc)
    {
        loadingTopPanel.SetActive(false);
        this.ContinueStage();
    }

    /// <summary>
    /// Shows a rewarded video. OnAdCallback resumes the stage only on a Rewarded result.
    /// </summary>
    public void OnStageContinueUseAD()
    {
        loadingTopPanel.SetActive(true);
        AdMobMediationManager.Instance.ShowRewardBasedVideo(OnAdCallback, OnAdCancleCallback);
    }

    /// <summary>
    /// Rewarded resumes the stage after a short pause, Closed just removes the overlay, and any
    /// other result shows the video-failed popup while leaving the fail screen up.
    /// </summary>
    public void OnAdCallback(AdMobMediationManager.AdsResult adResult, string msg)
    {
        if (adResult == AdMobMediationManager.AdsResult.Rewarded)
        {
            StartCoroutine(AdContinueStage());
        }
        else if (adResult == AdMobMediationManager.AdsResult.Closed)
        {
            loadingTopPanel.SetActive(false);
        }
        else
        {
            loadingTopPanel.SetActive(false);
            PopupDialogController.Create(StringDatabase.GetString("UI_VideoAdFailTitle"), StringDatabase.GetString("UI_VideoAdFailDesc"), PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty);
        }

    }

    /// <summary>
    /// Half-second pause of scaled time after the video before the stage resumes. The overlay stays
    /// up until then.
    /// </summary>
    public IEnumerator AdContinueStage()
    {
        yield return new WaitForSeconds(0.5f);
        loadingTopPanel.SetActive(false);
        this.ContinueStage();
    }

    /// <summary>
    /// The ad manager's cancel path only hides the overlay; the fail screen stays as it was.
    /// </summary>
    public void OnAdCancleCallback()
    {
        loadingTopPanel.SetActive(false);
    }

    /// <summary>
    /// The open exit confirmation, if any. OnExitButton refuses to open a second one until
    /// OnExitButtonCancel clears this field.
    /// </summary>
    GameObject exitDialogObject = null;
    /// <summary>
    /// Opens the leave-game confirmation and freezes play: control off, multi timer paused,
    /// Time.timeScale set to 0 and targets stopped. It does nothing while a dialog is already open,
    /// when no game is running, or once the lobby move has begun. OnExitButtonCancel undoes the
    /// freeze.
    /// </summary>
    public void OnExitButton()
    {
        if (exitDialogObject != null)
            return;

        if (!isGamePlaying)
            return;

        if (isGoMainLobby)
            return;


        exitDialogObject = PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleExit"),
            StringDatabase.GetString("UI_EndGameGoToLobby"), PopupType.MB_OKCancle, this.gameObject, "OnExitButtonConfirm", "OnExitButtonCancel", string.Empty);

        PopupDialogController popDialog = GameObject.FindObjectOfType<PopupDialogController>();
        EquipmentViewContainer equipView = GameObject.FindObjectOfType<EquipmentViewContainer>();
        ChargeShopContainer chargeShop = GameObject.FindObjectOfType<ChargeShopContainer>();

        // The freeze is applied under the same condition OnExitButtonCancel uses to resume, so
        // freezing and unfreezing stay paired.
        if (popDialog == null && chargeShop == null || equipView == null)
        {
            mainPlayer.isPlayerControl = false;
            multiTunbaseInfoTop.PauseTimmer();

            Time.timeScale = 0;
            stageController.AllStopMoveTarget(true);
        }
    }

    
    /// <summary>
    /// Resumes before leaving because Time.timeScale is global and survives scene loads. Left at 0,
    /// it would also stall scaled-time waits such as the one in OnShowInterstitial.
    /// </summary>
    public void OnExitButtonConfirm()
    {
        OnExitButtonCancel();
        OnResultConfirm();
    }

    /// <summary>
    /// Decides whether an interstitial plays before Restart. One plays after a failed Single_Stage
    /// once the review prompt has been shown, always in Single_Mode and Single_Mini, and otherwise
    /// when the games-since-ad counter has reached the database threshold and the review prompt has
    /// been shown. The main audio listener is turned off for the ad.
    /// </summary>
    public void OnRestart()
    {

        if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage && stageController.stageEndState == StageEndState.Fail && Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0)
        {
            loadingTopPanel.SetActive(true);

            if (mainPlayer.audioListener.activeInHierarchy)
            {
                mainPlayer.audioListener.SetActive(false);
            }

            // Restart is handed to ShowInterstitial as its callback.
            AdMobMediationManager.Instance.ShowInterstitial(Restart);
        }
        else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
        {
            loadingTopPanel.SetActive(true);

            if (mainPlayer.audioListener.activeInHierarchy)
            {
                mainPlayer.audioListener.SetActive(false);
            }

            AdMobMediationManager.Instance.ShowInterstitial(Restart);
        }
        else if (GameManager.Instance.showedInterstitialAdCount >= GameDataBase.GetInstance().interstitialAdGameCount && Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0)
        {
            loadingTopPanel.SetActive(true);

            if (mainPlayer.audioListener.activeInHierarchy)
            {
                mainPlayer.audioListener.SetActive(false);
            }

            AdMobMediationManager.Instance.ShowInterstitial(Restart);
        }
        else
        {
            Restart();
        }

        Debug.Log("OnRestart");
    }

    /// <summary>
    /// Reloads the current stage in place. It restores audio according to the SFX setting, swaps in
    /// a fresh stage instance, resets the end flags and the logic loop, hides the result panels,
    /// nudges the player's aim and reruns the Initilaize state. NextStage calls it after changing
    /// Common.nowStageData.
    /// </summary>
    public void Restart()
    {
        Debug.Log("Restart");

        if (!mainPlayer.audioListener.activeInHierarchy && Prefs.GetBoolean(PrefsKeys.SettingSFX, true))
        {
            mainPlayer.audioListener.SetActive(true);
        }

        if (loadingTopPanel.activeInHierarchy)
        {
            loadingTopPanel.SetActive(false);
        }

        // The old stage prefab is unloaded unless the previous name contains the current one,
        // which includes restarting the same stage.
        if (!this.beforeStagePrefName.Contains(Common.nowStageData.stagePrefName))
        {
            Common.ResourceUnload("Prefabs/StageLevelData/" + beforeStagePrefName);
        }

        GameObject stageLevelDataSource = Instantiate(Common.ResourceLoad("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName, FileType.prefab, true)) as GameObject;
        if (null == stageLevelDataSource)
        {
            Debug.LogError("Not found stage level data.");
            return;
        }

        // The old instance is destroyed only after the new one exists.
        Destroy(stageController.gameObject);

        stageController = stageLevelDataSource.GetComponent<StageControllerBase>();
        stageController.isTimeOut = false;
        // Flags on the fresh instance are set explicitly: not timed out and not yet ended.
        stageController.stageEndState = StageEndState.NotYet;
        stageController.stageData = Common.nowStageData;

        // The old logic loop stops here; the Start state starts the new one.
        if (stageControlLogicUpdate != null) StopCoroutine(stageControlLogicUpdate);

        rushResultGroup.SetActive(false);
        stageSuccessResultGroup.SetActive(false);
        stageFailResultGroup.SetActive(false);

        // Random tilt of up to 1 degree on each axis, so each attempt starts from a slightly
        // different aim.
        mainPlayer.transform.rotation = Quaternion.Euler(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
        mainPlayer.ResetPlayerItem();
        mainPlayer.SetWaitPosition();

        // The flow restarts at Initilaize, which also resets the continue price index, the
        // counters and the top panels.
        StartCoroutine(SetGameState(InGameFlowState.Initilaize));

        beforeStagePrefName = Common.nowStageData.stagePrefName;
    }

  

    /// <summary>
    /// Uses the same ad rule as the final branch of OnRestart, with NextStage as the callback.
    /// </summary>
    public void OnNextStage()
    {
        if (GameManager.Instance.showedInterstitialAdCount >= GameDataBase.GetInstance().interstitialAdGameCount && Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0)
        {
            loadingTopPanel.SetActive(true);

            if (mainPlayer.audioListener.activeInHierarchy)
            {
                mainPlayer.audioListener.SetActive(false);
            }

            AdMobMediationManager.Instance.ShowInterstitial(NextStage);
        }
        else
        {
            NextStage();
        }

        Debug.Log("OnNextStage");
    }

    /// <summary>
    /// Moves to the stage after Common.nowStageData. If the next stage uses a different map scene,
    /// that scene is loaded; otherwise the stage data is swapped and Restart runs in this scene.
    /// The lookup uses index + 1 as a list position, and the End state hides the next-stage button
    /// on the last stage.
    /// </summary>
    public void NextStage()
    {
        Debug.Log("NextStage");

        if (!mainPlayer.audioListener.activeInHierarchy && Prefs.GetBoolean(PrefsKeys.SettingSFX, true))
        {
            mainPlayer.audioListener.SetActive(true);
        }

        if (loadingTopPanel.activeInHierarchy)
        {
            loadingTopPanel.SetActive(false);
        }

        StageData nextStage = GameDataBase.GetInstance().stageDatase[Common.nowStageData.index + 1];

        if (nextStage.mapSceneName != Common.nowStageData.mapSceneName)
        {
            StartCoroutine(ChangeScene(nextStage));
        }
        else
        {
            Common.nowStageData = nextStage;
            Restart();
        }
    }

    /// <summary>
    /// Loads the next map with activation held back. Unity holds an async load's progress at 0.9
    /// while allowSceneActivation is false, so reaching 0.9 means the load is ready. The stage data
    /// is set before activation because Initilaize reads Common.nowStageData when an InGameManager
    /// starts.
    /// </summary>
    IEnumerator ChangeScene(StageData stageData)
    {
        loadingTopPanel.SetActive(true);
        AsyncOperation asyncSceneOper = SceneManager.LoadSceneAsync(stageData.mapSceneName, LoadSceneMode.Single);
        asyncSceneOper.allowSceneActivation = false;

        while (!asyncSceneOper.isDone)
        {
            if (asyncSceneOper.progress >= 0.9f)
            {
                Common.nowStageData = stageData;
                asyncSceneOper.allowSceneActivation = true;

                // BGM stops as the scene switches, and yield break ends this coroutine.
                SoundManager.Instance.StopBGM();
                yield break;
            }
            
            yield return null;
        }

        loadingTopPanel.SetActive(false);
        Restart();
    }

    /// <summary>
    /// Undoes OnExitButton's freeze: control and Time.timeScale come back and targets move again.
    /// OfflineBattle uses OfflineBattleStopMoveTarget instead and runs no timer. Clearing
    /// exitDialogObject lets the next exit dialog open.
    /// </summary>
    public void OnExitButtonCancel()
    {
        PopupDialogController popDialog = GameObject.FindObjectOfType<PopupDialogController>();
        EquipmentViewContainer equipView = GameObject.FindObjectOfType<EquipmentViewContainer>();
        ChargeShopContainer chargeShop = GameObject.FindObjectOfType<ChargeShopContainer>();
        if (popDialog == null && chargeShop == null || equipView == null)
        {
            mainPlayer.isPlayerControl = true;

            Time.timeScale = 1;

            if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
            {
                OfflineBattleStopMoveTarget();
            }
            else
            {
                multiTunbaseInfoTop.StartTimmer();
                stageController.AllStopMoveTarget(false);
            }
        }

        exitDialogObject = null;
    }

    /// <summary>
    /// Resumes a failed stage after payment. It builds a new stage instance carrying over score and
    /// step, restarts its logic loop, resets the end flags and the time limit, sets the player's
    /// bullets to Common.stageContinueAddBullet and enters the Wait state.
    /// </summary>
    public void ContinueStage()
    {
        // Advances the price index but stops at the last entry, so repeated continues keep
        // charging the top price.
        if (stageContinueCount < Common.stageContinueCashValue.Length - 1)
        {
            stageContinueCount++;
        }

        isGamePlaying = true;
        // A continue counts toward the interstitial counter the same way a new game does.
        GameManager.Instance.showedInterstitialAdCount++;
        GameObject stageLevelDataSource = Instantiate(Common.ResourceLoad("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName, FileType.prefab, true)) as GameObject;
        if (null == stageLevelDataSource)
        {
            Debug.LogError("Not found stage level data.");
            return;
        }


        // Score and step are copied from the old instance before it is destroyed a few lines
        // below.
        stageLevelDataSource.GetComponent<StageControllerBase>().currentScore = stageController.currentScore;
        stageLevelDataSource.GetComponent<StageControllerBase>().currentStep = stageController.currentStep; 

        Destroy(stageController.gameObject);

        stageController = stageLevelDataSource.GetComponent<StageControllerBase>();
   
        if (stageControlLogicUpdate != null) StopCoroutine(stageControlLogicUpdate);
        stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());

        isUsedContinue = true;
        stageController.isTimeOut = false;
        stageController.stageEndState = StageEndState.NotYet;
        stageController.stageData = Common.nowStageData;
        // A stage with a time limit gets its full time back. Untimed stages (limit 0) keep the new
        // instance's own value.
        if (Common.nowStageData.limitTime != 0)
        {
            stageController.remainTime = Common.nowStageData.limitTime;
        }

        // The bullet count is set to the continue amount, not added to what remains.
        mainPlayer.equipGunController.remainBulletCount = Common.stageContinueAddBullet;
        stageInfoTop.remainBulletLabel.text = mainPlayer.equipGunController.remainBulletCount.ToString();

        stageFailResultGroup.SetActive(false);
        StartCoroutine(SetGameState(InGameFlowState.Wait));
    }

    /// <summary>
    /// Toggles the loading overlay. It is the reward video's cancel callback, where the overlay is
    /// showing and therefore gets hidden.
    /// </summary>
    public void SetLoading()
    {
        if (loadingTopPanel.gameObject.activeInHierarchy)
        {
            loadingTopPanel.SetActive(false);
        }
        else
        {
            loadingTopPanel.SetActive(true);
        }
    }


    /// <summary>
    /// Offers the stage-clear bonus video. It needs network reachability, and the prompt states the
    /// gold multiplier before anything starts.
    /// </summary>
    public void OnClickStageClearBonusCoinReward()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork"), PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty);
            return;
        }

        PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"),
        string.Format(StringDatabase.GetString("UI_StageClearBonusCoinDesc"), Assets.Scripts.Util.FMUtil.FormatComma(Common.stageClearBonusCoinReward)), PopupType.MB_OKCancle, this.gameObject, "StartStageClearBonusCoinReward", string.Empty, string.Empty);

    }


    /// <summary>
    /// The bonus button hides as the video starts, so the bonus can be requested only once per
    /// result screen.
    /// </summary>
    public void StartStageClearBonusCoinReward()
    {
        loadingTopPanel.SetActive(true);

        isRewardAdsSuccess = false;
        AdMobMediationManager.Instance.ShowRewardBasedVideo(OnRewardAdCallback, SetLoading);
        stageClearBonusCoinRewardButton.SetActive(false);
    }

    /// <summary>
    /// Turns the seeded bonus into the gold to grant. On Rewarded, the base already paid is
    /// subtracted: base 100 with multiplier 3 seeds 300, grants 200, and the prize label later
    /// shows 300. Closed grants nothing. Any other result grants half of the database's
    /// rewardVideoPrice using integer division, so 75 gives 37.
    /// </summary>
    public void OnRewardAdCallback(AdMobMediationManager.AdsResult adResult, string msg)
    {
        if (adResult == AdMobMediationManager.AdsResult.Rewarded)
        {
            rewardVideoPrice -= stageClearCoin;
            isRewardAdsSuccess = true;
            StartCoroutine(AddRewardAds());
        }
        else if (adResult == AdMobMediationManager.AdsResult.Closed)
        {
            isRewardAdsSuccess = false;
            rewardVideoPrice = 0;
            loadingTopPanel.SetActive(false);
            this.RewardAdsEndBGMCheck();
        }
        else
        {
            
            rewardVideoPrice -= stageClearCoin;
            isRewardAdsSuccess = false;
            rewardVideoPrice = GameDataBase.GetInstance().rewardVideoPrice/2;
            StartCoroutine(AddRewardAds());
        }
    }

    /// <summary>
    /// After a half-second pause, the prize label is updated to base plus bonus, the bonus gold is
    /// granted and the outcome is reported, with a cloud save first when the game service is
    /// connected.
    /// </summary>
    public IEnumerator AddRewardAds()
    {
        yield return new WaitForSeconds(0.5f);

#region BonusPopup
        UILabel prizeLabel = stageSuccessResultGroup.transform.FindChild("PrizeLabel").GetComponent<UILabel>();
        prizeLabel.text = (stageClearCoin + rewardVideoPrice).ToString();
#endregion

        Common.mainUserInfo.SetUserGold(rewardVideoPrice, "ShowGoldRewardVideoStage");

        // Without a cloud connection the result popup appears here. Otherwise
        // RewardAdsEndCloudSave shows it with the save result appended.
        if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
        {
            loadingTopPanel.SetActive(false);

            if (isRewardAdsSuccess)
            {
                PopupDialogController.Create(StringDatabase.GetString("UI_AdRewardSuccessTitle"), string.Format(StringDatabase.GetString("UI_AdRewardSuccessDesc"), Assets.Scripts.Util.FMUtil.FormatComma(rewardVideoPrice)), PopupType.MB_OK, this.gameObject, "RewardAdsEndBGMCheck", string.Empty, string.Empty);
            }
            else
            {
                PopupDialogController.Create(StringDatabase.GetString("UI_VideoAdFailTitle"), string.Format(StringDatabase.GetString("UI_VideoAdFailDesc"), Assets.Scripts.Util.FMUtil.FormatComma(rewardVideoPrice)), PopupType.MB_OK, this.gameObject, "RewardAdsEndBGMCheck", string.Empty, string.Empty);
            }
        }
        else
        {
            GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "RewardAdsEndCloudSave", true);
        }
    }

    /// <summary>
    /// Cloud-save callback for the reward. It uses the same wording as the offline path, with the
    /// save result on an extra line.
    /// </summary>
    public void RewardAdsEndCloudSave(string endCloudSaveResultDesc)
    {
        loadingTopPanel.SetActive(false);

        if (isRewardAdsSuccess)
        {
            PopupDialogController.Create(StringDatabase.GetString("UI_AdRewardSuccessTitle"),
                     string.Format(StringDatabase.GetString("UI_AdRewardSuccessDesc"), Assets.Scripts.Util.FMUtil.FormatComma(rewardVideoPrice)) + " \n" + endCloudSaveResultDesc, PopupType.MB_OK, this.gameObject, "RewardAdsEndBGMCheck", string.Empty, string.Empty);
        }
        else
        {
            PopupDialogController.Create(StringDatabase.GetString("UI_VideoAdFailTitle"),
                string.Format(StringDatabase.GetString("UI_VideoAdFailDesc"), Assets.Scripts.Util.FMUtil.FormatComma(rewardVideoPrice)) + " \n" + endCloudSaveResultDesc, PopupType.MB_OK, this.gameObject, "RewardAdsEndBGMCheck", string.Empty, string.Empty);
        }
    }

    public void RewardAdsEndBGMCheck()
    {

    }

    /// <summary>
    /// Starts the return to the lobby, showing an interstitial first when one is due. That happens
    /// after enough games once the review prompt has been shown or progress has passed stage 4, and
    /// always in Single_Mini, Single_Mode and OfflineBattle. isGoMainLobby is set first, so the
    /// exit button and back key stop reacting during the ad and the scene load.
    /// </summary>
    public void OnMoveLobby()
    {
        isGoMainLobby = true;

        loadingTopPanel.SetActive(true);
        bool isAdRun = false;
        if (GameManager.Instance.showedInterstitialAdCount >= GameDataBase.GetInstance().interstitialAdGameCount)
        {
            if (Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0 || Common.mainUserInfo.currentStageIndex > 4)
            {
                isAdRun = true;
            }
        }
        
        if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
        {
            isAdRun = true;
        }

        if (isAdRun)
        {
            if (mainPlayer.audioListener.activeInHierarchy)
            {
                mainPlayer.audioListener.SetActive(false);
            }

            StartCoroutine(OnShowInterstitial());
        }
        else
        {
            this.GoMoveLobby();

        }

        Debug.Log("OnMoveLobby");
    }

    /// <summary>
    /// Waits 0.1 seconds of scaled time, then shows the interstitial with GoMoveLobby as its
    /// callback.
    /// </summary>
    IEnumerator OnShowInterstitial()
    {
        yield return new WaitForSeconds(0.1f);

        AdMobMediationManager.Instance.ShowInterstitial(GoMoveLobby);
    }

    public void GoMoveLobby()
    {
        StartCoroutine(MoveLobby());
    }

    /// <summary>
    /// Clears the multiplayer entry fee and prize so they are not carried into the lobby, then
    /// loads the lobby scene and allows activation when progress reports 0.9.
    /// </summary>
    IEnumerator MoveLobby()
    {
        if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
        {
            GameManager.Instance.multiStartNeedPrice = 0;
            GameManager.Instance.multiWinPrice = 0;
        }

        AsyncOperation asyncSceneOper = SceneManager.LoadSceneAsync("1_Lobby", LoadSceneMode.Single);
        asyncSceneOper.allowSceneActivation = false;

        while (!asyncSceneOper.isDone)
        {
            if (asyncSceneOper.progress == 0.9f)
            {
                asyncSceneOper.allowSceneActivation = true;
            }

            yield return null;
        }
    }
#endregion

    /// <summary>
    /// Shows the combo count on the combo label and replays the combo tween from the start.
    /// </summary>
    public void RefrashComboCount(int comboCount, bool isReset = false)
    {
        comboGroups.SetActive(true);
        comboGroups.GetComponentInChildren<UILabel>().text = comboCount.ToString();
        UIHelper.ResetForwardTweener(comboGroups, true);
    }

    public void DisComboCount()
    {
        comboGroups.SetActive(false);
    }

    /// <summary>
    /// Adds points for whoever is scoring in the current mode. Single_Stage passes the increment to
    /// its panel, Single_Mode and Single_Mini pass the running total, and battle modes add to
    /// NetworkManager's score for the side whose turn it is. AddScore(0) only refreshes that side's
    /// display.
    /// </summary>
    public void AddScore(int addScore)
    {
        if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
        {
            stageController.currentScore += addScore;
            stageInfoTop.AddScore(addScore);
        }
        else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
        {
            stageController.currentScore += addScore;

            singleModeInfoTop.AddScore(stageController.currentScore);
        }
        else
        {
            int playerScore = 0;
            if (NetworkManager.Instance.isMyTurn)
            {
                // Chained assignment: the score field is updated and the new total is kept for the
                // panel.
                playerScore = NetworkManager.Instance.myScore += addScore;
            }
            else
            {
                playerScore = NetworkManager.Instance.rivalScore += addScore;
            }
            multiTunbaseInfoTop.ResetScore(NetworkManager.Instance.isMyTurn, playerScore);
        }
    }

    /// <summary>
    /// Each count is written to a label and to the BG label beneath it, which carry the same text.
    /// </summary>
    public void ResetItemButtonsInfo()
    {
        disableWindUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
        disableWindUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();

        zoomUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
        zoomUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
    }

#region Game Process

    /// <summary>
    /// Central state machine. Each call records the new state and runs that state's work; states
    /// move on by starting SetGameState again as a new coroutine rather than looping, and some of
    /// them yield for timers or animations. A started coroutine runs synchronously to its first
    /// yield, so gameFlowState may already hold a later state when control returns to the caller.
    /// </summary>
    public IEnumerator SetGameState(InGameFlowState state)
    {
        var beforeState = gameFlowState;
        gameFlowState = state;

        // Both bonus-gold fields are zeroed on every state change. The End state reseeds them, so
        // their values last only until the next state starts.
        rewardVideoPrice = stageClearCoin = 0;

        switch (gameFlowState)
        {
            // Per-game setup shared by the first load, Restart and rematches. It resets counters,
            // handles automatic rifle repair, prepares the mode's top panel, reads the wind
            // limits, marks distance signs and then starts the Start state.
            case InGameFlowState.Initilaize:
                {
                    isGoMainLobby = false;
                    isGameStart = false;
                    soundComboCount = 0;
                    stageContinueCount = 0;
                    isGamePlaying = true;
                    bool isRifleRepaired = false;

                    RifleData repairRifleData = GameDataBase.GetInstance().GetRifleData(Common.mainUserInfo.currentRiffleIndex);

                    // Prices are read from the current durability before autoRifleRepair changes
                    // it, so the completion notice can show what was paid.
                    if (Common.mainUserInfo.isAutoRepair)
                    {
                        rifleRepairDiaPrice = repairRifleData.GetRepairPriceDia(Common.mainUserInfo.riffleDurability[Common.mainUserInfo.currentRiffleIndex]);
                        rifleRepairGoldPrice = repairRifleData.GetRepairPriceGold(Common.mainUserInfo.riffleDurability[Common.mainUserInfo.currentRiffleIndex]);
                        isRifleRepaired = Common.mainUserInfo.autoRifleRepair();
                    }

                    this.CheckWeaponRepairAlert();

                    // Every game started counts toward the interstitial threshold used by
                    // OnRestart, OnNextStage and OnMoveLobby.
                    GameManager.Instance.showedInterstitialAdCount++;
                    comboGroups.SetActive(false);
                    exitButton.SetActive(false);
                    inGameTimmerObject.SetActive(false);

                    // The control buttons stay disabled until the Start state enables them.
                    contButton.isEnabled = zoomButton.isEnabled = fireButton.isEnabled = false;

                    stageController.Initialize();

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
                    {
                        // The stage panel shows the score0 target and the bullet limit.
                        stageInfoTop.Initialize(string.Format(StringDatabase.GetString("UI_GetPoint"), Common.nowStageData.score0), Common.nowStageData.limitBullet);
                        stageInfoTop.gameObject.SetActive(true);
                    }
                    else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode)
                    {
                        // The score-mode panel starts from the best score stored for this
                        // single-mode entry.
                        singleModeInfoTop.Initialize(Common.mainUserInfo.singleModeBestScore[Common.singleModeData.index]);
                        singleModeInfoTop.gameObject.SetActive(true);
                    }
                    else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
                    {
                        singleModeInfoTop.InitializeMini(Common.nowStageData.limitBullet);
                        singleModeInfoTop.gameObject.SetActive(true);
                    }
                    else if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
                    {
                        // A live match that has lost its rival or its connection goes to the
                        // lobby. break leaves the switch, so the rest of the setup and the Start
                        // state are skipped.
                        if (MultiAIManager.Instance.isMultiAIStart == false && (NetworkManager.Instance.isDisconnectedRival || NetworkManager.Instance.isConnected == false))
                        {
                            OnMoveLobby();
                            break;
                        }

                        multiTunbaseInfoTop.Initialize();
                        multiTunbaseInfoTop.gameObject.SetActive(true);

						// A positive entry fee is charged at game start and saved to the cloud
						// with no callback or popup.
						if(GameManager.Instance.multiStartNeedPrice > 0)
						{
							Common.mainUserInfo.SetUserGold(GameManager.Instance.multiStartNeedPrice * -1, GameManager.Instance.gamePlayMode.ToString());
							this.StartMultiResultCloudSave(false);
						}
                    }
                    else if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        multiTunbaseInfoTop.Initialize();
                        multiTunbaseInfoTop.gameObject.SetActive(true);
                    }

                    UIHelper.ResetForwardTweener(Common.InGmaeManager.magzineInfoUI, true);
                    mainPlayer.isPlayerControl = false;

                    // The format "00.00" pads to two integer digits, so 7.5 shows as 07.50.
                    remainTimeLabel.text = stageController.remainTime.ToString("00.00");

                    windMaxValue = Common.nowStageData.windMax;
                    windMinValue = Common.nowStageData.windMin;

                    // The Start state begins here. Its synchronous part runs before the lines
                    // below; Single_Stage and the single modes continue after their first yield.
                    StartCoroutine(SetGameState(InGameFlowState.Start));

                    IntializeDebugInfo();

                    if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7
                        && NetworkManager.Instance.isConnected == false
                        && MultiAIManager.Instance.isMultiAIStart == true)
                    {
                        
                            StartCoroutine(SetGameState(InGameFlowState.Start));
                    }

                    // A broken rifle that was not auto-repaired (durability 0) shows the repair
                    // notice, unless the database durability is -1. A successful automatic repair
                    // shows what it cost instead.
                    if (isRifleRepaired == false && Common.mainUserInfo.riffleDurability[Common.mainUserInfo.currentRiffleIndex] == 0 &&
                        GameDataBase.GetInstance().GetRifleData(Common.mainUserInfo.currentRiffleIndex).durability != -1)
                    {
                        StartCoroutine(RifleRepairNotice());
                    }
                    else if (isRifleRepaired)
                    {
                        StartCoroutine(RifleRepairCompleteNotice());
                    }

                    ResetItemButtonsInfo();

                    // Distance signs sit under MeterSign, or under MeterSign (1) in some stages.
                    Transform rootTrans = stageController.gameObject.transform.FindChild("MeterSign");
                    if (rootTrans == null)
                        rootTrans = stageController.gameObject.transform.FindChild("MeterSign (1)");

                    // Every sign except End Wall must be named by a number, since int.Parse throws
                    // on anything else. Signs from distStart to distEnd inclusive are tinted red
                    // with an emission color; with a range of 20 to 30, signs named 20, 25 and 30
                    // would light up.
                    foreach (Transform targetObject in rootTrans)
                    {
                        if (targetObject.name.Contains("End Wall"))
                            continue;

                        if (Common.nowStageData.distStart <= int.Parse(targetObject.name) && int.Parse(targetObject.name) <= Common.nowStageData.distEnd)
                        {
                            targetObject.GetComponent<MeshRenderer>().material.SetColor("_Color", Color.red);
                            targetObject.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", UIHelper.ColorPercentFromBinary(36, 0, 0, 255));
                        }
                    }

                    ExtraSDKManager.Instance.Retention(GameManager.Instance.gamePlayMode.ToString(), "Start");

                }
                break;
            // Places the shooters and starts play. Single_Stage plays the intro and waits 1.4
            // seconds, the single modes run a ready/go countdown, and battle modes set whose turn
            // it is and report loading complete. Every branch stops any old LogicUpdate loop
            // before starting a new one.
            case InGameFlowState.Start:
                {
                    rivalPlayer.SetWaitPosition();
                    mainPlayer.SetWaitPosition();

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
                    {
                        SoundManager.Instance.PlaySFX("std_ingame_stagestart");
                        mainPlayer.ResetPlayer(Common.nowStageData.limitBullet);

                        UIHelper.ResetForwardTweener(startGroup, true);
                        startGroup.SetActive(true);

                        // The stage number is shown one-based, so index 0 reads 1.
                        startGroup.GetComponentInChildren<UILabel>().text = (Common.nowStageData.index + 1).ToString();

                        // Waits for the player's intro to finish before the wind and control are
                        // set up.
                        yield return StartCoroutine(mainPlayer.StartDirection());

                        // Vector3.zero asks OnChangeWind to draw a random wind within the stage
                        // limits.
                        OnChangeWind(Vector3.zero);

                        yield return new WaitForSeconds(1.4f);

                        // Progress at stage 0 is the tutorial: the first hint appears, and further
                        // down the exit, weapon-change and item buttons are hidden.
                        if (Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
                        {
                            tutorial_1_EquipRifle_Desc.SetActive(true);
                        }

                        StartCoroutine(stageController.ReadyGame());

                        contButton.isEnabled = mainPlayer.isPlayerControl = true;

                        if (stageControlLogicUpdate != null) StopCoroutine(stageControlLogicUpdate);

                        stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());

                        startGroup.SetActive(false);
                        exitButton.SetActive(true);
                        // The countdown is shown only for stages with a time limit.
                        if (Common.nowStageData.limitTime > 0)
                        {
                            inGameTimmerObject.SetActive(true);
                        }

                        if (Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
                        {
                            exitButton.SetActive(false);
                            changeWeaponButton.SetActive(false);

                            disableWindUseItemButton.gameObject.SetActive(false);
                            zoomUseItemButton.gameObject.SetActive(false);
                        }
                    }
                    else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
                    {
                        SoundManager.Instance.PlaySFX("std_ingame_stagestart");

                        mainPlayer.ResetPlayer(Common.nowStageData.limitBullet);
                        // Here the intro is not awaited; the 1.7-second ready label runs alongside
                        // it.
                        StartCoroutine(mainPlayer.StartDirection());

                        readyLabel.SetActive(true);
                        Assets.Scripts.Util.FMUtil.ResetTweener(readyLabel);
                        yield return new WaitForSeconds(1.7f);

                        goLabel.SetActive(true);
                        Assets.Scripts.Util.FMUtil.ResetTweener(goLabel);
                        // The go label's AudoDelayDeactive is reset for each countdown.
                        goLabel.GetComponent<AudoDelayDeactive>().Reset();

                        contButton.isEnabled = mainPlayer.isPlayerControl = true;

                        OnChangeWind(Vector3.zero);

                        StartCoroutine(stageController.ReadyGame());

                        if (stageControlLogicUpdate != null) StopCoroutine(stageControlLogicUpdate);

                        stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());

                        exitButton.SetActive(true);
                        if (Common.nowStageData.limitTime > 0)
                        {
                            inGameTimmerObject.SetActive(true);
                        }
                    }
                    else
                    {
                        SoundManager.Instance.PlaySFX("std_ingame_stagestart");

                        mainPlayer.ResetPlayer(Common.nowStageData.limitBullet);
                        rivalPlayer.ResetPlayer(Common.nowStageData.limitBullet);

                        StartCoroutine(stageController.ReadyGame());

                        if (stageControlLogicUpdate != null) StopCoroutine(stageControlLogicUpdate);

                        stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());

                        // The first player takes the first turn.
                        if (NetworkManager.Instance.isFirstPlayer)
                        {
                            NetworkManager.Instance.isMyTurn = true;
                        }
                        else
                        {
                            NetworkManager.Instance.isMyTurn = false;
                        }

                        // Marks this side as loaded and tells the rival. Update starts the first
                        // Network_Wait once NetworkManager also reports isRivalLoadingComplete.
                        isInitialize = true;
                        NetworkManager.Instance.SendLoadingCompelte();

                        if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                        {
                            exitButton.SetActive(true);
                        }

                        // AI matches and OfflineBattle have no rival loading message to wait for,
                        // so they enter Network_Wait directly.
                        if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7
                            && NetworkManager.Instance.isConnected == false
                            && MultiAIManager.Instance.isMultiAIStart == true)
                        {
                            StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
                        }


                        if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                        {
                            StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
                        }

                    }

                    // The bonus count resets for each game, and isGameStart now enables the item
                    // buttons.
                    apearBonusCount = 0;
                    isGameStart = true;
                }
                break;
            // Starts one battle turn. It resets targets and items, picks or applies the turn's
            // wind, shows the right shooter, settles a finished set or the shoot-off, shows the
            // turn banner for 2.5 seconds, and then hands control to whoever shoots.
            case InGameFlowState.Network_Wait:
                {
                    if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        OfflineBattleStopMoveTarget();
                    }

                    rivalTurnAlertUI.SetActive(false);
                    this.StageObjectResetPosition();

                    // Each target's BlockGuard is on while its owner is not shooting: ours when it
                    // is not our turn, the rival's when it is.
                    stageController.gameObject.transform.FindChild("NormalCircleTarget_My/MoveTargetPivot/BlockGuard").gameObject.SetActive(!NetworkManager.Instance.isMyTurn);
                    stageController.gameObject.transform.FindChild("NormalCircleTarget_Rival/MoveTargetPivot/BlockGuard").gameObject.SetActive(NetworkManager.Instance.isMyTurn);

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        // OfflineBattle draws a new wind locally every turn.
                        netRivalWind = this.CreateWindVector(windMinValue, windMaxValue);

                        mainPlayer.equipGunController.ChangeBullet(mainPlayer.userInfo.currentBulletIndex, true);
                        mainPlayer.ResetGunGuntrollerPosition();
                        rivalPlayer.equipGunController.ChangeBullet(rivalPlayer.userInfo.currentBulletIndex, true);
                        rivalPlayer.ResetGunGuntrollerPosition();
                    }
                    else
                    {
                        // The shooting side draws the wind and sends it in StartWait. The other
                        // side runs Network_Wait from OnRecvStartWait with the received value, so
                        // both screens show the same wind.
                        if (NetworkManager.Instance.isMyTurn)
                        {
                            netRivalWind = this.CreateWindVector(windMinValue, windMaxValue);

                            // The ChangeBullet flag is true only on turn 0 for our side; for the
                            // rival's side it becomes true once turnCount passes 1.
                            mainPlayer.equipGunController.ChangeBullet(mainPlayer.userInfo.currentBulletIndex, (NetworkManager.Instance.turnCount != 0 ? false : true));
                            mainPlayer.ResetGunGuntrollerPosition();
                            SendStartWait(netRivalWind);
                        }
                        else
                        {
                            rivalPlayer.equipGunController.ChangeBullet(rivalPlayer.userInfo.currentBulletIndex, (NetworkManager.Instance.turnCount <= 1 ? false : true));
                            rivalPlayer.ResetGunGuntrollerPosition();
                        }
                    }

                    // With the AI as the rival, its wind is drawn locally.
                    if (NetworkManager.Instance.isMyTurn == false && MultiAIManager.Instance.isMultiAIStart)
                    {
                            netRivalWind = this.CreateWindVector(windMinValue, windMaxValue);
                    }

                    windContainer.SetActive(false);


                    rivalPlayer.SetWaitPosition();
                    mainPlayer.SetWaitPosition();

                    // Only the shooter's model is visible.
                    mainPlayer.gameObject.SetActive(NetworkManager.Instance.isMyTurn);
                    rivalPlayer.gameObject.SetActive(!NetworkManager.Instance.isMyTurn);

                    // Once any shot has been taken, the aim resets to level and then tilts by up
                    // to 2 degrees on two axes.
                    if (NetworkManager.Instance.turnCount != 0)
                    {
                        mainPlayer.transform.localRotation = Quaternion.identity;
                        mainPlayer.transform.Rotate(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0);
                        mainPlayer.SetWaitPosition();

                        if ((GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7) || GameManager.Instance.gamePlayMode <= GamePlayMode.MultiClassic_1)
                        {
                            // turnCount grows by 0.5 per shot in the ReachedBullet state, so it
                            // reaches an even whole number after every four shots, two per player,
                            // and that closes a set. For example, turnCount 2 ends set 1 and 4
                            // ends set 2.
                            if (NetworkManager.Instance.turnCount % 2 == 0 && !NetworkManager.Instance.isDeathMatch)
                            {
                                // setWinner is 0 for us, 1 for the rival and 2 for a tie. It
                                // indexes player_WinEffectObject, which therefore needs three
                                // entries.
                                int setWinner = 0;
                                if (NetworkManager.Instance.myScore < NetworkManager.Instance.rivalScore)
                                {
                                    setWinner = 1;
                                }
                                else if (NetworkManager.Instance.myScore == NetworkManager.Instance.rivalScore)
                                {
                                    setWinner = 2;
                                }

                                foreach (GameObject targetObject in player_WinEffectObject)
                                {
                                    targetObject.SetActive(false);
                                }

                                player_WinEffectObject[setWinner].SetActive(true);

                                setWinnerGroup.transform.FindChild("TurnLabel").GetComponent<UILabel>().text = string.Format(StringDatabase.GetString("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString());
                                setWinnerGroup.transform.FindChild("Player1Name").GetComponent<UILabel>().text = (NetworkManager.Instance.myPlayer != null ? NetworkManager.Instance.myPlayer.DisplayName : "PLAYER1");
                                setWinnerGroup.transform.FindChild("Player2Name").GetComponent<UILabel>().text = (NetworkManager.Instance.rivalPlayer != null ? NetworkManager.Instance.rivalPlayer.DisplayName : "PLAYER2");
                                setWinnerGroup.transform.FindChild("Player1ScoreLabel").GetComponent<UILabel>().text = NetworkManager.Instance.myScore.ToString();
                                setWinnerGroup.transform.FindChild("Player2ScoreLabel").GetComponent<UILabel>().text = NetworkManager.Instance.rivalScore.ToString();

                                UIHelper.ResetForwardTweener(setWinnerGroup, true);
                                setWinnerGroup.SetActive(true);


                                SoundManager.Instance.PlaySFX("std_clearstage");

                                // Confetti plays only when we win the set.
                                confettiEffect.SetActive(setWinner == 0);
                                yield return new WaitForSeconds(1);

                                // A tie gives both sides a trophy. Otherwise the winner's slot
                                // gets one, and (setWinner + 1) % 2 picks the loser's slot.
                                if (setWinner == 2)
                                {
                                    multiTunbaseInfoTop.playerInfos[0].SetWinTrophy(true);
                                    multiTunbaseInfoTop.playerInfos[1].SetWinTrophy(true);
                                }
                                else
                                {
                                    multiTunbaseInfoTop.playerInfos[setWinner].SetWinTrophy(true);
                                    multiTunbaseInfoTop.playerInfos[(setWinner + 1) % 2].SetWinTrophy(false);
                                }

                                SoundManager.Instance.PlaySFX("std_ingame_ui_impact", 0.5f);
                                yield return new WaitForSeconds(1.5f);
                                setWinnerGroup.SetActive(false);

                                // Scores restart for each set. The set result is stored in
                                // turnWinInfo before setTurn moves on.
                                NetworkManager.Instance.ResetScore();

                                NetworkManager.Instance.turnWinInfo[NetworkManager.Instance.setTurn] = setWinner;
                                multiTunbaseInfoTop.ResetScore(false, 0);
                                multiTunbaseInfoTop.ResetScore(true, 0);
                                NetworkManager.Instance.setTurn++;

                                int mainPlayerWinCount = 0;
                                int rivalPlayerWinCount = 0;
                                // Counts set wins over the three slots; -1 (not yet played) and 2
                                // (tie) count for nobody.
                                for (int iIndex = 0; iIndex < 3; iIndex++)
                                {
                                    if (NetworkManager.Instance.turnWinInfo[iIndex] == 0)
                                    {
                                        mainPlayerWinCount++;
                                    }
                                    else if (NetworkManager.Instance.turnWinInfo[iIndex] == 1)
                                    {
                                        rivalPlayerWinCount++;
                                    }

                                }

                                // The match ends at two set wins, or after three sets when the win
                                // counts differ. Win, tie, loss is 1-1 after three sets and goes
                                // on to the shoot-off; tie, tie, win is 1-0 and ends.
                                if (mainPlayerWinCount >= 2 || rivalPlayerWinCount >= 2 || (NetworkManager.Instance.setTurn >= 3 && mainPlayerWinCount != rivalPlayerWinCount))
                                {
                                    if (mainPlayerWinCount > rivalPlayerWinCount)
                                    {
                                        NetworkManager.Instance.isMyWin = true;
                                    }
                                    else
                                    {
                                        NetworkManager.Instance.isMyWin = false;
                                    }

                                    // Network_End runs as its own coroutine, and break leaves this
                                    // state.
                                    StartCoroutine(SetGameState(InGameFlowState.Network_End));
                                    break;
                                }
                            }
                        }
                    }

                    // After three sets, at the start of a whole turn (turnCount % 1 == 0, so both
                    // players have shot), the shoot-off begins once with a 4-second notice. On
                    // later whole turns, different distances decide the match, while equal
                    // distances play another round.
                    if (NetworkManager.Instance.setTurn >= 3 && NetworkManager.Instance.turnCount % 1 == 0)
                    {
                        if (!NetworkManager.Instance.isDeathMatch)
                        {
                            NetworkManager.Instance.isDeathMatch = true;

                            multiTunbaseInfoTop.ResetShootOfValue(true);
                            multiTunbaseInfoTop.ResetShootOfValue(false);

                            Instantiate(Common.ResourceLoad("Prefabs/UI/ShootOffNoticePopup", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);

                            yield return new WaitForSeconds(4);
                        }
                        else if (NetworkManager.Instance.isDeathMatch && NetworkManager.Instance.mainPlayerDMDist != NetworkManager.Instance.rivalPlayerDMDist)
                        {
                            // The measure is the distance to the target's child named 12, so the
                            // smaller value wins; a miss records float.MaxValue.
                            NetworkManager.Instance.isMyWin = NetworkManager.Instance.mainPlayerDMDist < NetworkManager.Instance.rivalPlayerDMDist;
                            StartCoroutine(SetGameState(InGameFlowState.Network_End));
                            break;
                        }
                    }

                    multiTunbaseInfoTop.ResetTimmer(NetworkManager.Instance.isMyTurn);

                    if (NetworkManager.Instance.isMyTurn)
                    {
                        // The banner falls back to PLAYER1 or PLAYER2 when no network player is
                        // known, as in AI and offline games.
                        playerTurnGroup.GetComponent<UILabel>().text = (NetworkManager.Instance.myPlayer != null ? NetworkManager.Instance.myPlayer.DisplayName : "PLAYER1");
                        playerTurnGroup.GetComponentInChildren<UISprite>().color = UIHelper.ColorPercentFromBinary(0, 223, 255, 210);
                    }
                    else
                    {
                        playerTurnGroup.GetComponent<UILabel>().text = (NetworkManager.Instance.rivalPlayer != null ? NetworkManager.Instance.rivalPlayer.DisplayName : "PLAYER2");
                        playerTurnGroup.GetComponentInChildren<UISprite>().color = UIHelper.ColorPercentFromBinary(255, 0, 80, 210);
                    }

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        multiTunbaseInfoTop.offlineBattleSetLabel.text = string.Format(StringDatabase.GetString("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString());
                    }
                    else
                    {
                        multiTunbaseInfoTop.setLabel.text = string.Format(StringDatabase.GetString("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString());
                    }

                    if (!NetworkManager.Instance.isDeathMatch)
                    {
                        // Turn within the set is the whole part of turnCount, minus two per
                        // finished set, plus one. With turnCount 3.5 and setTurn 1: 3 - 2 + 1 = 2.
                        playerTurnGroup.transform.FindChild("TurnLabel").GetComponent<UILabel>().text = string.Format(StringDatabase.GetString("UI_MultiBattleNowSet"),
                            (NetworkManager.Instance.setTurn + 1).ToString(),
                            ((int)NetworkManager.Instance.turnCount - (NetworkManager.Instance.setTurn * 2) + 1).ToString());
                    }
                    else
                    {
                        playerTurnGroup.transform.FindChild("TurnLabel").GetComponent<UILabel>().text = "SHOOTOFF";
                    }
                    playerTurnGroup.SetActive(true);
                    UIHelper.ResetForwardTweener(playerTurnGroup, true);

                    yield return new WaitForSeconds(2.5f);

                    playerTurnGroup.SetActive(false);


                    // The shared turn wind is applied only after the banner, and then the targets
                    // start moving again.
                    OnChangeWind(netRivalWind);
                    this.windContainer.SetActive(true);

                    stageController.AllStopMoveTarget(false);


                    // In AI and offline games both shooters run on this device. The first half of
                    // each whole turn (for example turnCount 1.0) belongs to the main player, and
                    // the second half (1.5) to the other.
                    if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7
                        && NetworkManager.Instance.isConnected == false
                        && MultiAIManager.Instance.isMultiAIStart == true)
                    {
                        if (NetworkManager.Instance.turnCount % 1 == 0)
                        {
                            mainPlayer.isPlayerControl = true;
                            rivalPlayer.isPlayerControl = false;
                        }
                        else
                        {
                            mainPlayer.isPlayerControl = false;
                            rivalPlayer.isPlayerControl = true;
                        }                        
                    }
                    else if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        if (NetworkManager.Instance.turnCount % 1 == 0)
                        {
                            mainPlayer.isPlayerControl = true;
                            rivalPlayer.isPlayerControl = false;
                        }
                        else
                        {
                            mainPlayer.isPlayerControl = false;
                            rivalPlayer.isPlayerControl = true;
                        }
                    }
                    else if (NetworkManager.Instance.isMyTurn)
                    {
                        // Online, our control opens only on our turn, because the rival's moves
                        // arrive as packets. contButton stays off in online battles.
                        mainPlayer.isPlayerControl = true;
                        rivalPlayer.isPlayerControl = false;
                        contButton.isEnabled = false;
                    }
                    else
                    {
                        mainPlayer.isPlayerControl = false;
                        rivalPlayer.isPlayerControl = false;
                        contButton.isEnabled = false;
                    }


                    // OfflineBattle runs without the turn timer or the rival-turn alert.
                    if (GameManager.Instance.gamePlayMode != GamePlayMode.OfflineBattle)
                    {
                        multiTunbaseInfoTop.StartTimmer();
                        rivalTurnAlertUI.SetActive(!NetworkManager.Instance.isMyTurn);
                    }

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        OfflineBattleStopMoveTarget();
                    }
                }
                break;
            // A turn ran out of time. In a shoot-off it counts as a miss, the score panel
            // refreshes through AddScore(0), and the timeout banner stays up while the
            // ReachedBullet state runs its 2-second wait and passes the turn.
            case InGameFlowState.Network_TurnTimeOut:
                {
                    warringAlertUI.gameObject.SetActive(false);
                    remainScopeTimeGameZoomUI.gameObject.SetActive(false);

                    if (NetworkManager.Instance.isDeathMatch)
                    {
                        multiTunbaseInfoTop.SetShootOffValue(NetworkManager.Instance.isMyTurn, float.MaxValue);
                    }

                    AddScore(0);
                    UIHelper.ResetForwardTweener(multiTurnTimeOut, true);
                    multiTurnTimeOut.SetActive(true);
                    yield return StartCoroutine(SetGameState(InGameFlowState.ReachedBullet));
                    multiTurnTimeOut.SetActive(false);
                }
                break;
            // Resets for the next single-mode shot: the bullet and aim are restored and any zoom
            // item is undone. Then either End starts because the stage is finished, or a new wind
            // is set and control returns. A bonus parachute box may also drop.
            case InGameFlowState.Wait:
                {
                    mainPlayer.equipGunController.ChangeBullet(mainPlayer.userInfo.currentBulletIndex, isUsedContinue);
                    isUsedContinue = false;
                    mainPlayer.ResetGunGuntrollerPosition();
					this.StageObjectResetPosition();
					
                    // CheckEndGame(false) asks whether the stage has ended without forcing it; if
                    // so, End starts as its own coroutine.
                    if (null != stageController && stageController.gameObject.activeInHierarchy && stageController.CheckEndGame(false))
                    {
                        StartCoroutine(SetGameState(InGameFlowState.End));
                    }
                    else
                    {
                        mainPlayer.transform.localRotation = Quaternion.identity;
                        mainPlayer.transform.Rotate(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0);
                        OnChangeWind(Vector3.zero);
                        mainPlayer.isPlayerControl = true;
                    }

                    mainPlayer.SetWaitPosition();

                    stageController.AllStopMoveTarget(false);

                    // At most one box exists at a time and three per game. The chance is
                    // Common.apearBonusTargetPer percent, then a cash box with
                    // Common.apearCashTargetPer percent, otherwise a coin box.
                    if (bonusTargetObject == null && apearBonusCount < 3)
                    {
                        if (Random.Range(0f, 100f) < Common.apearBonusTargetPer)
                        {
                            string apearTarget = null;
                            if (Random.Range(0f, 100f) < Common.apearCashTargetPer)
                            {
                                apearTarget = "/ParachuteBoxCashTarget";
                            }
                            else
                            {
                                apearTarget = "/ParachuteBoxCoinTarget";
                            }

                            // Random spot up to 3 units to either side and 20 to 30 units ahead.
                            Vector3 apearPosition = new Vector3(Random.Range(-3f, 3f), 0, Random.Range(20f, 30f));

                            Transform endwallTrans = stageController.gameObject.transform.FindChild("MeterSign/End Wall");
                            if (null == endwallTrans)
                            {
                                endwallTrans = stageController.gameObject.transform.FindChild("MeterSign (1)/End Wall");
                            }

                            if (null != endwallTrans)
                            {
                                // Boxes stay in front of the End Wall: its z minus half its z
                                // scale, then one unit nearer. A wall at 25 with scale 2 gives a
                                // limit of 24, so a box drawn at 28 moves to 23.
                                float endWallLimitZ = endwallTrans.position.z - endwallTrans.GetComponent<BoxCollider>().transform.localScale.z / 2;

                                if (endWallLimitZ < apearPosition.z)
                                {
                                    apearPosition.z = endWallLimitZ - 1;
                                }
                            }

                            // Parented to the stage, so the box is destroyed with it and is also
                            // moved by the zoom item.
                            bonusTargetObject = Instantiate(Common.ResourceLoad("Prefabs/Target" + apearTarget, FileType.prefab, true), apearPosition, Quaternion.identity, stageController.gameObject.transform) as GameObject;
                            apearBonusCount++;
                        }

                    }
                }
                break;
            // While the bullet flies, warning sounds and the zoom UI turn off, the exit button
            // hides, controls lock (the multi timer also pauses), the bullet count updates and
            // targets freeze until the next turn.
            case InGameFlowState.FlyBullet:
                {
                    SetTimeTickSound(false);
                    SetHeartHeatSound(false);


                    this.exitButton.SetActive(false);
                    if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
                    {
                        multiTunbaseInfoTop.PauseTimmer();
                        mainPlayer.isPlayerControl = false;
                        rivalPlayer.isPlayerControl = false;
                    }

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        mainPlayer.isPlayerControl = false;
                        rivalPlayer.isPlayerControl = false;
                    }

                    remainScopeTimeGameZoomUI.gameObject.SetActive(false);
                    warringAlertUI.gameObject.SetActive(false);

                    UIHelper.ResetForwardTweener(Common.InGmaeManager.magzineInfoUI, true);
                    stageInfoTop.remainBulletLabel.text = mainPlayer.equipGunController.remainBulletCount.ToString();

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
                    {
                        singleModeInfoTop.remainBulletLabel.text = mainPlayer.equipGunController.remainBulletCount.ToString();
                    }

                    mainPlayer.isPlayerControl = false;

                    stageController.AllStopMoveTarget(true);
                }
                break;
            // Two seconds after the hit, the flow moves on. Single modes go to Wait. Battles swap
            // the turn, add half a turn and start Network_Wait on the side that owns the next
            // step.
            case InGameFlowState.ReachedBullet:
                {
                    yield return new WaitForSeconds(2);
                    if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage ||
                        GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode ||
                        GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
                    {
                        this.StartCoroutine(SetGameState(InGameFlowState.Wait));
                        // Wait runs synchronously up to its End check, so if the stage has just
                        // ended, gameFlowState already reads End here and the exit button stays
                        // hidden.
                        if (gameFlowState != InGameFlowState.End)
                            this.exitButton.SetActive(true);
                    }
                    else
                    {
                        // Each shot is half a turn: 0, then 0.5, then 1 once both players have
                        // shot.
                        NetworkManager.Instance.isMyTurn = !NetworkManager.Instance.isMyTurn;
                        NetworkManager.Instance.turnCount += 0.5f;

                        if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7
                            && NetworkManager.Instance.isConnected == false
                            && MultiAIManager.Instance.isMultiAIStart == true)
                        {
                            StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
                        }
                        else if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                        {
                            StartCoroutine(SetGameState(InGameFlowState.Network_Wait));             
                            if (gameFlowState != InGameFlowState.End)
                            {
                                exitButton.SetActive(true);
                            }                    
                        }
                        else if (NetworkManager.Instance.isMyTurn)
                        {
                            // Online, only the side whose turn begins starts Network_Wait. It
                            // draws the wind, and its StartWait packet starts the other side.
                            StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
                        }
                    }

                    // The default-bullet notice shows once, after the shot that caused it.
                    if (this.isChangeDefaltBullet)
                    {
                        StartCoroutine(ChangeDefaltBulletNotice());
                        this.isChangeDefaltBullet = false;
                    }

                }
                break;
            // Match over: play and sounds stop, the equipment view closes, the result is shown,
            // prizes are settled, and then the close and rematch buttons are offered.
            case InGameFlowState.Network_End:
                {
                    isGamePlaying = false;
                    multiTunbaseInfoTop.PauseTimmer();
                    SetTimeTickSound(false);
                    SetHeartHeatSound(false);

                    // EquipmentViewContainer를 강제로 닫기 위한 코드
                    EquipmentViewContainer equipView = GameObject.FindObjectOfType<EquipmentViewContainer>();
                    if (null != equipView)
                    {
                        equipView.OnClose();
                    }

                    mainPlayer.isPlayerControl = false;

                    multiResultContainer.SetActive(true);

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        yield return StartCoroutine(multiResultContainer.GetComponent<MultiResultController>().ShowResultOfflineBattle(NetworkManager.Instance.isMyWin, NetworkManager.Instance.turnWinInfo));
                    }
                    else
                    {
                        if (NetworkManager.Instance.isMyWin)
                        {
                            // The multi score prize is looked up by the mode's offset from
                            // Multi_1, so Multi_3 reads Common.multiPrize[2].
                            Common.mainUserInfo.SetMultiScore(Common.multiPrize[(int)GameManager.Instance.gamePlayMode - (int)GamePlayMode.Multi_1]);

                            if (GameManager.Instance.multiWinPrice > 0)
                            {
                                Common.mainUserInfo.SetUserGold(GameManager.Instance.multiWinPrice, GameManager.Instance.gamePlayMode.ToString());
                            }

                            SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Multi_1);

                            // The rival's local gold copy is adjusted here, and the rematch check
                            // below reads it.
                            Common.rivalUserInfo.gold -= GameManager.Instance.multiStartNeedPrice;
                        }
                        else
                        {
                            Common.rivalUserInfo.gold += GameManager.Instance.multiWinPrice;
                        }
                        // Waits for the result animation, then half a second, then runs a cloud
                        // save that ends with a popup.
                        yield return StartCoroutine(multiResultContainer.GetComponent<MultiResultController>().ShowResult(NetworkManager.Instance.isMyWin, NetworkManager.Instance.turnWinInfo, this.isRivalDisConnected));
                        yield return new WaitForSeconds(0.5f);

                        this.StartMultiResultCloudSave(true);
                    }

                 
                    yield return new WaitForSeconds(1);
                    multiResultContainer.GetComponent<MultiResultController>().CloseButton.SetActive(true);
                    multiResultContainer.GetComponent<MultiResultController>().rematchButton.SetActive(true);
                    multiResultContainer.GetComponent<MultiResultController>().rematchButtonBG.applyGradient = true;

                    // Rematch is disabled when the rival has left, in AI matches, or when either
                    // side cannot pay the entry fee.
                    if (NetworkManager.Instance.isDisconnectedRival || MultiAIManager.Instance.isMultiAIStart
                        || Common.rivalUserInfo.gold < GameManager.Instance.multiStartNeedPrice
                        || Common.mainUserInfo.gold < GameManager.Instance.multiStartNeedPrice)
                    {
                        multiResultContainer.GetComponent<MultiResultController>().rematchButton.GetComponent<UIButton>().isEnabled = false;
                        multiResultContainer.GetComponent<MultiResultController>().rematchButtonBG.applyGradient = false;
                    }
                }
                break;
            case InGameFlowState.End:
                {
                    // Only the first End call runs; later calls, such as repeated ones from
                    // Update, stop here because isGamePlaying is already false.
                    if (isGamePlaying == false)
                    {
                        yield break;
                    }

                    isGamePlaying = false;
                    SetTimeTickSound(false);
                    SetHeartHeatSound(false);
                    remainScopeTimeGameZoomUI.gameObject.SetActive(false);
                    exitButton.SetActive(false);

                    contButton.isEnabled = zoomButton.isEnabled = fireButton.isEnabled = false;

                    mainPlayer.isPlayerControl = false;
                    bool isReviewPopup = false;

                    // EquipmentViewContainer를 강제로 닫기 위한 코드
                    EquipmentViewContainer equipView = GameObject.FindObjectOfType<EquipmentViewContainer>();
                    if (null != equipView)
                    {
                        equipView.OnClose();
                    }

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
                    {

                        SoundManager.Instance.PlaySFX("std_clearstage");

                        int singleModeRewardPrice = 0;
                        // User의 점수와 코인 지급, 스테이지 정보를 갱신해준다.
                        if (stageController.currentScore > 0)
                        {
                            // Score modes pay ten gold per point, so 37 points pay 370; a score of
                            // zero or less pays nothing.
                            singleModeRewardPrice = stageController.currentScore * 10;
                        }

                        rushResultGroup.SetActive(true);
                        rushResultGroup.transform.FindChild("Buttons").gameObject.SetActive(false);
                        rushResultGroup.transform.FindChild("ScoreLabel").GetComponent<UILabel>().text = Assets.Scripts.Util.FMUtil.FormatComma(stageController.currentScore);

                        if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
                        {
                            rushResultGroup.transform.FindChild("BestScore").gameObject.SetActive(false);
                            rushResultGroup.transform.FindChild("NewRecordMark").gameObject.SetActive(false);
                        }
                        else
                        {
                            rushResultGroup.transform.FindChild("BestScore").gameObject.SetActive(true);
                            rushResultGroup.transform.FindChild("BestScore").GetComponent<UILabel>().text = Common.mainUserInfo.singleModeBestScore[Common.singleModeData.index].ToString("#,###");

                            // A new best is recorded when the score beats the stored best or when
                            // the stored best is 0.
                            if (Common.mainUserInfo.singleModeBestScore[Common.singleModeData.index] < stageController.currentScore ||
                                Common.mainUserInfo.singleModeBestScore[Common.singleModeData.index] == 0)
                            {
                                rushResultGroup.transform.FindChild("NewRecordMark").gameObject.SetActive(true);
                                Common.mainUserInfo.singleModeBestScore[Common.singleModeData.index] = stageController.currentScore;
                                rushResultGroup.transform.FindChild("BestScore").GetComponent<UILabel>().text = Common.mainUserInfo.singleModeBestScore[Common.singleModeData.index].ToString("#,###");
                            }
                            else
                            {
                                rushResultGroup.transform.FindChild("NewRecordMark").gameObject.SetActive(false);
                            }
                            SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Single_Mode);
                        }

#region BonusPopup
                        UILabel prizeLabel = rushResultGroup.transform.FindChild("PrizeLabel").GetComponent<UILabel>();
                        prizeLabel.text = Assets.Scripts.Util.FMUtil.FormatComma(singleModeRewardPrice);
#endregion

                        Common.mainUserInfo.SetUserGold(singleModeRewardPrice, GameManager.Instance.gamePlayMode.ToString());
                        Common.mainUserInfo.SaveData();
                        rushResultGroup.transform.FindChild("Buttons").gameObject.SetActive(true);

                    }
                    else if (stageController.stageEndState == StageEndState.Success)
                    {
                        bool isGetRewradEXP = false;
                        int beforeLevel = Common.mainUserInfo.level;
                        float beforeExp = GameDataBase.GetInstance().DisplayExp(Common.mainUserInfo.level, Common.mainUserInfo.expValue);

                        UnlockNewItem.SetActive(false);

                        stageSuccessResultGroup.transform.FindChild("Buttons").gameObject.SetActive(false);
                        // Progress and experience are granted only when the cleared stage equals
                        // currentStageIndex, so replays of earlier stages give no experience.
                        if (Common.mainUserInfo.currentStageIndex == Common.nowStageData.index)
                        {
                            Common.mainUserInfo.currentStageIndex = Common.nowStageData.index + 1;
                            isGetRewradEXP = true;
                        }

                        // The medal comes from thresholds: score2 or more is gold, score1 silver,
                        // score0 bronze, and anything lower is Size, meaning no medal. With
                        // thresholds 100, 200 and 300, a score of 250 earns silver.
                        MedalType resultMedalType = MedalType.Size;
                        if (stageController.currentScore >= Common.nowStageData.score2)
                        {
                            resultMedalType = MedalType.GoldMedal;
                        }
                        else if (stageController.currentScore >= Common.nowStageData.score1)
                        {
                            resultMedalType = MedalType.SilverMedal;
                        }
                        else if (stageController.currentScore >= Common.nowStageData.score0)
                        {
                            resultMedalType = MedalType.BronzeMedal;
                        }
                        else
                        {
                            resultMedalType = MedalType.Size;
                        }

                        int rewardGold = GetRewardGold(Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index], resultMedalType);
#region 스테이지 해금 보상 시스템

                        // From the stage index held in Common.showStageClearBonusCoinRewardButton
                        // onward, the bonus video is offered, seeded with rewardGold times the
                        // multiplier.
                        if (Common.nowStageData.index >= Common.showStageClearBonusCoinRewardButton)
                        {
                            rewardVideoPrice = stageClearCoin = rewardGold;
                            rewardVideoPrice *= Common.stageClearBonusCoinReward;
                            stageClearBonusCoinRewardButton.SetActive(true);
                            stageClearBonusCoinReward.text = Common.stageClearBonusCoinReward.ToString();
                        }
                        else
                        {
                            stageClearBonusCoinRewardButton.SetActive(false);
                        }
#endregion

                        // The stored medal is replaced only when the new one ranks higher by enum
                        // order, or when no medal (Size) is stored.
                        if (Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index] < resultMedalType || Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index] == MedalType.Size)
                        {
                            Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index] = resultMedalType;
                        }



                        Common.mainUserInfo.SetUserGold(rewardGold, GameManager.Instance.gamePlayMode.ToString());

                        SoundManager.Instance.PlaySFX("std_clearstage");

                        stageSuccessResultGroup.transform.FindChild("ScoreLabel").GetComponent<UILabel>().text = stageController.currentScore.ToString();
                        stageSuccessResultGroup.transform.FindChild("MedalSprite").GetComponent<UISprite>().spriteName = resultMedalType.ToString();

#region BonusPopup
                        UILabel prizeLabel = stageSuccessResultGroup.transform.FindChild("PrizeLabel").GetComponent<UILabel>();
                        prizeLabel.text = rewardGold.ToString();
#endregion

                        stageSuccessResultGroup.transform.FindChild("MedalSprite/WinRay").gameObject.SetActive(resultMedalType == MedalType.GoldMedal);

                        stageSuccessResultGroup.SetActive(true);

                        // Without experience the level panel is hidden. At max level it shows MAX,
                        // and the flag is cleared so no experience is animated or added.
                        if (isGetRewradEXP == false)
                        {
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup").gameObject.SetActive(false);
                        }
                        else
                        {
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Value").GetComponent<UILabel>().text = Common.mainUserInfo.level.ToString();

                            if (GameDataBase.GetInstance().IsMaxLevel(Common.mainUserInfo.level))
                            {
                                stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = "MAX";
                                stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = 1.0f;
                                isGetRewradEXP = false;
                            }
                            else
                            {
                                float displayExp = GameDataBase.GetInstance().DisplayExp(Common.mainUserInfo.level, Common.mainUserInfo.expValue);
                                float displayNextExp = GameDataBase.GetInstance().DisplayNextExp(Common.mainUserInfo.level);

                                stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = string.Format("{0}/{1}", displayExp, displayNextExp);
                                stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = displayExp / displayNextExp;
                            }

                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup").gameObject.SetActive(true);
                        }

                        if (resultMedalType == MedalType.GoldMedal)
                        {
                            SoundManager.Instance.PlaySFX("std_ingame_goldmedal");
                            UIHelper.ResetForwardTweener(stageSuccessResultGroup.transform.FindChild("MedalSprite").gameObject, true);
                            yield return new WaitForSeconds(1.8f);
                        }


                        float currentRewardEXP = 0.0f;
                        // Fills the bar frame by frame at 20 × (rewardExp / 10) experience per
                        // second, so 50 experience fills at 100 per second, about half a second.
                        // Reaching the level's requirement shows the level-up panel for 2 seconds
                        // and restarts the bar from 0 at the next level. The loop stops once the
                        // whole reward has been animated.
                        while (isGetRewradEXP)
                        {
                            float timer = (20.0f * (Common.nowStageData.rewardExp / 10));
                            beforeExp += Time.deltaTime * timer;
                            currentRewardEXP += Time.deltaTime * timer;

                            SoundManager.Instance.PlaySFX("sys_gageprogress");

                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Value").GetComponent<UILabel>().text = beforeLevel.ToString();
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = (beforeExp / GameDataBase.GetInstance().DisplayNextExp(beforeLevel));
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = beforeExp.ToString("#,##0") + " / " + GameDataBase.GetInstance().DisplayNextExp(beforeLevel).ToString("#,##0");

                            if (beforeExp >= GameDataBase.GetInstance().DisplayNextExp(beforeLevel))
                            {
                                SoundManager.Instance.PlaySFX("std_levelup");

                                levelupGroup.transform.FindChild("Level/LevelLabel").GetComponent<UILabel>().text = (Common.mainUserInfo.level + 1).ToString();
                                stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = GameDataBase.GetInstance().DisplayNextExp(beforeLevel).ToString("#,##0") + " / " + GameDataBase.GetInstance().DisplayNextExp(beforeLevel).ToString("#,##0");
                                UIHelper.ResetForwardTweener(levelupGroup, true);
                                levelupGroup.SetActive(true);
                                yield return new WaitForSeconds(2);
                                levelupGroup.SetActive(false);
                                beforeExp = 0;
                                beforeLevel++;
                            }

                            if (currentRewardEXP >= Common.nowStageData.rewardExp)
                            {
                                if (GameDataBase.GetInstance().IsMaxLevel(beforeLevel))
                                {
                                    stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = "MAX";
                                    stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = 1.0f;
                                }
                                else
                                {
                                    // The final bar position is computed from stored experience
                                    // plus the reward at the animated level.
                                    float displayExp = GameDataBase.GetInstance().DisplayExp(beforeLevel, Common.mainUserInfo.expValue + Common.nowStageData.rewardExp);
                                    float displayNextExp = GameDataBase.GetInstance().DisplayNextExp(beforeLevel);
                                    stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = string.Format("{0}/{1}", displayExp, displayNextExp);
                                    stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = displayExp / displayNextExp;
                                }
                                break;
                            }

                            yield return null;
                        }

                        bool isOpenMenu = false;
                        bool isLevelup = false;

                        // Real experience is added only now, after the animation, and the result
                        // reports whether the level rose.
                        if (isGetRewradEXP)
                        {
                            isLevelup = Common.mainUserInfo.SetUserExpIsLevelUp(Common.nowStageData.rewardExp);
                        }

                        Common.mainUserInfo.SaveData();

                        if (GameDataBase.GetInstance().IsMaxLevel(Common.mainUserInfo.level))
                        {
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = "MAX";
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = 1.0f;
                        }
                        else
                        {
                            float displayExp = GameDataBase.GetInstance().DisplayExp(Common.mainUserInfo.level, Common.mainUserInfo.expValue);
                            float displayNextExp = GameDataBase.GetInstance().DisplayNextExp(Common.mainUserInfo.level);
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = string.Format("{0}/{1}", displayExp, displayNextExp);
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = displayExp / displayNextExp;
                        }
                        
                        // A level-up may unlock menus or items; an unlocked item shows the
                        // UnlockNewItem badge.
                        if (isLevelup)
                        {
                            isOpenMenu = MoveOpenMenuManager.Instance.CheckOpenMenu();

                            if (MoveOpenMenuManager.Instance.CheckOpenItem())
                            {
                                UnlockNewItem.SetActive(true);
                                Assets.Scripts.Util.FMUtil.ResetTweener(UnlockNewItem);
                            }
                        }

                        SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Single_Stage);

                        // On the last stage the next-stage button is hidden, since NextStage reads
                        // index + 1.
                        if (Common.nowStageData.index + 1 >= GameDataBase.GetInstance().stageDatase.Count)
                        {
                            
                            stageSuccessResultGroup.transform.Find("Buttons/MainButton/NextStageButton").gameObject.SetActive(false);
                        }

                        stageSuccessResultGroup.transform.Find("Buttons/MainButton").GetComponent<UIGrid>().repositionNow = true;
                        SocialManager.Instance.UpdateAchievementDatas();

                        // The review prompt appears after 1 second when no menu was unlocked, the
                        // prompt has never been shown, and progress is past stage 4. The counter
                        // is raised below, so it does not repeat.
                        if (!isOpenMenu && Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) <= 0 && Common.mainUserInfo.currentStageIndex > 4)
                        {
                            yield return new WaitForSeconds(1);
                            isReviewPopup = true;
                            PopupDialogController.Create(StringDatabase.GetString("UI_ReviewTitle"), StringDatabase.GetString("UI_ReviewDesc"), PopupType.MB_OKCancle, this.gameObject, "OnReviewWrite", string.Empty, string.Empty);
                        }

                        stageSuccessResultGroup.transform.FindChild("Buttons").gameObject.SetActive(true);
                    }
                    else
                    {
                        // The fail screen shows the next continue's price and the number of
                        // bullets a continue gives.
                        SoundManager.Instance.PlaySFX("std_failstage");
                        stageFailResultGroup.SetActive(true);
                        stageFailResultGroup.transform.FindChild("ContinueButtonGroups/ContinueButtonUseCash/CashLabel").GetComponent<UILabel>().text = Assets.Scripts.Util.FMUtil.FormatComma(Common.stageContinueCashValue[stageContinueCount]);
                        stageFailResultGroup.transform.FindChild("BulletGroups/ContinueAddBulletLabel").GetComponent<UILabel>().text = Common.stageContinueAddBullet.ToString();
                        stageFailResultGroup.transform.FindChild("ContinueDescLabel").GetComponent<UILabel>().text = string.Format(StringDatabase.GetString("UI_GameContinueDesc"), Common.stageContinueAddBullet);
                        stageFailResultGroup.transform.FindChild("Buttons").gameObject.SetActive(true);
                    }

                    if (isReviewPopup)
                    {
                        Prefs.SetInt(PrefsKeys.ReviewPopupShowCount, Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) + 1);
                    }
                }
                break;
        }

        yield return null;
    }

    public void OnUnLockNewItemMoveMenu()
    {
        OnNewItemOpenButton();
    }

    /// <summary>
    /// Gold for the medal just earned: rewardGold0, rewardGold1 or rewardGold2 for bronze, silver
    /// or gold, and rewardGold0 when there is no medal. The previous medal does not change the
    /// amount.
    /// </summary>
    int GetRewardGold(MedalType beforeMedal, MedalType nowMedal)
    {
        if (nowMedal == MedalType.BronzeMedal)
        {
            return Common.nowStageData.rewardGold0;
        }
        else if (nowMedal == MedalType.SilverMedal)
        {
            return Common.nowStageData.rewardGold1;
        }
        else if (nowMedal == MedalType.GoldMedal)
        {
            return Common.nowStageData.rewardGold2;
        }

        return Common.nowStageData.rewardGold0;
    }

    /// <summary>
    /// Called when a bullet lands. It sends our shot to the rival and starts the ReachedBullet
    /// state, then scores the hit. In the shoot-off it records the distance measure; in ordinary
    /// play it shows score and bonus popups, plays voice lines, adds score and records first-time
    /// achievements.
    /// </summary>
    public void ReachedBullet(int addScore, GameObject bulletController, int addScoreBonus = 0, bool isHeadShot = false)
    {
        // Hits that arrive after the game has ended or the rival has left are ignored.
        if (gameFlowState == InGameFlowState.End || gameFlowState == InGameFlowState.Network_End || isRivalDisConnected)
            return;

        // Only our own shots are sent; the rival's arrive as ShootBullet packets.
        if (NetworkManager.Instance.isMyTurn)
        {
            SendShootBullet(mainPlayer.shootLastHitRotation, bulletController.GetComponent<BulletController>().lastHitPosition);
        }

        // The state's 2-second wait leaves time for the popups below.
        StartCoroutine(SetGameState(InGameFlowState.ReachedBullet));

        if (beforeBonusHitBulletObj != null)
        {
            Destroy(beforeBonusHitBulletObj.GetComponent<BulletController>().gameObject);
            beforeBonusHitBulletObj = null;
        }


        if (NetworkManager.Instance.isDeathMatch)
        {
#region Multi Death Match

            // A hit counts only if the hit object's parent has a child named 12; any other hit is
            // treated as a miss.
            GameObject beforeHitObject = bulletController.GetComponent<BulletController>().beforeHitObject;
            //비콘쪽을 맞추지 않았으면 초기화
            if (beforeHitObject != null)
            {
                GameObject parnetObj = beforeHitObject.transform.parent.gameObject;
                if(parnetObj.transform.FindChild("12") == null)
                {
                    beforeHitObject = null;
                }
            }
            
            if (addScore > 0 && beforeHitObject != null)
            {
                // The distance to that child times 30, truncated to two decimals: 0.1234 gives
                // 3.702, then 3.70, shown as 3.7.
                float gettingScore = Vector3.Distance(beforeHitObject.transform.parent.FindChild("12").transform.position, bulletController.GetComponent<BulletController>().hittedPosition) * 30;
                gettingScore = (int)(gettingScore * 100)/(float)100;

                GameObject newNoticeObj = Instantiate(Common.ResourceLoad("Prefabs/UI/ShootOffPointPopup", FileType.prefab, true), 
                                                    Vector3.zero,Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;

                UILabel noticeScore = newNoticeObj.transform.FindChild("ScoreLabel").gameObject.GetComponent<UILabel>();
                UILabel noticeScoreBG = newNoticeObj.transform.FindChild("ScoreLabel/ScoreLabelBG").gameObject.GetComponent<UILabel>();

                string tempScore = gettingScore.ToString("0.##");

                noticeScore.text = tempScore;
                noticeScoreBG.text = tempScore;

                multiTunbaseInfoTop.SetShootOffValue(NetworkManager.Instance.isMyTurn, gettingScore);

                if (NetworkManager.Instance.isMyTurn)
                {
                    NetworkManager.Instance.mainPlayerDMDist = gettingScore;
                }
                else
                {
                    NetworkManager.Instance.rivalPlayerDMDist = gettingScore;
                }
            }
            else
            {
                Instantiate(Common.ResourceLoad("Prefabs/UI/MissShotPopup", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);

                SoundManager.Instance.PlaySFX("voice_missshot");

                if (NetworkManager.Instance.isMyTurn)
                {
                    NetworkManager.Instance.mainPlayerDMDist = float.MaxValue;
                }
                else
                {
                    NetworkManager.Instance.rivalPlayerDMDist = float.MaxValue;
                }
                multiTunbaseInfoTop.SetShootOffValue(NetworkManager.Instance.isMyTurn, float.MaxValue);
            }
#endregion
        }
        else
        {
#region Multi Battle
            bool isBonusTarget = false;
            // A bullet hidden by its hit is kept and destroyed at the next hit.
            if (bulletController.GetComponent<BulletController>().isHitBulletHide)
            {
                beforeBonusHitBulletObj = bulletController;
            }

            if(addScoreBonus > 0 || addScore > 0)
            {
                GameObject beforeHitObject = bulletController.GetComponent<BulletController>().beforeHitObject;
                if(addScoreBonus > 0 && null != beforeHitObject)
                {
                    // Bonus boxes are recognized by the BonusGold or BonusCash layer, and the
                    // bonus is added straight to the user's gold or cash.
                    if(LayerMask.NameToLayer("BonusGold") == beforeHitObject.layer || LayerMask.NameToLayer("BonusCash") == beforeHitObject.layer)
                    {
                        GameObject newNoticeObj = Instantiate(Common.ResourceLoad("Prefabs/UI/BonusPopup", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;

                        UILabel noticeScore = newNoticeObj.transform.FindChild("ValueLabel").gameObject.GetComponent<UILabel>();
                        UILabel noticeScoreBG = newNoticeObj.transform.FindChild("ValueLabelBG").gameObject.GetComponent<UILabel>();

                        string tempScore = "+ " + addScoreBonus.ToString("#,###");

                        noticeScore.text = tempScore;
                        noticeScoreBG.text = tempScore;

                        newNoticeObj.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = (LayerMask.NameToLayer("BonusGold") == beforeHitObject.layer ? "coin" : "cash");

                        if (LayerMask.NameToLayer("BonusGold") == beforeHitObject.layer)
                        {
                            Common.mainUserInfo.gold += addScoreBonus;
                        }
                        else
                        {
                            Common.mainUserInfo.cash += addScoreBonus;
                        }
                        isBonusTarget = true;
                    }
                }

                if (addScore > 0)
                {
                    GameObject newNoticeObj = Instantiate(Common.ResourceLoad("Prefabs/UI/ScorePointPopup", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;

                    UILabel noticeScore = newNoticeObj.transform.FindChild("ScoreLabel").gameObject.GetComponent<UILabel>();

                    // When a bonus popup also shows, the score popup slides from x 1000 to x -1000
                    // at y -180.
                    if (isBonusTarget)
                    {
                        newNoticeObj.GetComponent<TweenPosition>().from = new Vector3(1000, -180, 0);
                        newNoticeObj.GetComponent<TweenPosition>().to = new Vector3(-1000, -180, 0);
                    }

                    UILabel noticeScoreBG = newNoticeObj.transform.FindChild("ScoreLabel/ScoreLabelBG").gameObject.GetComponent<UILabel>();

                    string tempScore = addScore.ToString();
#region Emoticon
                    // Against the AI, a scoring AI shot triggers an emoticon reply half of the
                    // time.
                    if ((GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
                        && NetworkManager.Instance.isConnected == false
                        && MultiAIManager.Instance.isMultiAIStart == true
                        && NetworkManager.Instance.isMyTurn == false)
                    {
                        var randValue = Random.Range(0, 2);
                        bool emotionMyOn = false;

                        if (randValue == 0)
                            emotionMyOn = false;
                        else
                            emotionMyOn = true;

                        if (emotionMyOn)
                        {
                            StartCoroutine(SetAIEmotion(addScore));
                        }
                    }

#endregion
                    noticeScore.text = tempScore;
                    noticeScoreBG.text = tempScore;
                }
            }
            else
            {
                Instantiate(Common.ResourceLoad("Prefabs/UI/MissShotPopup", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);

                // The first-miss achievement counts only our own shot in multiplayer.
                if (Common.mainUserInfo.firstMissShot == false)
                {
                    if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
                    {
                        if (NetworkManager.Instance.isMyTurn)
                        {
                            Common.mainUserInfo.firstMissShot = true;
                            SocialManager.Instance.UpdateAchievementDatas();
                        }
                    }
                    else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        Common.mainUserInfo.firstMissShot = true;
                        SocialManager.Instance.UpdateAchievementDatas();
                    }
                }
            }

            string sfxName = null;

            // The voice line is the bonus clip, the score itself for 1 to 9, a high-score clip
            // chosen by combo length for 10 or more, or the miss clip.
            if(isBonusTarget)
            {
                sfxName = "voice_bonus";
            }
            else if( 0 < addScore && addScore <= 9 )
            {
                sfxName = "voice_" + addScore;
            }
            else if (addScore > 9)
            {
                // The combo count is read before it grows, so three 10s in a row play
                // voice_high_0, voice_high_1 and voice_high_2; the count stops at 5.
                sfxName = "voice_high_" + soundComboCount;
            }
            else
            {
                sfxName = "voice_missshot";
            }

            if( isHeadShot == true )
            {
                // The headshot popup appears just above and in front of the bullet, parented under
                // Common.AttachTargetObject.
                Instantiate(Common.ResourceLoad("Prefabs/UI/HeadShotPopup", FileType.prefab, true), bulletController.transform.position + new Vector3(0,0.15f,-0.1f), Quaternion.identity, Common.AttachTargetObject.transform);
                SoundManager.Instance.PlaySFX("std_headshot");
            }
            
            if(!string.IsNullOrEmpty(sfxName))
            {
                SoundManager.Instance.PlaySFX(sfxName, 0.5f);
            }


            if (addScore >= 10)
            {
                soundComboCount++;

                if (soundComboCount > 5)
                {
                    soundComboCount = 5;
                }
            }
            else
            {
                soundComboCount = 0;
            }

            if (addScore > 0)
            {
                AddScore(addScore);
            }

            // The first hit worth 10 or more is recorded once, while firstStagePoint is still 0;
            // bonus hits are excluded.
            if (addScore >= 10 && Common.mainUserInfo.firstStagePoint <= 0 && isBonusTarget == false)
            {
                if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
                {
                    if (NetworkManager.Instance.isMyTurn)
                    {
                        Common.mainUserInfo.firstStagePoint = addScore;
                        SocialManager.Instance.UpdateAchievementDatas();
                    }
                }
                else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                {
                    Common.mainUserInfo.firstStagePoint = addScore;
                    SocialManager.Instance.UpdateAchievementDatas();
                }
            }

#endregion
        }

        // The AI manager receives our last score, or -1 after its own shot.
        if (MultiAIManager.Instance.isMultiAIStart == true)
        {
            if (NetworkManager.Instance.isMyTurn)
            {
                MultiAIManager.Instance.mybeforScore = addScore;
            }
            else
            {
                MultiAIManager.Instance.mybeforScore = -1;
            }
        }
        this.bulletController = bulletController;
    }
#endregion

    /// <summary>
    /// Remember whether each looping warning sound is currently playing.
    /// </summary>
    bool isHeartBeatSound;
    bool isTimeTickSound;

    /// <summary>
    /// Starts or stops the looping heartbeat. The flag stops repeated on-calls from Update
    /// restarting the loop every frame, while off-calls stop it unconditionally.
    /// </summary>
    void SetHeartHeatSound(bool isOn)
    {
        if (isOn && isHeartBeatSound)
            return;

        if (isOn)
        {
            SoundManager.Instance.PlaySFX("ingame_heartbeat", 0f, true);
        }
        else
        {
            SoundManager.Instance.StopSFX("ingame_heartbeat");
        }

        isHeartBeatSound = isOn;
    }

    /// <summary>
    /// Same pattern for the looping countdown tick.
    /// </summary>
    void SetTimeTickSound(bool isOn)
    {
        if (isOn && isTimeTickSound)
            return;

        if (isOn)
        {
            SoundManager.Instance.PlaySFX("std_ingame_timecount", 0f, true);
        }
        else
        {
            SoundManager.Instance.StopSFX("std_ingame_timecount");
        }

        isTimeTickSound = isOn;
    }

#region InGame Update
    /// <summary>
    /// Runs each frame. It handles the back key and starts the first online turn. On frames where
    /// this side may act, it also updates the zoom gauge, the time warning, the timeout end, the
    /// item buttons and the no-target end.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The back key does nothing while loading or while an interstitial plays.
            if(loadingTopPanel.activeInHierarchy || loadingPanel.activeInHierarchy || AdMobMediationManager.Instance.isPlayInterstitial)
            {
                return;
            }

            MultiRematchPopupDialogController rematchPopup = GameObject.FindObjectOfType<MultiRematchPopupDialogController>();
            PopupDialogController popDialog = GameObject.FindObjectOfType<PopupDialogController>();
            EquipmentViewContainer equipView = GameObject.FindObjectOfType<EquipmentViewContainer>();
            ChargeShopContainer chargeShop = GameObject.FindObjectOfType<ChargeShopContainer>();


            // Back closes the topmost thing in this order: rematch popup, dialog, shop, ability
            // help, equipment view. Otherwise it leaves the multi result, or in single and offline
            // games either leaves from a result screen or opens the exit dialog.
            if (rematchPopup != null)
            {
                rematchPopup.AndroidBackKey();
            }
            else if (popDialog != null)
            {
                popDialog.AndroidBackKey();
            }
            else if (chargeShop != null)
            {
                SoundManager.Instance.PlaySFX("sys_back_button");
                chargeShop.OnClose();
            }
            else if (equipView != null && equipView.abilityHelpInfoPopup.activeInHierarchy)
            {
                SoundManager.Instance.PlaySFX("sys_back_button");
                equipView.OnCloseAbilityInfoPopup();
            }
            else if (equipView != null)
            {
                SoundManager.Instance.PlaySFX("sys_back_button");
                equipView.OnClose();
            }
            else if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7 && multiResultContainer.GetComponent<MultiResultController>().CloseButton.activeInHierarchy == true)
            {
                SoundManager.Instance.PlaySFX("sys_back_button");
                this.OnResultConfirm();
            }
            else if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode ||
                GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage ||
                GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini ||
                GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
            {
                if (isGoMainLobby)
                    return;

                if (rushResultGroup.transform.FindChild("Buttons").gameObject.activeInHierarchy ||
                    stageSuccessResultGroup.transform.FindChild("Buttons").gameObject.activeInHierarchy ||
                    stageFailResultGroup.transform.FindChild("Buttons").gameObject.activeInHierarchy)
                {
                    OnExitButtonConfirm();
                    SoundManager.Instance.PlaySFX("sys_back_button");
                }
                else if (exitDialogObject == null && isGamePlaying)
                {
                    SoundManager.Instance.PlaySFX("sys_back_button");
                    OnExitButton();
                }
            }
        }

        // Once both sides have loaded, the first shooter starts Network_Wait. The flag is cleared,
        // so this happens only once.
        if (NetworkManager.Instance.isRivalLoadingComplete && this.isInitialize)
        {
            if(NetworkManager.Instance.isMyTurn)
            {
                StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
            }
            NetworkManager.Instance.isRivalLoadingComplete = false;
        }

        // Multi_1 to Multi_7 games skip the rest of Update while it is not our turn.
        if (NetworkManager.Instance.isMyTurn == false && GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
            return;

        // With progress at stage 0, the zoom gauge runs only in Single_Mini and OfflineBattle.
        if (Common.mainUserInfo.currentStageIndex != 0 || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini
            || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
        {
            if(GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle && NetworkManager.Instance.isMyTurn == false)
            {
                // In offline battles the gauge follows whoever is shooting.
                remainScopeTimeGameZoomUI.fillAmount = rivalPlayer.remainZoomTime / rivalPlayer.zoomTime;
            }
            else
            {
                remainScopeTimeGameZoomUI.fillAmount = mainPlayer.remainZoomTime / mainPlayer.zoomTime;
            }
            

            // Gauge value is remaining zoom time divided by total, so 1.5 of 3 seconds is 0.5.
            // Above half it is cyan with blinking off. On first dropping to half, the warning
            // starts blinking along with the heartbeat. Below 0.3 it turns red. The blink tween's
            // enabled flag marks that the warning has already started.
            if (remainScopeTimeGameZoomUI.fillAmount > 0.5f)
            {
                remainScopeTimeGameZoomUI.GetComponent<UISprite>().color = Color.cyan;
                warringAlertUI.GetComponent<TweenAlpha>().enabled = remainScopeTimeGameZoomUI.GetComponent<TweenAlpha>().enabled = false;
            }
            else if (remainScopeTimeGameZoomUI.fillAmount <= 0.5f && remainScopeTimeGameZoomUI.GetComponent<TweenAlpha>().enabled == false)
            {
                remainScopeTimeGameZoomUI.color = warringAlertUI.color = UIHelper.ColorPercentFromBinary(255, 175, 0, 255);

                UIHelper.ResetForwardTweener(warringAlertUI.gameObject, true);
                UIHelper.ResetForwardTweener(remainScopeTimeGameZoomUI.gameObject, true);
                warringAlertUI.gameObject.SetActive(true);

                if (stageController.stageEndState == StageEndState.NotYet)
                {
                    SetHeartHeatSound(true);
                }
            }
            else if (remainScopeTimeGameZoomUI.fillAmount < 0.3f && remainScopeTimeGameZoomUI.GetComponent<TweenAlpha>().enabled == true)
            {
                remainScopeTimeGameZoomUI.color = warringAlertUI.color = Color.red;
            }
        }
        else
        {
            remainScopeTimeGameZoomUI.GetComponent<TweenAlpha>().enabled = false;
        }


        // Below the stage's warning time the clock turns red, and it ticks while time remains and
        // the stage is still running.
        if (stageController.remainTime < stageController.waringRemainTime)
        {
            if (stageController.remainTime > 0 && stageController.stageEndState == StageEndState.NotYet)
            {
                SetTimeTickSound(true);
            }

            remainTimeLabel.color = Color.red;
            remainTimeLabel.effectColor = UIHelper.ColorPercentFromBinary(255, 0, 0, 20);
        }
        else
        {
            remainTimeLabel.color = Color.white;
            remainTimeLabel.effectColor = UIHelper.ColorPercentFromBinary(0, 0, 0, 20);
        }

        if (stageController.remainTime > 0)
        {
            remainTimeLabel.text = stageController.remainTime.ToString("00.00");
        }
        else
        {
            remainTimeLabel.text = "00.00";

            // Out of time in a running stage that has flagged isTimeOut: non-rush stages are
            // judged with CheckEndGame(true) first, then End starts.
            if (gameFlowState != InGameFlowState.End && stageController.stageEndState == StageEndState.NotYet && stageController.isTimeOut)
            {
                if (!stageController.stageData.isRushMode)
                {
                    stageController.CheckEndGame(true);
                }
                StartCoroutine(SetGameState(InGameFlowState.End));
            }
        }

        // Item buttons hide on the rival's turn while connected.
        if (NetworkManager.Instance.isConnected && NetworkManager.Instance.isMyTurn == false)
        {
            disableWindUseItemButton.gameObject.SetActive(false);
            zoomUseItemButton.gameObject.SetActive(false);
        }

        // The grid repositions every frame, so shown and hidden buttons close up.
        leftButtonsGrid.repositionNow = true;

        // Single modes end early when no targets remain while bullets are still left.
        if (stageController.isCheckNoTarget)
        {
            if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage ||
                GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode ||
                GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
            {
                if (stageController.stageEndState == StageEndState.NotYet && mainPlayer.equipGunController.remainBulletCount > 0 && stageController.CheckEndGame(false))
                {
                    StartCoroutine(SetGameState(InGameFlowState.End));
                }
            }
        }
    }

    /// <summary>
    /// Closes the emoticon picker after emoticonWaitingTime seconds. Inside FixedUpdate,
    /// Time.deltaTime returns the fixed step.
    /// </summary>
    void FixedUpdate()
    {
        if (emoticonGroups.activeInHierarchy)
        {
            emoticonTimer += Time.deltaTime;

            if (emoticonTimer > emoticonWaitingTime)
            {
                emoticonGroups.SetActive(false);
                emoticonTimer = 0;
            }
        }
    }

    /// <summary>
    /// Wind-cancel item: zeroes the wind for this shot, hides the wind display, uses up one item
    /// and saves; its button stays off until StageObjectResetPosition. With none left, control and
    /// the clock pause and a shop offer opens; cancelling resumes through OnViewBuyHelpItemCancel.
    /// </summary>
    public void OnUseNoWindItem()
    {
        if (isGameStart == false)
            return;

        if (Common.mainUserInfo.noWindItemCount > 0)
        {
            UIHelper.ResetForwardTweener(noWindItemEffect, true);
            noWindItemEffect.SetActive(true);
            windVector = Vector3.zero;
            windContainer.SetActive(false);

            Common.mainUserInfo.noWindItemCount--;
            Common.mainUserInfo.SaveData();
            ResetItemButtonsInfo();
            disableWindUseItemButton.GetComponent<UIButton>().isEnabled = false;

            SoundManager.Instance.PlaySFX("std_ingame_windbreak");
        }
        else
        {
            mainPlayer.isPlayerControl = false;
            stageController.isRemainTimeStop = true;
            PopupDialogController.Create(StringDatabase.GetString("UI_WindCancelItemBuy"), StringDatabase.GetString("UI_WindCancelItemBuyDesc"), PopupType.MB_OKCancle, this.gameObject, "OnViewBuyHelpItem", "OnViewBuyHelpItemCancel", string.Empty);
        }
    }

    /// <summary>
    /// Zoom item: moves every distance sign except End Wall, and every other stage child, with z' =
    /// z / 3 + 3.33. Positions are pulled toward z of about 5, the point this formula leaves
    /// unchanged, so 30 becomes 13.33. StageObjectResetPosition reverses the move at the next Wait
    /// or turn.
    /// </summary>
    public void OnUseZoomItem()
    {
        if (isGameStart == false)
            return;

        if (Common.mainUserInfo.zoomItemCount > 0)
        {
            UIHelper.ResetForwardTweener(zoomItemEffect, true);
            zoomItemEffect.SetActive(true);
            Common.mainUserInfo.zoomItemCount--;
            Common.mainUserInfo.SaveData();
            ResetItemButtonsInfo();

            Transform rootTrans = stageController.gameObject.transform.FindChild("MeterSign");
            if (rootTrans == null)
                rootTrans = stageController.gameObject.transform.FindChild("MeterSign (1)");

            foreach (Transform targetObject in rootTrans)
            {
                if (targetObject.name.Contains("End Wall"))
                    continue;
                targetObject.transform.position = new Vector3(targetObject.transform.position.x, targetObject.transform.position.y, targetObject.transform.position.z / 3 + 3.33f);
            }

            // Children whose names contain MeterSign are skipped because their signs were already
            // moved above.
            foreach (Transform targetObject in stageController.gameObject.transform)
            {
                if (targetObject.name.Contains("MeterSign") || targetObject.name.Contains("MeterSign (1)"))
                    continue;

                targetObject.transform.position = new Vector3(targetObject.transform.position.x, targetObject.transform.position.y, targetObject.transform.position.z / 3 + 3.33f);
            }

            stageController.ResetTargetBoardMovePosition();
            isUsedZoomItemInTurn = true;
            zoomUseItemButton.GetComponent<UIButton>().isEnabled = false;
            SoundManager.Instance.PlaySFX("std_ingame_windbreak");
        }
        else
        {
            mainPlayer.isPlayerControl = false;
            stageController.isRemainTimeStop = true;
            PopupDialogController.Create(StringDatabase.GetString("UI_ZoomItemBuy"), StringDatabase.GetString("UI_ZoomItemBuyDesc"), PopupType.MB_OKCancle, this.gameObject, "OnViewBuyHelpItem", "OnViewBuyHelpItemCancel", string.Empty);
        }
    }

    /// <summary>
    /// Undoes a zoom item with z = (z' - 3.33) × 3, so 13.33 goes back to 30, then re-enables both
    /// item buttons for the next shot.
    /// </summary>
    public void StageObjectResetPosition()
    {
        if (isUsedZoomItemInTurn)
        {
            Transform rootTrans = stageController.gameObject.transform.FindChild("MeterSign");
            if (rootTrans == null)
                rootTrans = stageController.gameObject.transform.FindChild("MeterSign (1)");
            foreach (Transform targetObject in rootTrans)
            {
                if (targetObject.name.Contains("End Wall"))
                    continue;

                targetObject.transform.position = new Vector3(targetObject.transform.position.x, targetObject.transform.position.y, (targetObject.transform.position.z - 3.33f) * 3);
            }

            foreach (Transform targetObject in stageController.gameObject.transform)
            {
                if (targetObject.name.Contains("MeterSign") || targetObject.name.Contains("MeterSign (1)"))
                    continue;

                targetObject.transform.position = new Vector3(targetObject.transform.position.x, targetObject.transform.position.y, (targetObject.transform.position.z - 3.33f) * 3);
            }

            stageController.ResetTargetBoardMovePosition();
            isUsedZoomItemInTurn = false;
        }

        isUsedZoomItemInTurn = false;
        isUsedNoWindItemInTurn = false;
        disableWindUseItemButton.GetComponent<UIButton>().isEnabled = true;
        zoomUseItemButton.GetComponent<UIButton>().isEnabled = true;
    }

    /// <summary>
    /// Fire-button handlers that forward to the main player.
    /// </summary>
    public void OnShoot()
    {
        mainPlayer.OnShoot();
    }

    public void OnZoomScope()
    {

    }

    void OnContiShoot(GameObject sender, bool state)
    {
        mainPlayer.OnContiShoot(state);
    }
#endregion

#region PopupView Funcntion 

    /// <summary>
    /// Sets the shot wind. With windMaxValue 0 there is no wind: the vector is zero, the display
    /// hides and EnvParticle stops drifting. Otherwise a zero argument means draw one at random and
    /// any other value is used as given. The arrow points along the wind, the label shows its
    /// strength to one decimal (2.46 becomes 2.5), and EnvParticle drifts with it.
    /// </summary>
    public void OnChangeWind(Vector3 makeWind)
    {
        if (windMaxValue == 0)
        {
            GameObject windEffect = GameObject.Find("EnvParticle");
            if (null != windEffect)
            {
                // Particle system modules are handles; setting their fields changes the particle
                // system directly, so nothing has to be written back.
                ParticleSystem.VelocityOverLifetimeModule vVelocity = windEffect.GetComponent<ParticleSystem>().velocityOverLifetime;
                vVelocity.y = vVelocity.x = 0;
            }

            windVector = Vector3.zero;
            windContainer.SetActive(false);
        }
        else
        {
            windContainer.SetActive(true);
            if (Vector3.zero == makeWind)
            {
                windVector = this.CreateWindVector(windMinValue, windMaxValue);
            }
            else
            {
                windVector = makeWind;
            }


            float angle = this.GetAngleFromVector(windVector);
            windContainer.transform.FindChild("WindDirArrow").transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
            windContainer.transform.FindChild("WindPowerLabel").GetComponent<UILabel>().text = windVector.magnitude.ToString("0.#");


            GameObject windEffect = GameObject.Find("EnvParticle");
            if (null != windEffect)
            {
                ParticleSystem.VelocityOverLifetimeModule vVelocity = windEffect.GetComponent<ParticleSystem>().velocityOverLifetime;
                vVelocity.x = windVector.x;
                vVelocity.y = windVector.y;
            }

            UIHelper.ResetForwardTweener(windContainer, true);
        }
    }

    /// <summary>
    /// Random wind with a strength between min and max. |y| is drawn no larger than |x|, so the
    /// direction stays within 45 degrees of the horizontal axis, and each sign is random. For
    /// example, (0.8, -0.3) normalizes to about (0.94, -0.35) and at strength 2 becomes (1.87,
    /// -0.70). Callers receive it as a Vector3 with z 0.
    /// </summary>
    Vector2 CreateWindVector(float min, float max)
    {
        float randX = Random.Range(0f, 1f);
        float randY = Random.Range(0f, randX);


        randX *= Random.Range(0f, 1f) > 0.5f ? -1f : 1f;
        randY *= Random.Range(0f, 1f) > 0.5f ? -1f : 1f;

        Vector2 returnVector = new Vector2(randX, randY);

        returnVector.Normalize();

        returnVector *= Random.Range(min, max);

        Debug.Log("WindDirection : " + returnVector);

        return returnVector;
    }

    /// <summary>
    /// Direction angle in degrees, from 0 to 360 counterclockwise from +x. The arccosine of the
    /// normalized x gives 0 to 180, and a negative y mirrors it. For example, (0.94, -0.35) gives
    /// about 20 degrees, which becomes 340.
    /// </summary>
    float GetAngleFromVector(Vector2 windVector)
    {
        float returnAngle = 0;

        windVector.Normalize();

        returnAngle = Mathf.Acos(windVector.x);

        returnAngle = returnAngle * Mathf.Rad2Deg;

        if (windVector.y < 0)
        {
            returnAngle = 360 - returnAngle;
        }

        Debug.Log("Wind Angle : " + returnAngle);

        return returnAngle;
    }

    /// <summary>
    /// Opens the equipment view on its HelpItem tab to buy items; a new GameObject named HelpItem
    /// selects that tab. Closing the view calls OnCloseChangeItem, which resumes control. It does
    /// nothing in the tutorial stage.
    /// </summary>
    public void OnViewBuyHelpItem()
    {
        if (Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
            return;
       
        GameObject confirmPopup = Instantiate(Common.ResourceLoad("Prefabs/UI/EquipmentViewContainer", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;
        confirmPopup.transform.localScale = new Vector3(0.935f, 0.935f, 1f);
        confirmPopup.transform.localPosition = Vector3.zero;
        confirmPopup.GetComponent<EquipmentViewContainer>().closeButton.SetActive(true);
        confirmPopup.GetComponent<EquipmentViewContainer>().guardBG.SetActive(true);
        confirmPopup.GetComponent<EquipmentViewContainer>().OnSelectedMainTab(new GameObject("HelpItem"));

        confirmPopup.GetComponent<EquipmentViewContainer>().UpdateUserCoin();
        confirmPopup.GetComponent<EquipmentViewContainer>().closeEventListener = this.gameObject;
        confirmPopup.GetComponent<EquipmentViewContainer>().closeEventListenerFuntion = "OnCloseChangeItem";
    }

    public void OnViewBuyHelpItemCancel()
    {
        mainPlayer.isPlayerControl = true;
        stageController.isRemainTimeStop = false;
    }

    /// <summary>
    /// Opens the equipment view mid-game. It pauses control (both shooters in offline battles) and
    /// the stage clock until OnCloseChangeItem.
    /// </summary>
    public void OnChangeItemButton()
    {
        if (Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
            return;

        GameObject confirmPopup = Instantiate(Common.ResourceLoad("Prefabs/UI/EquipmentViewContainer", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;
        confirmPopup.transform.localScale = new Vector3(0.935f, 0.935f, 1f);
        confirmPopup.transform.localPosition = Vector3.zero;
        confirmPopup.GetComponent<EquipmentViewContainer>().closeButton.SetActive(true);
        confirmPopup.GetComponent<EquipmentViewContainer>().guardBG.SetActive(true);
        confirmPopup.GetComponent<EquipmentViewContainer>().ResetMenu();
        confirmPopup.GetComponent<EquipmentViewContainer>().UpdateUserCoin();
        confirmPopup.GetComponent<EquipmentViewContainer>().closeEventListener = this.gameObject;
        confirmPopup.GetComponent<EquipmentViewContainer>().closeEventListenerFuntion = "OnCloseChangeItem";

        if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
        {
            mainPlayer.isPlayerControl = false;
            rivalPlayer.isPlayerControl = false;
        }
        else
        {
            mainPlayer.isPlayerControl = false;
        }
        stageController.isRemainTimeStop = true;
    }

    /// <summary>
    /// The equipment view has closed. Control and the clock resume, the shooters reload their gear,
    /// item counts refresh, the rival is told about the new weapon when connected, and the repair
    /// alert is updated.
    /// </summary>
    public void OnCloseChangeItem()
    {
        if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
        {
            rivalPlayer.isPlayerControl = true;
            mainPlayer.isPlayerControl = true;

            rivalPlayer.ResetPlayerItem();
            mainPlayer.ResetPlayerItem();
        }
        else
        {
            mainPlayer.ResetPlayerItem();
            mainPlayer.isPlayerControl = true;
        }
        stageController.isRemainTimeStop = false;

        disableWindUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
        disableWindUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();

        zoomUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
        zoomUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();

        if (NetworkManager.Instance.isConnected)
        {
            SendChangeWeapon();
        }

        CheckWeaponRepairAlert();
    }

    /// <summary>
    /// Opens the same view from the unlock badge. It does not pause control or the clock, and its
    /// close handler only reloads gear and labels.
    /// </summary>
    public void OnNewItemOpenButton()
    {
        if (Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
            return;

        GameObject confirmPopup = Instantiate(Common.ResourceLoad("Prefabs/UI/EquipmentViewContainer", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;
        confirmPopup.transform.localScale = new Vector3(0.935f, 0.935f, 1f);
        confirmPopup.transform.localPosition = Vector3.zero;
        confirmPopup.GetComponent<EquipmentViewContainer>().closeButton.SetActive(true);
        confirmPopup.GetComponent<EquipmentViewContainer>().guardBG.SetActive(true);
        confirmPopup.GetComponent<EquipmentViewContainer>().ResetMenu();
        confirmPopup.GetComponent<EquipmentViewContainer>().UpdateUserCoin();
        confirmPopup.GetComponent<EquipmentViewContainer>().closeEventListener = this.gameObject;
        confirmPopup.GetComponent<EquipmentViewContainer>().closeEventListenerFuntion = "OnCloseNewItemOpenButton";
    }
    public void OnCloseNewItemOpenButton()
    {
        mainPlayer.ResetPlayerItem();

        disableWindUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
        disableWindUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();

        zoomUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
        zoomUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();

        CheckWeaponRepairAlert();
    }

    /// <summary>
    /// Toggles the emoticon picker; FixedUpdate also closes it after a delay.
    /// </summary>
    public void OnEmoticonOpen()
    {
        emoticonGroups.SetActive(!emoticonGroups.activeInHierarchy);
    }

    /// <summary>
    /// Button names are the emoticon index. Our own emoticon shows in slot 0 and the rival's in
    /// slot 1.
    /// </summary>
    public void OnSelectedEmoticon(GameObject selectedButton)
    {
        int emoticonIndex = int.Parse(selectedButton.name);
        SendEmotionChat(emoticonIndex);

        multiTunbaseInfoTop.playerInfos[0].SetEmoticon(emoticonIndex);

        emoticonGroups.SetActive(!emoticonGroups.activeInHierarchy);
    }

#endregion

#region Debug Funcntion

    /// <summary>
    /// Shows or hides the debug panel.
    /// </summary>
    public void OnDebugButton()
    {
        debugButtonGroups.SetActive(!debugButtonGroups.activeInHierarchy);
    }

    /// <summary>
    /// Fills the debug labels. Percentages use "0%" (0.15 shows as 15%), and the wind bounds show
    /// one decimal.
    /// </summary>
    public void IntializeDebugInfo()
    {
        reloadSpeedValueLabel.text = mainPlayer.userInfo.GetAddReloadSpeed().ToString("0%");
        bulletSpeedValueLabel.text = mainPlayer.userInfo.GetAddBulletSpeed().ToString("0%");
        decWindPowerLabel.text = mainPlayer.userInfo.GetDecreaseWindPower().ToString("0%");
        windMinValueLabel.text = windMinValue.ToString("0.0");
        windMaxValueLabel.text = windMaxValue.ToString("0.0");
        attachWindLabel.text = Common.windPowerAdjustValue.ToString("0.000");
    }


    /// <summary>
    /// Each debug step reads its sign from a + in the button name; reload speed moves by 0.05 per
    /// press.
    /// </summary>
    public void OnReloadSpeedZoom(GameObject selectedButton)
    {
        RifleData equipRifleData = mainPlayer.userInfo.GetEquipRifleData();

        equipRifleData.reloadSpeed += selectedButton.name.Contains("+") ? 0.05f : -0.05f;

        reloadSpeedValueLabel.text = mainPlayer.userInfo.GetAddReloadSpeed().ToString("0%");
    }

    /// <summary>
    /// Bullet power moves in steps of 0.5.
    /// </summary>
    public void OnBulletFlySpeedZoom(GameObject selectedButton)
    {
        RifleData equipRifleData = mainPlayer.userInfo.GetEquipRifleData();

        equipRifleData.power += selectedButton.name.Contains("+") ? 0.5f : -0.5f;

        bulletSpeedValueLabel.text = mainPlayer.userInfo.GetAddBulletSpeed().ToString("0%");
    }

    /// <summary>
    /// Wind reduction moves in steps of 0.01.
    /// </summary>
    public void OnDecWindPower(GameObject selectedButton)
    {
        BulletData equipBulletData = mainPlayer.userInfo.GetEquipBulletDate();

        equipBulletData.decreaseWind += selectedButton.name.Contains("+") ? 0.01f : -0.01f;

        decWindPowerLabel.text = mainPlayer.userInfo.GetDecreaseWindPower().ToString("0%");
    }

    /// <summary>
    /// The wind minimum moves in steps of 0.1 and takes effect at the next generated wind.
    /// </summary>
    public void OnWindMin(GameObject selectedButton)
    {
        windMinValue += selectedButton.name.Contains("+") ? 0.1f : -0.1f;

        windMinValueLabel.text = windMinValue.ToString("0.0");
    }

    public void OnWindMax(GameObject selectedButton)
    {
        windMaxValue += selectedButton.name.Contains("+") ? 0.1f : -0.1f;

        windMaxValueLabel.text = windMaxValue.ToString("0.0");
    }

    /// <summary>
    /// Common.windPowerAdjustValue moves in steps of 0.001.
    /// </summary>
    public void OnAttachWind(GameObject selectedButton)
    {
        Common.windPowerAdjustValue += selectedButton.name.Contains("+") ? 0.001f : -0.001f;

        attachWindLabel.text = Common.windPowerAdjustValue.ToString("0.000");
    }


#endregion

#region 멀티 관련 통신 함수

    /// <summary>
    /// OK button of the rival-disconnect popup: marks the rival as gone and ends the match.
    /// OnDisconnectedRival already set the win before showing the popup.
    /// </summary>
    public void OnDisconnectRival()
    {
        isRivalDisConnected = true;
        StartCoroutine(SetGameState(InGameFlowState.Network_End));
    }

    /// <summary>
    /// Called by name from the turn timer panel, as set up in Initilaize. Only the online shooter
    /// handles it: control stops, a shoot-off timeout counts as a miss, the rival is told with
    /// TurnTimeOut and the timeout state runs. The rival's side runs OnTurnTimeOut when that packet
    /// arrives.
    /// </summary>
    public void OnMultiTurnTimeOut()
    {
        if (NetworkManager.Instance.isMyTurn && GameManager.Instance.gamePlayMode != GamePlayMode.OfflineBattle)
        {
            mainPlayer.isPlayerControl = mainPlayer.isTouchDragStart = false;

            if (NetworkManager.Instance.isDeathMatch)
            {
                NetworkManager.Instance.mainPlayerDMDist = float.MaxValue;
            }

            Packet_TurnTimeOut sendPacket = new Packet_TurnTimeOut();
            sendPacket.header = PacketHeader.TurnTimeOut.ToString();

            NetworkManager.Instance.SendPacket<Packet_TurnTimeOut>(sendPacket);
            StartCoroutine(SetGameState(InGameFlowState.Network_TurnTimeOut));
        }
    }

    /// <summary>
    /// Forces the stage to a judged end and shows the result.
    /// </summary>
    public void OnForceEndProcess()
    {
        stageController.CheckEndGame(true);
        StartCoroutine(SetGameState(InGameFlowState.End));
    }

    /// <summary>
    /// The rival has left. This is ignored in AI matches. Mid-match we are given the win and a
    /// popup leads to OnDisconnectRival; on the result screen only the rematch button is disabled.
    /// </summary>
    public void OnDisconnectedRival()
    {
        if (MultiAIManager.Instance.isMultiAIStart == true)
            return;

        if(gameFlowState != InGameFlowState.Network_End && multiResultContainer.activeInHierarchy == false)
        {
            NetworkManager.Instance.isMyWin = true;
            PopupDialogController.Create(StringDatabase.GetString("SYSTEM_MSG_Error"), StringDatabase.GetString("SYSTEM_MSG_DisconnectedRival"), PopupType.MB_OK, this.gameObject, "OnDisconnectRival", "OnCancel", string.Empty);
        }
        else if(gameFlowState == InGameFlowState.Network_End && multiResultContainer.activeInHierarchy == true && NetworkManager.Instance.isDisconnectedRival == true)
        {
            multiResultContainer.GetComponent<MultiResultController>().rematchButton.GetComponent<UIButton>().isEnabled = false;
            multiResultContainer.GetComponent<MultiResultController>().rematchButtonBG.applyGradient = false;
        }
    }

    /// <summary>
    /// Our own connection was lost; the popup's OK leaves the game the same way the exit dialog
    /// does.
    /// </summary>
    public void OnDisconnected()
    {
        PopupDialogController.Create(StringDatabase.GetString("SYSTEM_MSG_Error"),
                StringDatabase.GetString("SYSTEM_MSG_ConnectionClosed"), PopupType.MB_OK, this.gameObject, "OnExitButtonConfirm", "OnCancel", string.Empty);
    }

    /// <summary>
    /// Sends the turn's wind as invariant-culture strings, so a locale that uses a comma decimal
    /// still sends 1.5 rather than 1,5; the receiver parses with the same culture.
    /// </summary>
    public void SendStartWait(Vector3 windDirection)
    {
        Packet_StartWait sendPacket = new Packet_StartWait();
        sendPacket.header = PacketHeader.StartWait.ToString();
        sendPacket.windX = windDirection.x.ToString(CultureInfo.InvariantCulture);
        sendPacket.windY = windDirection.y.ToString(CultureInfo.InvariantCulture);
        sendPacket.windZ = windDirection.z.ToString(CultureInfo.InvariantCulture);

        NetworkManager.Instance.SendPacket<Packet_StartWait>(sendPacket);
    }

    /// <summary>
    /// On the non-shooting side, stores the received wind and starts Network_Wait, which applies
    /// it.
    /// </summary>
    public void OnRecvStartWait(string recvPacketStr)
    {
        Packet_StartWait resvPacket = JsonMapper.ToObject<Packet_StartWait>(recvPacketStr);

        netRivalWind.x = float.Parse(resvPacket.windX, CultureInfo.InvariantCulture);
        netRivalWind.y = float.Parse(resvPacket.windY, CultureInfo.InvariantCulture);
        netRivalWind.z = float.Parse(resvPacket.windZ, CultureInfo.InvariantCulture);

        StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
    }

    public void SendEquipWeapon()
    {
        Packet_EquipWeapon sendPacket = new Packet_EquipWeapon();
        sendPacket.header = PacketHeader.EquipWeapon.ToString();

        NetworkManager.Instance.SendPacket<Packet_EquipWeapon>(sendPacket);
    }

    /// <summary>
    /// The rival started equipping their weapon; the motion is played on the rival's model.
    /// </summary>
    public void OnRecvEquipWeapon(string recvPacketStr)
    {
        
        Packet_EquipWeapon resvPacket = JsonMapper.ToObject<Packet_EquipWeapon>(recvPacketStr);

        StartCoroutine(rivalPlayer.ForceEquipWeaponDirection());
    }

    public void SendEquipWeaponCancel()
    {
        Packet_EquipWeaponCancel sendPacket = new Packet_EquipWeaponCancel();
        sendPacket.header = PacketHeader.EquipWeaponCancel.ToString();

        NetworkManager.Instance.SendPacket<Packet_EquipWeaponCancel>(sendPacket);
    }

    /// <summary>
    /// The rival cancelled equipping; the cancel motion is played on their model.
    /// </summary>
    public void OnRecvEquipWeaponCancel(string recvPacketStr)
    {
        Packet_EquipWeaponCancel resvPacket = JsonMapper.ToObject<Packet_EquipWeaponCancel>(recvPacketStr);

        rivalPlayer.ForceEquipWeaponCancelDirection();
    }

    /// <summary>
    /// Aim updates are limited to one every 0.25 seconds. If the last one went out at 10.0, a call
    /// at 10.2 is dropped and one at 10.3 is sent.
    /// </summary>
    float lasSendMoveAimTime;
    public void SendMoveAim(Vector3 rotValue)
    {
        if (lasSendMoveAimTime + 0.25f >= Time.time)
        {
            return;
        }

        Packet_MoveAim sendPacket = new Packet_MoveAim();
        sendPacket.header = PacketHeader.MoveAim.ToString();
        sendPacket.rotX = rotValue.x.ToString(CultureInfo.InvariantCulture);
        sendPacket.rotY = rotValue.y.ToString(CultureInfo.InvariantCulture);
        sendPacket.rotZ = rotValue.z.ToString(CultureInfo.InvariantCulture);


        NetworkManager.Instance.SendPacket<Packet_MoveAim>(sendPacket);

        lasSendMoveAimTime = Time.time;
    }
    /// <summary>
    /// Applies the rival's aim rotation to their model.
    /// </summary>
    public void OnRecvMoveAim(string recvPacketStr)
    {
        Packet_MoveAim resvPacket = JsonMapper.ToObject<Packet_MoveAim>(recvPacketStr);

        Vector3 netArmRotValue = new Vector3(); 
        netArmRotValue.x = float.Parse(resvPacket.rotX, CultureInfo.InvariantCulture);
        netArmRotValue.y = float.Parse(resvPacket.rotY, CultureInfo.InvariantCulture);
        netArmRotValue.z = float.Parse(resvPacket.rotZ, CultureInfo.InvariantCulture);

        rivalPlayer.ForcePlayerRotation(netArmRotValue);
    }

    /// <summary>
    /// Set by OfflineBattleStopMoveTarget. Nothing here clears it, so that method acts only on its
    /// first call.
    /// </summary>
    bool isOfflineBattleMoveTargetReset = false;
    /// <summary>
    /// Sends our shot's final rotation and hit point; the rival replays the shot with ForceShoot.
    /// </summary>
    public void SendShootBullet(Vector3 rotValue, Vector3 hitPosition)
    {
        Packet_ShootBullet sendPacket = new Packet_ShootBullet();
        sendPacket.header = PacketHeader.ShootBullet.ToString();
        sendPacket.rotX = rotValue.x.ToString(CultureInfo.InvariantCulture);
        sendPacket.rotY = rotValue.y.ToString(CultureInfo.InvariantCulture);
        sendPacket.rotZ = rotValue.z.ToString(CultureInfo.InvariantCulture);

        sendPacket.hitX = hitPosition.x.ToString(CultureInfo.InvariantCulture);
        sendPacket.hitY = hitPosition.y.ToString(CultureInfo.InvariantCulture);
        sendPacket.hitZ = hitPosition.z.ToString(CultureInfo.InvariantCulture);

        NetworkManager.Instance.SendPacket<Packet_ShootBullet>(sendPacket);
    }
    public void OnRecvShootBullet(string recvPacketStr)
    {
        Packet_ShootBullet resvPacket = JsonMapper.ToObject<Packet_ShootBullet>(recvPacketStr);

        Vector3 netArmRotValue = new Vector3();
        netArmRotValue.x = float.Parse(resvPacket.rotX, CultureInfo.InvariantCulture);
        netArmRotValue.y = float.Parse(resvPacket.rotY, CultureInfo.InvariantCulture);
        netArmRotValue.z = float.Parse(resvPacket.rotZ, CultureInfo.InvariantCulture);

        Vector3 hitPosition = new Vector3();
        hitPosition.x = float.Parse(resvPacket.hitX, CultureInfo.InvariantCulture);
        hitPosition.y = float.Parse(resvPacket.hitY, CultureInfo.InvariantCulture);
        hitPosition.z = float.Parse(resvPacket.hitZ, CultureInfo.InvariantCulture);

        rivalPlayer.ForceShoot(netArmRotValue, hitPosition);
    }

    /// <summary>
    /// Sends our bullet, rifle and arm indexes after an equipment change. The receiver copies them
    /// into Common.rivalUserInfo and reloads the rival's gear.
    /// </summary>
    public void SendChangeWeapon()
    {
        Packet_ChangeWeapon sendPacket = new Packet_ChangeWeapon();
        sendPacket.header = PacketHeader.ChangeWeapon.ToString();
        sendPacket.bulletIndex = Common.mainUserInfo.currentBulletIndex;
        sendPacket.rifleIndex = Common.mainUserInfo.currentRiffleIndex;
        sendPacket.armIndex = Common.mainUserInfo.currentArmIndex;
        NetworkManager.Instance.SendPacket<Packet_ChangeWeapon>(sendPacket);
    }
    public void OnRecvChangeWeapon(string recvPacketStr)
    {
        Packet_ChangeWeapon resvPacket = JsonMapper.ToObject<Packet_ChangeWeapon>(recvPacketStr);

        Common.rivalUserInfo.currentRiffleIndex = resvPacket.rifleIndex;
        Common.rivalUserInfo.currentBulletIndex = resvPacket.bulletIndex;
        Common.rivalUserInfo.currentArmIndex = resvPacket.armIndex;
        rivalPlayer.ResetPlayerItem();
    }

    /// <summary>
    /// The rival's turn timed out. In the shoot-off it counts as their miss, and then the timeout
    /// state passes the turn.
    /// </summary>
    public void OnTurnTimeOut(string recvPacketStr)
    {
        if (NetworkManager.Instance.isDeathMatch)
        {
            NetworkManager.Instance.rivalPlayerDMDist = float.MaxValue;
        }
        StartCoroutine(SetGameState(InGameFlowState.Network_TurnTimeOut));
    }

    /// <summary>
    /// Sends the chosen emoticon index; the rival shows it in slot 1 through OnRecvEmoticonChat.
    /// </summary>
    public void SendEmotionChat(int emotionChat)
    {
        Packet_EmoticonChat sendPacket = new Packet_EmoticonChat();
        sendPacket.header = PacketHeader.EmoticonChat.ToString();
        sendPacket.emoticonIndex = emotionChat;
        NetworkManager.Instance.SendPacket<Packet_EmoticonChat>(sendPacket);

    }

    public void OnRecvEmoticonChat(string recvPacketStr)
    {
        Packet_EmoticonChat resvPacket = JsonMapper.ToObject<Packet_EmoticonChat>(recvPacketStr);
        multiTunbaseInfoTop.playerInfos[1].SetEmoticon(resvPacket.emoticonIndex);
    }
#endregion

    /// <summary>
    /// Shows the special-bullet panel only for a non-default bullet (index above 0) with stock
    /// left. The format "x#" prints a literal x before the number, so 12 shows as x12.
    /// </summary>
    public void RefreshBulletRemainCount()
    {
        if (Common.mainUserInfo.currentBulletIndex > 0 && Common.mainUserInfo.bulletCount[Common.mainUserInfo.currentBulletIndex] > 0)
        {
            bulletRemainCountGroup.gameObject.SetActive(true);
            bulletRemainCountGroup.transform.FindChild("BulletRemainCountLabel").GetComponent<UILabel>().text = Common.mainUserInfo.bulletCount[Common.mainUserInfo.currentBulletIndex].ToString("x#");
            bulletRemainCountGroup.transform.FindChild("BulletSprite").GetComponent<UISprite>().spriteName = GameDataBase.GetInstance().bulletDatase[Common.mainUserInfo.currentBulletIndex].prefName;
            bulletRemainCountGroup.transform.FindChild("BulletNameLabel").GetComponent<UILabel>().text = StringDatabase.GetString("BULLET_" + GameDataBase.GetInstance().bulletDatase[Common.mainUserInfo.currentBulletIndex].index);
        }
        else
        {
            bulletRemainCountGroup.gameObject.SetActive(false);
        }
    }
   
    /// <summary>
    /// Five-second notice that the rifle needs repair.
    /// </summary>
    IEnumerator RifleRepairNotice()
    {
        rifleRepairNoticeLabel.text = StringDatabase.GetString("UI_RepairRifleNoticeDesc");
        UIHelper.ResetForwardTweener(rifleRepairNoticeLabel.gameObject, true);
        rifleRepairNoticeLabel.gameObject.SetActive(true);

        yield return new WaitForSeconds(5);
        rifleRepairNoticeLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The completion notice names the diamond price if one was paid, otherwise the gold price, and
    /// then clears both.
    /// </summary>
    IEnumerator RifleRepairCompleteNotice()
    {
        string desc = string.Empty;

        if (rifleRepairDiaPrice > 0)
        {
            desc = string.Format(StringDatabase.GetString("UI_RifleRepairCompleteDiaNoticeDesc"), Assets.Scripts.Util.FMUtil.FormatComma(rifleRepairDiaPrice));
        }
        else if (rifleRepairGoldPrice > 0)
        {
            desc = string.Format(StringDatabase.GetString("UI_RifleRepairCompleteGoldNoticeDesc"), Assets.Scripts.Util.FMUtil.FormatComma(rifleRepairGoldPrice));
        }

        rifleRepairDiaPrice = 0;
        rifleRepairGoldPrice = 0;

        rifleRepairCompleteNoticeLabel.text = desc;
        UIHelper.ResetForwardTweener(rifleRepairCompleteNoticeLabel.gameObject, true);
        rifleRepairCompleteNoticeLabel.gameObject.SetActive(true);

        yield return new WaitForSeconds(5);
        rifleRepairCompleteNoticeLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Five-second notice that the default bullet was swapped in.
    /// </summary>
    IEnumerator ChangeDefaltBulletNotice()
    {
        changeDefaltBulletNoticeLabel.text = StringDatabase.GetString("UI_ChangeDefaltBulletNoticeDesc");
        UIHelper.ResetForwardTweener(changeDefaltBulletNoticeLabel.gameObject, true);
        changeDefaltBulletNoticeLabel.gameObject.SetActive(true);

        yield return new WaitForSeconds(5);
        changeDefaltBulletNoticeLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ignored while a purchase is in progress. Leaving the app during a Multi_1 to Multi_7 game
    /// leaves the room once and, before the result screen, shows the disconnect popup. In single
    /// modes, leaving opens the exit dialog, which pauses the game, hides the zoom gauge and calls
    /// mainPlayer.SetWaitPosition.
    /// </summary>
    void OnApplicationPause(bool flag)
    {
        if (GameManager.Instance.isPurchasing) return;

        if (isMultiPauseLeaveRoom == false && flag == true
           && GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
        {
            isMultiPauseLeaveRoom = true;
            NetworkManager.Instance.LeaveRoom();

            if (multiResultContainer.activeInHierarchy == false)
            {
                OnDisconnected();
            }
            return;
        }

        if (flag == true)
        {
            if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage ||
                GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode ||
                GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
            {
                OnExitButton();
                remainScopeTimeGameZoomUI.gameObject.SetActive(false);
                mainPlayer.SetWaitPosition();
            }
        }
    }

    /// <summary>
    /// Opens the diamond shop from the not-enough-cash popup and takes control away; Update lets
    /// the back key close it.
    /// </summary>
    public void OnMoveCharge()
    {
        GameObject chargeShopContainerObject = Instantiate(Common.ResourceLoad("Prefabs/UI/ChargeShopContainer", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;
        chargeShopContainerObject.transform.localScale = new Vector3(0.935f, 0.935f, 1f);
        chargeShopContainerObject.transform.localPosition = Vector3.zero;

        chargeShopContainerObject.GetComponent<ChargeShopContainer>().SetShopData(ShopData.ChargeType._Dia, null, string.Empty, true);

        mainPlayer.isPlayerControl = false;
    }

    /// <summary>
    /// Opens the store page address kept in the game database.
    /// </summary>
    public void OnReviewWrite()
    {
        Application.OpenURL(GameDataBase.GetInstance().marketUrl);
    }

    /// <summary>
    /// Saves only when the game service is connected. A result save shows the overlay and ends in
    /// EndMultiResultCloudSave's popup; the entry-fee save passes no callback.
    /// </summary>
    public void StartMultiResultCloudSave(bool isResult)
    {
        if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
			if (isResult)
			{
				loadingTopPanel.SetActive(isResult);
				GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "EndMultiResultCloudSave", true);
			}
			else
			{
				GameCloudSaveManager.Instance.SaveToCloud(null, string.Empty, true);
			}
        }
    }

    /// <summary>
    /// Hides the overlay and shows the save result text.
    /// </summary>
    public void EndMultiResultCloudSave(string endCloudSaveResultDesc)
    {
        loadingTopPanel.SetActive(false);
        PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), endCloudSaveResultDesc, PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty);
    }

    /// <summary>
    /// Keeps the repair alert in line with the rifle. It is hidden when the database durability is
    /// 0 or less, or when the user's rifle still has durability left. It is shown when a rifle with
    /// positive database durability has worn down to 0. The activeInHierarchy checks change it only
    /// when needed.
    /// </summary>
    public void CheckWeaponRepairAlert()
    {
        RifleData rifleData = GameDataBase.GetInstance().GetRifleData(Common.mainUserInfo.currentRiffleIndex);

        if (rifleData.durability <= 0 && weaponRepairAlert.activeInHierarchy)
        {
            Common.InGmaeManager.weaponRepairAlert.SetActive(false);
        }
        else if (rifleData.durability > 0 && Common.mainUserInfo.riffleDurability[Common.mainUserInfo.currentRiffleIndex] > 0 && weaponRepairAlert.activeInHierarchy)
        {
            Common.InGmaeManager.weaponRepairAlert.SetActive(false);
        }
        else if (rifleData.durability > 0 && Common.mainUserInfo.riffleDurability[Common.mainUserInfo.currentRiffleIndex] <= 0 && !weaponRepairAlert.activeInHierarchy)
        {
            Common.InGmaeManager.weaponRepairAlert.SetActive(true);
        }
    }

    /// <summary>
    /// AI reaction after 2 seconds: a score under 10 picks emoticon 4 or 5, otherwise 1 or 3, shown
    /// in the rival's slot.
    /// </summary>
    IEnumerator SetAIEmotion(int point)
    {
        int beforeTargeNo = MultiAIManager.Instance.GetTargetNo();

        int emoticonIndex = 1;

        if (point < 10)
        {
            if (Random.Range(0, 2) == 0)
                emoticonIndex = 4;
            else
                emoticonIndex = 5;
        }
        else
        {
            if (Random.Range(0, 2) == 0)
                emoticonIndex = 1;
            else
                emoticonIndex = 3;
        }


        yield return new WaitForSeconds(2f);

        multiTunbaseInfoTop.playerInfos[1].SetEmoticon(emoticonIndex);
    }

    /// <summary>
    /// Restarts the tweens of both battle targets, only on the first call.
    /// </summary>
    void OfflineBattleStopMoveTarget()
    {
        if (isOfflineBattleMoveTargetReset)
            return;

        isOfflineBattleMoveTargetReset = true;

        UIHelper.ResetForwardTweener(stageController.gameObject.transform.FindChild("NormalCircleTarget_My").gameObject, true);
        UIHelper.ResetForwardTweener(stageController.gameObject.transform.FindChild("NormalCircleTarget_Rival").gameObject, true);
    }

    /// <summary>
    /// First step of the rematch handshake. It asks the rival once, disables our rematch button and
    /// waits in a popup whose cancel calls SendMultiRematchRequestCancel. It acts only after a live
    /// Multi_1 to Multi_7 match, with the rival still present and no request pending in either
    /// direction.
    /// </summary>
    public void SendMultiRematchRequest()
    {

        if (NetworkManager.Instance.isDisconnectedRival == false && isSendMultiRematchRequest == false && isRecMultiRematchRequest == false && isGamePlaying == false
                && GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
        {
            multiResultContainer.GetComponent<MultiResultController>().rematchButton.GetComponent<UIButton>().isEnabled = false;
            multiResultContainer.GetComponent<MultiResultController>().rematchButtonBG.applyGradient = false;

            isSendMultiRematchRequest = true;
            Packet_RematchRequest sendPacket = new Packet_RematchRequest();
            sendPacket.header = PacketHeader.RematchRequest.ToString();
            NetworkManager.Instance.SendPacket<Packet_RematchRequest>(sendPacket);

            MultiRematchPopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_MultiRematchRequest"), 
                MultiRematchPopupType.MB_Cancle, this.gameObject, string.Empty, "SendMultiRematchRequestCancel", true);
        }
    }

    /// <summary>
    /// Withdraws our pending request; the rival's RecvMultiRematchRequestCancel closes their
    /// prompt.
    /// </summary>
    public void SendMultiRematchRequestCancel()
    {
        if (NetworkManager.Instance.isDisconnectedRival == false && isSendMultiRematchRequest == true && isRecMultiRematchRequest == false && isGamePlaying == false
               && GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
        {
            isSendMultiRematchRequest = false;
            Packet_RematchRequestCancel sendPacket = new Packet_RematchRequestCancel();
            sendPacket.header = PacketHeader.RematchRequestCancel.ToString();
            NetworkManager.Instance.SendPacket<Packet_RematchRequestCancel>(sendPacket);
        }
    }

    /// <summary>
    /// Accept button of the rival-request popup. If the rival has already left, the popups close
    /// and a cancel notice appears. Otherwise RematchAccept is sent and the overlay waits for the
    /// requester's RematchStart.
    /// </summary>
    public void SendMultiRematchAccept()
    {
        if (NetworkManager.Instance.isDisconnectedRival == true)
        {
            PopupDialogController popDialog = GameObject.FindObjectOfType<PopupDialogController>();
            MultiRematchPopupDialogController rematchPopup = GameObject.FindObjectOfType<MultiRematchPopupDialogController>();

            if(popDialog != null)
            {
                Destroy(popDialog.gameObject);
            }

            if (rematchPopup != null)
            {
                Destroy(rematchPopup.gameObject);
            }

            isSendMultiRematchRequest = false;
            PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_MultiRematchCancel"), PopupType.MB_OK, this.gameObject, string.Empty, string.Empty, string.Empty);
        }
        else if (NetworkManager.Instance.isDisconnectedRival == false && isSendMultiRematchRequest == false && isRecMultiRematchRequest == true && isGamePlaying == false
               && GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
        {
            Packet_RematchAccept sendPacket = new Packet_RematchAccept();
            sendPacket.header = PacketHeader.RematchAccept.ToString();
            NetworkManager.Instance.SendPacket<Packet_RematchAccept>(sendPacket);

            loadingTopPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Declines the rival's request, tells them with RematchCancel and resets both flags.
    /// </summary>
    public void SendMultiRematchCancel()
    {
        if (isSendMultiRematchRequest == false && isRecMultiRematchRequest == true && isGamePlaying == false
               && GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
        {
            Packet_RematchCancel sendPacket = new Packet_RematchCancel();
            sendPacket.header = PacketHeader.RematchCancel.ToString();
            NetworkManager.Instance.SendPacket<Packet_RematchCancel>(sendPacket);

            isSendMultiRematchRequest = false;
            isRecMultiRematchRequest = false;
        }

    }

    /// <summary>
    /// The rival asked for a rematch. If we had also asked, our waiting popup closes and our
    /// request is dropped, so this side becomes the one answering. The accept/decline popup calls
    /// SendMultiRematchAccept or SendMultiRematchCancel.
    /// </summary>
    public void RecvMultiRematchRequest(string recvPacketStr)
    {
        if (loadingTopPanel.activeInHierarchy)
        {
            loadingTopPanel.SetActive(false);
        }

        if (isRecMultiRematchRequest == false && isGamePlaying == false 
            && GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
        {
            
            multiResultContainer.GetComponent<MultiResultController>().rematchButton.GetComponent<UIButton>().isEnabled = false;
            multiResultContainer.GetComponent<MultiResultController>().rematchButtonBG.applyGradient = false;

            if (isSendMultiRematchRequest)
            {
                PopupDialogController popDialog = GameObject.FindObjectOfType<PopupDialogController>();
                MultiRematchPopupDialogController rematchPopup = GameObject.FindObjectOfType<MultiRematchPopupDialogController>();

                if (popDialog != null)
                {
                    Destroy(popDialog.gameObject);
                }

                if (rematchPopup != null)
                {
                    Destroy(rematchPopup.gameObject);
                }

                isSendMultiRematchRequest = false;
            }

            isRecMultiRematchRequest = true;

            MultiRematchPopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_MultiRematchWating"), 
                MultiRematchPopupType.MB_OKCancle, this.gameObject, "SendMultiRematchAccept", "SendMultiRematchCancel", true);
        }
    }

    /// <summary>
    /// The rival withdrew its request; our prompt closes and a notice appears.
    /// </summary>
    public void RecvMultiRematchRequestCancel(string recvPacketStr)
    {
        if (loadingTopPanel.activeInHierarchy)
        {
            loadingTopPanel.SetActive(false);
        }

        if (isRecMultiRematchRequest == true && isGamePlaying == false
            && GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
        {
            PopupDialogController popDialog = GameObject.FindObjectOfType<PopupDialogController>();
            MultiRematchPopupDialogController rematchPopup = GameObject.FindObjectOfType<MultiRematchPopupDialogController>();

            if (popDialog != null)
            {
                Destroy(popDialog.gameObject);
            }

            if (rematchPopup != null)
            {
                Destroy(rematchPopup.gameObject);
            }

            PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_MultiRematchCancel"), PopupType.MB_OK, this.gameObject, string.Empty, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Our request was accepted: the popups close and the rematch starts through
    /// SendOnMultiRematch.
    /// </summary>
    public void RecvMultiRematchAccept(string recvPacketStr)
    {
        if (loadingTopPanel.activeInHierarchy)
        {
            loadingTopPanel.SetActive(false);
        }

        if (isSendMultiRematchRequest == true && isGamePlaying == false
            && GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
        {
            PopupDialogController popDialog = GameObject.FindObjectOfType<PopupDialogController>();
            MultiRematchPopupDialogController rematchPopup = GameObject.FindObjectOfType<MultiRematchPopupDialogController>();

            if (popDialog != null)
            {
                Destroy(popDialog.gameObject);
            }

            if (rematchPopup != null)
            {
                Destroy(rematchPopup.gameObject);
            }
            SendOnMultiRematch();
        }
    }

    /// <summary>
    /// Our request was declined; our waiting popup closes and a notice appears.
    /// </summary>
    public void RecvMultiRematchCancel(string recvPacketStr)
    {
        if (loadingTopPanel.activeInHierarchy)
        {
            loadingTopPanel.SetActive(false);
        }

        if (isSendMultiRematchRequest == true && isGamePlaying == false
            && GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_7)
        {
            PopupDialogController popDialog = GameObject.FindObjectOfType<PopupDialogController>();
            MultiRematchPopupDialogController rematchPopup = GameObject.FindObjectOfType<MultiRematchPopupDialogController>();

            if (popDialog != null)
            {
                Destroy(popDialog.gameObject);
            }

            if (rematchPopup != null)
            {
                Destroy(rematchPopup.gameObject);
            }

            isSendMultiRematchRequest = false;
            PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_MultiRematchCancel"), PopupType.MB_OK, this.gameObject, string.Empty, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Tells the accepting side to start, then resets locally, so both sides reach OnMultiRematch.
    /// </summary>
    public void SendOnMultiRematch()
    {
        Packet_RematchStart sendPacket = new Packet_RematchStart();
        sendPacket.header = PacketHeader.RematchStart.ToString();
        NetworkManager.Instance.SendPacket<Packet_RematchStart>(sendPacket);

        OnMultiRematch();
    }

    public void RecvOnMultiRematch(string recvPacketStr)
    {
        OnMultiRematch();
    }

    /// <summary>
    /// Resets match state on this side: turns, sets, scores, the three set results (-1 for
    /// unplayed), the shoot-off flag and distances, and the result and top panels. MultiRematch
    /// then reruns the setup.
    /// </summary>
    public void OnMultiRematch()
    {
        if (loadingTopPanel.activeInHierarchy == false)
        {
            loadingTopPanel.SetActive(true);
        }

        isGameStart = false;
        NetworkManager.Instance.isMyWin = false;
        NetworkManager.Instance.turnCount = 0;
        NetworkManager.Instance.setTurn = 0;

        NetworkManager.Instance.ResetScore();

        for (int i = 0; i < 3; i++)
        {
            NetworkManager.Instance.turnWinInfo[i] = -1;
        }

        NetworkManager.Instance.isDeathMatch = false;
        NetworkManager.Instance.mainPlayerDMDist = NetworkManager.Instance.rivalPlayerDMDist = -1;

        multiResultContainer.GetComponent<MultiResultController>().Reset();
        multiResultContainer.SetActive(false);

        multiTunbaseInfoTop.Initialize();
   
        multiTunbaseInfoTop.ResetScore(false, 0);
        multiTunbaseInfoTop.ResetScore(true, 0);
        multiTunbaseInfoTop.ResetShootOfValue(false);
        multiTunbaseInfoTop.ResetShootOfValue(true);
        multiTunbaseInfoTop.ResetTimmer(false);
        multiTunbaseInfoTop.ResetTimmer(true);

        StartCoroutine(MultiRematch());
    }

    /// <summary>
    /// Runs in half-second steps: Initilaize first (handlers, stage, shooters), then the Initilaize
    /// state of the game flow.
    /// </summary>
    IEnumerator MultiRematch()
    {
        yield return new WaitForSeconds(0.5f);

        StartCoroutine(Initilaize());

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(SetGameState(InGameFlowState.Initilaize));
    }
}
