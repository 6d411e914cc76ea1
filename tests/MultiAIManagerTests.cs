/*
 * Tests for the multiplayer AI aim, calling MultiAIManager directly without a host. Ai resets the
 * player loop, seeds Unity's random with 7 so every run draws the same sequence, and sets the mode
 * and death-match flag before Initialize reads them. Each aim is checked against the ring that
 * GetTargetNo reports for the same draw.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MultiAIManagerTests
{
    /// <summary>
    /// The board centre x and y, and the height of the beacon above it.
    /// </summary>
    const float boardX = 0.004f, boardY = 1.625f, beaconY = 2.45f;

    static MultiAIManager Ai(GamePlayMode mode, int myBeforeScore, bool isDeathMatch)
    {
        PlayerLoop.Reset();
        UnityEngine.Random.InitState(7);
        GameManager.Instance.gamePlayMode = mode;
        NetworkManager.Instance.isDeathMatch = isDeathMatch;
        MultiAIManager.Instance.Initialize();
        MultiAIManager.Instance.mybeforScore = myBeforeScore;
        return MultiAIManager.Instance;
    }

    [Theory]
    [InlineData(GamePlayMode.Multi_1, 14.9f)]
    [InlineData(GamePlayMode.Multi_2, 19.9f)]
    [InlineData(GamePlayMode.Multi_3, 29.9f)]
    public void AimLandsInTheRingItChoseAtTheBoardOfTheMode(GamePlayMode mode, float z)
    {
        MultiAIManager ai = Ai(mode, 0, false);
        HashSet<int> rings = new HashSet<int>();
        // 300 draws must all land at the mode's board depth, and together they must cover rings 8,
        // 9 and 10.
        for (int i = 0; i < 300; i++)
        {
            Vector3 aim = ai.GetAiTargetPosition();
            float dx = Mathf.Abs(aim.x - boardX), dy = Mathf.Abs(aim.y - boardY);
            int ring = ai.GetTargetNo();
            rings.Add(ring);
            Assert.Equal(z, aim.z);
            // Each bound allows 0.0005 for float error: ring 10 is within 0.03 of the centre on
            // both axes, ring 9 is 0.04 to 0.06 away, and ring 8 is 0.08 to 0.12 away.
            if (ring == 10)
                Assert.True(dx <= 0.0305f && dy <= 0.0305f, aim.ToString());
            else if (ring == 9)
                Assert.True(dx >= 0.0395f && dx <= 0.0605f && dy >= 0.0395f && dy <= 0.0605f, aim.ToString());
            else
                Assert.True(ring == 8 && dx >= 0.0795f && dx <= 0.1205f && dy >= 0.0795f && dy <= 0.1205f, aim.ToString());
        }
        Assert.Equal(new HashSet<int> { 8, 9, 10 }, rings);
    }

    [Fact]
    public void AfterTheRivalScoredOverTenTheAiAimsAtTheBeacon()
    {
        // A previous rival score of 11 switches every draw to target 12, within 0.06 of the
        // beacon.
        MultiAIManager ai = Ai(GamePlayMode.Multi_2, 11, false);
        for (int i = 0; i < 50; i++)
        {
            Vector3 aim = ai.GetAiTargetPosition();
            Assert.Equal(12, ai.GetTargetNo());
            Assert.True(Mathf.Abs(aim.x - boardX) <= 0.0605f && Mathf.Abs(aim.y - beaconY) <= 0.0605f, aim.ToString());
        }
    }

    [Fact]
    public void TheEasyBattleNeverAimsAboveTheRivalsLastScoreOrTen()
    {
        // In Multi_1, a rival score of 9 limits the chosen ring to 8 or 9.
        MultiAIManager ai = Ai(GamePlayMode.Multi_1, 9, false);
        for (int i = 0; i < 50; i++)
        {
            ai.GetAiTargetPosition();
            Assert.InRange(ai.GetTargetNo(), 8, 9);
        }
    }

    [Fact]
    public void InAShootOffTheAiAimsAtTheBeacon()
    {
        // Death match also forces the beacon, at the Multi_3 depth of 29.9.
        MultiAIManager ai = Ai(GamePlayMode.Multi_3, 0, true);
        for (int i = 0; i < 50; i++)
        {
            Vector3 aim = ai.GetAiTargetPosition();
            Assert.Equal(12, ai.GetTargetNo());
            Assert.Equal(29.9f, aim.z);
            Assert.True(Mathf.Abs(aim.x - boardX) <= 0.0605f && Mathf.Abs(aim.y - beaconY) <= 0.0605f, aim.ToString());
        }
    }
}
