using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static scene, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scene through the engine stand-in's frame step, with typed touches, each
/// test with its own PlayerPrefs file. What the stand-ins print is kept in output.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
    protected readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;
    protected GameLogic game;

    protected Play()
    {
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefsPath);
    }

    /// <summary>
    /// Saves the given values, builds the scene from that file and runs the first frame.
    /// </summary>
    protected void Start(params (string key, int value)[] saved)
    {
        PlayerPrefs.Load(prefsPath);
        foreach ((string key, int value) in saved)
        {
            PlayerPrefs.SetInt(key, value);
        }
        PlayerPrefs.Save();
        game = GameScene.Build(prefsPath);
        Frames(1);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step(1f / 60f);
        }
    }

    /// <summary>
    /// Holds two fingers, by default on the two dots, between the lanes.
    /// </summary>
    protected static void Hold(float leftX = 300f, float leftY = 100f, float rightX = 500f, float rightY = 100f)
    {
        Input.SetTouches(new Vector2(leftX, leftY), new Vector2(rightX, rightY));
    }

    /// <summary>
    /// Moves the right finger onto the centre border and lets the game-over screen come up.
    /// </summary>
    protected static void Crash()
    {
        Hold(300f, 100f, 400f, 100f);
        Frames(2);
    }

    protected static void Back()
    {
        Input.SetKeyDown(KeyCode.Escape);
        Frames(1);
    }

    protected void RunToScore(int target)
    {
        for (int frame = 0; Score < target; frame++)
        {
            Assert.True(frame < 200 * (target + 1), "the score stopped at " + Score);
            Assert.False(GameOver, "the run ended at " + Score);
            Frames(1);
        }
    }

    protected int FramesToNextTick()
    {
        int score = Score;
        int frames = 0;
        while (Score == score)
        {
            Assert.True(frames < 200, "the score stopped at " + score);
            Frames(1);
            frames++;
        }
        return frames;
    }

    protected static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    protected static int Score { get { return int.Parse(Text("ScoreCounter")); } }

    protected static string Lifes { get { return Text("LifesCounter"); } }

    protected bool GameOver { get { return game.UIGO.GetComponent<Canvas>().enabled; } }

    protected bool MenuShown { get { return game.UIMenu.GetComponent<Canvas>().enabled; } }

    protected float TrailSpeed { get { return (float)Math.Round(game.LeftTrail.GetComponent<ParticleSystem>().startSpeed, 3); } }

    protected Color TrailColor { get { return game.LeftTrail.GetComponent<ParticleSystem>().startColor; } }

    protected bool ContinueAllowed { get { return GameObject.Find("ContinueButton").GetComponent<Button>().interactable; } }

    /// <summary>
    /// The active scene objects of that name.
    /// </summary>
    protected static List<GameObject> Active(string name)
    {
        return Engine.objects.FindAll(obj => obj.name == name && obj.activeInHierarchy);
    }

    /// <summary>
    /// What the game would read from its file at the next start.
    /// </summary>
    protected int Saved(string key)
    {
        PlayerPrefs.Load(prefsPath);
        return PlayerPrefs.GetInt(key, -1);
    }

    /// <summary>
    /// Moves the finger on the object's side of the road onto it for one frame.
    /// </summary>
    protected static void TouchOn(GameObject target)
    {
        Vector3 p = target.transform.position;
        if (p.x > 400f)
        {
            Hold(300f, 100f, p.x, p.z);
        }
        else
        {
            Hold(p.x, p.z, 500f, 100f);
        }
        Frames(1);
    }

    /// <summary>
    /// Plays until a red cube comes down the given half of the road, then touches it with the
    /// finger of that half (touch 0 on the left, touch 1 on the right).
    /// </summary>
    protected static GameObject TouchARedCube(bool left)
    {
        Hold();
        for (int frame = 0; frame < 6000; frame++)
        {
            Frames(1);
            GameObject red = Active("RedCube(Clone)").Find(cube => cube.transform.position.x < 400f == left && cube.transform.position.z > 110f && cube.transform.position.z < 170f);
            if (red != null)
            {
                TouchOn(red);
                return red;
            }
        }
        Assert.Fail("no red cube came");
        return null;
    }

    /// <summary>
    /// Plays from the menu into the special mode that follows the first normal stretch and
    /// returns its speed as the trail shows it.
    /// </summary>
    protected float PlayIntoSpecialMode()
    {
        Hold();
        RunToScore(17);
        return TrailSpeed;
    }

    protected void CrashAndRestart()
    {
        Crash();
        game.GameRestart();
        Frames(70);
    }
}
