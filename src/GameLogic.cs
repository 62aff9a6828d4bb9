/*
 * Runs a touch-driven endless game on one Unity object. The player holds one or two on-screen dots
 * while rays cast from the touches, and touching a Respawn-tagged object ends the run. Start fills
 * a pool of inactive cubes and loads saved progress from PlayerPrefs. Update then handles menu
 * entry, crash detection, pickups, score ticks, the cycle between normal and three special modes,
 * and all UI text, calling CreateCubes on each tick. The public methods restart or continue a run,
 * switch orientation and finger mode, buy trail colours, and show ads and leaderboards, while
 * lifes is the currency shared by pickups, ads, continues and the shop and is written to
 * PlayerPrefs on each change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using GooglePlayGames;

public class GameLogic : MonoBehaviour {

/// <summary>
/// Pool size, read only in Start, so changing it later has no effect. When all 30 pooled cubes are
/// active, CreateCubes finds no free entry and places no cube for that lane.
/// </summary>
public int cubesAmount = 30;
/// <summary>
/// Pooled lane cubes built in Start. CreateCubes reuses the first inactive entry. This class only
/// activates entries, and an entry is free for reuse once it is inactive again.
/// </summary>
public List<GameObject> cubes;
/// <summary>
/// Scroll multiplier chosen each frame from the mode and score and exposed by GetSpeed. It is 0
/// outside a run and 3.6 during the restart window, and it also scales the tick timer and the trail
/// particle speed.
/// </summary>
private float speed;

/// <summary>
/// Eight spawn points. cpos1 to cpos4 form the first row of four lanes and cpos5 to cpos8 a second
/// row, and CreateCubes treats lane n of each row alike.
/// </summary>
public GameObject cpos1;
public GameObject cpos2;
public GameObject cpos3;
public GameObject cpos4;
public GameObject cpos5;
public GameObject cpos6;
public GameObject cpos7;
public GameObject cpos8;
public GameObject CubePrefab;
  
	public GameObject UI;
	public GameObject DangerMessage;
	public GameObject NercMessage;
	public GameObject CongMessage;
	public GameObject UIMenu;
    public GameObject UIGO;
    public GameObject lDot;
    public GameObject rDot;

    /// <summary>
    /// LMpos and RMpos anchor the left and right marker prefabs spawned around a special mode, and
    /// also the logos that GameRestart places.
    /// </summary>
    public GameObject LMpos;
    public GameObject RMpos;
	/// <summary>
	/// LM1 to LM4 are alternative left markers picked at random. RMMaze, RMMys and RMSPDx2 are the
	/// right markers for nextState 1, 2 and 3. LEM and REM are spawned near the end of a special
	/// mode.
	/// </summary>
	public GameObject LM1;
	public GameObject LM2;
	public GameObject LM3;
	public GameObject LM4;
	public GameObject RMMaze;
	public GameObject RMMys;
	public GameObject RMSPDx2;
	public GameObject LEM;
	public GameObject REM;
	/// <summary>
	/// Spawned with Instantiate rather than taken from the pool, for the one lane per row that myth
	/// mode fills with this prefab.
	/// </summary>
	public GameObject CubePrefabFictive;

	public GameObject LeftLogo;
	public GameObject RightLogo;
    public GameObject AudioMenu;
    public GameObject AudioGame;
    public GameObject NextLevelSound;
    public GameObject RedCube;
    /// <summary>
    /// Shared material painted onto whatever ended the run. FlashHitted and UnFlashHitted change
    /// its colour, so every object using it flashes together.
    /// </summary>
    public Material Hitted;

    /// <summary>
    /// Each border is two objects. A crash on the collider named BorderCenter, BorderRight or
    /// BorderLeft paints both pieces of the matching pair.
    /// </summary>
    public GameObject BordR1;
    public GameObject BordR2;
    public GameObject BordL1;
    public GameObject BordL2;
    public GameObject BordC1;
    public GameObject BordC2;

    public GameObject LeftTrail;
    public GameObject RightTrail;
    public GameObject PresentTrail;
    public GameObject PanelMenu;
    public GameObject PanelShop;
    public GameObject AddCubeMessage;

    public GameObject GameMenuADS;
    public GameObject GameOverADS;
    public GameObject MainCamera;

    /// <summary>
    /// Length of one mode phase in score ticks. Markers spawn 3 ticks before the end (1 in speed
    /// mode), and cube spawning stops at the same point.
    /// </summary>
    public int timeToChangeState = 15;

	/// <summary>
	/// Prices in lifes: priceSample buys each single-colour trail, priceGold buys rainbow, and
	/// priceCont times chanceNumber buys a continue.
	/// </summary>
	private int priceSample = 1250;
	private int priceGold = 2500;
	private int priceCont = 100;
    
    /// <summary>
    /// Percent chance, from 0 to 100, of a red pickup above each spawned cube. The test is
    /// Random.Range(0, 101) &lt;= 10, so 11 of the 101 possible rolls succeed.
    /// </summary>
    private int probRedCubes;
    /// <summary>
    /// A value of 1 means on, and any other value is treated as off. The settings are stored under
    /// Opt_music and Opt_vibro.
    /// </summary>
    private int isMusicOn;
    private int isVibrationOn;
    private int score;
    private int bestscore;
	private int bestscoreOneF;
    /// <summary>
    /// Currency saved under Lifes, with a default of 100. Pickups and finished ads add to it, and
    /// continues and shop purchases take from it.
    /// </summary>
    private int lifes;
	/// <summary>
	/// Trail colour index from 0 to 7, used by Update's colour blocks. Values 0 and 7 also change
	/// how many lifes a pickup gives.
	/// </summary>
	private int current_Particle;
	/// <summary>
	/// Ownership flags, set to 1 when bought. Black defaults to owned, and the others are set only
	/// by the Buy methods.
	/// </summary>
	private int shop_black;
	private int shop_red;
	private int shop_pink;
	private int shop_blue;
	private int shop_aqua;
	private int shop_green;
	private int shop_yellow;
	private int shop_rainbow;
    
	/// <summary>
	/// Counts down by deltaTime * speed. When it goes below zero, one score tick happens and the
	/// timer is reset to a value that depends on mode and score.
	/// </summary>
	private float timer;
    /// <summary>
    /// Drives the crash flash while gameOver is set. FlashHitted and UnFlashHitted start
    /// alternately, about half a second apart.
    /// </summary>
    private float timerAnimTexture;
    private float timerDangerMessage;
    /// <summary>
    /// Shared by CongMessage and NercMessage. When it runs out, both are hidden, whichever one was
    /// shown.
    /// </summary>
    private float timerNercMessage;
	private float timerAddCubeMessage;
    
    /// <summary>
    /// Scratch position used by CreateCubes and GameRestart. Update declares locals of the same
    /// name that hide this field.
    /// </summary>
    private Vector3 tempPos;

    /// <summary>
    /// Per-row lane choices for CreateCubes. They are reset before each row, so no value carries
    /// over between calls.
    /// </summary>
    private int countCrCubes;
    private bool crCubes1;
    private bool crCubes2;
    private bool crCubes3;
    private bool crCubes4;

    /// <summary>
    /// Ticks since the last mode switch. It is reset to 0 on each switch and by GameRestart, but
    /// not by GameContinue, so a continued run resumes mid-phase.
    /// </summary>
    private int scoreToChangeState;
    /// <summary>
    /// Mode chosen for the next phase: 1 is maze, 2 is myth and 3 is speed. It stays 0 until the
    /// first marker tick.
    /// </summary>
    private int nextState;
    
    /// <summary>
    /// Seconds left in the restart window, set to 1 by GameRestart or 0.8 by GameContinue.
    /// </summary>
    private float restartTimer;

    /// <summary>
    /// Screen positions of the dots captured in Start. They are used to put the dots back in
    /// two-finger mode after a restart or continue.
    /// </summary>
    private Vector3 lDotTemp;
    private Vector3 rDotTemp;

    /// <summary>
    /// Material of the object hit at the crash. GameRestart or GameContinue puts it back onto the
    /// border pair named by hittedBorders, or onto paintedObject when hittedBorders is empty.
    /// </summary>
    private Material savedMaterial;

    private string hittedBorders;
    private GameObject paintedObject;

    /// <summary>
    /// Number of the next continue. The cost is priceCont * chanceNumber, so 100, then 200, then
    /// 300 lifes, and GameRestart sets it back to 1.
    /// </summary>
    private int chanceNumber;
    private Vector3 cameraLand;
    /// <summary>
    /// Camera and PresentTrail positions for each orientation, applied by toLandscape and
    /// toPortrait.
    /// </summary>
    private Vector3 cameraPort;
    private Vector3 presentTrailLand;
    private Vector3 presentTrailPort;

    /// <summary>
    /// Number of touches a run needs: 2 in two-finger mode and 1 otherwise. Any other touch count
    /// ends a running game.
    /// </summary>
    private int touchNumber;
    private GameObject leaves;

	/// <summary>
	/// playingGame is true while a run is live. gameOver lasts from the crash or release until
	/// GameRestart or GameContinue. gameRestarting covers the short window before the menu canvas
	/// returns.
	/// </summary>
	private bool playingGame;
    private bool gameOver;
    /// <summary>
    /// Set on a deadly hit. It stops both ray checks and tells the restart methods that a material
    /// must be restored.
    /// </summary>
    private bool hittedObj;
    private bool gameRestarting;
    /// <summary>
    /// Mode flags. Start and GameRestart set only normalState, and a phase switch clears
    /// normalState and sets the one flag chosen by nextState, so at most one flag is true.
    /// </summary>
    private bool normalState;
    private bool mazeState;
    private bool mythState;
    private bool spdx2State;
	/// <summary>
	/// Set by toLandscape and cleared by toPortrait. It decides the touch count, the number of
	/// rays, which best score is kept and which leaderboard receives it.
	/// </summary>
	private bool twoFingersMode;
    
    /// <summary>
    /// Ads are initialised only where they are supported, with test mode off. Music and vibration
    /// settings are read here, before Start, and both default to on.
    /// </summary>
    void Awake()
    {
        if(Advertisement.isSupported)
        {
            Advertisement.allowPrecache = true;
		    Advertisement.Initialize ("ADS_GAME_ID", false);
        }

        // PlayerPrefs.GetInt returns the second argument when the key has never been saved, so a
        // fresh install starts with sound and vibration on.
        isMusicOn = PlayerPrefs.GetInt("Opt_music",1);
        isVibrationOn = PlayerPrefs.GetInt("Opt_vibro",1);
    }
     
    /// <summary>
    /// Sets up state for the first menu. It activates the Play Games platform so Social calls go
    /// through it, records camera, trail and dot positions, builds the cube pool, and loads saved
    /// scores, lifes, trail choice and shop flags. Update relies on leaves, lDot and the pool that
    /// are set here.
    /// </summary>
    void Start()
    {
        PlayGamesPlatform.Activate();

        cameraLand = new Vector3(-2f,72.8f,-26.6f);
        cameraPort = new Vector3(21f,73f,-27f);

        presentTrailLand = new Vector3(-2.6f,11.3f,23.5f);
        presentTrailPort = new Vector3(20.4f,11.3f,23.5f);

		// GameObject.Find only finds active objects, so the BlowingLeaves object has to be active
		// when Start runs, because Update uses this reference every frame.
		leaves = GameObject.Find ("BlowingLeaves");
        playingGame = false;
        gameOver = false;

		hittedObj = false;
        gameRestarting = false;

        normalState = true;
        mazeState = false;
        mythState = false;
        spdx2State = false;

        nextState = 0;
        restartTimer = 0f;

        probRedCubes = 10;
        hittedBorders = string.Empty;
        chanceNumber = 1;
		twoFingersMode = true;

        // Captured once, before any orientation change, so later restarts in two-finger mode
        // return the dots to these start positions.
        lDotTemp = lDot.GetComponent<RectTransform>().position;
        rDotTemp = rDot.GetComponent<RectTransform>().position;

        // Each pooled cube starts inactive, so CreateCubes can pick it up.
        cubes = new List<GameObject>();
 
        for (int i = 0; i < cubesAmount; i++)
        {
            GameObject cube = (GameObject)Instantiate(CubePrefab);
            cube.SetActive(false);
            cubes.Add(cube);
        }
         
        score = 0;
        scoreToChangeState = 0;

        // Two best scores are kept apart: BestScore for two-finger play and BestScoreOneF for
        // one-finger play.
        bestscore = PlayerPrefs.GetInt("BestScore",0);
		bestscoreOneF = PlayerPrefs.GetInt("BestScoreOneF",0);
        lifes = PlayerPrefs.GetInt("Lifes",100);
		current_Particle = PlayerPrefs.GetInt ("currentParticle",0);

		shop_black = PlayerPrefs.GetInt("shopBlack",1);
		shop_red = PlayerPrefs.GetInt("shopRed",0);
		shop_pink = PlayerPrefs.GetInt("shopPink",0);
		shop_blue = PlayerPrefs.GetInt("shopBlue",0);
		shop_aqua = PlayerPrefs.GetInt("shopAqua",0);
		shop_green = PlayerPrefs.GetInt("shopGreen",0);
		shop_yellow = PlayerPrefs.GetInt("shopYellow",0);
		shop_rainbow = PlayerPrefs.GetInt("shopRainbow",0);
        
        // The first Update outside a run sets speed to 0, so this value only lasts until then.
        speed = 0.8f;

        timer = 0f;
        timerAnimTexture = 0f;
        timerDangerMessage = 0f;
        timerNercMessage = 0f;
		timerAddCubeMessage = 0f;

	}
	
	/// <summary>
	/// Runs the whole game loop each frame in a fixed order. It updates the mode-dependent text,
	/// Escape handling, the ad button and trail colours, then checks the restart window, which
	/// returns early. After that come the crash flash, touch handling that starts or ends a run,
	/// the per-run ray checks, speed and score ticks, the menu branch, and finally the counters and
	/// timed messages. The early return also skips the counter updates for the whole window.
	/// </summary>
	void Update () 
    {
		// Rechecked every frame, so toLandscape and toPortrait take effect on the next Update
		// without any other call.
		if (twoFingersMode) {
			touchNumber = 2;
			if(!leaves.activeInHierarchy)
			{
				leaves.SetActive(true);
			}
			GameObject.Find("InfoText").GetComponent<Text> ().text = "Hold red dots to play \n Удерживай красные точки, чтобы играть";			
		} else {
			touchNumber = 1;
			if(leaves.activeInHierarchy)
			{
				leaves.SetActive(false);
			}
			GameObject.Find("InfoText").GetComponent<Text> ().text = "Hold red dot to play \n Удерживай красную точку, чтобы играть";
		}

        // Escape quits only from the idle menu, not during a run or on the game-over screen.
        if (!playingGame && !gameOver)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }

        // The game-over ad button is shown only when an ad is ready and neither the menu panel nor
        // the shop panel is open.
        if (gameOver)
        {
            if (Advertisement.isReady())
            {
                if (!PanelMenu.activeInHierarchy && !PanelShop.activeInHierarchy)
                {
                    GameOverADS.SetActive(true);
                }
                else
                {
                    GameOverADS.SetActive(false);
                }
            }
            else
            {
                GameOverADS.SetActive(false);
            }
        }

        // Trail particles start at 50 times the scroll speed; for example, a speed of 0.8 gives
        // 40, and outside a run the speed is 0.
        LeftTrail.GetComponent<ParticleSystem>().startSpeed = speed * 50;
        RightTrail.GetComponent<ParticleSystem>().startSpeed = speed * 50;

		// Trail colour is reapplied every frame from current_Particle. Values outside 0 to 7 leave
		// the colour as it was.
		if (current_Particle==0)
		{
			LeftTrail.GetComponent<ParticleSystem>().startColor = Color.black;
			RightTrail.GetComponent<ParticleSystem>().startColor = Color.black;
			PresentTrail.GetComponent<ParticleSystem>().startColor = Color.black;
		}

		if (current_Particle==1)
		{
			LeftTrail.GetComponent<ParticleSystem>().startColor = Color.red;
			RightTrail.GetComponent<ParticleSystem>().startColor = Color.red;
			PresentTrail.GetComponent<ParticleSystem>().startColor = Color.red;
		}

		if (current_Particle==2)
		{
			Color tempCol = new Color32 (255, 0, 237, 255);
			LeftTrail.GetComponent<ParticleSystem>().startColor = tempCol;
			RightTrail.GetComponent<ParticleSystem>().startColor = tempCol;
			PresentTrail.GetComponent<ParticleSystem>().startColor = tempCol;
		}

		if (current_Particle==3)
		{
			LeftTrail.GetComponent<ParticleSystem>().startColor = Color.blue;
			RightTrail.GetComponent<ParticleSystem>().startColor = Color.blue;
			PresentTrail.GetComponent<ParticleSystem>().startColor = Color.blue;
		}

		if (current_Particle==4)
		{
			Color tempCol = new Color32 (0, 234, 255, 255);
			LeftTrail.GetComponent<ParticleSystem>().startColor = tempCol;
			RightTrail.GetComponent<ParticleSystem>().startColor = tempCol;
			PresentTrail.GetComponent<ParticleSystem>().startColor = tempCol;
		}

		if (current_Particle==5)
		{
			LeftTrail.GetComponent<ParticleSystem>().startColor = Color.green;
			RightTrail.GetComponent<ParticleSystem>().startColor = Color.green;
			PresentTrail.GetComponent<ParticleSystem>().startColor = Color.green;
		}

		if (current_Particle==6)
		{
			LeftTrail.GetComponent<ParticleSystem>().startColor = Color.yellow;
			RightTrail.GetComponent<ParticleSystem>().startColor = Color.yellow;
			PresentTrail.GetComponent<ParticleSystem>().startColor = Color.yellow;
		}

		if (current_Particle==7)
		{
			// Rainbow picks a new colour every frame. Random.Range(0, 7) returns 0 to 6, and 1 has
			// no branch, so it keeps the Color32 value set just below.
			int colorChooser = Random.Range (0, 7);
			Color tempCol = new Color32 (255, 195, 0, 255);
			if (colorChooser == 0) {
				tempCol = Color.red;
			}
			if (colorChooser == 2) {
				tempCol = Color.yellow;
			}
			if (colorChooser == 3) {
				tempCol = Color.green;
			}
			if (colorChooser == 4) {
				tempCol = Color.blue;
			}
			if (colorChooser == 5) {
				tempCol = Color.cyan;
			}
			if (colorChooser == 6) {
				tempCol = Color.magenta;
			}
			LeftTrail.GetComponent<ParticleSystem>().startColor = tempCol;
			RightTrail.GetComponent<ParticleSystem>().startColor = tempCol;
			PresentTrail.GetComponent<ParticleSystem>().startColor = tempCol;
		}

        // The preview trail is visible only while the shop panel is open.
        if (PanelShop.activeInHierarchy)
        {
            if (!PresentTrail.activeInHierarchy)
            {
                PresentTrail.SetActive(true);
            }
        }
        else
        {
            if (PresentTrail.activeInHierarchy)
            {
                PresentTrail.SetActive(false);
            }
        }


        // After GameRestart or GameContinue, speed is held at 3.6 for restartTimer seconds (1 or
        // 0.8), and then the menu canvas is enabled. The return skips input, ticks and UI updates
        // for the whole window, so a new run cannot start until it ends.
        if (gameRestarting)
        {
            restartTimer -= Time.deltaTime;
            speed = 3.6f;
            if (restartTimer < 0f)
            {
                if (!UIMenu.GetComponent<Canvas>().enabled)
                {
                    UIMenu.GetComponent<Canvas>().enabled = true;
                }
                gameRestarting = false;
            }
            return;
        }

        // Starting from 0, the timer runs FlashHitted and jumps to 1.5. Half a second later, once
        // it is below 1, UnFlashHitted runs and the timer drops to 0.5. Half a second after that
        // it passes zero, and FlashHitted runs again.
        if (gameOver)
        {
            timerAnimTexture -= Time.deltaTime;
            if (timerAnimTexture < 0f)
            {
                StartCoroutine("FlashHitted");
                timerAnimTexture = 1.5f;
            }
            else if (timerAnimTexture < 1f && timerAnimTexture > 0.5)
            {
                StartCoroutine("UnFlashHitted");
                timerAnimTexture = 0.5f;
            }
        }

        // A run starts only when exactly touchNumber fingers are down and the touches sit inside
        // the dots. During a run, any other touch count falls to the else branch and ends the run.
        if(Input.touchCount == touchNumber && !gameOver)
        {
            if (!playingGame)
            {
                // The hit zone is the dot's rectangle shrunk by a fifth of its size on each side.
                // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so [3].x -
                // [0].x is the width and [1].y - [0].y the height. For example, a dot 100 wide
                // spanning x 200 to 300 accepts x from 220 up to but not including 280.
                float fW = 0f;
                float fH = 0f;
                Vector3[] lCorners = new Vector3[4];
                lDot.GetComponent<RectTransform>().GetWorldCorners(lCorners);
                Vector3[] rCorners = new Vector3[4];
                rDot.GetComponent<RectTransform>().GetWorldCorners(rCorners);
                fW = lCorners[3].x - lCorners[0].x;
                fH = lCorners[1].y - lCorners[0].y;
                if (twoFingersMode)
                {
                    // Either touch may be on either dot: the left test passes if touch 0 or touch
                    // 1 is inside the left dot, and the right test does the same for the right
                    // dot. Both tests use the left dot's width and height for the margins.
                    if ((Input.GetTouch(0).position.x >= lCorners[0].x + (fW / 5)  && Input.GetTouch(0).position.x < lCorners[3].x - (fW / 5)  && Input.GetTouch(0).position.y > lCorners[0].y + (fH / 5)  && Input.GetTouch(0).position.y < lCorners[1].y - (fH / 5)) || (Input.GetTouch(1).position.x >= lCorners[0].x + (fW / 5) && Input.GetTouch(1).position.x < lCorners[3].x - (fW / 5) && Input.GetTouch(1).position.y > lCorners[0].y + (fH / 5) && Input.GetTouch(1).position.y < lCorners[1].y - (fH / 5)))
                    {
                        if ((Input.GetTouch(0).position.x >= rCorners[0].x + (fW / 5) && Input.GetTouch(0).position.x < rCorners[3].x - (fW / 5) && Input.GetTouch(0).position.y > rCorners[0].y + (fH / 5) && Input.GetTouch(0).position.y < rCorners[1].y - (fH / 5)) || (Input.GetTouch(1).position.x >= rCorners[0].x + (fW / 5) && Input.GetTouch(1).position.x < rCorners[3].x - (fW / 5) && Input.GetTouch(1).position.y > rCorners[0].y + (fH / 5) && Input.GetTouch(1).position.y < rCorners[1].y - (fH / 5)))
                        {
                            // Starting a run closes the menu and shop panels.
                            if (PanelMenu.activeInHierarchy)
                            {
                                PanelMenu.SetActive(false);
                            }
                            if (PanelShop.activeInHierarchy)
                            {
                                PanelShop.SetActive(false);
                            }
                            // The rest of this frame already runs the playing block, which mutes
                            // menu music and hides the menu canvas.
                            playingGame = true;
                        }
                    }
                }
                else
                {
                    // One-finger mode checks only touch 0 against the left dot, and the right dot
                    // is ignored.
                    if (Input.GetTouch(0).position.x >= lCorners[0].x + (fW / 5))
                    {
                        if ((Input.GetTouch(0).position.x < lCorners[3].x - (fW / 5)))
                        {
                            if ((Input.GetTouch(0).position.y > lCorners[0].y + (fH / 5)))
                            {
                                if ((Input.GetTouch(0).position.y < lCorners[1].y - (fH / 5)))
                                {
                                    if (PanelMenu.activeInHierarchy)
                                    {
                                        PanelMenu.SetActive(false);
                                    }
                                    if (PanelShop.activeInHierarchy)
                                    {
                                        PanelShop.SetActive(false);
                                    }
                                    playingGame = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Reached on the frame the finger count changes during a run. It is also reached on
            // the frame after a crash, because a crash sets gameOver while playingGame is still
            // true. The best score is saved only when beaten, but the score is reported to the
            // current mode's leaderboard every time.
            if (playingGame)
            {

                if (twoFingersMode)
                {
                    if (score > bestscore)
                    {
                        bestscore = score;
                        PlayerPrefs.SetInt("BestScore", score);
                        PlayerPrefs.Save();
                    }

                    // Authentication and reporting run through callbacks that ignore whether
                    // either one succeeded.
                    Social.localUser.Authenticate((bool authenticated) => {
						Social.ReportScore (score, "LEADERBOARD_ID_TWO_FINGERS", (bool success) => {
                        });             
                    });
                }
                else
                {
                    if (score > bestscoreOneF)
                    {
                        bestscoreOneF = score;
						PlayerPrefs.SetInt("BestScoreOneF", score);
                        PlayerPrefs.Save();
                    }

                    Social.localUser.Authenticate((bool authenticated) => {
                        Social.ReportScore(score, "LEADERBOARD_ID_ONE_FINGER", (bool success) => {
                        });
                    });
                }

                // With playingGame cleared, the rest of this frame takes the menu branch, which
                // shows the game-over canvas.
                gameOver = true;
                playingGame = false;
            }
        }

        if (playingGame)
        {
            // During a run, game music plays and menu music is muted. With music off, both are
            // muted every frame.
            if(isMusicOn == 1)
            {
                if(AudioMenu.GetComponent<AudioSource>().mute == false)
                {
                    AudioMenu.GetComponent<AudioSource>().mute = true;
                }
                if(AudioGame.GetComponent<AudioSource>().mute == true)
                {
                    AudioGame.GetComponent<AudioSource>().mute = false;
                }
            }
            else
            {
                    AudioGame.GetComponent<AudioSource>().mute = true;
                    AudioMenu.GetComponent<AudioSource>().mute = true;
            }

            // Hides the menu canvas once a run is live, and the menu branch further down enables
            // it again.
            if (UIMenu.GetComponent<Canvas>().enabled)
            {
                UIMenu.GetComponent<Canvas>().enabled = false;
            }

            // Both rays start from touch 0 so they are assigned on every path. In one-finger mode
            // ray2 keeps that ray, so the second check below tests the same point and moves
            // RightTrail there.
            Ray ray1 = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
            Ray ray2 = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
			if (twoFingersMode) {
				ray1 = Camera.main.ScreenPointToRay (Input.GetTouch (0).position);
				ray2 = Camera.main.ScreenPointToRay (Input.GetTouch (1).position);
			} else {
				ray1 = Camera.main.ScreenPointToRay (Input.GetTouch (0).position);
			}
            RaycastHit hit, hit2;

            // After a crash sets hittedObj, this block and the second ray's block are skipped.
            // That keeps a second deadly hit in the same frame from repainting materials or
            // overwriting savedMaterial.
            if(!hittedObj)
            {
                // Raycast reports the nearest collider along the ray. A Respawn tag ends the run,
                // and any other hit moves the left trail to 6 units above the hit point.
                if ((Physics.Raycast(ray1, out hit)))
                {
                    if (hit.collider.gameObject.tag == "Respawn")
                    {
						// Saves and reports the score at the crash. The release branch repeats
						// this on the next frame, because gameOver is now set while playingGame is
						// still true.
						if (twoFingersMode) {
							if (score > bestscore) {
								bestscore = score;
								PlayerPrefs.SetInt ("BestScore", score);
								PlayerPrefs.Save ();
							}

							Social.localUser.Authenticate ((bool authenticated) => {
								Social.ReportScore (score, "LEADERBOARD_ID_TWO_FINGERS", (bool success) => {
								});             
							});
						} else {
							if (score > bestscoreOneF) {
								bestscoreOneF = score;
								PlayerPrefs.SetInt ("BestScoreOneF", score);
								PlayerPrefs.Save ();
							}

							Social.localUser.Authenticate ((bool authenticated) => {
								Social.ReportScore (score, "LEADERBOARD_ID_ONE_FINGER", (bool success) => {
								});
							});
						}
                        // The phone vibrates only when the saved setting is 1.
                        if(isVibrationOn==1)
                        {
                            Handheld.Vibrate();
                        }
                        gameOver = true;
                        hittedObj = true;
                        // Borders are made of two pieces that are painted together. hittedBorders
                        // records which pair was painted, so restart and continue can put back
                        // savedMaterial.
                        if (hit.collider.gameObject.name == "BorderCenter")
                        {
                            savedMaterial = hit.collider.gameObject.renderer.material;
                            hittedBorders = "BC";
                            BordC1.renderer.material = Hitted;
                            BordC2.renderer.material = Hitted;
                        }
                        else
                            if (hit.collider.gameObject.name == "BorderRight")
                            {
                                savedMaterial = hit.collider.gameObject.renderer.material;
                                hittedBorders = "BR";
                                BordR1.renderer.material = Hitted;
                                BordR2.renderer.material = Hitted;
                            }
                            else
                                if (hit.collider.gameObject.name == "BorderLeft")
                                {
                                    savedMaterial = hit.collider.gameObject.renderer.material;
                                    hittedBorders = "BL";
                                    BordL1.renderer.material = Hitted;
                                    BordL2.renderer.material = Hitted;
                                }
                                else
                                {
                                    // Any other deadly object is painted alone. The object is kept
                                    // in paintedObject so its material can be restored later.
                                    savedMaterial = hit.collider.gameObject.renderer.material;
                                    paintedObject = hit.collider.gameObject;
                                    hit.collider.gameObject.renderer.material = Hitted;
                                }
                    }
                    else
                    {
                        Vector3 tempPos = hit.point;
                        tempPos.y += 6f;
                        LeftTrail.GetComponent<Transform>().position = tempPos;
                    }
                    // Checked separately from the Respawn test, so hitting a pickup also moves the
                    // trail. This branch expects a Lifes-tagged object to carry an AudioSource and
                    // a RedCubes component.
                    if (hit.collider.gameObject.tag == "Lifes")
                    {
                        if (isMusicOn == 1)
                        {
                            hit.collider.gameObject.GetComponent<AudioSource>().mute = false;
                        }
                        else
                        {
                            hit.collider.gameObject.GetComponent<AudioSource>().mute = true;
                        }
                        // The isPlaying test stops a repeated award: the pickup stays for 0.5
                        // seconds after Destroy and plays its sound, and muting does not stop
                        // playback. For example, trail 0 gives +1, trail 7 gives +3 and any other
                        // trail gives +2.
                        if (!hit.collider.gameObject.GetComponent<AudioSource>().isPlaying)
                        {
							if (current_Particle == 0) {
								lifes += 1;
								timerAddCubeMessage = 1f;
								AddCubeMessage.GetComponent<Text> ().text = "+1";
								AddCubeMessage.SetActive (true);
							} else if (current_Particle == 7) {
								lifes += 3;
								timerAddCubeMessage = 1f;
								AddCubeMessage.GetComponent<Text> ().text = "+3";
								AddCubeMessage.SetActive (true);
							} else {
								lifes += 2;
								timerAddCubeMessage = 1f;
								AddCubeMessage.GetComponent<Text> ().text = "+2";
								AddCubeMessage.SetActive (true);
							}
                            // Lifes is saved at once, so a pickup counts even if the run then ends
                            // without a continue.
                            PlayerPrefs.SetInt("Lifes",lifes);
                            PlayerPrefs.Save();
                            hit.collider.gameObject.GetComponent<AudioSource>().Play();
                            hit.collider.gameObject.GetComponent<RedCubes>().picked = true;
                            // Destroy is delayed by half a second so the pickup sound can play
                            // before the object disappears.
                            Destroy(hit.collider.gameObject, 0.5f);
                        }
                    }
                }
            }

            // Mirrors the first ray for the second touch and RightTrail. A crash found by the
            // first ray sets hittedObj, so at most one crash is recorded per frame.
            if (!hittedObj)
            {
                if ((Physics.Raycast(ray2, out hit2)))
                {
                    if (hit2.collider.gameObject.tag == "Respawn")
                    {
						if (twoFingersMode) {
							if (score > bestscore) {
								bestscore = score;
								PlayerPrefs.SetInt ("BestScore", score);
								PlayerPrefs.Save ();
							}

							Social.localUser.Authenticate ((bool authenticated) => {
								Social.ReportScore (score, "LEADERBOARD_ID_TWO_FINGERS", (bool success) => {
								});             
							});
						} else {
							if (score > bestscoreOneF) {
								bestscoreOneF = score;
								PlayerPrefs.SetInt ("BestScoreOneF", score);
								PlayerPrefs.Save ();
							}

							Social.localUser.Authenticate ((bool authenticated) => {
								Social.ReportScore (score, "LEADERBOARD_ID_ONE_FINGER", (bool success) => {
								});
							});
						}
                        if(isVibrationOn==1)
                        {
                            Handheld.Vibrate();
                        }
                        gameOver = true;
                        hittedObj = true;
                        if (hit2.collider.gameObject.name == "BorderCenter")
                        {
                            savedMaterial = hit2.collider.gameObject.renderer.material;
                            hittedBorders = "BC";
                            BordC1.renderer.material = Hitted;
                            BordC2.renderer.material = Hitted;
                        }
                        else
                            if (hit2.collider.gameObject.name == "BorderRight")
                            {
                                savedMaterial = hit2.collider.gameObject.renderer.material;
                                hittedBorders = "BR";
                                BordR1.renderer.material = Hitted;
                                BordR2.renderer.material = Hitted;
                            }
                            else
                                if (hit2.collider.gameObject.name == "BorderLeft")
                                {
                                    savedMaterial = hit2.collider.gameObject.renderer.material;
                                    hittedBorders = "BL";
                                    BordL1.renderer.material = Hitted;
                                    BordL2.renderer.material = Hitted;
                                }
                                else
                                {
                                    savedMaterial = hit2.collider.gameObject.renderer.material;
                                    paintedObject = hit2.collider.gameObject;
                                    hit2.collider.gameObject.renderer.material = Hitted;
                                }
                            
                    }
                    else
                    {
                    	// The right trail follows the second touch 6 units above the surface it
                    	// hits.
                    	Vector3 tempPos = hit2.point;
	                    tempPos.y += 6f;
	                    RightTrail.GetComponent<Transform>().position = tempPos;
                    }
                    if (hit2.collider.gameObject.tag == "Lifes")
                    {
                        if (isMusicOn == 1)
                        {
                            hit2.collider.gameObject.GetComponent<AudioSource>().mute = false;
                        }
                        else
                        {
                            hit2.collider.gameObject.GetComponent<AudioSource>().mute = true;
                        }
                        if (!hit2.collider.gameObject.GetComponent<AudioSource>().isPlaying)
                        {
							if (current_Particle == 0) {
								lifes += 1;
								timerAddCubeMessage = 1f;
								AddCubeMessage.GetComponent<Text> ().text = "+1";
								AddCubeMessage.SetActive (true);
							} else if (current_Particle == 7) {
								lifes += 3;
								timerAddCubeMessage = 1f;
								AddCubeMessage.GetComponent<Text> ().text = "+3";
								AddCubeMessage.SetActive (true);
							} else {
								lifes += 2;
								timerAddCubeMessage = 1f;
								AddCubeMessage.GetComponent<Text> ().text = "+2";
								AddCubeMessage.SetActive (true);
							}
                            PlayerPrefs.SetInt("Lifes",lifes);
                            PlayerPrefs.Save();
                            hit2.collider.gameObject.GetComponent<AudioSource>().Play();
                            hit2.collider.gameObject.GetComponent<RedCubes>().picked = true;
                            Destroy(hit2.collider.gameObject, 0.5f);
                        }
                    }
                }
            }

            
            // Scroll speed per mode, stepping up past scores 50 and 100: normal 0.7, 0.8, 0.9;
            // myth 0.6, 0.7, 0.8; speed mode 1.3, 1.4, 1.5; maze 0.5, 0.5, 0.6.
            if (normalState)
            {
                if (score > 50)
                {
                    if (score > 100)
                    {
                        speed = 0.9f;
                    }
                    else
                    {
                        speed = 0.8f;
                    }
                }
                else
                {
                    speed = 0.7f;
                }
            }
            else
                if (mythState)
                {
                    if (score > 50)
                    {
                        if (score > 100)
                        {
                            speed = 0.8f;
                        }
                        else
                        {
                            speed = 0.7f;
                        }
                    }
                    else
                    {
                        speed = 0.6f;
                    }
                }
                else
                    if (spdx2State)
                    {
                        if (score > 50)
                        {
                            if (score > 100)
                            {
                                speed = 1.5f;
                            }
                            else
                            {
                                speed = 1.4f;
                            }
                        }
                        else
                        {
                            speed = 1.3f;
                        }
                    }
                    else
                        if (mazeState)
                        {
                            if (score > 50)
                            {
                                if (score > 100)
                                {
                                    speed = 0.6f;
                                }
                                else
                                {
                                    speed = 0.5f;
                                }
                            }
                            else
                            {
                                speed = 0.5f;
                            }
                        }

            // A tick happens when the timer drops below zero, and with the reset values further
            // down it takes timer / speed seconds. For example, normal mode at score 10 gives 0.7
            // / 0.7 = 1 s, speed mode gives 0.9 / 1.3 ≈ 0.69 s, and maze at score 10 gives 0.7 /
            // 0.5 = 1.4 s. There is at most one tick per frame, because the timer is reset rather
            // than added to.
            timer -= Time.deltaTime * speed;
            if (timer < 0f)
            {
                // score and scoreToChangeState rise together, but only scoreToChangeState is reset
                // on a mode switch.
                score += 1;
                scoreToChangeState +=1;

                if (normalState)
                {
                    // The state cycle is counted in score ticks. With timeToChangeState = 15, tick
                    // 12 of normal mode spawns one of four random left markers and a right marker
                    // for the next mode. Tick 15 switches to that mode. Cube spawning stops from
                    // tick 12, which leaves an empty gap before the switch. timeToChangeState must
                    // stay above 3. Otherwise this tick is never reached, nextState stays 0, and
                    // no mode flag is set after the switch.
                    if (scoreToChangeState == (timeToChangeState - 3))
                    {
                        // Random.Range(1, 4) gives 1, 2 or 3, and Random.Range(1, 5) gives 1 to 4,
                        // so one branch of each chain below always matches.
                        nextState = Random.Range(1, 4);

                        int leftMarker = Random.Range(1, 5);
                        if (leftMarker == 1)
                        {
                            Instantiate(LM1, LMpos.transform.position, LMpos.transform.rotation);
                        }
                        else
                            if (leftMarker == 2)
                            {
                                Instantiate(LM2, LMpos.transform.position, LMpos.transform.rotation);
                            }
                            else
                                if (leftMarker == 3)
                                {
                                    Instantiate(LM3, LMpos.transform.position, LMpos.transform.rotation);
                                }
                                else
                                    if (leftMarker == 4)
                                    {
                                        Instantiate(LM4, LMpos.transform.position, LMpos.transform.rotation);
                                    }


                        // The right marker matches the mode that starts at the end of this phase.
                        if (nextState == 1)
                        {
                            Instantiate(RMMaze, RMpos.transform.position, RMpos.transform.rotation);
                        }
                        if (nextState == 2)
                        {
                            Instantiate(RMMys, RMpos.transform.position, RMpos.transform.rotation);
                        }
                        if (nextState == 3)
                        {
                            Instantiate(RMSPDx2, RMpos.transform.position, RMpos.transform.rotation);
                        }
                    }
                    if (scoreToChangeState == timeToChangeState)
                    {
                        // After this switch scoreToChangeState is 0, so the special-mode block
                        // below runs in the same tick but none of its checks match.
                        normalState = false;
                        scoreToChangeState = 0;
                        if (nextState == 1)
                        {
                            mazeState = true;
                        }
                        if (nextState == 2)
                        {
                            mythState = true;
                        }
                        if (nextState == 3)
                        {
                            spdx2State = true;
                        }
                    }
                }

                // Special modes spawn the end markers LEM and REM at tick 12, or tick 14 in speed
                // mode, when timeToChangeState is 15. They return to normal at tick 15 and clear
                // all three flags.
                if (!normalState)
                {
                    if (spdx2State)
                    {
                        if (scoreToChangeState == (timeToChangeState - 1))
                        {
                            Instantiate(LEM, LMpos.transform.position, LMpos.transform.rotation);
                            Instantiate(REM, RMpos.transform.position, RMpos.transform.rotation);
                        }
                    }
                    else
                    {
                        if (scoreToChangeState == (timeToChangeState - 3))
                        {
                            Instantiate(LEM, LMpos.transform.position, LMpos.transform.rotation);
                            Instantiate(REM, RMpos.transform.position, RMpos.transform.rotation);
                        }
                    }

                    if (scoreToChangeState == timeToChangeState)
                    {
                        // Going back to normal does not touch nextState. The next normal phase
                        // picks a new one at its marker tick.
                        normalState = true;
                        scoreToChangeState = 0;
                        mazeState = false;
                        mythState = false;
                        spdx2State = false;
                    }
                }
                // Cube spawning follows the same cut-offs as the markers, which leaves a gap
                // before each switch: normal, maze and myth stop at tick 12 and speed mode at 14.
                // On the switch tick the counter is already 0, so the new mode spawns its first
                // rows at once.
                if (normalState)
                {
                    if (scoreToChangeState < (timeToChangeState - 3))
                    {
                        CreateCubes();
                    }
                }
                else
                    if (spdx2State)
                    {
                        if (scoreToChangeState < (timeToChangeState - 1))
                        {
                            CreateCubes();
                        }
                    }
                    else
                    {
                        if (scoreToChangeState < (timeToChangeState - 3))
                        {
                            CreateCubes();
                        }
                    }


                // Tick length reset. Normal, myth and maze use 0.7 up to score 50 and 0.8 above
                // it, and speed mode always uses 0.9. Dividing by speed gives the seconds per
                // tick.
                if (normalState)
                {
                    if (score > 50)
                    {
                        if (score > 100)
                        {
                            timer = 0.8f;
                        }
                        else
                        {
                            timer = 0.8f;
                        }
                    }
                    else
                    {
                        timer = 0.7f;
                    }
                }
                else
                    if (mythState)
                    {
                        if (score > 50)
                        {
                            if (score > 100)
                            {
                                timer = 0.8f;
                            }
                            else
                            {
                                timer = 0.8f;
                            }
                        }
                        else
                        {
                            timer = 0.7f;
                        }
                    }
                    else
                        if (spdx2State)
                        {
                            timer = 0.9f;
                        }
                        else
                            if (mazeState)
                            {
                                if (score > 50)
                                {
                                    if (score > 100)
                                    {
                                        timer = 0.8f;
                                    }
                                    else
                                    {
                                        timer = 0.8f;
                                    }
                                }
                                else
                                {
                                    timer = 0.7f;
                                }
                            }
            }

        }
        else
        {

            // Outside a run, the idle menu shows its canvas. After a crash or release, the
            // game-over canvas is enabled once, and on that same frame both trails drop 30 units;
            // the canvas check stops the drop from repeating.
            if (!gameOver)
            {
                if (!UIMenu.GetComponent<Canvas>().enabled)
                {
                    UIMenu.GetComponent<Canvas>().enabled = true;
                }
            }
            else
            {
                if (!UIGO.GetComponent<Canvas>().enabled)
                {
                    Vector3 tempPos = LeftTrail.GetComponent<Transform>().position;
                    tempPos.y -= 30f;
                    LeftTrail.GetComponent<Transform>().position = tempPos;

                    tempPos = RightTrail.GetComponent<Transform>().position;
                    tempPos.y -= 30f;
                    RightTrail.GetComponent<Transform>().position = tempPos;

                    UIGO.GetComponent<Canvas>().enabled = true;
                }
            }

            if (isMusicOn == 1)
            {
                if (AudioGame.GetComponent<AudioSource>().mute == false)
                {
                    AudioGame.GetComponent<AudioSource>().mute = true;
                }
                if (AudioMenu.GetComponent<AudioSource>().mute == true)
                {
                    AudioMenu.GetComponent<AudioSource>().mute = false;
                }
            }
            else
            {
                 AudioGame.GetComponent<AudioSource>().mute = true;
                 AudioMenu.GetComponent<AudioSource>().mute = true;
            }
            // A speed of 0 freezes the tick timer and trail speed. It also stops the score 50 and
            // 100 effects below from firing on the menu.
            speed = 0f;
        }

		// Counters are refreshed every frame by name lookup, so these UI objects need to exist and
		// be active.
		if (twoFingersMode) {
			GameObject.Find ("BestScoreCounter").GetComponent<Text> ().text = bestscore.ToString ();
		} else {
			GameObject.Find ("BestScoreCounter").GetComponent<Text> ().text = bestscoreOneF.ToString ();
		}
		GameObject.Find ("LifesCounter").GetComponent<Text> ().text = lifes.ToString ();
        GameObject.Find("ScoreCounter").GetComponent<Text>().text = score.ToString();
        // Shows the next continue cost; for example, it reads CONTINUE FOR 200 after one continue.
        GameObject.Find("priceContinue").GetComponent<Text>().text = "CONTINUE \n FOR " + (priceCont * chanceNumber);
        
        if (UIGO.GetComponent<Canvas>().enabled)
        {
			if (twoFingersMode) {
				GameObject.Find ("InfoScoreText").GetComponent<Text> ().text = "Your best score: " + bestscore.ToString ();
			} else {
				GameObject.Find ("InfoScoreText").GetComponent<Text> ().text = "Your best score: " + bestscoreOneF.ToString ();
			}


            // The continue button is usable only when lifes covers the current cost.
            if (lifes >= (priceCont * chanceNumber))
            {
                GameObject.Find("ContinueButton").GetComponent<Button>().interactable = true;
            }
            else
            {
                GameObject.Find("ContinueButton").GetComponent<Button>().interactable = false;
            }
        }

		
        // Runs on every frame that the score sits at 50 or 100 during a run. The guards stop it
        // from restarting: the sound plays only if it is not already playing, and the 2.5 s
        // message timer is set only while the message is hidden.
        if ((score == 50)||(score == 100))
        {
            if (speed != 0f)
            {
                if (isMusicOn == 1)
                {
                    NextLevelSound.GetComponent<AudioSource>().mute = false;
                }
                else
                {
                    NextLevelSound.GetComponent<AudioSource>().mute = true;
                }
                if (!NextLevelSound.GetComponent<AudioSource>().isPlaying)
                {
                    NextLevelSound.GetComponent<AudioSource>().Play();
                }
                if (!DangerMessage.activeInHierarchy)
                {
                    timerDangerMessage = 2.5f;
                    DangerMessage.SetActive(true);
                }
            }
        }

        // Both shop messages share one timer and are hidden together when it passes zero.
        if (timerNercMessage > 0)
        {
            timerNercMessage -= Time.deltaTime;
            if(timerNercMessage < 0)
            {
                CongMessage.SetActive(false);
                NercMessage.SetActive(false);
            }
        }

        if (DangerMessage.activeInHierarchy)
        {
            timerDangerMessage -= Time.deltaTime;
            if(timerDangerMessage < 0)
            {
                DangerMessage.SetActive(false);
            }
        }

        if (AddCubeMessage.activeInHierarchy)
        {
            timerAddCubeMessage -= Time.deltaTime;
            if (timerAddCubeMessage < 0)
            {
                AddCubeMessage.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Moves the dots to follow the touches during a run, at the physics rate. In one-finger mode
    /// only lDot moves. The touch-count check matches Update's, so a wrong count leaves the dots
    /// where they are.
    /// </summary>
    void FixedUpdate()
    {
        
        if(Input.touchCount == touchNumber && playingGame && !gameOver)
        {
        	if (twoFingersMode) {
				lDot.GetComponent<RectTransform> ().position = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
				rDot.GetComponent<RectTransform> ().position = new Vector3(Input.GetTouch(1).position.x, Input.GetTouch(1).position.y, 0);
			} else {
				lDot.GetComponent<RectTransform> ().position = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
			}
        }
    }

    /// <summary>
    /// Spawns one obstacle pattern per call across two rows of four lanes, choosing the pattern
    /// from the mode flags. Normal and speed modes fill random lanes, myth fills every lane but
    /// puts one fictive cube in each row, and maze fills three of the four lanes per row. Each
    /// filled lane may also spawn a red pickup 5 units higher and 15 units lower in z. Pooled cubes
    /// take the first inactive entry; if none is free, that lane gets no cube, but the pickup roll
    /// still happens.
    /// </summary>
    void CreateCubes()
    {
        if ((normalState) || (spdx2State))
        {
            crCubes1 = false;
            crCubes2 = false;
            crCubes3 = false;
            crCubes4 = false;
            countCrCubes = 0;

            // Each lane is picked when a roll of 0 to 100 is above 30, which is 70 of the 101
            // values. If all four are picked, one is dropped at random, so a row has between 0 and
            // 3 cubes and never all four.
            if (Random.Range(0, 100 + 1) > 30)
            {
                crCubes1 = true;
                countCrCubes += 1;
            }
            if (Random.Range(0, 100 + 1) > 30)
            {
                crCubes2 = true;
                countCrCubes += 1;
            }
            if (Random.Range(0, 100 + 1) > 30)
            {
                crCubes3 = true;
                countCrCubes += 1;
            }
            if (Random.Range(0, 100 + 1) > 30)
            {
                crCubes4 = true;
                countCrCubes += 1;
            }

            if (countCrCubes == 4)
            {
                int tempRand = Random.Range(1, 5);
                if (tempRand == 1)
                {
                    crCubes1 = false;
                }
                else if (tempRand == 2)
                {
                    crCubes2 = false;
                }
                else if (tempRand == 3)
                {
                    crCubes3 = false;
                }
                else if (tempRand == 4)
                {
                    crCubes4 = false;
                }
            }

            if (crCubes1)
            {
                // Each cube is pushed back in z by a random 0 to 10 units from its lane point,
                // which staggers the row.
                tempPos.Set(cpos1.transform.position.x, cpos1.transform.position.y, cpos1.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos1.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                // The pickup position is built from tempPos after the cube has taken its value.
                // Vector3 is a struct, so the cube's position is not changed.
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (crCubes2)
            {
                tempPos.Set(cpos2.transform.position.x, cpos2.transform.position.y, cpos2.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos2.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (crCubes3)
            {
                tempPos.Set(cpos3.transform.position.x, cpos3.transform.position.y, cpos3.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos3.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (crCubes4)
            {
                tempPos.Set(cpos4.transform.position.x, cpos4.transform.position.y, cpos4.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos4.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            // Second row, cpos5 to cpos8, rolled the same way and independently of the first row.
            crCubes1 = false;
            crCubes2 = false;
            crCubes3 = false;
            crCubes4 = false;
            countCrCubes = 0;

            if (Random.Range(0, 100 + 1) > 30)
            {
                crCubes1 = true;
                countCrCubes += 1;
            }
            if (Random.Range(0, 100 + 1) > 30)
            {
                crCubes2 = true;
                countCrCubes += 1;
            }
            if (Random.Range(0, 100 + 1) > 30)
            {
                crCubes3 = true;
                countCrCubes += 1;
            }
            if (Random.Range(0, 100 + 1) > 30)
            {
                crCubes4 = true;
                countCrCubes += 1;
            }

            if (countCrCubes == 4)
            {
                int tempRand = Random.Range(1, 5);
                if (tempRand == 1)
                {
                    crCubes1 = false;
                }
                else if (tempRand == 2)
                {
                    crCubes2 = false;
                }
                else if (tempRand == 3)
                {
                    crCubes3 = false;
                }
                else if (tempRand == 4)
                {
                    crCubes4 = false;
                }
            }

            if (crCubes1)
            {
                tempPos.Set(cpos5.transform.position.x, cpos5.transform.position.y, cpos5.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos5.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (crCubes2)
            {
                tempPos.Set(cpos6.transform.position.x, cpos6.transform.position.y, cpos6.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos6.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (crCubes3)
            {
                tempPos.Set(cpos7.transform.position.x, cpos7.transform.position.y, cpos7.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos7.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (crCubes4)
            {
                tempPos.Set(cpos8.transform.position.x, cpos8.transform.position.y, cpos8.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos8.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }
        }

        // Myth mode gives one random lane per row a newly instantiated CubePrefabFictive and gives
        // the other three lanes pooled cubes.
        if(mythState)
        {
            bool bCubeFictiveCrLeft = false;
            bool bCubeFictiveCrMidleLeft = false;
            bool bCubeFictiveCrMidleRight = false;
            bool bCubeFictiveCrRight = false;
            int tempInt = Random.Range(1, 5);
            if (tempInt == 1)
            {
                bCubeFictiveCrLeft = true;
            }
            else if (tempInt == 2)
            {
                bCubeFictiveCrMidleLeft = true;
            }
            else if (tempInt == 3)
            {
                bCubeFictiveCrMidleRight = true;
            }
            else if (tempInt == 4)
            {
                bCubeFictiveCrRight = true;
            }

            if (bCubeFictiveCrLeft)
            {
                tempPos.Set(cpos1.transform.position.x, cpos1.transform.position.y, cpos1.transform.position.z - (Random.Range(0, 10 + 1)));
                Instantiate(CubePrefabFictive, tempPos, cpos1.transform.rotation);
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }
            else if (Random.Range(0, 100 + 1) > -1)
            {
                // The else-if compares a 0 to 100 roll with -1, which always passes, so every
                // non-fictive lane gets a pooled cube.
                tempPos.Set(cpos1.transform.position.x, cpos1.transform.position.y, cpos1.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos1.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (bCubeFictiveCrMidleLeft)
            {
                tempPos.Set(cpos2.transform.position.x, cpos2.transform.position.y, cpos2.transform.position.z - (Random.Range(0, 10 + 1)));
                Instantiate(CubePrefabFictive, tempPos, cpos2.transform.rotation);
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }
            else if (Random.Range(0, 100 + 1) > -1)
            {
                tempPos.Set(cpos2.transform.position.x, cpos2.transform.position.y, cpos2.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos2.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (bCubeFictiveCrMidleRight)
            {
                tempPos.Set(cpos3.transform.position.x, cpos3.transform.position.y, cpos3.transform.position.z - (Random.Range(0, 10 + 1)));
                Instantiate(CubePrefabFictive, tempPos, cpos3.transform.rotation);
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }
            else if (Random.Range(0, 100 + 1) > -1)
            {
                tempPos.Set(cpos3.transform.position.x, cpos3.transform.position.y, cpos3.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos3.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }
            if (bCubeFictiveCrRight)
            {
                tempPos.Set(cpos4.transform.position.x, cpos4.transform.position.y, cpos4.transform.position.z - (Random.Range(0, 10 + 1)));
                Instantiate(CubePrefabFictive, tempPos, cpos4.transform.rotation);
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }
            else if (Random.Range(0, 100 + 1) > -1)
            {
                tempPos.Set(cpos4.transform.position.x, cpos4.transform.position.y, cpos4.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos4.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }


            bCubeFictiveCrLeft = false;
            bCubeFictiveCrMidleLeft = false;
            bCubeFictiveCrMidleRight = false;
            bCubeFictiveCrRight = false;
            // Second row for myth mode, with its own random fictive lane.
            tempInt = Random.Range(1, 5);
            if (tempInt == 1)
            {
                bCubeFictiveCrLeft = true;
            }
            else if (tempInt == 2)
            {
                bCubeFictiveCrMidleLeft = true;
            }
            else if (tempInt == 3)
            {
                bCubeFictiveCrMidleRight = true;
            }
            else if (tempInt == 4)
            {
                bCubeFictiveCrRight = true;
            }


            if (bCubeFictiveCrLeft)
            {
                tempPos.Set(cpos5.transform.position.x, cpos5.transform.position.y, cpos5.transform.position.z - (Random.Range(0, 10 + 1)));
                Instantiate(CubePrefabFictive, tempPos, cpos5.transform.rotation);
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }
            else if (Random.Range(0, 100 + 1) > -1)
            {
                tempPos.Set(cpos5.transform.position.x, cpos5.transform.position.y, cpos5.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos5.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (bCubeFictiveCrMidleLeft)
            {
                tempPos.Set(cpos6.transform.position.x, cpos6.transform.position.y, cpos6.transform.position.z - (Random.Range(0, 10 + 1)));
                Instantiate(CubePrefabFictive, tempPos, cpos6.transform.rotation);
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }
            else if (Random.Range(0, 100 + 1) > -1)
            {
                tempPos.Set(cpos6.transform.position.x, cpos6.transform.position.y, cpos6.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos6.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (bCubeFictiveCrMidleRight)
            {
                tempPos.Set(cpos7.transform.position.x, cpos7.transform.position.y, cpos7.transform.position.z - (Random.Range(0, 10 + 1)));
                Instantiate(CubePrefabFictive, tempPos, cpos7.transform.rotation);
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }
            else if (Random.Range(0, 100 + 1) > -1)
            {
                tempPos.Set(cpos7.transform.position.x, cpos7.transform.position.y, cpos7.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos7.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }
            if (bCubeFictiveCrRight)
            {
                tempPos.Set(cpos8.transform.position.x, cpos8.transform.position.y, cpos8.transform.position.z - (Random.Range(0, 10 + 1)));
                Instantiate(CubePrefabFictive, tempPos, cpos8.transform.rotation);
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }
            else if (Random.Range(0, 100 + 1) > -1)
            {
                tempPos.Set(cpos8.transform.position.x, cpos8.transform.position.y, cpos8.transform.position.z - (Random.Range(0, 10 + 1)));
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos8.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }
        }

        // Maze mode fills every lane but one, with no z offset. In the first row a 0 to 100 roll
        // picks the gap: 75 to 100 empties lane 1 (26 of 101 values), 50 to 74 lane 2, 25 to 49
        // lane 3, and 0 to 24 lane 4.
        if (mazeState)
        {
            crCubes1 = true;
            crCubes2 = true;
            crCubes3 = true;
            crCubes4 = true;
            int tempRand = Random.Range(0, 100 + 1);
            if (tempRand >= 75)
            {
                crCubes1 = false;
            }
            else if (tempRand >= 50)
            {
                crCubes2 = false;
            }
            else if (tempRand >= 25)
            {
                crCubes3 = false;
            }
            else
            {
                crCubes4 = false;
            }

            if (crCubes1)
            {
                tempPos.Set(cpos1.transform.position.x, cpos1.transform.position.y, cpos1.transform.position.z);
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos1.transform.rotation;
                        cubes[i].SetActive(true);
                        // Cubes beside the gap get a call on their MoveCube component after
                        // SetActive(true). Lane 1 calls ActiveFloatingCubeLeft when lane 2 is
                        // empty. Lane 2 calls ActiveFloatingCubeRight when lane 1 is empty and
                        // ActiveFloatingCubeLeft when lane 3 is empty. Lane 3 calls
                        // ActiveFloatingCubeLeft when lane 4 is empty, and lane 4 calls neither.
                        if (!crCubes2)
                        {
                            cubes[i].GetComponent<MoveCube>().ActiveFloatingCubeLeft();
                        }
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)//red cube
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (crCubes2)
            {
                tempPos.Set(cpos2.transform.position.x, cpos2.transform.position.y, cpos2.transform.position.z);
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos2.transform.rotation;
                        cubes[i].SetActive(true);
                        if (!crCubes1)
                        {
                            cubes[i].GetComponent<MoveCube>().ActiveFloatingCubeRight();
                        }
                        if (!crCubes3)
                        {
                            cubes[i].GetComponent<MoveCube>().ActiveFloatingCubeLeft();
                        }
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)//red cube
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (crCubes3)
            {
                tempPos.Set(cpos3.transform.position.x, cpos3.transform.position.y, cpos3.transform.position.z);
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos3.transform.rotation;
                        cubes[i].SetActive(true);
                        if (!crCubes4)
                        {
                            cubes[i].GetComponent<MoveCube>().ActiveFloatingCubeLeft();
                        }
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)//red cube
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (crCubes4)
            {
                tempPos.Set(cpos4.transform.position.x, cpos4.transform.position.y, cpos4.transform.position.z);
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos4.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)//red cube
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }


            crCubes1 = true;
            crCubes2 = true;
            crCubes3 = true;
            crCubes4 = true;
            // The second row picks its gap with Random.Range(1, 5), an even choice among the four
            // lanes.
            tempRand = Random.Range(1, 5);
            if (tempRand == 1)
            {
                crCubes1 = false;
            }
            else if (tempRand == 2)
            {
                crCubes2 = false;
            }
            else if (tempRand == 3)
            {
                crCubes3 = false;
            }
            else if (tempRand == 4)
            {
                crCubes4 = false;
            }

            if (crCubes1)
            {
                tempPos.Set(cpos5.transform.position.x, cpos5.transform.position.y, cpos5.transform.position.z);
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos5.transform.rotation;
                        cubes[i].SetActive(true);
                        // Same neighbour rules as the first row, applied to cpos5 to cpos8.
                        if (!crCubes2)
                        {
                            cubes[i].GetComponent<MoveCube>().ActiveFloatingCubeLeft();
                        }
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)//red cube
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (crCubes2)
            {
                tempPos.Set(cpos6.transform.position.x, cpos6.transform.position.y, cpos6.transform.position.z);
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos6.transform.rotation;
                        cubes[i].SetActive(true);
                        if (!crCubes1)
                        {
                            cubes[i].GetComponent<MoveCube>().ActiveFloatingCubeRight();
                        }
                        if (!crCubes3)
                        {
                            cubes[i].GetComponent<MoveCube>().ActiveFloatingCubeLeft();
                        }
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)//red cube
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (crCubes3)
            {
                tempPos.Set(cpos7.transform.position.x, cpos7.transform.position.y, cpos7.transform.position.z);
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos7.transform.rotation;
                        cubes[i].SetActive(true);
                        if (!crCubes4)
                        {
                            cubes[i].GetComponent<MoveCube>().ActiveFloatingCubeLeft();
                        }
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)//red cube
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }

            if (crCubes4)
            {
                tempPos.Set(cpos8.transform.position.x, cpos8.transform.position.y, cpos8.transform.position.z);
                for (int i = 0; i < cubes.Count; i++)
                {
                    if (!cubes[i].activeInHierarchy)
                    {
                        cubes[i].transform.position = tempPos;
                        cubes[i].transform.rotation = cpos8.transform.rotation;
                        cubes[i].SetActive(true);
                        break;
                    }
                }
                if (Random.Range(0, 100 + 1) <= probRedCubes)//red cube
                {
                    tempPos.Set(tempPos.x, tempPos.y + 5, tempPos.z - 15);
                    Instantiate(RedCube, tempPos, Quaternion.identity);
                }
            }
        }
    }

    /// <summary>
    /// Returns the current scroll multiplier, which includes 3.6 during the restart window and 0 in
    /// the menus.
    /// </summary>
    public float GetSpeed()
    {
        return speed;
    }

    /// <summary>
    /// The material painted at the crash is restored before hittedBorders is cleared, because the
    /// branch choice depends on it. The else branch relies on paintedObject, which was set by the
    /// last crash on a non-border object.
    /// </summary>
    public void GameRestart()
    {
        if (hittedObj)
        {
            if (hittedBorders == "BC")
            {
                BordC1.renderer.material = savedMaterial;
                BordC2.renderer.material = savedMaterial;
            }
            else if (hittedBorders == "BR")
            {
                BordR1.renderer.material = savedMaterial;
                BordR2.renderer.material = savedMaterial;
            }
            else if (hittedBorders == "BL")
            {
                BordL1.renderer.material = savedMaterial;
                BordL2.renderer.material = savedMaterial;
            }
            else
            {
                paintedObject.renderer.material = savedMaterial;
            }
        }

		// gameRestarting makes Update hold speed at 3.6 for restartTimer = 1 second before it
		// enables the menu canvas again.
		playingGame = false;
		gameOver = false;
		hittedObj = false;
        gameRestarting = true;

        normalState = true;
        mazeState = false;
        mythState = false;
        spdx2State = false;

        // Unlike GameContinue, this sets the score, the phase counter and the mode back to their
        // start values.
        nextState = 0;
        score = 0;
        scoreToChangeState = 0;

        timer = 0f;
        timerAnimTexture = 0f;
        restartTimer = 1f;
        hittedBorders = string.Empty;
        chanceNumber = 1;
        // Hiding the game-over canvas lets the menu canvas come back at the end of the restart
        // window.
        if (UIGO.GetComponent<Canvas>().enabled)
        {
            UIGO.GetComponent<Canvas>().enabled = false;
        }
		// Two-finger mode returns the dots to the screen positions captured in Start. One-finger
		// mode uses the same anchored positions that toPortrait sets.
		if (twoFingersMode) {
			lDot.GetComponent<RectTransform> ().position = lDotTemp;
			rDot.GetComponent<RectTransform> ().position = rDotTemp;
		} else {
			lDot.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 70, 0);
			rDot.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, -50, 0);
		}

        // Places LeftLogo 95 units along z from LMpos. RightLogo goes at RMpos's x and y, but at
        // LMpos's z plus 92.5.
        tempPos.Set(LMpos.transform.position.x, LMpos.transform.position.y, LMpos.transform.position.z + 95);
        LeftLogo.transform.position = tempPos;
        LeftLogo.transform.rotation = LMpos.transform.rotation;
        LeftLogo.SetActive(true);

        tempPos.Set(RMpos.transform.position.x, RMpos.transform.position.y, LMpos.transform.position.z + 92.5f);
        RightLogo.transform.position = tempPos;
        RightLogo.transform.rotation = RMpos.transform.rotation;
        RightLogo.SetActive(true);
    }

    /// <summary>
    /// Charges priceCont * chanceNumber lifes and resumes the current run. It restores the crash
    /// material and resets the run flags as GameRestart does, but keeps the score, the mode and the
    /// phase counter, and uses a 0.8 second restart window. Update makes ContinueButton
    /// interactable only when lifes covers this cost.
    /// </summary>
    public void GameContinue()
    {
        // The charge uses chanceNumber before it is raised below. For example, the first continue
        // costs 100 and the second costs 200.
        lifes -= priceCont * chanceNumber;
        PlayerPrefs.SetInt("Lifes", lifes);
        PlayerPrefs.Save();

        if (hittedObj)
        {
            if (hittedBorders == "BC")
            {
                BordC1.renderer.material = savedMaterial;
                BordC2.renderer.material = savedMaterial;
            }
            else if (hittedBorders == "BR")
            {
                BordR1.renderer.material = savedMaterial;
                BordR2.renderer.material = savedMaterial;
            }
            else if (hittedBorders == "BL")
            {
                BordL1.renderer.material = savedMaterial;
                BordL2.renderer.material = savedMaterial;
            }
            else
            {
                paintedObject.renderer.material = savedMaterial;
            }
        }

		playingGame = false;
		gameOver = false;
		hittedObj = false;
        gameRestarting = true;

        timer = 0f;
        timerAnimTexture = 0f;
        restartTimer = 0.8f;
        hittedBorders = string.Empty;
        // Raising chanceNumber here makes the next continue cost 100 more.
        chanceNumber += 1;
        if (UIGO.GetComponent<Canvas>().enabled)
        {
            UIGO.GetComponent<Canvas>().enabled = false;
        }
		if (twoFingersMode) {
			lDot.GetComponent<RectTransform> ().position = lDotTemp;
			rDot.GetComponent<RectTransform> ().position = rDotTemp;
		} else {
			lDot.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 70, 0);
			rDot.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, -50, 0);
		}
    }

    /// <summary>
    /// Lowers the green and blue of Hitted from 0.5 toward 0 in steps of 0.1, one step per frame,
    /// over about six frames. Red is set to 2 plus that value, going from 2.5 to 2.
    /// </summary>
    IEnumerator FlashHitted()
    {
        float tempVar = 0.5f;
        while (tempVar >= 0f)
        {
            Color temp = Hitted.color;
            temp.g = tempVar;
            temp.b = tempVar;
            temp.r = 2 + tempVar;
            Hitted.color = temp;
            yield return null;
            tempVar -= 0.1f;
        }
    }

    /// <summary>
    /// Reverses FlashHitted, raising green and blue from 0 toward 0.5 in steps of 0.1 per frame
    /// while red goes from 2 toward 2.5. Update starts it half a second after each flash.
    /// </summary>
    IEnumerator UnFlashHitted()
    {
        float tempVar = 0f;
        while (tempVar <= 0.5f)
        {
            Color temp = Hitted.color;
            temp.g = tempVar;
            temp.b = tempVar;
            temp.r = 2 + tempVar;
            Hitted.color = temp;
            yield return null;
            tempVar += 0.1f;
        }
    }

    /// <summary>
    /// Stores the music setting, where 1 turns music on. Update reads isMusicOn every frame, so the
    /// audio changes on the next frame.
    /// </summary>
    public void TurnMusic(int desc)
    {
        isMusicOn = desc;
        PlayerPrefs.SetInt("Opt_music",isMusicOn);
        PlayerPrefs.Save();
    }

    public int GetMusicSettings()
    {
        return isMusicOn;
    }

    /// <summary>
    /// A value of 1 enables Handheld.Vibrate on crashes. The setting is saved under Opt_vibro.
    /// </summary>
    public void TurnVibro(int desc)
    {
        isVibrationOn = desc;
        PlayerPrefs.SetInt("Opt_vibro",isVibrationOn);
        PlayerPrefs.Save();
    }

    public int GetVibroSettings()
    {
        return isVibrationOn;
    }

    public int GetCurPar()
    {
		return current_Particle;
    }

    /// <summary>
    /// Saves the trail choice. Update applies the colour on the next frame, and pickups read it to
    /// size their reward.
    /// </summary>
    public void SetCurPar(int par)
    {
		current_Particle = par;
		PlayerPrefs.SetInt ("currentParticle", current_Particle);
		PlayerPrefs.Save ();
    }

	/// <summary>
	/// The shop getters return 1 for owned and 0 otherwise, as loaded in Start or set by a Buy
	/// method.
	/// </summary>
	public int GetShopBlack()
	{
		return shop_black;
	}

	public int GetShopRed()
	{
		return shop_red;
	}

	public int GetShopPink()
	{
		return shop_pink;
	}

	public int GetShopAqua()
	{
		return shop_aqua;
	}

	public int GetShopBlue()
	{
		return shop_blue;
	}

	public int GetShopGreen()
	{
		return shop_green;
	}

	public int GetShopYellow()
	{
		return shop_yellow;
	}

	public int GetShopRainbow()
	{
		return shop_rainbow;
	}

	/// <summary>
	/// When lifes covers priceSample (1250), it deducts the price, marks red as owned, saves both
	/// and shows CongMessage for 2.5 s. Otherwise it shows NercMessage. Each message starts only if
	/// it is not already visible.
	/// </summary>
	public void BuyShopRed()
	{
		if (lifes >= priceSample) {
			lifes -= priceSample;
			PlayerPrefs.SetInt ("Lifes", lifes);
			shop_red = 1;
			PlayerPrefs.SetInt ("shopRed", 1);
			PlayerPrefs.Save ();
			if (!CongMessage.activeInHierarchy) {
				timerNercMessage = 2.5f;
				CongMessage.SetActive (true);
			}
		} else {
			if (!NercMessage.activeInHierarchy) {
				timerNercMessage = 2.5f;
				NercMessage.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Same purchase flow as BuyShopRed, for pink.
	/// </summary>
	public void BuyShopPink()
	{
		if (lifes >= priceSample) {
			lifes -= priceSample;
			PlayerPrefs.SetInt ("Lifes", lifes);
			shop_pink = 1;
			PlayerPrefs.SetInt ("shopPink", 1);
			PlayerPrefs.Save ();
			if (!CongMessage.activeInHierarchy) {
				timerNercMessage = 2.5f;
				CongMessage.SetActive (true);
			}
		} else {
			if (!NercMessage.activeInHierarchy) {
				timerNercMessage = 2.5f;
				NercMessage.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Same purchase flow as BuyShopRed, for blue.
	/// </summary>
	public void BuyShopBlue()
	{
		if (lifes >= priceSample) {
			lifes -= priceSample;
			PlayerPrefs.SetInt ("Lifes", lifes);
			shop_blue = 1;
			PlayerPrefs.SetInt ("shopBlue", 1);
			PlayerPrefs.Save ();
			if (!CongMessage.activeInHierarchy) {
				timerNercMessage = 2.5f;
				CongMessage.SetActive (true);
			}
		} else {
			if (!NercMessage.activeInHierarchy) {
				timerNercMessage = 2.5f;
				NercMessage.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Same purchase flow as BuyShopRed, for aqua.
	/// </summary>
	public void BuyShopAqua()
	{
		if (lifes >= priceSample) {
			lifes -= priceSample;
			PlayerPrefs.SetInt ("Lifes", lifes);
			shop_aqua = 1;
			PlayerPrefs.SetInt ("shopAqua", 1);
			PlayerPrefs.Save ();
			if (!CongMessage.activeInHierarchy) {
				timerNercMessage = 2.5f;
				CongMessage.SetActive (true);
			}
		} else {
			if (!NercMessage.activeInHierarchy) {
				timerNercMessage = 2.5f;
				NercMessage.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Same purchase flow as BuyShopRed, for yellow.
	/// </summary>
	public void BuyShopYellow()
	{
		if (lifes >= priceSample) {
			lifes -= priceSample;
			PlayerPrefs.SetInt ("Lifes", lifes);
			shop_yellow = 1;
			PlayerPrefs.SetInt ("shopYellow", 1);
			PlayerPrefs.Save ();
			if (!CongMessage.activeInHierarchy) {
				timerNercMessage = 2.5f;
				CongMessage.SetActive (true);
			}
		} else {
			if (!NercMessage.activeInHierarchy) {
				timerNercMessage = 2.5f;
				NercMessage.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Same purchase flow as BuyShopRed, for green.
	/// </summary>
	public void BuyShopGreen()
	{
		if (lifes >= priceSample) {
			lifes -= priceSample;
			PlayerPrefs.SetInt ("Lifes", lifes);
			shop_green = 1;
			PlayerPrefs.SetInt ("shopGreen", 1);
			PlayerPrefs.Save ();
			if (!CongMessage.activeInHierarchy) {
				timerNercMessage = 2.5f;
				CongMessage.SetActive (true);
			}
		} else {
			if (!NercMessage.activeInHierarchy) {
				timerNercMessage = 2.5f;
				NercMessage.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Same purchase flow, but it uses priceGold, 2500 lifes, for the rainbow trail.
	/// </summary>
	public void BuyShopRainbow()
	{
		if (lifes >= priceGold) {
			lifes -= priceGold;
			PlayerPrefs.SetInt ("Lifes", lifes);
			shop_rainbow = 1;
			PlayerPrefs.SetInt ("shopRainbow", 1);
			PlayerPrefs.Save ();
			if (!CongMessage.activeInHierarchy) {
				timerNercMessage = 2.5f;
				CongMessage.SetActive (true);
			}
		} else {
			if (!NercMessage.activeInHierarchy) {
				timerNercMessage = 2.5f;
				NercMessage.SetActive (true);
			}
		}
	}

    /// <summary>
    /// Shows an ad only when one is ready, with pause set and no zone name.
    /// </summary>
    public void ShowAds()
    {
		if (Advertisement.isReady ()) 
		{
			var options = new ShowOptions();
			options.pause = true;
			options.resultCallback = result => {
				// Only a result whose name is Finished earns the reward, so any other result gives
				// nothing. The reward adds 100 lifes, saves them, shows +100 for a second and
				// plays NextLevelSound, muted when music is off.
				if (result.ToString() == "Finished")
				{
					lifes +=100;
					PlayerPrefs.SetInt("Lifes",lifes);
					PlayerPrefs.Save();
					timerAddCubeMessage = 1f;
					AddCubeMessage.GetComponent<Text>().text = "+100";
					AddCubeMessage.SetActive(true);
					if (isMusicOn == 1)
					{
						NextLevelSound.GetComponent<AudioSource>().mute = false;
					}
					else
					{
						NextLevelSound.GetComponent<AudioSource>().mute = true;
					}
					if (!NextLevelSound.GetComponent<AudioSource>().isPlaying)
					{
						NextLevelSound.GetComponent<AudioSource>().Play();
					}
				}
			};
			Advertisement.Show(null, options);
		}
    }

    /// <summary>
    /// Score of the current or last run. Only GameRestart resets it.
    /// </summary>
    public int GetScore()
    {
        return score;
    }

    /// <summary>
    /// Switches to two-finger landscape play. It uses a perspective camera at cameraLand, places
    /// the dots side by side at normal scale, makes the three canvases match width, and moves the
    /// preview trail. Setting twoFingersMode makes Update require two touches from the next frame
    /// on.
    /// </summary>
    public void toLandscape()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        MainCamera.transform.position = cameraLand;
        MainCamera.GetComponent<Camera>().orthographic = false;
        lDot.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-180f,50f,0f);
        rDot.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(180f,50f,0f);
        Vector3 scale = new Vector3(1f,1f,1f);
        lDot.GetComponent<RectTransform>().localScale = scale;
        GameObject.Find ("InfoText").GetComponent<RectTransform>().localScale = scale;
        GameObject.Find ("InfoText").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f,140f,0f);
        UI.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
        UIMenu.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
        UIGO.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
        PresentTrail.transform.position = presentTrailLand;
		twoFingersMode = true;
    }

    /// <summary>
    /// Switches to one-finger portrait play. It uses an orthographic camera of size 35, stacks the
    /// dots vertically, enlarges lDot to 1.5, changes the canvas match values and hides
    /// GameMenuADS.
    /// </summary>
    public void toPortrait()
    {
        Screen.orientation = ScreenOrientation.Portrait;
        MainCamera.transform.position = cameraPort;
        MainCamera.GetComponent<Camera>().orthographic = true;
        MainCamera.GetComponent<Camera>().orthographicSize = 35f;
        lDot.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f,70f,0f);
        rDot.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f,-50f,0f);
        lDot.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1.5f);
        GameObject.Find ("InfoText").GetComponent<RectTransform>().localScale = new Vector3(1.1f,1.1f,1.1f);
        GameObject.Find ("InfoText").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f,210f,0f);
        UI.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.8f;
        UIMenu.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.5f;
        UIGO.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.4f;
        PresentTrail.transform.position = presentTrailPort;
        GameMenuADS.SetActive(false);
		twoFingersMode = false;

    }

    /// <summary>
    /// Reports the stored best score for the current mode, not the last run's score. The
    /// leaderboard UI then opens inside the authentication callback, after the attempt, whatever
    /// its result.
    /// </summary>
    public void ShowAchievment()
    {
		if (twoFingersMode) {
			Social.localUser.Authenticate ((bool authenticated) => {
				Social.ReportScore (bestscore, "LEADERBOARD_ID_TWO_FINGERS", (bool success) => {
				});

				Social.ShowLeaderboardUI();

			});
		} else {
			Social.localUser.Authenticate((bool authenticated) => {
				Social.ReportScore(bestscoreOneF, "LEADERBOARD_ID_ONE_FINGER", (bool success) => {
				});
				Social.ShowLeaderboardUI();
			});
		}
    }
	    
}
