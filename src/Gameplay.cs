/*
 * Runs the dive game loop. Each frame it passes tilt input to the current player fish, using
 * either the filtered accelerometer or the gyroscope's gravity. While a game is on, it raises the
 * depth-based score and sends touches to torpedo or touch control. When no game is on, a new touch
 * goes first to any GUI collider hit by a raycast, and starts a dive only if every menu and state
 * flag allows it. GameOver records the high score, and three seconds later ResetGame restores the
 * surface art, spawners and menus for the next dive.
 */
using UnityEngine;
using System.Collections;
using System;
using VoxelBusters.NativePlugins;

public class Gameplay : MonoBehaviour
{
    IconMenu iconMenu;
    ScreenFader screenFader;
    GUIelement highScore, scoreHUD, scoreMenu;

    public Location CurrentLocation;
    PlayerFish player;
    APGameCenterManager gameCenterManager;
    CameraController camController;
    LevelSpawner levelSpawner;
    ScoreLines scoreLines;
    Unlockables unlockables;
    Gyroscope gyro;

    /// <summary>
    /// Two preset rotations read in Awake from the DeathPose1 and DeathPose2 scene objects;
    /// DeathRot returns one of them at random.
    /// </summary>
    Quaternion deathRot1, deathRot2;

    CommunicationManager communicationManager;

    public DiveObjectToggle[] toggleObjects;
    SurfaceEffect surfaceEffect;
    Friends friends;
    ButtonFlash lastButton;
    bool buttonDown;

    /// <summary>
    /// With these values lowPassFilterFactor is (1/60)/0.05, about 0.333, so each frame the
    /// filtered reading moves a third of the way toward the raw one.
    /// </summary>
    private const float accelerometerUpdateInterval = 1.0f / 60.0f;
    private const float lowPassKernelWidthInSeconds = 0.05f;

    public bool AtSurface = true;
    public float SurfaceHeight;
    private bool skyDrop;

    public bool OptionsMenu;
    /// <summary>
    /// GameOn gates score updates and dive controls in Update; ReadyToPlay must be true for a touch
    /// to start a dive.
    /// </summary>
    public bool ReadyToPlay, GameOn, EnteringLevel;
    /// <summary>
    /// Deepest whole-meter depth reached in the current dive; it only rises during a game and is
    /// reset to 0 when a dive starts.
    /// </summary>
    public int Points;
    private float pannerWidth;
    public bool PrizeMachineRunning;
    Vector3 lowPassValue = Vector3.zero;
    private bool useAccelerometer;
    private float lowPassFilterFactor;

    private const string newLine = "\n";

    private const string deathHUD = "DeathHUD";
    private const string readyHUD = "ReadyHUD";
    private const string enter = "EnterLevel";
    private const string fadeInGUI = "FadeInGUI";

    private const string playerHighScore = "HighScore";
    private const string buttonPress = "PressedMe";
    /// <summary>
    /// Keys of localized text templates stored in PlayerPrefs; scoreTag inside each template is
    /// replaced with a number in ComparehighScore.
    /// </summary>
    private const string oldHighScore = "oldHighScore", newHighScore = "newHighScore", newScore = "newScore", scoreTag = "<score>";
    private const float pannerShrink = 0.6f, fingerRadius = 0.45f, raycastDepth = 20f;
    private const int layerMaskGUI = 4096;
    private const float scoreGUITimer = 0.5f;
    public const float DepthPerMeter = 12f;

    /// <summary>
    /// Margins for InGameCheck: 25 world units beyond each side of the screen and 2 above its top
    /// edge.
    /// </summary>
    private const float iGMargin = 25f, iGMarginTop = 2f;
    private float iGLeft, iGRight, iGUp;
    private Transform cam;
    private bool touched;
    private float sTime;
    /// <summary>
    /// Shader property IDs cached in Awake, so Update sets the global floats without a string
    /// lookup each frame.
    /// </summary>
    int shaderSine, shaderTime;

    float width, height;

    /// <summary>
    /// Exponential smoothing: with factor 0.333, a jump of the raw x from 0 to 0.9 yields about
    /// 0.3, then 0.5, then 0.63 on the following frames.
    /// </summary>
    private Vector3 LowPassFilterAccelerometer()
    {
        lowPassValue = Vector3.Lerp(lowPassValue, Input.acceleration, lowPassFilterFactor);
        return lowPassValue;
    }

    void Awake ()
    {
        friends = FindObjectOfType<Friends>();
        surfaceEffect = GameObject.Find("SurfaceEffect").GetComponent<SurfaceEffect>();
        iconMenu = FindObjectOfType<IconMenu>();
        communicationManager = FindObjectOfType<CommunicationManager>();
        gyro = Input.gyro;
        deathRot1 = GameObject.Find("DeathPose1").transform.rotation;
        deathRot2 = GameObject.Find("DeathPose2").transform.rotation;
        unlockables = FindObjectOfType<Unlockables>();
        screenFader = FindObjectOfType<ScreenFader>();
        scoreLines = FindObjectOfType<ScoreLines>();

        // Screen size in world units at depth 0; for example, a width of 20 gives iGLeft = -35 and
        // iGRight = 35.
        width = ScreenToWorldHelper.Width(0f);
        height = ScreenToWorldHelper.Height(0f);
        cam = Camera.main.transform;

        // Objects under the main camera that ToggleDiveArt switches between the surface set and
        // the dive set.
        toggleObjects = cam.GetComponentsInChildren<DiveObjectToggle>();

        iGLeft = (width / 2f + iGMargin) * -1f;
        iGRight = width / 2f + iGMargin;
        iGUp = height / 2f + iGMarginTop;

        levelSpawner = FindObjectOfType<LevelSpawner>();
        camController = FindObjectOfType<CameraController>();
        // Half the world width, the divisor that SetPanner uses to turn a z position into a stereo
        // pan.
        pannerWidth = ScreenToWorldHelper.Width(0f) / 2f;
        Application.targetFrameRate = 60;
        gameCenterManager = FindObjectOfType<APGameCenterManager>();
        highScore = GameObject.Find("TextHighScore").GetComponent<GUIelement>();
        scoreHUD = GameObject.Find("TextScore").GetComponent<GUIelement>();
        scoreMenu = GameObject.Find("MenuScore").GetComponent<GUIelement>();
        shaderSine = Shader.PropertyToID("_ShaderSine");
        shaderTime = Shader.PropertyToID("_ShaderTime");
    }

    void Start()
    {
        // Seeding the filter with the current reading stops the first frames from easing in from
        // zero.
        lowPassValue = Input.acceleration;
        lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds; // tweakable
        // Stores 0 the first time the game runs, so the high score key exists before any
        // comparison.
        if (!PlayerPrefs.HasKey(playerHighScore))
            PlayerPrefs.SetInt(playerHighScore, 0);

        // The ready menu and the EnteringLevel flag both come two seconds after start.
        Invoke(readyHUD, 2f);
        Invoke(enter, 2f);

        screenFader.Fade(false, 0f, 1f);
        // Turning enabled off and then on leaves the gyroscope running whatever its state was
        // before.
        if (gyro != null)
        {
            gyro.enabled = false;
            gyro.enabled = true;
        }

        try
        {
            // With neither sensor present, a native one-button alert is shown; an exception from
            // the plugin call is logged, and Start carries on.
            if (!SystemInfo.supportsGyroscope && !SystemInfo.supportsAccelerometer)  // flat out no gyro or accel, sorry dude
            {
                NPBinding.UI.ShowAlertDialogWithSingleButton("Gyroscope or Accelerometer needed!",
                   "Sorry, you need either a gyroscope or an accelerometer to be able to steer.", "OK",
                    (string _buttonPressed) =>
                {
                    Debug.Log("Alert dialog closed");
                    Debug.Log("ButtonPressed=" + _buttonPressed);
                });
            }
        }
        catch (SystemException e)
        {
            Debug.Log(e.Message);
        }
        // The accelerometer is used only when there is no gyroscope; otherwise Update reads
        // gyro.gravity.x.
        if (!SystemInfo.supportsGyroscope && SystemInfo.supportsAccelerometer)
            useAccelerometer = true;
    }

    void EnterLevel ()
    {
        EnteringLevel = true;
    }

    void Update ()
    {
        // sTime grows by 0.1 per second and wraps into [0,1), so one cycle lasts 10 seconds;
        // subtracting 1 keeps the overshoot instead of snapping to 0.
        sTime += Time.deltaTime * 0.1f;
        if (sTime > 1f)
            sTime--;
        Shader.SetGlobalFloat(shaderTime, sTime);
        // Maps sin(time) from [-1,1] into [0,1] for shaders.
        Shader.SetGlobalFloat ( shaderSine, ( Mathf.Sin ( Time.time ) + 1f) * 0.5f);

        // Only the newest touch counts, and only on the frame it begins, so holding a finger down
        // does not trigger again.
        touched = Input.touchCount > 0 && Input.GetTouch(Input.touchCount - 1).phase == TouchPhase.Began;

        if (useAccelerometer)
        {
            player.TiltControl(LowPassFilterAccelerometer().x);
        }
        else if (gyro != null) {
            player.TiltControl(gyro.gravity.x);
        }

        if (GameOn)
        {
            UpdateScore();
            // During TurboDive, torpedo control runs every frame and touches are ignored.
            if (player.TurboDive)
            {
                player.TorpedoControl();
            }
            else if (touched)
            {
                player.TouchControl();
            }
        }
        else
        {
            if (touched)
            {
                // A GUI hit consumes the touch, so tapping a menu button never also starts a dive.
                if (RaycastForGUI())
                    return;
                // A dive starts only when no prize machine or button hold is active, the game is
                // ready, options are closed, the player is alive and no sky drop pause is running.
                if (!PrizeMachineRunning && !buttonDown)
                {
                    if (!GameOn)
                    {
                        if (ReadyToPlay)
                        {
                            if (!OptionsMenu)
                            {
                                if (player.Alive)
                                {
                                    if (!skyDrop)
                                    {
                                        StartNewGame();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public Quaternion DeathRot () {

        // Random.value lies in [0,1]; a value above 0.5 picks pose 1, otherwise pose 2, so each is
        // about equally likely.
        float temp = UnityEngine.Random.value;
        if (temp > 0.5f)
            return deathRot1;
        else
            return deathRot2;
    }

    /// <summary>
    /// Must be set before Update runs, because tilt and touch control go to this player every
    /// frame.
    /// </summary>
    public void NewPlayerCharacter (PlayerFish newPlayer)
    {
        player = newPlayer;
    }

    /// <summary>
    /// Calling TouchControl right away makes the tap that starts the dive also act as the first
    /// control input; ResetScore runs before the HUD fades in, so it shows 0.
    /// </summary>
    void StartNewGame ()
    {
        AtSurface = false;
        ToggleDiveArt(true);
        player.TouchControl();
        ReadyToPlay = false;
        GameOn = true;
        ResetScore();
        GameplayHUD();
        player.StartGame();
        camController.DiveEffect();
        communicationManager.GameStart();
        friends.GameStart();
        gameCenterManager.StartDive();
    }


    public void GameOver ()
    {
        // CancelInvoke drops pending calls such as the delayed ReadyHUD or EnterLevel from Start;
        // it comes before the new DeathHUD invoke, so that one is kept.
        CancelInvoke();
        StartCoroutine(ResetGame());
        GameOn = false;
        Invoke(deathHUD, 0.5f);
        // The score is compared before the HUD fades out, so the death panel text is ready when
        // DeathHUD fades it in 0.5 seconds later.
        ComparehighScore(Points);
        scoreHUD.FadeOutGUI();
        CurrentLocation.GameOver();
    }

    /// <summary>
    /// Runs three seconds after GameOver, returning everything to surface state. It ends with
    /// EnterLevel and PlayerPrefs.Save, so a new high score is written before the next dive.
    /// </summary>
    IEnumerator ResetGame ()
    {
        yield return new WaitForSeconds(3f);
        player.ResetGame();
        ToggleDiveArt(false);
        camController.Reset();
        AtSurface = true;
        levelSpawner.ResetAll();
        ReadyHUD();
        unlockables.Reset();
        scoreLines.Reset();
        // A forced collection here, between dives rather than during play.
        System.GC.Collect();
        Debug.Log("Resetting level");
        friends.Restart();
        EnterLevel();
        PlayerPrefs.Save();
    }

    void DeathHUD ()
    {
        highScore.FadeInGUI();
    }

    void GameplayHUD ()
    {
        iconMenu.HideIcons();
        scoreMenu.FadeOutGUI();
        // The score HUD fades in 0.5 seconds later, through FadeInGUI invoked by name on that
        // element.
        scoreHUD.Invoke(fadeInGUI, scoreGUITimer);
    }

    void ReadyHUD ()
    {
        communicationManager.BackToMenu();
        UpdateMenuScore();
        scoreHUD.SetText("0");
        iconMenu.ShowIcons();
        highScore.InstaKillGUI();
    }

    public void UpdateMenuScore ()
    {
        scoreMenu.SetText(PlayerPrefs.GetInt(playerHighScore).ToString());
    }
    
    /// <summary>
    /// Example: with a stored best of 120, a score of 150 shows the new-high-score text with 150,
    /// then saves, reports and announces it. A score of 100 shows the newScore text with 100, a
    /// line break, and the oldHighScore text with 120. An equal score does not count as beating the
    /// best.
    /// </summary>
    void ComparehighScore (int myScore)
    {
        int oldScore = PlayerPrefs.GetInt(playerHighScore);
        string oldText = PlayerPrefs.GetString(oldHighScore).Replace(scoreTag, oldScore.ToString());
        string newHS = PlayerPrefs.GetString(newHighScore).Replace(scoreTag, myScore.ToString());
        string newS = PlayerPrefs.GetString(newScore).Replace(scoreTag, myScore.ToString());
        if (myScore > oldScore)
        { 
            highScore.SetText(newHS);
            PlayerPrefs.SetInt(playerHighScore, myScore);

            // Unity's overloaded bool check, so reporting is skipped when the manager component is
            // missing or destroyed.
            if (gameCenterManager)
            {
                gameCenterManager.ReportScore(myScore);
            }
            scoreMenu.SetText(myScore.ToString());
            communicationManager.BeatPersonal(myScore);
        }
        else {
            highScore.SetText(newS + newLine + oldText);
        }
    }

    public void UpdateScore ()
    {

        // The score is depth in meters: at y = -300, |-300 / 12| = 25, floored to 25 points.
        int score = Mathf.FloorToInt(Mathf.Abs(player.transform.position.y / DepthPerMeter));
        if (score > Points)
        {
            Points = score;
            SetScoreText();
        }
    }

    void ResetScore ()
    {
        Points = 0;
        SetScoreText();
    }

    void SetScoreText ()
    {
        scoreHUD.SetText(Points.ToString());
    }

    /// <summary>
    /// Assumes at least one touch exists; Update calls this only when touched is true.
    /// </summary>
    Vector2 LatestTouch ()
    {
        Touch[] touches = Input.touches;
        return touches[touches.Length - 1].position;
    }

    /// <summary>
    /// Casts up to 20 units from the camera through the latest touch, against GUI-layer colliders
    /// only; the collider that is hit receives the PressedMe message.
    /// </summary>
    bool RaycastForGUI ()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(LatestTouch());
        if (Physics.Raycast(ray, out hit, raycastDepth, layerMaskGUI))
        {
            hit.collider.SendMessage(buttonPress);
            return true;
        }
        else
        {
            return false;
        }
    }

    public float SetPanner (float z)
    {
        // With half width 10, z = 10 gives 10/10 × 0.6 = 0.6 and z = -5 gives -0.3.
        return z / pannerWidth * pannerShrink;
    }

    public bool InGameCheck (Vector3 pos)
    {
        // The x test only logs a message; it never rejects a position.
        if (pos.x > 1 || pos.x < -1) {
            Debug.Log("Non zero unspawn test, use visibility?" + pos);
        }
        // An object counts as out of play when it is above the top bound relative to the camera,
        // or outside the side bounds along z; positions below the camera always pass.
        if (pos.y > iGUp + cam.position.y)
            return false;
        if (pos.z > iGRight || pos.z < iGLeft)
            return false;
        return true;
    }

    public IEnumerator PauseDuringSkyDrop (float time)
    {
        // While this is true, Update will not start a new game.
        skyDrop = true;
        yield return new WaitForSeconds(time);
        skyDrop = false;
    }

    public void ToggleDiveArt (bool on)
    {
        Debug.Log("Gameplay script toggling dive art");
        // Diving shows the objects not flagged PreDiveObject and hides the rest; surfacing does
        // the reverse. The surface effect is stopped only on diving.
        if (on)
        {
            CurrentLocation.Dive();
            for (int i = 0; i < toggleObjects.Length; i++)
            {
                toggleObjects[i].gameObject.SetActive(!toggleObjects[i].PreDiveObject);
            }
            surfaceEffect.StopSurfaceEffect();
        }
        else
        {
            CurrentLocation.Surface();
            for (int i = 0; i < toggleObjects.Length; i++)
            {
                toggleObjects[i].gameObject.SetActive(toggleObjects[i].PreDiveObject);
            }
        }
    }

    /// <summary>
    /// Each press sets buttonDown and records itself as lastButton. When the wait ends, only the
    /// latest press clears the flag, so an earlier press's timer cannot end a later press's hold.
    /// </summary>
    public IEnumerator ButtonDown (ButtonFlash myButton, float wait)
    {
        buttonDown = true;
        Debug.Log("ButtonDown");
        lastButton = myButton;
        yield return new WaitForSeconds(wait);
        if (myButton == lastButton) {
            buttonDown = false;
            Debug.Log("ButtonRelease");
        }
    }


}
