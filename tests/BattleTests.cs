/*
 * Plays multiplayer battles through HostRun: AI battles, an offline two-player battle, and network
 * battles whose rival exists only as JSON packets injected with "recv" commands. Recv and Xyz
 * build those packets. Packets the game sends are read back from the run text ("room sent") or
 * from Room.sent. Turns take game time, so WaitFor polls in half-second steps before each shot,
 * and Round plays one full exchange. The tests check scores, set results, the shoot-off, prizes,
 * leaving, pausing and the rematch handshake.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// board is the battle target's centre, and beacon sits 0.825 above it for the shoot-off. nine
    /// lies 0.05 right of centre and must score 9; miss lands far from the board.
    /// </summary>
    static readonly Vector3 board = new Vector3(0.004f, 1.625f, 14.9f), beacon = new Vector3(0.004f, 2.45f, 14.9f);
    static readonly Vector3 nine = board + new Vector3(0.05f, 0, 0), miss = new Vector3(3, 1.6f, 39.5f);

    /// <summary>
    /// fields must begin with a comma. For example, Recv("X", ",\"a\":1") gives recv
    /// {"header":"X","a":1}.
    /// </summary>
    static string Recv(string header, string fields = "")
    {
        return "recv {\"header\":\"" + header + "\"" + fields + "}";
    }

    /// <summary>
    /// Formats the three coordinates as quoted strings with the invariant culture, so a
    /// decimal-comma locale still writes dots. For example, Xyz("hit", (0, 1.5, 2)) gives
    /// ,"hitX":"0","hitY":"1.5","hitZ":"2".
    /// </summary>
    static string Xyz(string prefix, Vector3 v)
    {
        return ",\"" + prefix + "X\":\"" + v.x.ToString(CultureInfo.InvariantCulture) + "\",\"" + prefix + "Y\":\"" + v.y.ToString(CultureInfo.InvariantCulture)
            + "\",\"" + prefix + "Z\":\"" + v.z.ToString(CultureInfo.InvariantCulture) + "\"";
    }

    /// <summary>
    /// At most 60 polls of 0.5 s, so 30 s of game time. The run is returned whether or not the
    /// condition came true, which leaves a timeout to the caller's asserts.
    /// </summary>
    static HostRun WaitFor(HostRun run, System.Func<bool> condition)
    {
        for (int i = 0; i < 60 && !condition(); i++)
            run.Do("wait 0.5");
        return run;
    }

    static HostRun NetBattle()
    {
        // Starts the networked scene and, after a second, feeds the rival's loading packet that
        // the battle waits for.
        return new HostRun("Multi_1:net", "wait 1", Recv("LoadingCompelte"));
    }

    // One round of a network battle: my shot, then the rival's turn with its shot landing at its point on its own board, or timing out.
    static HostRun Round(HostRun run, Vector3 mine, Vector3? rivals)
    {
        WaitFor(run, () => run.InGame.mainPlayer.isPlayerControl).Shoot(mine);
        return run.Do(Recv("StartWait", Xyz("wind", Vector3.zero)), "wait 3",
            rivals == null ? Recv("TurnTimeOut") : Recv("ShootBullet", Xyz("rot", Vector3.zero) + Xyz("hit", rivals.Value)), "wait 4");
    }

    static HostRun ToResult(HostRun run)
    {
        // The result screen counts as finished once its close button is active.
        return WaitFor(run, () => run.InGame.multiResultContainer.GetComponent<MultiResultController>().CloseButton.activeSelf);
    }

    // An AI battle with each of my shots at the point, to its result.
    static HostRun AiBattle(Vector3 at)
    {
        HostRun run = new HostRun("Multi_1:ai", "wait 1");
        // At most 20 turns. The loop stops as soon as the result container shows, and WaitFor also
        // ends early then, so no shot is fired into the result screen.
        for (int turn = 0; turn < 20 && !run.InGame.multiResultContainer.activeSelf; turn++)
            WaitFor(run, () => run.InGame.mainPlayer.isPlayerControl || run.InGame.multiResultContainer.activeSelf).Shoot(at);
        return ToResult(run);
    }

    [Fact]
    public void AnAiBattleAlternatesTurnsWithTheAiShootingAndPaysTheWinner()
    {
        HostRun run = AiBattle(board);

        Assert.Contains("multiTunbaseInfoTop/RivalInfo/nameLabel: ", run.Text);
        // The AI rival's flag must be flag_un or flag_us, and its shots must score 8 to 10.
        Assert.Matches("RivalInfo/flagSprite: \\[flag_(un|us)\\]", run.Text);
        Assert.Matches("RivalInfo/scoreLabel: (8|9|10)", run.Text);
        Assert.Contains("RivalInfo/emoticonSprite: [emoticon_", run.Text);
        Assert.Contains("multiResultContainer/resultLabel: YOU WIN", run.Text);
        // Gold ends at 1100 while the label reads +200, and the loss test below ends at 900 with
        // −100.
        Assert.Contains("multiResultContainer/prizeLabel: +200", run.Text);
        Assert.Contains("multiResultContainer/battlePointLabel: +500", run.Text);
        Assert.Equal(1100, Common.mainUserInfo.gold);
        Assert.Equal(500, Common.mainUserInfo.GetMultiScore());
        Assert.Equal(500, UM_GameServiceManager.Instance.submittedScores["Battle"]);
        // No rematch is offered against the AI.
        Assert.False(run.InGame.multiResultContainer.GetComponent<MultiResultController>().rematchButton.GetComponent<UIButton>().isEnabled);
        Assert.DoesNotContain("exception", run.Text);

        run.Do("press OnResultConfirm", "wait 1");
        Assert.False(MultiAIManager.Instance.isMultiAIStart);
        Assert.Contains("scene 1_Lobby loaded", run.Text);
    }

    [Fact]
    public void InANetworkBattleMyActionsGoOutAndTheRivalsPacketsDriveItsPlayer()
    {
        HostRun run = NetBattle();
        // The rival's loading packet must be answered with my own, followed by StartWait.
        Assert.Contains("room sent: {\"header\":\"LoadingCompelte\"}", run.Text);
        Assert.Contains("\"header\":\"StartWait\"}", run.Text);

        Round(run, board, null);
        Assert.Contains("room sent: {\"header\":\"EquipWeapon\"}", run.Text);
        Assert.Contains("\"header\":\"MoveAim\"}", run.Text);
        // My last ShootBullet is parsed back. Its hit must be at board depth 14.9, and its x
        // within −0.03 to 0.034 around the aimed 0.004.
        Packet_ShootBullet shot = LitJson.JsonMapper.ToObject<Packet_ShootBullet>(Room.sent.FindLast(p => p.Contains("ShootBullet")));
        Assert.Equal(14.9f, float.Parse(shot.hitZ, CultureInfo.InvariantCulture));
        Assert.InRange(float.Parse(shot.hitX, CultureInfo.InvariantCulture), -0.03f, 0.034f);
        Assert.Contains("MyInfo/scoreLabel: 10", run.Text);
        // TIME OUT shows because the rival's turn in this round ended with TurnTimeOut.
        Assert.Contains("TIME OUT", run.Text);

        // This round is played by hand, so each rival packet can be checked alone.
        WaitFor(run, () => run.InGame.mainPlayer.isPlayerControl).Shoot(board);
        PlayerManager rival = run.InGame.rivalPlayer;
        run.Do(Recv("StartWait", Xyz("wind", Vector3.zero)), "wait 3", Recv("EquipWeapon"));
        // The rival's EquipWeapon must zoom its camera, and MoveAim with y rotation 1 must turn it
        // to a yaw of 1 degree, within 3 decimals.
        Assert.Equal(rival.zoomFieldOfView, rival.playerCamera.fieldOfView);
        run.Do(Recv("MoveAim", Xyz("rot", new Vector3(0, 1, 0))));
        Assert.Equal(1, rival.transform.eulerAngles.y, 3);
        // rifleIndex 1 must equip AssertGun_02, and emoticon 2 must show on the rival's info.
        run.Do(Recv("ChangeWeapon", ",\"rifleIndex\":1,\"bulletIndex\":0,\"armIndex\":0"), Recv("EmoticonChat", ",\"emoticonIndex\":2"));
        Assert.Equal("AssertGun_02(Clone)", rival.equipGunController.name);
        Assert.Contains("RivalInfo/emoticonSprite: [emoticon_2]", run.Text);

        // The rival's hit at nine must score 9. Choosing emoticon 3 must send my own EmoticonChat
        // packet.
        run.Do(Recv("ShootBullet", Xyz("rot", Vector3.zero) + Xyz("hit", nine)), "wait 4", "press OnSelectedEmoticon:3");
        Assert.Contains("RivalInfo/scoreLabel: 9", run.Text);
        Assert.Contains("room sent: {\"emoticonIndex\":3,\"header\":\"EmoticonChat\"}", run.Text);
        Assert.DoesNotContain("exception", run.Text);
    }

    [Fact]
    public void PacketsCarryTheirNumbersTheSameUnderALocaleWithADecimalComma()
    {
        CultureInfo before = CultureInfo.CurrentCulture;
        // A culture with a decimal comma and a dot group separator. Any float written or parsed
        // with the current culture would turn 14.9 into 14,9 or misread it.
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        try
        {
            HostRun run = Round(NetBattle(), board, nine);
            // The sent hitZ must keep its dot, and the rival's dotted hit must still parse to a 9.
            Assert.Contains("\"hitZ\":\"14.9\"", run.Text);
            Assert.Contains("RivalInfo/scoreLabel: 9", run.Text);
        }
        finally
        {
            // Restored in finally so later tests keep the machine's culture even if an assert
            // fails.
            CultureInfo.CurrentCulture = before;
        }
    }

    [Fact]
    public void AHandlerForAPacketTypeGetsThePacketRead()
    {
        NetBattle();
        Packet_EmoticonChat received = null;
        // A handler registered for a packet type must receive the raw JSON that Room.Receive is
        // given, already read into that type.
        NetworkManager.Instance.SetEventRecvFunction<Packet_EmoticonChat>(PacketHeader.EmoticonChat, packet => received = packet);
        Room.Receive("{\"header\":\"EmoticonChat\",\"emoticonIndex\":4}");
        Assert.Equal(4, received.emoticonIndex);
    }

    [Fact]
    public void WhenTheRivalLeavesThePopupLeadsToMyWinWithoutRematch()
    {
        // "leave" has the rival leave the room 3 s into the battle.
        HostRun run = NetBattle().Do("wait 3", "leave");
        Assert.Contains("PopupDialog(Clone)/Desc: The rival has left the game.", run.Text);

        ToResult(run.Do("popup ok"));
        Assert.Contains("multiResultContainer/resultLabel: YOU WIN The rival has left the game.", run.Text);
        // Rival leaving pays the same 1100 gold as an ordinary win, and no rematch is offered.
        Assert.Equal(1100, Common.mainUserInfo.gold);
        Assert.False(run.InGame.multiResultContainer.GetComponent<MultiResultController>().rematchButton.GetComponent<UIButton>().isEnabled);

        // 25 s later no TurnTimeOut may appear in the log, so no turn timer still runs. Confirming
        // must then leave the room.
        run.Do("wait 25");
        Assert.DoesNotContain("TurnTimeOut", run.Text);
        run.Do("press OnResultConfirm");
        Assert.Contains("room: left", run.Text);
    }

    [Fact]
    public void PausingTheAppLeavesTheRoomAndTellsTheConnectionClosed()
    {
        // Pausing must leave the room, mark the network manager disconnected and tell the player.
        HostRun run = NetBattle().Do("wait 3", "pause");

        Assert.Contains("room: left", run.Text);
        Assert.Contains("PopupDialog(Clone)/Desc: The connection was closed.", run.Text);
        Assert.False(NetworkManager.Instance.isConnected);
    }

    [Fact]
    public void TheRematchHandshakeCancelsOrStartsANewBattle()
    {
        HostRun run = NetBattle();
        // Four rounds of my tens against the rival's time-outs take the battle to its result.
        // Against a network rival, the rematch button must then be enabled.
        Round(Round(run, board, null), board, null);
        Round(Round(run, board, null), board, null);
        ToResult(run).Do("popup ok");
        Assert.True(run.InGame.multiResultContainer.GetComponent<MultiResultController>().rematchButton.GetComponent<UIButton>().isEnabled);

        // The rival's request opens the rematch popup, and cancelling it must send RematchCancel.
        run.Do(Recv("RematchRequest"));
        Assert.Contains("MultiRematchPopupDialog(Clone)/Desc: The rival wants a rematch. Accept?", run.Text);
        run.Do("popup cancel");
        Assert.Contains("room sent: {\"header\":\"RematchCancel\"}", run.Text);

        // My own request must go out and show the waiting text.
        run.Do("press SendMultiRematchRequest");
        Assert.Contains("room sent: {\"header\":\"RematchRequest\"}", run.Text);
        Assert.Contains("MultiRematchPopupDialog(Clone)/Desc: Rematch request sent. Waiting for the rival...", run.Text);

        run.Do(Recv("RematchAccept"), "wait 2", Recv("LoadingCompelte"), "wait 3");
        Assert.Contains("room sent: {\"header\":\"RematchStart\"}", run.Text);
        Assert.False(run.InGame.multiResultContainer.activeSelf);
        Assert.Equal(0, NetworkManager.Instance.setTurn);
        Assert.True(run.InGame.mainPlayer.isPlayerControl);
        Assert.DoesNotContain("exception", run.Text);
    }

    [Fact]
    public void TwoPlayersOnOneDeviceTakeTurnsToTheResult()
    {
        // Each turn, hold and release fire for whichever player's turn it is, then 4 s pass.
        HostRun run = new HostRun("OfflineBattle");
        for (int turn = 0; turn < 20 && !run.InGame.multiResultContainer.activeSelf; turn++)
        {
            WaitFor(run, () => run.InGame.mainPlayer.isPlayerControl || run.InGame.offlineBattlePlayer2.isPlayerControl || run.InGame.multiResultContainer.activeSelf);
            run.Do("hold", "release", "wait 4");
        }
        ToResult(run);

        // Player 2 must win with a 10 on the rival side, and gold must stay at 1000.
        Assert.Contains("playerTurnGroup: PLAYER2", run.Text);
        Assert.Contains("RivalInfo/scoreLabel: 10", run.Text);
        Assert.Contains("multiResultContainer/resultLabel: PLAYER2 WINS", run.Text);
        Assert.Equal(1000, Common.mainUserInfo.gold);
        Assert.DoesNotContain("exception", run.Text);
    }

    [Fact]
    public void ADrawnSetCountsForNeitherAndEvenSetsGoToTheShootOffNearestTheBeacon()
    {
        HostRun run = NetBattle();
        // Two rounds in which both hit the centre; afterwards each trophy label must read 1.
        Round(Round(run, board, board), board, board);
        WaitFor(run, () => run.InGame.mainPlayer.isPlayerControl);
        Assert.Contains("MyInfo/trophyLabel: 1", run.Text);
        Assert.Contains("RivalInfo/trophyLabel: 1", run.Text);
        // Then a set of my tens against time-outs, and a set of my nines against the rival's tens.
        // turnWinInfo must read {2, 0, 1}, the same three sets that the result lists as DRAW / WIN
        // / LOSE. With the sets even, no result may show yet.
        Round(Round(run, board, null), board, null);
        Round(Round(run, nine, board), nine, board);
        WaitFor(run, () => run.InGame.mainPlayer.isPlayerControl);
        Assert.Equal(new[] { 2, 0, 1 }, NetworkManager.Instance.turnWinInfo);
        Assert.False(run.InGame.multiResultContainer.activeSelf);

        ToResult(Round(run, beacon + new Vector3(0.02f, 0, 0), beacon + new Vector3(0.05f, 0, 0)));
        Assert.Contains("ShootOffNoticePopup(Clone)/Label: SHOOT OFF", run.Text);
        Assert.Matches("MyInfo/shootOffLabel: 0.6[12]", run.Text);
        Assert.Contains("RivalInfo/shootOffLabel: 1.5", run.Text);
        Assert.Contains("multiResultContainer/resultLabel: YOU WIN", run.Text);
        Assert.Contains("multiResultContainer/setResultLabel: DRAW / WIN / LOSE", run.Text);
    }

    [Fact]
    public void TheLoserPaysTheEntryFeeToTheWinner()
    {
        // Missing every turn loses: −100 for me, 1200 for the rival and no battle points.
        HostRun run = AiBattle(miss);

        Assert.Contains("multiResultContainer/resultLabel: YOU LOSE", run.Text);
        Assert.Contains("multiResultContainer/prizeLabel: -100", run.Text);
        Assert.Equal(900, Common.mainUserInfo.gold);
        Assert.Equal(1200, Common.rivalUserInfo.gold);
        Assert.Equal(0, Common.mainUserInfo.GetMultiScore());
    }
}
