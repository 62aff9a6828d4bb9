/*
 * Checks single rules of play, mostly with parameterised cases. The rules covered are where
 * touches must land to start a run, what a crash paints and records for each finger mode, continue
 * prices, red-cube rewards by trail, shop prices, tick length by speed, and the layout of maze
 * rows. The special mode after normal play is drawn at random, so tests that need it crash and
 * restart in a bounded loop until it comes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that play rests on: where a touch counts, what a crash records, prices and rewards,
/// the speed table and the maze rows.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void AFirstStartHasTheDefaults()
    {
        Start();

        Assert.Equal("0", Text("BestScoreCounter"));
        Assert.Equal("100", Lifes);
        Assert.Equal(Color.black, TrailColor);
        Assert.False(game.AudioMenu.GetComponent<AudioSource>().mute);
    }

    /// <summary>
    /// Swapped fingers still start, and 30 units outward of the left dot still counts; 30 inward or
    /// lower does not, nor does 30 outward of the right dot, nor both fingers on one dot.
    /// </summary>
    [Theory]
    [InlineData(500f, 100f, 300f, 100f, true)]
    [InlineData(270f, 100f, 500f, 100f, true)]
    [InlineData(330f, 100f, 500f, 100f, false)]
    [InlineData(300f, 70f, 500f, 100f, false)]
    [InlineData(300f, 100f, 530f, 100f, false)]
    [InlineData(300f, 100f, 300f, 100f, false)]
    public void TwoFingersStartOnlyInsideBothDotsInsets(float x1, float y1, float x2, float y2, bool starts)
    {
        Start();
        Hold(x1, y1, x2, y2);
        Frames(1);

        Assert.Equal(starts, !MenuShown);
    }

    /// <summary>
    /// Around the dot at (0, 70), 45 units to the left counts, but 45 to the right, below or above
    /// does not.
    /// </summary>
    [Theory]
    [InlineData(-45f, 70f, true)]
    [InlineData(45f, 70f, false)]
    [InlineData(0f, 25f, false)]
    [InlineData(0f, 115f, false)]
    public void OneFingerStartsOnlyInsideTheLeftDotsInset(float x, float y, bool starts)
    {
        Start();
        game.toPortrait();
        Input.SetTouches(new Vector2(x, y));
        Frames(1);

        Assert.Equal(starts, !MenuShown);
    }

    [Fact]
    public void LiftingAFingerEndsTheRunWithoutPaintingOrVibrating()
    {
        Start();
        Hold();
        RunToScore(2);
        // Lifting one finger ends the run: the score of 2 is still reported, but there is no
        // vibration and no border is painted.
        Input.SetTouches(new Vector2(300f, 100f));
        Frames(2);

        Assert.True(GameOver);
        Assert.Contains(2L, Social.boards["LEADERBOARD_ID_TWO_FINGERS"]);
        Assert.DoesNotContain("vibrate", output.ToString());
        Assert.Equal("Border", game.BordC1.renderer.material.name);
    }

    /// <summary>
    /// Either finger hitting a border paints both of its pieces; x 200, 400 and 600 are the left,
    /// centre and right borders.
    /// </summary>
    [Theory]
    [InlineData(200f, true, "BordL1", "BordL2")]
    [InlineData(200f, false, "BordL1", "BordL2")]
    [InlineData(400f, true, "BordC1", "BordC2")]
    [InlineData(600f, true, "BordR1", "BordR2")]
    [InlineData(600f, false, "BordR1", "BordR2")]
    public void ABorderIsPaintedAndRestoredAsAPair(float x, bool left, string piece1, string piece2)
    {
        Start();
        Hold();
        Frames(1);
        if (left)
        {
            Hold(x, 100f, 500f, 100f);
        }
        else
        {
            Hold(300f, 100f, x, 100f);
        }
        Frames(2);
        // The fields are fetched by name through reflection, so one test body covers every border
        // pair.
        GameObject first = (GameObject)typeof(GameLogic).GetField(piece1).GetValue(game);
        GameObject second = (GameObject)typeof(GameLogic).GetField(piece2).GetValue(game);

        Assert.True(GameOver);
        Assert.Same(game.Hitted, first.renderer.material);
        Assert.Same(game.Hitted, second.renderer.material);
        // GameRestart restores the materials at once, with no frames stepped.
        game.GameRestart();
        Assert.Equal("Border", first.renderer.material.name);
        Assert.Equal("Border", second.renderer.material.name);
    }

    [Fact]
    public void HittingACubePaintsItAloneAndRestartRestoresIt()
    {
        Start();
        Hold();
        RunToScore(3);
        List<GameObject> reds = Active("RedCube(Clone)");
        // A plain cube is chosen that has no red cube in its lane within 10 units of z, so the
        // touch cannot land on a red cube.
        GameObject cube = Active("Cube(Clone)").Find(c => !reds.Exists(r => r.transform.position.x == c.transform.position.x && Math.Abs(r.transform.position.z - c.transform.position.z) < 10f));
        TouchOn(cube);
        Frames(1);

        Assert.True(GameOver);
        Assert.Same(game.Hitted, cube.renderer.material);
        Assert.Equal("Border", game.BordC1.renderer.material.name);
        game.GameRestart();
        // A restored cube gets the material named Blank, not Border.
        Assert.Equal("Blank", cube.renderer.material.name);
    }

    [Fact]
    public void EachFingerModeKeepsItsOwnBestAndOnlyABetterScoreReplacesIt()
    {
        Start(("BestScore", 5), ("BestScoreOneF", 1));
        game.toPortrait();
        Input.SetTouches(new Vector2(0f, 70f));
        RunToScore(3);
        // Lifting the only finger ends the portrait run; 3 beats the one-finger best of 1, while
        // the two-finger best of 5 is untouched.
        Input.SetTouches();
        Frames(2);

        Assert.Equal("3", Text("BestScoreCounter"));
        Assert.Contains(3L, Social.boards["LEADERBOARD_ID_ONE_FINGER"]);
        Assert.Equal(3, Saved("BestScoreOneF"));
        Assert.Equal(5, Saved("BestScore"));

        game.toLandscape();
        game.GameRestart();
        Frames(70);
        Hold();
        RunToScore(2);
        Crash();
        // 2 does not beat 5, so the best stays, yet the score is still sent to the board.
        Assert.Equal("5", Text("BestScoreCounter"));
        Assert.Contains(2L, Social.boards["LEADERBOARD_ID_TWO_FINGERS"]);
        Assert.Equal(5, Saved("BestScore"));
    }

    [Fact]
    public void EachContinueCostsMoreAndNeedsTheBalance()
    {
        Start(("Lifes", 300));
        Hold();
        Frames(1);
        Crash();
        Assert.True(ContinueAllowed);

        ContinueAndCrashAgain();
        // 300 − 100 = 200, and the next price of 200 is still affordable.
        Assert.Equal("200", Lifes);
        Assert.Equal("CONTINUE \n FOR 200", Text("priceContinue"));
        Assert.True(ContinueAllowed);

        ContinueAndCrashAgain();
        // 200 − 200 = 0, which is below the next price of 300, so continuing is disabled.
        Assert.Equal("0", Lifes);
        Assert.Equal("CONTINUE \n FOR 300", Text("priceContinue"));
        Assert.False(ContinueAllowed);

        game.GameRestart();
        Frames(70);
        // A restart sets the price back to 100.
        Assert.Equal("CONTINUE \n FOR 100", Text("priceContinue"));
    }

    private void ContinueAndCrashAgain()
    {
        game.GameContinue();
        // 50 frames give the menu time to return after a continue, as the gameplay test shows.
        Frames(50);
        Hold();
        Frames(1);
        Crash();
    }

    /// <summary>
    /// Trail 0 pays 1, trail 4 pays 2 and trail 7 pays 3, whichever finger touches the cube.
    /// </summary>
    [Theory]
    [InlineData(0, false, "+1", "101")]
    [InlineData(7, true, "+3", "103")]
    [InlineData(7, false, "+3", "103")]
    [InlineData(4, true, "+2", "102")]
    [InlineData(4, false, "+2", "102")]
    public void ARedCubePaysByTheTrailToEitherFinger(int particle, bool left, string message, string lifes)
    {
        Start(("currentParticle", particle));
        TouchARedCube(left);

        Assert.Equal(message, Text("AddCubeMessage"));
        Assert.Equal(lifes, Lifes);
    }

    [Theory]
    [InlineData("BuyShopRainbow", 2500, "0")]
    [InlineData("BuyShopRainbow", 2499, "2499")]
    [InlineData("BuyShopGreen", 1250, "0")]
    [InlineData("BuyShopGreen", 1249, "1249")]
    public void ATrailSellsAtItsPriceAndNotBelow(string buy, int lifes, string left)
    {
        Start(("Lifes", lifes));
        // The purchase method is invoked by name, so one body covers both trails.
        typeof(GameLogic).GetMethod(buy).Invoke(game, null);
        Frames(1);

        Assert.Equal(left, Lifes);
        // The exact price empties the balance and congratulates; one short is refused with
        // NercMessage and the balance is kept.
        Assert.Equal(left == "0", game.CongMessage.activeInHierarchy);
        Assert.Equal(left != "0", game.NercMessage.activeInHierarchy);
    }

    [Fact]
    public void TheSpeedTableSetsTheTickLength()
    {
        Start();
        Hold();
        RunToScore(2);
        // Normal mode up to 50: speed 0.7, so a tick of 0.7 / 0.7 = 1 s.
        Assert.Equal(35f, TrailSpeed);
        Assert.InRange(FramesToNextTick(), 60, 61);

        // The special mode is drawn at random: maze 0.5 (0.7 / 0.5 s a tick), myth 0.6 (0.7 / 0.6 s)
        // or double speed 1.3 (0.9 / 1.3 s). Play into it until each has come.
        Dictionary<float, float> seconds = new Dictionary<float, float> { { 25f, 0.7f / 0.5f }, { 30f, 0.7f / 0.6f }, { 65f, 0.9f / 1.3f } };
        HashSet<float> seen = new HashSet<float>();
        for (int run = 0; seen.Count < 3; run++)
        {
            // Sixty runs bound the search, so an unlucky draw fails the test instead of hanging
            // it.
            Assert.True(run < 60, "a special mode never came");
            CrashAndRestart();
            float speed = PlayIntoSpecialMode();
            // For example, the maze at 25: 0.7 / 0.5 = 1.4 s, or 84 frames, allowing one frame
            // either way.
            float frames = seconds[speed] * 60f;
            Assert.InRange(FramesToNextTick(), frames - 1f, frames + 1f);
            seen.Add(speed);
        }
        CrashAndRestart();
        Hold();

        // Normal mode from 51 to 100: 0.8 / 0.8 = 1 s; above 100: 0.8 / 0.9 s.
        RunToScore(62);
        // Past 50 the normal speed is 0.8 (40 on the trail); past 100 it is 0.9 (45), and 0.8 /
        // 0.9 s ≈ 53.3 frames.
        Assert.Equal(40f, TrailSpeed);
        Assert.InRange(FramesToNextTick(), 60, 61);
        RunToScore(102);
        Assert.Equal(45f, TrailSpeed);
        Assert.InRange(FramesToNextTick(), 53, 54);
    }

    [Fact]
    public void MazeRowsLeaveOneLaneOpenWithNeighboursDriftingTowardIt()
    {
        Start();
        // The mode after normal is drawn at random: play until it is the maze (speed 0.5).
        for (int run = 0; PlayIntoSpecialMode() != 25f; run++)
        {
            Assert.True(run < 40, "no maze came");
            CrashAndRestart();
        }
        // The rows are read right after the tick that spawned them, before any cube has moved.
        FramesToNextTick();

        // Both rows of that tick stand unmoved at their lanes' z; each fills three of four lanes.
        List<List<GameObject>> rows = new List<List<GameObject>>();
        Dictionary<GameObject, Vector3> spawned = new Dictionary<GameObject, Vector3>();
        foreach (float rowZ in new[] { 180f, 197.5f })
        {
            // Exact z equality holds only for cubes that have not yet moved.
            List<GameObject> row = Active("Cube(Clone)").FindAll(c => c.transform.position.z == rowZ);
            Assert.Equal(3, row.Count);
            rows.Add(row);
            row.ForEach(cube => spawned[cube] = cube.transform.position);
        }
        Frames(30);

        foreach (List<GameObject> row in rows)
        {
            // The four lane x values sum to 1600; subtracting the three filled lanes leaves the
            // open one, for example 1600 − (550 + 450 + 250) = 350.
            float open = 550f + 450f + 350f + 250f;
            row.ForEach(cube => open -= spawned[cube].x);
            int drifting = 0;
            foreach (GameObject cube in row)
            {
                Vector3 from = spawned[cube];
                float dx = cube.transform.position.x - from.x;
                if (dx != 0f)
                {
                    drifting++;
                    // Only a cube in a lane next to the open one (100 away) drifts, and only
                    // toward it.
                    Assert.Equal(100f, Math.Abs(open - from.x));
                    Assert.Equal(Math.Sign(open - from.x), Math.Sign(dx));
                    // Sideways drift is a fifth of forward travel: a cube that moved 10 toward the
                    // camera has shifted 2 sideways.
                    Assert.Equal((from.z - cube.transform.position.z) / 5f, Math.Abs(dx), 2);
                }
            }
            // Every row has at least one neighbour drifting toward its gap.
            Assert.True(drifting >= 1);
        }
    }
}
