/*
 * Plays the game scene end to end through the helpers inherited from Play. Each test builds the
 * scene with Start from a prefs file it fills first, then feeds input with Hold, Crash, Back or
 * Input.SetTouches and steps the engine with Frames or RunToScore. It then reads the outcome back
 * from UI text, canvases, the trail particle system, the Social leaderboard stub, the prefs file
 * on disk and the captured console output. Input takes effect only when a frame is stepped, so
 * each call that sets touches is followed by frames before anything is asserted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// One test for each thing the game does, played as the player plays it.
/// </summary>
public class GameplayTests : Play
{
    [Fact]
    public void StartUpShowsSavedProgressAndFillsThePool()
    {
        // Start writes these ints to the prefs file before building the scene, so the first frame
        // reads them as saved progress.
        Start(("BestScore", 7), ("Lifes", 250), ("currentParticle", 3));

        Assert.Equal("7", Text("BestScoreCounter"));
        Assert.Equal("250", Lifes);
        // currentParticle 3 is expected to give the blue trail, while the shop test shows that 1
        // gives red.
        Assert.Equal(Color.blue, TrailColor);
        // The pool is counted by clone name over every scene object, active or not, so the count
        // covers cubes that are not yet on the road.
        List<GameObject> pool = Engine.objects.FindAll(obj => obj.name == "Cube(Clone)");
        Assert.Equal(30, pool.Count);
        Assert.All(pool, cube => Assert.False(cube.activeInHierarchy));
    }

    [Fact]
    public void HoldingBothDotsStartsARunAndHidesTheMenu()
    {
        Start();
        // The defaults put the fingers at (300, 100) and (500, 100), the dot positions; nothing is
        // read until a frame is stepped.
        Hold();
        Frames(1);

        Assert.False(MenuShown);
        Assert.False(game.PanelMenu.activeInHierarchy);
        // The run scores its first tick in the same frame it starts, so the score reads 1 after a
        // single frame.
        Assert.Equal(1, Score);
    }

    [Fact]
    public void PlayingTicksTheScoreSpawnsRowsAndCyclesTheModes()
    {
        Start();
        Hold();
        Frames(1);
        // In normal mode a tick lasts one second, which is 60 steps of 1/60 s; the extra frame
        // allows for rounding in the accumulated time.
        Assert.InRange(FramesToNextTick(), 60, 61);

        // A cube comes toward the camera at speed × 50 a second and returns to the pool behind it.
        GameObject cube = Active("Cube(Clone)")[0];
        float z = cube.transform.position.z;
        Frames(1);
        // One frame moves the cube speed × 50 / 60 units toward the camera, checked to three
        // decimals; at speed 0.7 that is 35 / 60 ≈ 0.583.
        Assert.Equal(z - game.GetSpeed() * 50f / 60f, cube.transform.position.z, 3);
        for (int frame = 0; cube.activeInHierarchy; frame++)
        {
            // Ten seconds of frames bound the wait, so a cube that is never recycled fails the
            // test instead of looping forever.
            Assert.True(frame < 600, "the cube stayed on the road");
            Frames(1);
        }
        // The cube is expected to leave play inside this narrow band behind the camera, which pins
        // the point where it is recycled.
        Assert.InRange(cube.transform.position.z, -28f, -26.6f);

        // Each tick of normal mode spawns two rows, neither of them closed in all four lanes.
        while (Score < 11)
        {
            FramesToNextTick();
            List<GameObject> cubes = Active("Cube(Clone)");
            // Each window spans 10 units up to a spawn row's z (180 and 197.5, the values the maze
            // test reads); three or fewer cubes there means a lane is left open.
            Assert.True(cubes.FindAll(c => c.transform.position.z >= 170f && c.transform.position.z <= 180f).Count <= 3);
            Assert.True(cubes.FindAll(c => c.transform.position.z >= 187.5f && c.transform.position.z <= 197.5f).Count <= 3);
        }
        // No RM clone may exist before score 12, so the special stretch has not begun.
        Assert.Empty(Engine.objects.FindAll(obj => obj.name.StartsWith("RM") && obj.name.EndsWith("(Clone)")));

        RunToScore(12);
        // By 12 the special stretch has begun, marked by exactly one LM clone and one RM clone.
        Assert.Single(Engine.objects.FindAll(obj => obj.name.StartsWith("LM") && obj.name.EndsWith("(Clone)")));
        Assert.Single(Engine.objects.FindAll(obj => obj.name.StartsWith("RM") && obj.name.EndsWith("(Clone)")));

        RunToScore(15);
        Frames(2);
        // The trail speed shows which special mode was drawn at random: 25, 30 or 65, that is 0.5,
        // 0.6 or 1.3 times 50.
        Assert.Contains(TrailSpeed, new[] { 25f, 30f, 65f });

        RunToScore(30);
        Frames(2);
        // By 30 play is back in normal mode at 0.7 × 50 = 35, a single LEM clone exists, and the
        // pool still holds 30 cubes.
        Assert.Equal(35f, TrailSpeed);
        Assert.Single(Engine.objects.FindAll(obj => obj.name == "LEM(Clone)"));
        Assert.Equal(30, Engine.objects.FindAll(obj => obj.name == "Cube(Clone)").Count);
    }

    [Fact]
    public void Scores50And100PlayTheLevelSoundAndShowTheDanger()
    {
        Start();
        Hold();
        RunToScore(49);
        // 49 is the last score before the first level change, so the warning is still hidden.
        Assert.False(game.DangerMessage.activeInHierarchy);

        RunToScore(50);
        Assert.True(game.NextLevelSound.GetComponent<AudioSource>().isPlaying);
        Assert.True(game.DangerMessage.activeInHierarchy);
        // The warning lasts about 150 frames, or 2.5 s: it is still up after 149 frames and gone
        // two frames later.
        Frames(149);
        Assert.True(game.DangerMessage.activeInHierarchy);
        Frames(2);
        Assert.False(game.DangerMessage.activeInHierarchy);

        // At 100 the level-change sound and warning come again.
        RunToScore(100);
        Assert.True(game.NextLevelSound.GetComponent<AudioSource>().isPlaying);
        Assert.True(game.DangerMessage.activeInHierarchy);
    }

    [Fact]
    public void HittingABorderEndsTheRunAndSavesTheBest()
    {
        Start();
        Hold();
        RunToScore(3);
        // Crash moves the right finger to x 400, the centre border, and steps two frames.
        Crash();

        Assert.True(GameOver);
        Assert.Equal("3", Text("BestScoreCounter"));
        // Saved reloads the prefs file, so this checks what was written to disk, not only what the
        // UI shows.
        Assert.Equal(3, Saved("BestScore"));
        // The leaderboard stub keeps every score reported to each board id.
        Assert.Contains(3L, Social.boards["LEADERBOARD_ID_TWO_FINGERS"]);
        Assert.Contains("Handheld: vibrate", output.ToString());
        // Both centre border pieces share the one Hitted material instance, while the left border
        // keeps its own material named Border.
        Assert.Same(game.Hitted, game.BordC1.renderer.material);
        Assert.Same(game.Hitted, game.BordC2.renderer.material);
        Assert.Equal("Border", game.BordL1.renderer.material.name);
        Assert.Equal(2.5f, game.Hitted.color.r);
        // The first continue costs 100, and the default balance of 100 covers it, so the button is
        // enabled.
        Assert.Equal("CONTINUE \n FOR 100", Text("priceContinue"));
        Assert.True(ContinueAllowed);
    }

    [Fact]
    public void CollectingARedCubePaysAndRemovesIt()
    {
        Start();
        // This waits for a red cube in the left half between z 110 and 170, then moves the left
        // finger onto it for one frame.
        GameObject red = TouchARedCube(true);

        // The default balance of 100 plus 1, the reward for the default trail.
        Assert.Equal("101", Lifes);
        Assert.True(game.AddCubeMessage.activeInHierarchy);
        Assert.Equal("+1", Text("AddCubeMessage"));
        Assert.True(red.GetComponent<AudioSource>().isPlaying);
        Assert.True(red.GetComponent<RedCubes>().picked);
        Assert.Equal(101, Saved("Lifes"));
        Hold();
        Frames(1);
        // Once play goes on, the picked cube stops rendering but stays in the scene; about 30
        // frames later it is removed.
        Assert.False(red.renderer.enabled);
        Assert.Contains(red, Engine.objects);
        Frames(30);
        Assert.DoesNotContain(red, Engine.objects);
    }

    [Fact]
    public void GameRestartPutsTheRoadBackAndReturnsToTheMenu()
    {
        Start();
        Hold();
        RunToScore(17);
        Crash();
        game.GameRestart();

        Assert.Equal("Border", game.BordC1.renderer.material.name);
        Assert.Equal("Border", game.BordC2.renderer.material.name);
        // Restart puts the right dot back at (500, 100), the default Hold position.
        Assert.Equal(new Vector3(500f, 100f, 0f), game.rDot.transform.position);
        Assert.Equal(new Vector3(150f, 5f, 295f), game.LeftLogo.transform.position);
        Assert.True(game.LeftLogo.activeInHierarchy);
        Assert.True(game.RightLogo.activeInHierarchy);
        // For 59 frames after a restart the trail runs at 180 and the menu stays hidden; by frame
        // 62 the menu is back and the score is 0.
        Frames(59);
        Assert.Equal(180f, TrailSpeed);
        Assert.False(MenuShown);
        Frames(3);
        Assert.True(MenuShown);
        Assert.Equal(0, Score);

        // The next run starts in normal mode.
        Hold();
        Frames(2);
        // 35 is normal-mode speed 0.7 × 50, so the special mode reached at 17 in the earlier run
        // did not carry over.
        Assert.Equal(35f, TrailSpeed);
    }

    [Fact]
    public void GameContinueChargesAndKeepsTheScore()
    {
        Start();
        Hold();
        RunToScore(3);
        Crash();
        game.GameContinue();
        Frames(50);

        Assert.True(MenuShown);
        // The balance of 100 paid the 100 price, so 0 is both shown and saved; the next price is
        // 200 and the score stays at 3.
        Assert.Equal("0", Lifes);
        Assert.Equal(0, Saved("Lifes"));
        Assert.Equal(3, Score);
        Assert.Equal("CONTINUE \n FOR 200", Text("priceContinue"));
        Assert.Equal("Border", game.BordC1.renderer.material.name);
    }

    [Fact]
    public void BuyingATrailChargesSavesAndChoosesIt()
    {
        Start(("Lifes", 1300));
        game.PanelShop.SetActive(true);
        game.BuyShopRed();
        // SetCurPar(1) selects red; ownership (shopRed) and the current choice (currentParticle)
        // are saved under separate keys.
        game.SetCurPar(1);
        Frames(1);

        Assert.True(game.PresentTrail.activeInHierarchy);
        Assert.True(game.CongMessage.activeInHierarchy);
        // 1300 − 1250 = 50, so the red trail costs 1250.
        Assert.Equal("50", Lifes);
        Assert.Equal(Color.red, TrailColor);
        Assert.Equal(Color.red, game.PresentTrail.GetComponent<ParticleSystem>().startColor);
        Assert.Equal(1, Saved("shopRed"));
        Assert.Equal(1, Saved("currentParticle"));
        Frames(150);
        Assert.False(game.CongMessage.activeInHierarchy);

        game.BuyShopRed();
        Frames(1);
        // A balance of 50 is now below the price, so the purchase is refused with NercMessage and
        // nothing is charged.
        Assert.True(game.NercMessage.activeInHierarchy);
        Assert.Equal("50", Lifes);
        Frames(150);
        Assert.False(game.NercMessage.activeInHierarchy);

        game.PanelShop.SetActive(false);
        Frames(1);
        // The trail preview shows only while the shop panel is open.
        Assert.False(game.PresentTrail.activeInHierarchy);
    }

    [Fact]
    public void MusicAndVibrationSettingsAreSavedAndReadBack()
    {
        Start();
        game.TurnMusic(0);
        game.TurnVibro(0);
        // The second Start builds the scene again from the same file, so the mute and vibration
        // settings come from disk.
        Start();

        Assert.True(game.AudioMenu.GetComponent<AudioSource>().mute);
        Hold();
        RunToScore(2);
        Assert.True(game.AudioGame.GetComponent<AudioSource>().mute);
        Crash();
        Assert.DoesNotContain("vibrate", output.ToString());

        game.TurnMusic(1);
        Frames(1);
        Assert.False(game.AudioMenu.GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void TheRewardedAdPaysOnlyForAFinishedAd()
    {
        Start();
        Hold();
        RunToScore(2);
        Crash();
        Assert.True(game.GameOverADS.activeInHierarchy);
        game.PanelShop.SetActive(true);
        Frames(1);
        // The game-over ad button hides while the shop panel is open.
        Assert.False(game.GameOverADS.activeInHierarchy);

        game.ShowAds();
        Frames(1);
        // Before nextResult is set, the ad is treated as finished and pays 100, with the level
        // sound.
        Assert.Equal("200", Lifes);
        Assert.Equal("+100", Text("AddCubeMessage"));
        Assert.True(game.NextLevelSound.GetComponent<AudioSource>().isPlaying);
        // A skipped ad pays nothing, so the balance and the saved value stay at 200.
        Advertisement.nextResult = ShowResult.Skipped;
        game.ShowAds();
        Frames(1);
        Assert.Equal("200", Lifes);
        Assert.Equal(200, Saved("Lifes"));
    }

    [Fact]
    public void PortraitPlaysWithOneFingerAndLandscapeWithTwo()
    {
        Start();
        game.toPortrait();
        Frames(1);

        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.StartsWith("Hold red dot to play", Text("InfoText"));
        Assert.Null(GameObject.Find("BlowingLeaves"));
        Assert.True(game.MainCamera.GetComponent<Camera>().orthographic);
        Assert.Equal(35f, game.MainCamera.GetComponent<Camera>().orthographicSize);
        Assert.Equal(new Vector3(0f, 70f, 0f), game.lDot.transform.position);
        Assert.False(game.GameMenuADS.activeInHierarchy);
        // In portrait, one touch on the left dot at (0, 70) is enough to start a run.
        Input.SetTouches(new Vector2(0f, 70f));
        Frames(1);
        Assert.Equal(1, Score);

        game.toLandscape();
        Frames(1);
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Assert.StartsWith("Hold red dots to play", Text("InfoText"));
        Assert.NotNull(GameObject.Find("BlowingLeaves"));
        Assert.False(game.MainCamera.GetComponent<Camera>().orthographic);
        // Landscape moves the right dot to (180, 50).
        Assert.Equal(new Vector3(180f, 50f, 0f), game.rDot.transform.position);
    }

    [Fact]
    public void TheLeaderboardShowsTheStoredBestForTheMode()
    {
        Start(("BestScore", 42), ("BestScoreOneF", 9));
        // ShowAchievment reports the stored best for the current finger mode to that mode's board.
        game.ShowAchievment();
        Assert.Equal(new List<long> { 42 }, Social.boards["LEADERBOARD_ID_TWO_FINGERS"]);
        Assert.Contains("Leaderboard LEADERBOARD_ID_TWO_FINGERS: 42", output.ToString());

        game.toPortrait();
        game.ShowAchievment();
        Assert.Equal(new List<long> { 9 }, Social.boards["LEADERBOARD_ID_ONE_FINGER"]);
    }

    [Fact]
    public void BackQuitsOnlyFromTheMenu()
    {
        Start();
        Hold();
        Frames(1);
        // Back is ignored during a run and on the game-over screen; it quits only once the menu is
        // back after a restart.
        Back();
        Assert.False(Application.isQuitting);
        Crash();
        Back();
        Assert.False(Application.isQuitting);

        game.GameRestart();
        Frames(70);
        Back();
        Assert.True(Application.isQuitting);
    }
}
