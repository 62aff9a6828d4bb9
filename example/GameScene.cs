/*
 * Builds the game's scene in code and wires each piece into a GameLogic field. Build resets the
 * engine, loads saved prefs and then creates the camera, ground, lane points, borders, prefabs,
 * UI, trails and sounds. Objects made through Place enter Engine.objects at once, and Awake runs
 * then. Traveller prefabs never enter the scene, so frames, Find and rays skip them until they are
 * instantiated. The helpers return the object they are given, so calls can be nested. Scripts find
 * many of these objects by name, so the names must stay as they are.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds, in code, the scene that GameLogic's fields and Find calls name. The camera looks down
/// on an 800 x 480 screen, so a screen point (x, y) lies over the world point (x, ., y). Lane 1 has
/// the largest x, so a cube floating "left" (-x) from lane 1 drifts toward lane 2.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// One material shared by every Painted object. Each Build replaces it, so objects from an
    /// earlier build keep the old one.
    /// </summary>
    private static Material blank;

    /// <summary>
    /// Empties the engine, reads PlayerPrefs from prefsPath, builds the scene (Awake runs as each
    /// object is added) and returns the game's script. The first frame step runs Start.
    /// </summary>
    public static GameLogic Build(string prefsPath)
    {
        // Clears objects, coroutines, time, input and platforms left by an earlier build.
        // PlayerPrefs.Load also sets the file that a later Save writes.
        Engine.Reset();
        PlayerPrefs.Load(prefsPath);
        blank = new Material();
        blank.name = "Blank";

        // Added before anything else, so GameLogic's Awake runs while its fields are still unset;
        // only its Start, on the first frame step, sees them. As the first object, its Update also
        // runs first in every step.
        GameObject logicObject = new GameObject("GameLogic");
        GameLogic game = logicObject.AddComponent<GameLogic>();
        Engine.Add(logicObject);

        // MoveCube switches off any object whose z drops below this camera's z, -26.6. Camera.main
        // finds the camera by this tag.
        GameObject camera = Place("MainCamera", -2f, 72.8f, -26.6f);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        game.MainCamera = camera;

        // The box spans x -1600..2400 with its top at y 0. Raycast keeps the highest top, so a
        // border (top 10) over the same point beats the ground.
        Painted(Box(Place("Ground", 400f, -0.5f, 240f), 4000f, 1f, 4000f));

        // These points have no collider, so rays pass through them: two rows at z 180 and 197.5,
        // with x stepping down by 100.
        game.cpos1 = Place("cpos1", 550f, 5f, 180f);
        game.cpos2 = Place("cpos2", 450f, 5f, 180f);
        game.cpos3 = Place("cpos3", 350f, 5f, 180f);
        game.cpos4 = Place("cpos4", 250f, 5f, 180f);
        game.cpos5 = Place("cpos5", 550f, 5f, 197.5f);
        game.cpos6 = Place("cpos6", 450f, 5f, 197.5f);
        game.cpos7 = Place("cpos7", 350f, 5f, 197.5f);
        game.cpos8 = Place("cpos8", 250f, 5f, 197.5f);

        Material border = new Material();
        border.name = "Border";
        // Each piece is 240 long, so z 60 covers -60..180 and z 300 covers 180..420, a continuous
        // strip. Both pieces of a pair share a name, so Find returns the z 60 one.
        game.BordL1 = Border("BorderLeft", 200f, 60f, border);
        game.BordL2 = Border("BorderLeft", 200f, 300f, border);
        game.BordC1 = Border("BorderCenter", 400f, 60f, border);
        game.BordC2 = Border("BorderCenter", 400f, 300f, border);
        game.BordR1 = Border("BorderRight", 600f, 60f, border);
        game.BordR2 = Border("BorderRight", 600f, 300f, border);
        // No renderer here uses this material.
        game.Hitted = new Material();
        game.Hitted.name = "Hitted";

        game.LMpos = Place("LMpos", 150f, 5f, 200f);
        game.RMpos = Place("RMpos", 650f, 5f, 200f);
        game.LeftLogo = Place("LeftLogo", 150f, 5f, 295f);
        // Added to the scene, so the logos move with the game speed like the travellers.
        Painted(game.LeftLogo).AddComponent<MoveCube>();
        game.RightLogo = Place("RightLogo", 650f, 5f, 292.5f);
        Painted(game.RightLogo).AddComponent<MoveCube>();

        // Scale 50 x 10 x 10 is the collider size. The fictive cube gets the same scale but no
        // collider, so rays miss its clones.
        game.CubePrefab = Box(Traveller("Cube"), 50f, 10f, 10f);
        game.CubePrefab.tag = "Respawn";
        game.CubePrefabFictive = Traveller("CubeFictive");
        game.CubePrefabFictive.transform.localScale = new Vector3(50f, 10f, 10f);
        game.RedCube = Box(Traveller("RedCube"), 8f, 8f, 8f);
        game.RedCube.tag = "Lifes";
        game.RedCube.AddComponent<AudioSource>();
        // Instantiate copies each component memberwise, so every clone gets its own audio and
        // RedCubes state.
        game.RedCube.AddComponent<RedCubes>();
        // No Box call, so these prefabs have no collider and keep scale 1.
        game.LM1 = Traveller("LM1");
        game.LM2 = Traveller("LM2");
        game.LM3 = Traveller("LM3");
        game.LM4 = Traveller("LM4");
        game.RMMaze = Traveller("RMMaze");
        game.RMMys = Traveller("RMMys");
        game.RMSPDx2 = Traveller("RMSPDx2");
        game.LEM = Traveller("LEM");
        game.REM = Traveller("REM");

        // A false flag only turns off the canvas: UIGO stays active and Find still returns it.
        game.UI = UiCanvas("UI", true);
        game.UIMenu = UiCanvas("UIMenu", true);
        game.UIGO = UiCanvas("UIGO", false);
        game.PanelMenu = Label("PanelMenu");
        // Hidden objects are skipped by GameObject.Find until something sets them active again.
        game.PanelShop = Hidden(Label("PanelShop"));
        // Size 100 around x 300 gives corners 250..350 by 50..150, under the left trail's x.
        game.lDot = Dot("lDot", 300f);
        game.rDot = Dot("rDot", 500f);
        GameObject infoText = Label("InfoText");
        // This replaces the Transform, so the position has to be set on the rect.
        RectTransform infoRect = infoText.AddComponent<RectTransform>();
        infoRect.position = new Vector3(400f, 380f, 0f);
        infoText.AddComponent<Text>();
        // Kept in no field: scripts reach these labels by name.
        Label("BestScoreCounter").AddComponent<Text>();
        Label("LifesCounter").AddComponent<Text>();
        Label("ScoreCounter").AddComponent<Text>();
        Label("priceContinue").AddComponent<Text>();
        Label("InfoScoreText").AddComponent<Text>();
        Label("ContinueButton").AddComponent<Button>();
        game.DangerMessage = Hidden(Label("DangerMessage"));
        game.NercMessage = Hidden(Label("NercMessage"));
        game.CongMessage = Hidden(Label("CongMessage"));
        game.AddCubeMessage = Hidden(Label("AddCubeMessage"));
        game.AddCubeMessage.AddComponent<Text>();
        game.GameMenuADS = Label("GameMenuADS");
        game.GameMenuADS.AddComponent<Button>();
        game.GameOverADS = Hidden(Label("GameOverADS"));
        game.GameOverADS.AddComponent<Button>();

        // The trails share x 300 and 500 with the dots.
        game.LeftTrail = Place("LeftTrail", 300f, 16f, 100f);
        game.LeftTrail.AddComponent<ParticleSystem>();
        game.RightTrail = Place("RightTrail", 500f, 16f, 100f);
        game.RightTrail.AddComponent<ParticleSystem>();
        game.PresentTrail = Hidden(Place("PresentTrail", -2.6f, 11.3f, 23.5f));
        game.PresentTrail.AddComponent<ParticleSystem>();
        // Each AudioSource reports playing for one second of frame time after Play.
        game.AudioMenu = Label("AudioMenu");
        game.AudioMenu.AddComponent<AudioSource>();
        game.AudioGame = Label("AudioGame");
        game.AudioGame.AddComponent<AudioSource>();
        game.NextLevelSound = Label("NextLevelSound");
        game.NextLevelSound.AddComponent<AudioSource>();
        // No components; it exists only to be found or shown.
        Place("BlowingLeaves", 400f, 20f, 240f);
        return game;
    }

    /// <summary>
    /// A scene object at the given world position.
    /// </summary>
    private static GameObject Place(string name, float x, float y, float z)
    {
        GameObject obj = new GameObject(name);
        obj.transform.position = new Vector3(x, y, z);
        // Awake runs only for scripts already attached here. Scripts added to the returned object
        // get no Awake, only Start on the first step.
        Engine.Add(obj);
        return obj;
    }

    private static GameObject Hidden(GameObject obj)
    {
        obj.SetActive(false);
        return obj;
    }

    private static GameObject Painted(GameObject obj)
    {
        obj.AddComponent<Renderer>().material = blank;
        return obj;
    }

    /// <summary>
    /// Gives the object a solid box of the given size.
    /// </summary>
    private static GameObject Box(GameObject obj, float x, float y, float z)
    {
        obj.transform.localScale = new Vector3(x, y, z);
        // The collider is a unit cube scaled by localScale: a 20 x 10 x 240 border at y 5 spans y
        // 0..10.
        obj.AddComponent<Collider>();
        return obj;
    }

    private static GameObject Border(string name, float x, float z, Material material)
    {
        GameObject piece = Box(Place(name, x, 5f, z), 20f, 10f, 240f);
        piece.tag = "Respawn";
        piece.AddComponent<Renderer>().material = material;
        return piece;
    }

    /// <summary>
    /// A prefab that travels down the road once instantiated: not a scene object.
    /// </summary>
    private static GameObject Traveller(string name)
    {
        // Not passed to Engine.Add, so it is outside the scene and inactive until instantiated.
        GameObject prefab = Painted(new GameObject(name));
        prefab.AddComponent<MoveCube>();
        return prefab;
    }

    private static GameObject UiCanvas(string name, bool enabled)
    {
        GameObject obj = Label(name);
        obj.AddComponent<Canvas>().enabled = enabled;
        obj.AddComponent<CanvasScaler>();
        return obj;
    }

    /// <summary>
    /// An object whose place does not matter (UI, sounds): it stays at the origin.
    /// </summary>
    private static GameObject Label(string name)
    {
        return Place(name, 0f, 0f, 0f);
    }

    private static GameObject Dot(string name, float x)
    {
        GameObject dot = Label(name);
        // Replaces the Transform. GetWorldCorners uses sizeDelta and the position set next.
        RectTransform rect = dot.AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(100f, 100f);
        rect.position = new Vector3(x, 100f, 0f);
        return dot;
    }
}
