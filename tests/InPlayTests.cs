/*
 * In-play tests for the helper items, weapon and bullet changes, repairs, bonus boxes and target
 * kinds, each driven through host presses and shots. Most tests begin with Stage, which starts the
 * host and then writes progress and level into the shared Common.mainUserInfo. It then presses
 * OnRestart so the stage reloads with those values. Tests check both the printed labels and live
 * objects, such as button enablement, target positions and child transforms under the stage
 * controller. Some tests change static Common fields, and they restore them in a finally block
 * because later tests share them.
 */
using UnityEngine;
using Xunit;

public class InPlayTests
{
    // A stage started past the tutorial, with the level that opens every rifle and bullet.
    static HostRun Stage(int stage)
    {
        // The values below are written only after the host has started, which is why the restart
        // press that follows is needed for them to take effect.
        HostRun run = new HostRun("Single_Stage:" + stage);
        Common.mainUserInfo.currentStageIndex = stage + 1;
        Common.mainUserInfo.level = 5;
        return run.Do("press OnRestart", "wait 3");
    }

    [Fact]
    public void TheNoWindItemStopsTheWindForOneShot()
    {
        HostRun run = new HostRun("Single_Stage:1", "wait 3");
        // Stage 1 has wind at the start, so a zero wind vector after the press can only come from
        // the item.
        Assert.NotEqual(Vector3.zero, run.InGame.windVector);

        run.Do("press OnUseNoWindItem");
        Assert.Equal(Vector3.zero, run.InGame.windVector);
        // One use lowers the stored count to 2, both in prefs and on the button label. The button
        // then stays disabled until the next shot has been fired.
        Assert.Equal(2, Prefs.GetInt(PrefsKeys.NoWindItemCount, 0));
        Assert.Contains("disableWindUseItemButton/Value: 2", run.Text);
        Assert.False(run.InGame.disableWindUseItemButton.GetComponent<UIButton>().isEnabled);

        run.Do("hold", "release", "wait 4");
        Assert.True(run.InGame.disableWindUseItemButton.GetComponent<UIButton>().isEnabled);
        // After the shot the button is enabled again and wind returns, so the item lasts a single
        // shot.
        Assert.NotEqual(Vector3.zero, run.InGame.windVector);
    }

    [Fact]
    public void WithoutItemsTheBuyPopupPausesAndOpensTheHelpItemTabOrResumes()
    {
        HostRun run = Stage(1);
        // With no items left, the press opens a buy popup instead of using an item, and the popup
        // freezes both player control and the stage timer.
        Common.mainUserInfo.noWindItemCount = 0;

        run.Do("press OnUseNoWindItem");
        Assert.False(run.InGame.mainPlayer.isPlayerControl);
        Assert.True(run.InGame.stageController.isRemainTimeStop);
        // Cancelling restores control and the timer, while confirming opens the equipment view on
        // the HelpItem tab.
        run.Do("popup cancel");
        Assert.True(run.InGame.mainPlayer.isPlayerControl);
        Assert.False(run.InGame.stageController.isRemainTimeStop);

        run.Do("press OnUseNoWindItem", "popup ok");
        Assert.Contains("EquipmentViewContainer(Clone)/TabLabel: HelpItem", run.Text);
    }

    [Fact]
    public void TheZoomItemBringsTargetsToAThirdUntilTheNextShot()
    {
        HostRun run = Stage(1);
        Transform board = run.InGame.stageController.transform.Find("TargetBoard");

        run.Do("press OnUseZoomItem");
        // The board normally sits at z = 25; zoom moves it to 25/3 + 3.33 ≈ 11.66, and it returns
        // to 25 after the next shot.
        Assert.Equal(25f / 3 + 3.33f, board.position.z, 3);
        Assert.Contains("zoomUseItemButton/Value: 2", run.Text);

        run.Do("hold", "release", "wait 4");
        Assert.Equal(25f, board.position.z, 3);
    }

    [Fact]
    public void ChangingTheWeaponEquipsTheChosenRifleOnClose()
    {
        HostRun run = Stage(0);
        run.Do("press OnChangeItemButton", "press OnSelectedItem:1");
        Assert.Contains("EquipmentViewContainer(Clone)/TabLabel: Rifle", run.Text);
        // Player control stays off while the equipment view is open and returns when it closes.
        Assert.False(run.InGame.mainPlayer.isPlayerControl);

        run.Do("press OnClose");
        // The chosen rifle is only equipped once the view closes, becoming index 1 with the
        // AssertGun_02 instance.
        Assert.Equal(1, Common.mainUserInfo.currentRiffleIndex);
        Assert.Equal("AssertGun_02(Clone)", run.InGame.mainPlayer.equipGunController.name);
        Assert.True(run.InGame.mainPlayer.isPlayerControl);
    }

    [Fact]
    public void AWornRifleIsRepairedAtTheStartForGoldAndABrokenOneRaisesTheAlert()
    {
        HostRun run = Stage(0);
        run.Do("hold", "release", "wait 4", "hold", "release", "wait 4");
        // Two shots wear rifle 0 from 100 down to 98 durability.
        Assert.Equal(98, Common.mainUserInfo.riffleDurability[0]);

        int gold = Common.mainUserInfo.gold;
        // The restart repairs those 2 points for 4 coins and brings the rifle back to 100.
        run.Do("press Restart");
        Assert.Contains("rifleRepairCompleteNoticeLabel: Rifle repaired for 4 coins", run.Text);
        Assert.Equal(gold - 4, Common.mainUserInfo.gold);
        Assert.Equal(100, Common.mainUserInfo.riffleDurability[0]);

        Common.mainUserInfo.isAutoRepair = false;
        // With auto repair off and durability at 0, the restart raises the alert and the notice
        // instead of repairing.
        Common.mainUserInfo.riffleDurability[0] = 0;
        run.Do("press Restart");
        Assert.True(run.InGame.weaponRepairAlert.activeSelf);
        Assert.True(run.InGame.rifleRepairNoticeLabel.gameObject.activeSelf);
    }

    [Fact]
    public void ASpecialBulletCountsDownAndTheDefaultBulletComesBack()
    {
        HostRun run = Stage(0);
        // Two special bullets show as x2, then x1 after a shot. After the second shot the gun
        // falls back to index 0, Bullet_01, hides the count and shows the notice.
        Common.mainUserInfo.bulletCount[1] = 2;
        run.Do("press OnChangeItemButton", "press OnSelectedMainTab:Bullet", "press OnSelectedItem:1", "press OnClose");
        Assert.Contains("bulletRemainCountGroup/BulletRemainCountLabel: x2", run.Text);

        run.Do("hold", "release", "wait 4");
        Assert.Contains("bulletRemainCountGroup/BulletRemainCountLabel: x1", run.Text);
        run.Do("hold", "release", "wait 4");
        Assert.Equal(0, Common.mainUserInfo.currentBulletIndex);
        Assert.False(run.InGame.bulletRemainCountGroup.activeSelf);
        Assert.True(run.InGame.changeDefaltBulletNoticeLabel.gameObject.activeSelf);
        Assert.Equal("Bullet_01", run.InGame.mainPlayer.equipGunController.bulletData.prefName);
    }

    [Theory]
    [InlineData(0f, "coin", "+ 100")]
    [InlineData(100f, "cash", "+ 5")]
    public void AHitBonusBoxPaysItsGoldOrCash(float cashPercent, string sprite, string value)
    {
        HostRun run = Stage(0);
        float bonusPercent = Common.apearBonusTargetPer, cashBoxPercent = Common.apearCashTargetPer;
        // Setting the bonus chance to 100 makes a box appear, and the cash chance of 0 or 100
        // picks a coin box or a cash box. Both statics are restored even if the shot throws.
        Common.apearBonusTargetPer = 100;
        Common.apearCashTargetPer = cashPercent;
        try
        {
            run.Do("hold", "release", "wait 4");
        }
        finally
        {
            Common.apearBonusTargetPer = bonusPercent;
            Common.apearCashTargetPer = cashBoxPercent;
        }
        // Balances are read after the first shot, so the box hit is the only change the asserts
        // measure.
        int gold = Common.mainUserInfo.gold, cash = Common.mainUserInfo.cash;

        // The child searched for is named by the value without its "+ " prefix, so "100" or "5",
        // under the second target container.
        Transform box = run.InGame.stageController.GetComponentsInChildren<TargetBoardContatiner>()[1].transform.Find(value.Substring(2));
        run.Shoot(box.position);
        Assert.Contains("BonusPopup(Clone)/Icon: [" + sprite + "]", run.Text);
        Assert.Contains("BonusPopup(Clone)/ValueLabel: " + value, run.Text);
        // A coin box adds 100 gold and leaves cash alone; a cash box adds 5 cash and leaves gold
        // alone.
        Assert.Equal(sprite == "coin" ? gold + 100 : gold, Common.mainUserInfo.gold);
        Assert.Equal(sprite == "cash" ? cash + 5 : cash, Common.mainUserInfo.cash);
    }

    [Fact]
    public void AHeadHitAfterAContinueShowsTheHeadshotPopupOnTheNewStage()
    {
        HostRun run = Stage(2);
        // Five misses fail stage 2; the continue is then bought with cash and confirmed.
        for (int i = 0; i < 5; i++)
            run.Shoot(new Vector3(-5, 1, 30));
        // The no-wind item is used before the head shot so that wind does not push the bullet off
        // the head.
        run.Do("wait 4", "press OnStageContinueUseCash", "popup ok", "wait 1", "press OnUseNoWindItem");
        run.Shoot(new Vector3(1, 2.05f, 30));

        Assert.Contains("HeadShotPopup(Clone)/Label: HEADSHOT", run.Text);
        // The head hit scores 10, and the popup is parented under the stage controller.
        Assert.Contains("stageInfoTop/scoreLabel: 10", run.Text);
        Assert.NotNull(run.InGame.stageController.transform.Find("HeadShotPopup(Clone)"));
    }

    [Fact]
    public void TargetKindsBreakPassThroughAndRebuild()
    {
        HostRun run = Stage(3);
        Transform stage = run.InGame.stageController.transform;

        // A bottle hit scores 5 and destroys the Bottle object, and the centre shot adds 11 for a
        // total of 16.
        run.Shoot(new Vector3(-1.5f, 1.6f, 20));
        Assert.Contains("stageInfoTop/scoreLabel: 5", run.Text);
        Assert.Null(stage.Find("Bottle"));

        run.Shoot(new Vector3(0, 1.6f, 20));
        Assert.Contains("stageInfoTop/scoreLabel: 16", run.Text);

        run.Do("hold");
        run.AimAt(new Vector3(1.5f, 1.6f, 20));
        // A plate is hidden one second after the hit and active again three seconds later.
        run.Do("release", "wait 1");
        Assert.False(stage.Find("Plate").gameObject.activeSelf);
        run.Do("wait 3");
        Assert.True(stage.Find("Plate").gameObject.activeSelf);

        run.Shoot(new Vector3(-1, 2.6f, 20));
        // In a group, the first hit plate stays hidden until a second plate is hit, and then both
        // are active again.
        Assert.False(stage.Find("PlateGroup/Plate (1)").gameObject.activeSelf);
        run.Shoot(new Vector3(1, 2.6f, 20));
        Assert.True(stage.Find("PlateGroup/Plate (1)").gameObject.activeSelf);
        Assert.True(stage.Find("PlateGroup/Plate (2)").gameObject.activeSelf);
    }

    [Fact]
    public void TheDebugPanelTunesAndShowsTheShotValues()
    {
        HostRun run = Stage(0);
        // One + step each gives a wind maximum of 0.1 and a reload speed of 5%. Attach wind is
        // stepped - then +, ending at 0.009.
        run.Do("press OnDebugButton", "press OnWindMax:+", "press OnReloadSpeedZoom:+", "press OnAttachWind:-", "press OnAttachWind:+");

        Assert.Contains("debugButtonGroups/windMaxValueLabel: 0.1", run.Text);
        Assert.Contains("debugButtonGroups/reloadSpeedValueLabel: 5%", run.Text);
        Assert.Contains("debugButtonGroups/attachWindLabel: 0.009", run.Text);
        Assert.Equal(0.1f, run.InGame.windMaxValue, 3);
    }

    [Fact]
    public void RepairPricesFollowTheWornPointsAndAreChargedInCashWhenTheRifleHasADiaPrice()
    {
        new HostRun("Single_Stage:0");
        RifleData diaRifle = GameDataBase.GetInstance().rifleDatase[1];
        // Rifle 1 has a dia price, so repairing it from 110 durability costs 3 and is charged to
        // cash, while gold is unchanged.
        Assert.Equal(3, diaRifle.GetRepairPriceDia(110));

        UserInfo user = Common.mainUserInfo;
        user.currentRiffleIndex = 1;
        user.riffleDurability[1] = 110;
        int cash = user.cash, gold = user.gold;
        Assert.True(user.autoRifleRepair());
        Assert.Equal(cash - 3, user.cash);
        Assert.Equal(gold, user.gold);

        user.riffleDurability[1] = 0;
        user.cash = 1;
        // With only 1 cash the repair of a rifle at 0 fails, and the durability is left at 0.
        Assert.False(user.autoRifleRepair());
        Assert.Equal(0, user.riffleDurability[1]);
    }
}
