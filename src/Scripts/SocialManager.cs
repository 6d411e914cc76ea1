/*
 * Keeps a fixed table of achievements and three leaderboards, and reports the player's progress to
 * a game-service layer through UM_GameServiceManager. Callers get the single instance through
 * Instance, then call Initialize, which builds the achievement dictionary and registers every
 * achievement and leaderboard in UltimateMobileSettings. When the service reports loaded
 * achievement info, the stored progress marks entries complete once. After that,
 * UpdateAchievementDatas checks each entry against Common.mainUserInfo, and UpdateLeaderBoard
 * submits a score for the mode just played. Both update methods do nothing unless the service is
 * connected, and the dictionary stays null until Initialize runs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SocialManager : MonoBehaviour
{
    #region SocialAchievementType, SocialAchievementData

    /// <summary>
    /// Size follows the seven real kinds and is only the default of
    /// SocialAchievementData.achievementType before its constructor overwrites it; UpdateDataValue
    /// has no case for it, so such an entry would never unlock.
    /// </summary>
    public enum SocialAchievementType
    {
        Level,
        StageClear,
        BronzeMedal,
        SilverMedal,
        GoldMedal,
        FirstStagePoint,
        FirstMissShot,

        Size,
    }

    /// <summary>
    /// One achievement: its kind, the threshold that completes it, the ids given to the settings,
    /// and whether it is already done for this session.
    /// </summary>
    public class SocialAchievementData
    {
        #region Field
        /// <summary>
        /// Also used as the dictionary key in Initialize and as the id passed to UnlockAchievement
        /// and GetAchievementProgressInSteps.
        /// </summary>
        public string achievementId;
        public string iOSId;
        public string androidId;
        /// <summary>
        /// The only constructor always sets this, so the Size default is never seen on a built
        /// entry.
        /// </summary>
        public SocialAchievementType achievementType = SocialAchievementType.Size;

        /// <summary>
        /// Inclusive threshold compared with &gt;= against a user value; the FirstMissShot kind
        /// ignores it.
        /// </summary>
        public int completeValue;
        /// <summary>
        /// Set by UpdateDataValue when the threshold is met, or by the sync handler from stored
        /// service progress; while true, UpdateDataValue returns at once.
        /// </summary>
        public bool isComplete;
        #endregion

        #region Constructor
        public SocialAchievementData(SocialAchievementType achievementType, string achievementId,
            string iOSId, string androidId, int completeValue)
        {
            this.achievementType = achievementType;
            this.achievementId = achievementId;
            this.iOSId = iOSId;
            this.androidId = androidId;
            this.completeValue = completeValue;
        }
        #endregion

        #region Method
        /// <summary>
        /// Reads the current user, derives one number or flag for this entry's kind, and unlocks
        /// the achievement the first time that value reaches completeValue.
        /// </summary>
        public void UpdateDataValue()
        {
            //If already completed, skip
            if (isComplete)
                return;

            // With no user loaded nothing is checked and isComplete stays false, so a later call
            // can still unlock.
            UserInfo userInfo = Common.mainUserInfo;
            if (userInfo == null)
                return;
            // tempValue counts medals only for the three medal kinds; the other kinds compare a
            // user field directly.
            bool isUpdate = false;
            int tempValue = 0;

            switch (achievementType)
            {
                case SocialAchievementType.Level:
                    if (userInfo.level >= completeValue)
                        isUpdate = true;
                    break;

                case SocialAchievementType.StageClear:
                    if (userInfo.currentStageIndex >= completeValue)
                        isUpdate = true;
                    break;

                // Counts stages holding bronze or better, since silver and gold also add one. For
                // example, medals Gold, Silver, Bronze give 3 here; any other value adds nothing.
                case SocialAchievementType.BronzeMedal:
                    for (int i = 0; i < userInfo.currentMedalTypes.Length; i++)
                    {
                        if (userInfo.currentMedalTypes[i] == MedalType.BronzeMedal)
                            tempValue += 1;
                        else if (userInfo.currentMedalTypes[i] == MedalType.SilverMedal)
                            tempValue += 1;
                        else if (userInfo.currentMedalTypes[i] == MedalType.GoldMedal)
                            tempValue += 1;
                    }

                    if (tempValue >= completeValue)
                        isUpdate = true;

                    break;

                // Counts silver or better; with the same Gold, Silver, Bronze medals this gives 2.
                case SocialAchievementType.SilverMedal:
                    for (int i = 0; i < userInfo.currentMedalTypes.Length; i++)
                    {
                        if (userInfo.currentMedalTypes[i] == MedalType.SilverMedal)
                            tempValue += 1;
                        else if (userInfo.currentMedalTypes[i] == MedalType.GoldMedal)
                            tempValue += 1;
                    }

                    if (tempValue >= completeValue)
                        isUpdate = true;

                    break;

                // Counts gold only; the same medals give 1. A gold medal therefore counts toward
                // all three medal ladders at once.
                case SocialAchievementType.GoldMedal:
                    for (int i = 0; i < userInfo.currentMedalTypes.Length; i++)
                    {
                        if (userInfo.currentMedalTypes[i] == MedalType.GoldMedal)
                            tempValue += 1;
                    }

                    if (tempValue >= completeValue)
                        isUpdate = true;

                    break;

                case SocialAchievementType.FirstStagePoint:
                    if (userInfo.firstStagePoint >= completeValue)
                        isUpdate = true;
                    break;

                // Only the flag matters here; the registered completeValue of 0 is never read.
                case SocialAchievementType.FirstMissShot:
                    if (userInfo.firstMissShot)
                        isUpdate = true;
                    break;
            }

            // Unlocking passes the logical achievementId, which Initialize registered in the
            // settings together with the platform ids.
            if (isUpdate)
            {
                isComplete = true;
                UM_GameServiceManager.Instance.UnlockAchievement(achievementId);
            }
        }
        #endregion
    }
    #endregion

    #region Single-Tone
    /// <summary>
    /// Holds the lazily created instance; Instance is the only place shown that assigns it.
    /// </summary>
    private static SocialManager _instance;

    /// <summary>
    /// On first access this creates a new GameObject with the component and keeps it across scene
    /// loads. AddComponent runs Awake before the getter returns, so the event subscription is in
    /// place by the time a caller can reach Initialize.
    /// </summary>
    public static SocialManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("SocialManager");
                _instance = obj.AddComponent<SocialManager>();
                DontDestroyOnLoad(obj);
            }
            return _instance;
        }
    }
    #endregion

    #region Field
    /// <summary>
    /// Becomes true after the first successful achievement-info load, so later loads no longer
    /// overwrite isComplete.
    /// </summary>
    public bool isAchievemnetSync = false;

    /// <summary>
    /// Keyed by achievementId; null until Initialize builds it.
    /// </summary>
    Dictionary<string, SocialAchievementData> socialAchievementDatas;
    #endregion

    #region Method

    #region Initialize
    /// <summary>
    /// Subscribing here, not in Initialize, means the handler is attached once per component even
    /// if Initialize is called again.
    /// </summary>
    void Awake()
    {
        UM_GameServiceManager.ActionAchievementsInfoLoaded += ActionLoadAchievementsInfo;
    }

    /// <summary>
    /// Rebuilds the dictionary from scratch, then replaces the settings' achievement and
    /// leaderboard lists. Call it before UpdateAchievementDatas or before the service loads
    /// achievement info, because both walk the dictionary.
    /// </summary>
    public void Initialize()
    {
        //-- Create SocialAchievement Contents --//
        socialAchievementDatas = new Dictionary<string, SocialAchievementData>();

        // Level
        socialAchievementDatas.Add("Level10", new SocialAchievementData(SocialAchievementType.Level, "Level10",
            "CgkIl8Lwxa8eEAIQIQ", "CgkIl8Lwxa8eEAIQIQ", 10));
        // Each key repeats the achievementId given to the constructor. Dictionary.Add throws on a
        // repeated key, so a new entry needs a name not used above.
        socialAchievementDatas.Add("Level20", new SocialAchievementData(SocialAchievementType.Level, "Level20",
            "CgkIl8Lwxa8eEAIQIg", "CgkIl8Lwxa8eEAIQIg", 20));
        socialAchievementDatas.Add("Level30", new SocialAchievementData(SocialAchievementType.Level, "Level30",
            "CgkIl8Lwxa8eEAIQIw", "CgkIl8Lwxa8eEAIQIw", 30));
        socialAchievementDatas.Add("Level40", new SocialAchievementData(SocialAchievementType.Level, "Level40",
            "CgkIl8Lwxa8eEAIQJA", "CgkIl8Lwxa8eEAIQJA", 40));
        socialAchievementDatas.Add("Level50", new SocialAchievementData(SocialAchievementType.Level, "Level50",
            "CgkIl8Lwxa8eEAIQJQ", "CgkIl8Lwxa8eEAIQJQ", 50));
        socialAchievementDatas.Add("Level60", new SocialAchievementData(SocialAchievementType.Level, "Level60",
            "CgkIl8Lwxa8eEAIQJg", "CgkIl8Lwxa8eEAIQJg", 60));
        socialAchievementDatas.Add("Level70", new SocialAchievementData(SocialAchievementType.Level, "Level70",
            "CgkIl8Lwxa8eEAIQJw", "CgkIl8Lwxa8eEAIQJw", 70));
        socialAchievementDatas.Add("Level80", new SocialAchievementData(SocialAchievementType.Level, "Level80",
            "CgkIl8Lwxa8eEAIQKA", "CgkIl8Lwxa8eEAIQKA", 80));

        // Stage Clear
        socialAchievementDatas.Add("StageClear100", new SocialAchievementData(SocialAchievementType.StageClear,
            "StageClear100", "CgkIl8Lwxa8eEAIQAA", "CgkIl8Lwxa8eEAIQAA", 100));
        socialAchievementDatas.Add("StageClear200", new SocialAchievementData(SocialAchievementType.StageClear,
            "StageClear200", "CgkIl8Lwxa8eEAIQAQ", "CgkIl8Lwxa8eEAIQAQ", 200));
        socialAchievementDatas.Add("StageClear300", new SocialAchievementData(SocialAchievementType.StageClear,
            "StageClear300", "CgkIl8Lwxa8eEAIQAg", "CgkIl8Lwxa8eEAIQAg", 300));

        // Bronze
        socialAchievementDatas.Add("BronzeMedal1", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal1", "CgkIl8Lwxa8eEAIQFw", "CgkIl8Lwxa8eEAIQFw", 1));
        // Medal tiers run 1, 10, 20, 50, 80, 100, 150, 200, 250, 300. Each tier is checked
        // separately, so one update with 12 bronze-or-better medals unlocks both BronzeMedal1 and
        // BronzeMedal10.
        socialAchievementDatas.Add("BronzeMedal10", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal10", "CgkIl8Lwxa8eEAIQGA", "CgkIl8Lwxa8eEAIQGA", 10));
        socialAchievementDatas.Add("BronzeMedal20", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal20", "CgkIl8Lwxa8eEAIQGQ", "CgkIl8Lwxa8eEAIQGQ", 20));
        socialAchievementDatas.Add("BronzeMedal50", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal50", "CgkIl8Lwxa8eEAIQGg", "CgkIl8Lwxa8eEAIQGg", 50));
        socialAchievementDatas.Add("BronzeMedal80", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal80", "CgkIl8Lwxa8eEAIQGw", "CgkIl8Lwxa8eEAIQGw", 80));
        socialAchievementDatas.Add("BronzeMedal100", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal100", "CgkIl8Lwxa8eEAIQHA", "CgkIl8Lwxa8eEAIQHA", 100));
        socialAchievementDatas.Add("BronzeMedal150", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal150", "CgkIl8Lwxa8eEAIQHQ", "CgkIl8Lwxa8eEAIQHQ", 150));
        socialAchievementDatas.Add("BronzeMedal200", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal200", "CgkIl8Lwxa8eEAIQHg", "CgkIl8Lwxa8eEAIQHg", 200));
        socialAchievementDatas.Add("BronzeMedal250", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal250", "CgkIl8Lwxa8eEAIQHw", "CgkIl8Lwxa8eEAIQHw", 250));
        socialAchievementDatas.Add("BronzeMedal300", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal300", "CgkIl8Lwxa8eEAIQIA", "CgkIl8Lwxa8eEAIQIA", 300));

        // Silver
        socialAchievementDatas.Add("SilverMedal1", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal1", "CgkIl8Lwxa8eEAIQDQ", "CgkIl8Lwxa8eEAIQDQ", 1));
        socialAchievementDatas.Add("SilverMedal10", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal10", "CgkIl8Lwxa8eEAIQDg", "CgkIl8Lwxa8eEAIQDg", 10));
        socialAchievementDatas.Add("SilverMedal20", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal20", "CgkIl8Lwxa8eEAIQDw", "CgkIl8Lwxa8eEAIQDw", 20));
        socialAchievementDatas.Add("SilverMedal50", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal50", "CgkIl8Lwxa8eEAIQEA", "CgkIl8Lwxa8eEAIQEA", 50));
        socialAchievementDatas.Add("SilverMedal80", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal80", "CgkIl8Lwxa8eEAIQEQ", "CgkIl8Lwxa8eEAIQEQ", 80));
        socialAchievementDatas.Add("SilverMedal100", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal100", "CgkIl8Lwxa8eEAIQEg", "CgkIl8Lwxa8eEAIQEg", 100));
        socialAchievementDatas.Add("SilverMedal150", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal150", "CgkIl8Lwxa8eEAIQEw", "CgkIl8Lwxa8eEAIQEw", 150));
        socialAchievementDatas.Add("SilverMedal200", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal200", "CgkIl8Lwxa8eEAIQFA", "CgkIl8Lwxa8eEAIQFA", 200));
        socialAchievementDatas.Add("SilverMedal250", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal250", "CgkIl8Lwxa8eEAIQFQ", "CgkIl8Lwxa8eEAIQFQ", 250));
        socialAchievementDatas.Add("SilverMedal300", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal300", "CgkIl8Lwxa8eEAIQFg", "CgkIl8Lwxa8eEAIQFg", 300));

        //Gold
        socialAchievementDatas.Add("GoldMedal1", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal1", "CgkIl8Lwxa8eEAIQAw", "CgkIl8Lwxa8eEAIQAw", 1));
        // Because gold medals also count for silver and bronze, 12 golds in one pass unlock
        // GoldMedal1, GoldMedal10 and the matching silver and bronze tiers together.
        socialAchievementDatas.Add("GoldMedal10", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal10", "CgkIl8Lwxa8eEAIQBA", "CgkIl8Lwxa8eEAIQBA", 10));
        socialAchievementDatas.Add("GoldMedal20", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal20", "CgkIl8Lwxa8eEAIQBQ", "CgkIl8Lwxa8eEAIQBQ", 20));
        socialAchievementDatas.Add("GoldMedal50", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal50", "CgkIl8Lwxa8eEAIQBg", "CgkIl8Lwxa8eEAIQBg", 50));
        socialAchievementDatas.Add("GoldMedal80", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal80", "CgkIl8Lwxa8eEAIQBw", "CgkIl8Lwxa8eEAIQBw", 80));
        socialAchievementDatas.Add("GoldMedal100", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal100", "CgkIl8Lwxa8eEAIQCA", "CgkIl8Lwxa8eEAIQCA", 100));
        socialAchievementDatas.Add("GoldMedal150", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal150", "CgkIl8Lwxa8eEAIQCQ", "CgkIl8Lwxa8eEAIQCQ", 150));
        socialAchievementDatas.Add("GoldMedal200", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal200", "CgkIl8Lwxa8eEAIQCg", "CgkIl8Lwxa8eEAIQCg", 200));
        socialAchievementDatas.Add("GoldMedal250", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal250", "CgkIl8Lwxa8eEAIQCw", "CgkIl8Lwxa8eEAIQCw", 250));
        socialAchievementDatas.Add("GoldMedal300", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal300", "CgkIl8Lwxa8eEAIQDA", "CgkIl8Lwxa8eEAIQDA", 300));

        // First Stage Point
        socialAchievementDatas.Add("FirstStagePoint10", new SocialAchievementData(
            SocialAchievementType.FirstStagePoint, "FirstStagePoint10",
            "CgkIl8Lwxa8eEAIQKQ", "CgkIl8Lwxa8eEAIQKQ", 10));

        // First Shot Stage Clear
        socialAchievementDatas.Add("FirstMissShot", new SocialAchievementData(SocialAchievementType.FirstMissShot,
            "FirstMissShot", "CgkIl8Lwxa8eEAIQKg", "CgkIl8Lwxa8eEAIQKg", 0));

        // append achivements in dictionary to UMC
        UltimateMobileSettings.Instance.Achievements.Clear();
        // Both lists are cleared first, so repeated calls to Initialize replace the entries
        // instead of adding duplicates. Each achievement is registered under the same id
        // UpdateDataValue later unlocks.
        foreach (var achievementData in socialAchievementDatas.Values)
        {
            UM_Achievement achievement = new UM_Achievement();
            achievement.id = achievementData.achievementId;
            achievement.IOSId = achievementData.iOSId;
            achievement.AndroidId = achievementData.androidId;

            UltimateMobileSettings.Instance.AddAchievement(achievement);
        }

        // append leaderboars in dictionary to UMC
        UltimateMobileSettings.Instance.Leaderboards.Clear();
        // These ids must match the strings passed to SubmitScore in UpdateLeaderBoard.
        UM_Leaderboard leaderboard1 = new UM_Leaderboard();
        leaderboard1.id = "SingleStage";
        leaderboard1.IOSId = "CgkIl8Lwxa8eEAIQKw";
        leaderboard1.AndroidId = "CgkIl8Lwxa8eEAIQKw";
        UltimateMobileSettings.Instance.AddLeaderboard(leaderboard1);

        UM_Leaderboard leaderboard2 = new UM_Leaderboard();
        leaderboard2.id = "SingleMode";
        leaderboard2.IOSId = "CgkIl8Lwxa8eEAIQLA";
        leaderboard2.AndroidId = "CgkIl8Lwxa8eEAIQLA";
        UltimateMobileSettings.Instance.AddLeaderboard(leaderboard2);

        UM_Leaderboard leaderboard3 = new UM_Leaderboard();
        leaderboard3.id = "Battle";
        leaderboard3.IOSId = "CgkIl8Lwxa8eEAIQLQ";
        leaderboard3.AndroidId = "CgkIl8Lwxa8eEAIQLQ";
        UltimateMobileSettings.Instance.AddLeaderboard(leaderboard3);
    }
    #endregion

    #region Achievements
    /// <summary>
    /// Handler for ActionAchievementsInfoLoaded. On the first successful load it sets isComplete
    /// for every entry from the service's stored progress, so achievements already unlocked on the
    /// service are not unlocked again. Failed results, and any result after the first sync, change
    /// nothing.
    /// </summary>
    void ActionLoadAchievementsInfo(UM_Result result)
    {
        if (result.IsSucceeded && !isAchievemnetSync)
        {
            foreach (var socialAchievementData in socialAchievementDatas.Values)
            {
                // An entry counts as done only when its reported step progress equals exactly 1.
                // Any other value sets isComplete to false, even if this session had already set
                // it.
                socialAchievementData.isComplete = UM_GameServiceManager.Instance.GetAchievementProgressInSteps(
                    socialAchievementData.achievementId) == 1;
            }

            // Set only after the loop, so a load that fails leaves the next successful one free to
            // sync.
            isAchievemnetSync = true;
        }
    }

    /// <summary>
    /// Checks every entry against the current user. Entries already complete return early, so only
    /// newly reached thresholds call UnlockAchievement.
    /// </summary>
    public void UpdateAchievementDatas()
    {
        // Without a connection nothing is checked. isComplete stays unchanged, so the same
        // thresholds are checked again on the next call.
        if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
            return;

        foreach (var socialAchievementData in socialAchievementDatas.Values)
        {
            socialAchievementData.UpdateDataValue();
        }
    }
    #endregion

    #region Leaderboard
    /// <summary>
    /// Picks the leaderboard and score for the given mode; modes not listed submit nothing.
    /// </summary>
    public void UpdateLeaderBoard(GamePlayMode gamePlayMode)
    {
        if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
            return;

        switch (gamePlayMode)
        {
            case GamePlayMode.Single_Stage:
                // The single-stage board receives the user's expValue, not a per-stage score.
                UM_GameServiceManager.Instance.SubmitScore("SingleStage", Common.mainUserInfo.expValue);
                break;

            case GamePlayMode.Single_Mode:
                UM_GameServiceManager.Instance.SubmitScore("SingleMode", Common.mainUserInfo.GetTotalSingleModeScore());
                break;

            // All six multiplayer modes share one Battle board and submit the same GetMultiScore
            // value.
            case GamePlayMode.Multi_1:
            case GamePlayMode.Multi_1v1:
            case GamePlayMode.Multi_1v3:
            case GamePlayMode.Multi_2v2:
            case GamePlayMode.Multi_2v4:
            case GamePlayMode.Multi_3v3:
                UM_GameServiceManager.Instance.SubmitScore("Battle", Common.mainUserInfo.GetMultiScore());
                break;
        }
    }
    #endregion
    #endregion
}
