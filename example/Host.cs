// The host: plays the part of the Unity player that the game's scripts run in. It builds what the
// scene files would hold, runs the player loop and turns command-line actions into what a player does,
// then prints what the screen shows that changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// State is static and shared by every call; Start clears it so that each start begins the same
/// way.
/// </summary>
public static class Host
{
    /// <summary>
    /// Everything the host prints goes here, and Start also hands it to Room.output, so assign it
    /// before Start.
    /// </summary>
    public static TextWriter output = Console.Out;
    /// <summary>
    /// Start feeds this to UnityEngine.Random.InitState every time, so the same seed and actions
    /// repeat the same run.
    /// </summary>
    public static int seed = 1;

    /// <summary>
    /// The start argument is kept because BuildBoot reads it later, while LoadScene is building the
    /// Boot scene.
    /// </summary>
    static string startMode;
    /// <summary>
    /// The last printed screen, mapping object path to shown text; PrintScreen compares against it
    /// to print only changes.
    /// </summary>
    static Dictionary<string, string> screen = new Dictionary<string, string>();
    /// <summary>
    /// Counts how many of PlayerLoop.exceptions have already been printed, so each exception is
    /// printed once.
    /// </summary>
    static int printedExceptions;

    /// <summary>
    /// The first argument is the start and the rest are actions, each followed by as many arguments
    /// as ArgumentCount gives. For example, "Single_Stage:2 wait 1 press X" runs
    /// Start("Single_Stage:2"), then Do("wait", "1"), then Do("press", "X"). Returns 1 with a usage
    /// line when there are no arguments, else 0.
    /// </summary>
    public static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            output.WriteLine("usage: <start> [action ...]  (see README.md)");
            return 1;
        }

        Start(args[0]);
        for (int i = 1; i < args.Length;)
        {
            int count = ArgumentCount(args[i]);
            Do(args[i], args.Skip(i + 1).Take(count).ToArray());
            i += count + 1;
        }
        return 0;
    }

    /// <summary>
    /// Actions not listed here take no arguments, so an unknown word is read as an action and Do
    /// reports it.
    /// </summary>
    static int ArgumentCount(string action)
    {
        switch (action)
        {
            case "aim": return 2;
            case "wait": case "press": case "key": case "popup": case "recv": return 1;
            default: return 0;
        }
    }

    #region Start

    public static void Start(string start)
    {
        // Shared game state is reset before the scene loads, so a second Start in one process
        // begins like the first.
        PlayerLoop.Reset();
        UM_GameServiceManager.Reset();
        Common.nowStageData = null;
        Common.InGmaeManager = null;
        UnityEngine.Random.InitState(seed);
        screen.Clear();
        printedExceptions = 0;
        Room.output = output;

        startMode = start;
        // This must be set before LoadScene so that the loaded scene is built by BuildScene.
        SceneManager.sceneBuilder = BuildScene;
        output.WriteLine("> start " + start);
        // Only the two ad test starts load a scene of that name; every other start goes through
        // Boot, which takes its mode from startMode.
        SceneManager.LoadScene(start == "ADTest" || start == "AdMobMediationTest" ? start : "Boot");
        // One frame lets the new scene start, and because the screen was cleared, everything shown
        // prints as new.
        PlayerLoop.Frame();
        PrintScreen();
    }

    /// <summary>
    /// Called for each loaded scene; Map_ scenes get the in-game objects, and other unlisted names
    /// get nothing.
    /// </summary>
    static void BuildScene(string sceneName)
    {
        output.WriteLine("scene " + sceneName + " loaded");
        switch (sceneName)
        {
            case "Boot":
                BuildBoot();
                break;
            case "AdMobMediationTest":
                BuildAdTestScene<AdMobMediationTest>();
                break;
            case "ADTest":
                BuildAdTestScene<ADTest>();
                break;
            default:
                if (sceneName.StartsWith("Map_"))
                    BuildInGame();
                break;
        }
    }

    static void BuildBoot()
    {
        // startMode is "Mode" or "Mode:x". For Multi_ modes, x equal to "ai" sets isMultiAI;
        // otherwise x is the stage index, so "Single_Stage:4" gives stageIndex 4. Enum.Parse
        // throws on a name GamePlayMode lacks.
        string[] parts = startMode.Split(':');
        GameObject boot = new GameObject("GameStarter");
        // The object stays inactive until its fields are set, so code that runs on activation
        // already sees them.
        boot.SetActive(false);
        GameStarter starter = boot.AddComponent<GameStarter>();
        starter.gamePlayMode = (GamePlayMode)Enum.Parse(typeof(GamePlayMode), parts[0]);
        if (parts.Length > 1 && parts[0].StartsWith("Multi_"))
            starter.isMultiAI = parts[1] == "ai";
        else if (parts.Length > 1)
            starter.stageIndex = int.Parse(parts[1]);
        boot.SetActive(true);
    }

    // An ad test scene: its script, an object for each of its fields, the loading panel hidden.
    static void BuildAdTestScene<T>() where T : MonoBehaviour
    {
        // Uses the same inactive-until-filled order as BuildBoot. The Find after Fill needs T to
        // have a loadingTopPanel field, since in this method only Fill makes that child.
        GameObject root = new GameObject(typeof(T).Name);
        root.SetActive(false);
        Fill(root.AddComponent<T>(), root.transform);
        root.transform.Find("loadingTopPanel").gameObject.SetActive(false);
        root.SetActive(true);
    }

    #endregion

    #region InGame scene

    // Child objects that the game looks up by path, with the components it reads from them.
    static readonly string[] inGameLayout =
    {
        "magzineInfoUI=TweenAlpha", "remainScopeTimeGameZoomUI=TweenAlpha", "warringAlertUI=TweenAlpha",
        "startGroup/StageLabel=UILabel", "comboGroups/ComboLabel=UILabel", "goLabel=AudoDelayDeactive",
        "stageSuccessResultGroup/ScoreLabel=UILabel", "stageSuccessResultGroup/PrizeLabel=UILabel",
        "stageSuccessResultGroup/MedalSprite=UISprite", "stageSuccessResultGroup/MedalSprite/WinRay",
        "stageSuccessResultGroup/UserInfoGroup/Value=UILabel", "stageSuccessResultGroup/UserInfoGroup/Progress Bar=UISlider",
        "stageSuccessResultGroup/UserInfoGroup/Progress Bar/ProgressLabel=UILabel",
        "stageSuccessResultGroup/Buttons/MainButton=UIGrid", "stageSuccessResultGroup/Buttons/MainButton/NextStageButton",
        "stageFailResultGroup/ContinueButtonGroups/ContinueButtonUseCash/CashLabel=UILabel",
        "stageFailResultGroup/BulletGroups/ContinueAddBulletLabel=UILabel", "stageFailResultGroup/ContinueDescLabel=UILabel",
        "stageFailResultGroup/Buttons",
        "rushResultGroup/ScoreLabel=UILabel", "rushResultGroup/BestScore=UILabel", "rushResultGroup/NewRecordMark=UILabel:NEW RECORD",
        "readyLabel=AudoDelayDeactive", "readyLabel=UILabel:READY", "goLabel=UILabel:GO",
        "rushResultGroup/PrizeLabel=UILabel", "rushResultGroup/Buttons",
        "levelupGroup/Level/LevelLabel=UILabel",
        "disableWindUseItemButton=UIButton", "disableWindUseItemButton/Value=UILabel", "disableWindUseItemButton/Value/BG=UILabel",
        "zoomUseItemButton=UIButton", "zoomUseItemButton/Value=UILabel", "zoomUseItemButton/Value/BG=UILabel",
        "windContainer/WindDirArrow", "windContainer/WindPowerLabel=UILabel",
        "setWinnerGroup/TurnLabel=UILabel", "setWinnerGroup/Player1Name=UILabel", "setWinnerGroup/Player2Name=UILabel",
        "setWinnerGroup/Player1ScoreLabel=UILabel", "setWinnerGroup/Player2ScoreLabel=UILabel",
        "playerTurnGroup=UILabel", "playerTurnGroup/TurnLabel=UILabel", "playerTurnGroup/BG=UISprite",
        "bulletRemainCountGroup/BulletRemainCountLabel=UILabel", "bulletRemainCountGroup/BulletSprite=UISprite",
        "bulletRemainCountGroup/BulletNameLabel=UILabel",
        "multiTunbaseInfoTop/MyInfo=MultiTurnBasePlayerInfo", "multiTunbaseInfoTop/RivalInfo=MultiTurnBasePlayerInfo",
        "multiTurnTimeOut=UILabel:TIME OUT",
        "multiResultContainer=MultiResultController", "multiResultContainer/rematchButton=UIButton",
    };

    /// <summary>
    /// Each layout entry is "path", "path=Type" or "path=Type:text", split on '=' and ':'. For
    /// example, "readyLabel=UILabel:READY" gives a readyLabel node with a UILabel reading READY.
    /// Repeated paths such as goLabel land on the same node, which then carries both components.
    /// </summary>
    static void BuildInGame()
    {
        GameObject root = new GameObject("InGame");
        root.SetActive(false);

        GameObject envParticle = new GameObject("EnvParticle");
        envParticle.AddComponent<ParticleSystem>();

        InGameManager inGame = root.AddComponent<InGameManager>();
        foreach (string entry in inGameLayout)
        {
            string[] pathType = entry.Split('=', ':');
            GameObject node = Node(root.transform, pathType[0]);
            if (pathType.Length > 1)
                node.AddComponent(FindType(pathType[1]));
            if (pathType.Length > 2)
                node.GetComponent<UILabel>().text = pathType[2];
        }

        // The players are set before Fill, which leaves non-null fields alone and so keeps them;
        // the rival and the offline second player share x 6.
        inGame.mainPlayer = BuildPlayer(root, "MainPlayer", new Vector3(0, 1.6f, 0));
        inGame.rivalPlayer = BuildPlayer(root, "RivalPlayer", new Vector3(6, 1.6f, 0));
        inGame.offlineBattlePlayer2 = BuildPlayer(root, "OfflineBattlePlayer2", new Vector3(6, 1.6f, 0));
        // The layout nodes already exist, so Fill reuses them and their components for fields of
        // the same name; stageController and bulletController are left untouched.
        Fill(inGame, root.transform, "stageController", "bulletController");
        Fill(inGame.stageInfoTop, inGame.stageInfoTop.transform);
        Fill(inGame.singleModeInfoTop, inGame.singleModeInfoTop.transform);
        Fill(inGame.multiTunbaseInfoTop, inGame.multiTunbaseInfoTop.transform, "eventListener");
        // The true argument includes inactive children, among them the MyInfo and RivalInfo nodes
        // from the layout.
        inGame.multiTunbaseInfoTop.playerInfos = inGame.multiTunbaseInfoTop.GetComponentsInChildren<MultiTurnBasePlayerInfo>(true);
        foreach (MultiTurnBasePlayerInfo playerInfo in inGame.multiTunbaseInfoTop.playerInfos)
            Fill(playerInfo, playerInfo.transform);
        MultiResultController multiResult = inGame.multiResultContainer.GetComponent<MultiResultController>();
        Fill(multiResult, multiResult.transform);
        // Creates three children named 0, 1 and 2 under player_WinEffectObject.
        inGame.player_WinEffectObject = Enumerable.Range(0, 3).Select(i => Node(root.transform, "player_WinEffectObject/" + i)).ToArray();
        // These labels move under debugButtonGroups, which is hidden below, so they go inactive
        // with it and PrintScreen's FindObjectsOfType skips them.
        foreach (UILabel debugLabel in new[] { inGame.reloadSpeedValueLabel, inGame.bulletSpeedValueLabel, inGame.windMinValueLabel,
            inGame.windMaxValueLabel, inGame.decWindPowerLabel, inGame.attachWindLabel })
            debugLabel.transform.SetParent(inGame.debugButtonGroups.transform, false);

        // These start inactive, so they print only once game code activates them.
        foreach (GameObject hidden in new[] { inGame.readyLabel, inGame.goLabel, inGame.debugButtonGroups, inGame.loadingPanel,
            inGame.noWindItemEffect, inGame.zoomItemEffect, inGame.confettiEffect, inGame.UnlockNewItem,
            inGame.multiResultContainer, multiResult.CloseButton, multiResult.rematchButton, inGame.setWinnerGroup,
            inGame.multiTurnTimeOut })
            hidden.SetActive(false);
        root.SetActive(true);
    }

    /// <summary>
    /// Creates or reuses the child named name, places it, and fills the new PlayerManager's fields
    /// except equipGunController.
    /// </summary>
    static PlayerManager BuildPlayer(GameObject root, string name, Vector3 position)
    {
        GameObject playerObject = Node(root.transform, name);
        playerObject.transform.position = position;
        PlayerManager player = playerObject.AddComponent<PlayerManager>();
        Fill(player, playerObject.transform, "equipGunController");
        return player;
    }

    // Gives every GameObject or component field of the component an object of its own, named after the field.
    static void Fill(Component component, Transform under, params string[] skip)
    {
        // Only public instance fields are handled, and a field that is already non-null is kept,
        // so whatever was set first wins. String fields get an empty string, GameObject fields get
        // a child node, and component fields get the node's existing component or a new one; other
        // types stay as they are.
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (skip.Contains(field.Name) || field.GetValue(component) != null)
                continue;

            if (field.FieldType == typeof(string))
                field.SetValue(component, string.Empty);
            else if (field.FieldType == typeof(GameObject))
                field.SetValue(component, Node(under, field.Name));
            else if (typeof(Component).IsAssignableFrom(field.FieldType))
            {
                GameObject node = Node(under, field.Name);
                field.SetValue(component, node.GetComponent(field.FieldType) ?? node.AddComponent(field.FieldType));
            }
        }
    }

    /// <summary>
    /// Walks the slash-separated path from parent, reusing existing children and making each
    /// missing one with SetParent(parent, false), so a repeated path yields the same object;
    /// returns the last node.
    /// </summary>
    static GameObject Node(Transform parent, string path)
    {
        foreach (string part in path.Split('/'))
        {
            Transform child = parent.Find(part);
            if (child == null)
            {
                child = new GameObject(part).transform;
                child.SetParent(parent, false);
            }
            parent = child;
        }
        return parent.gameObject;
    }

    static Type FindType(string name)
    {
        // Returns the first type in the game's assembly whose short name matches; First throws
        // when none does.
        return typeof(InGameManager).Assembly.GetTypes().First(t => t.Name == name);
    }

    #endregion

    #region Actions

    public static void Do(string action, params string[] args)
    {
        // Every action is echoed first; most then run one frame, and the closing PrintScreen
        // prints what changed.
        output.WriteLine("> " + action + (args.Length > 0 ? " " + string.Join(" ", args) : string.Empty));
        switch (action)
        {
            case "wait":
                // Converts seconds to frames, rounded up: 0.25 s at a 0.1 s frame time gives
                // ceil(2.5) = 3 frames. Each frame prints only what came into view, and the
                // closing PrintScreen prints the rest.
                int frames = Mathf.CeilToInt(float.Parse(args[0], CultureInfo.InvariantCulture) / PlayerLoop.frameTime);
                for (int frame = 0; frame < frames; frame++)
                {
                    PlayerLoop.Frame();
                    PrintScreen(true);
                }
                break;
            case "press":
                Press(args[0]);
                break;
            case "hold":
            case "release":
                // Presses or releases the fire button through its UIEventListener; this needs
                // Common.InGmaeManager to be set.
                UIEventListener.Get(Common.InGmaeManager.fireButton.gameObject).Press(action == "hold");
                PlayerLoop.Frame();
                break;
            case "aim":
                // Both axes are set before the single frame runs.
                Input.SetAxis("Mouse X", float.Parse(args[0], CultureInfo.InvariantCulture));
                Input.SetAxis("Mouse Y", float.Parse(args[1], CultureInfo.InvariantCulture));
                PlayerLoop.Frame();
                break;
            case "key":
                // Enum.Parse throws on a name KeyCode lacks.
                Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), args[0]));
                PlayerLoop.Frame();
                break;
            case "pause":
            case "resume":
                PlayerLoop.ApplicationPause(action == "pause");
                PlayerLoop.Frame();
                break;
            case "recv":
                Room.Receive(args[0]);
                PlayerLoop.Frame();
                break;
            case "leave":
                Room.RivalLeave();
                PlayerLoop.Frame();
                break;
            case "popup":
                // Acts on one open PopupDialogController: "ok" calls OnOk and any other word calls
                // OnCancel; a frame runs even when no popup is open.
                PopupDialogController popup = UnityEngine.Object.FindObjectOfType<PopupDialogController>();
                if (popup == null)
                    output.WriteLine("no popup is open");
                else if (args[0] == "ok")
                    popup.OnOk();
                else
                    popup.OnCancel();
                PlayerLoop.Frame();
                break;
            default:
                // PrintScreen still runs after an unknown action.
                output.WriteLine("unknown action " + action);
                break;
        }
        PrintScreen();
    }

    // A button's handler by name on the scene's objects, as NGUI's UIButton calls it; "Handler:name" hands it the button named so.
    static void Press(string handlerButton)
    {
        // Messages the first MonoBehaviour found that has a public method of that name, and
        // SendMessage reaches every component on its GameObject that has the method.
        // "Handler:name" passes a new GameObject named name, which stays in the scene. No frame
        // runs when nothing matches.
        string[] parts = handlerButton.Split(':');
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour.GetType().GetMethod(parts[0], BindingFlags.Public | BindingFlags.Instance) != null)
            {
                if (parts.Length > 1)
                    behaviour.gameObject.SendMessage(parts[0], new GameObject(parts[1]));
                else
                    behaviour.gameObject.SendMessage(parts[0]);
                PlayerLoop.Frame();
                return;
            }
        }
        output.WriteLine("no button calls " + parts[0]);
    }

    #endregion

    #region Screen

    // What changed since the last print; while waiting, only what came into view (a popup that soon goes).
    static void PrintScreen(bool isAppearedOnly = false)
    {
        // Keeps only labels that have text and whose names do not end in BG, plus sprites that
        // have a name, shown as [name], all keyed by path; a sprite on a label's path overwrites
        // the label.
        Dictionary<string, string> now = new Dictionary<string, string>();
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
        {
            if (!label.name.EndsWith("BG") && !string.IsNullOrEmpty(label.text))
                now[PathOf(label.transform)] = label.text;
        }
        foreach (UISprite sprite in UnityEngine.Object.FindObjectsOfType<UISprite>())
        {
            if (!string.IsNullOrEmpty(sprite.spriteName))
                now[PathOf(sprite.transform)] = "[" + sprite.spriteName + "]";
        }

        // Entries are sorted by path so the output order is stable, and newlines become spaces. A
        // new path always prints; a changed path prints only in a full print, and while waiting
        // the old text stays in the snapshot. So a label going 3, 2, 1 during a wait prints
        // nothing per frame and "1" at the end. Paths gone from view drop out and print again if
        // they come back.
        foreach (KeyValuePair<string, string> entry in now.OrderBy(e => e.Key))
        {
            string before;
            if (!screen.TryGetValue(entry.Key, out before) || (before != entry.Value && !isAppearedOnly))
                output.WriteLine("  " + entry.Key + ": " + entry.Value.Replace("\n", " "));
            else if (isAppearedOnly)
                now[entry.Key] = before;
        }
        screen = now;

        // Prints the type and message of each exception the player loop caught since the last
        // print.
        for (; printedExceptions < PlayerLoop.exceptions.Count; printedExceptions++)
            output.WriteLine("  exception: " + PlayerLoop.exceptions[printedExceptions].GetType().Name + ": " + PlayerLoop.exceptions[printedExceptions].Message);
    }

    static string PathOf(Transform transform)
    {
        // Joins names up to, but not including, the InGame root, so
        // InGame/rushResultGroup/ScoreLabel gives rushResultGroup/ScoreLabel; objects outside
        // InGame get their whole path.
        string path = transform.name;
        for (transform = transform.parent; transform != null && transform.name != "InGame"; transform = transform.parent)
            path = transform.name + "/" + path;
        return path;
    }

    #endregion
}
