/*
 * Plays a scripted camera sequence for a trailer, and switches the field of view between GameFOV
 * while a game runs and ZoomOutFOV once play is ready again. Pressing Y or button 0 starts
 * RunTrailer, a timed coroutine that zooms the camera out, makes the current character speak and
 * dive, drops the fallStuff friends onto the surface and has them speak, then puts them back.
 * Update carries out the zoom and dive that the coroutine schedules through zoomOut and divingNow.
 * Pressing U snaps straight to the final framing.
 */
using UnityEngine;
using System.Collections;

public class Trailer : MonoBehaviour {

    IconMenu iconMenu;
    Camera cam;
    public float ZoomSpeed = .1f;
    public float ZoomOutFOV = 40;
    public float GameFOV = 30;
    Vector3 startEuler;
    public float ZoomedFov;
    public Vector3 ZoomedEuler;
    public Vector3 ZoomedPos;
    bool zoomOut;
    float zoomLerper;
    public bool AngleShift;
    public Vector3 EndCamPos;
    public GameObject Stim;

    Unlockables unlockables;

    Vector3 stimStartPos;
    Vector3 stimStartRot;

    SurfaceFloat floater;

    FallSplash diveSplash;

    Gameplay gameplay;

    bool divingNow;
    public float DivingSpeed = 4;
    CharacterController character;

    public Weather TrailerWeather;

    public FallToSurface[] fallStuff;
    public Vector3[] fallStuffStartPos;
    public Vector3[] fallStuffStartEuler;

    public FallSplash FriendSplash;

    #region Unity Functions
    void Start () {
        gameplay = FindObjectOfType<Gameplay>();
        diveSplash = GameObject.Find("SplashTrailerDive").GetComponent<FallSplash>();
        unlockables = FindObjectOfType<Unlockables>();
        cam = GetComponent<Camera>();
        startEuler = transform.localEulerAngles;

        iconMenu = FindObjectOfType<IconMenu>();

        stimStartPos = Stim.transform.position;
        stimStartRot = Stim.transform.localEulerAngles;

        Stim.SetActive(false);

        // Start positions and angles are stored so RunTrailer can put the fallen friends back, and
        // each friend gets its own instance of FriendSplash.
        fallStuffStartPos = new Vector3[fallStuff.Length];
        fallStuffStartEuler = new Vector3[fallStuff.Length];
        for(int i = 0 ; i < fallStuffStartPos.Length ; i++) {
            fallStuffStartPos[i] = fallStuff[i].transform.position;
            fallStuff[i].Setup(Instantiate(FriendSplash));
            fallStuffStartEuler[i] = fallStuff[i].transform.localEulerAngles;
        }
    }

    void Update () {
        if(Input.GetKeyDown(KeyCode.Y)) {
            StartCoroutine(RunTrailer());
        }
        if(Input.GetKeyDown(KeyCode.U)) {
            cam.fieldOfView = ZoomOutFOV;
            transform.localPosition = EndCamPos;
            transform.localEulerAngles = startEuler;
        }
        if(zoomOut) {
            // zoomLerper runs from 0 to 1 in 1/ZoomSpeed seconds, which is 10 s at the default
            // 0.1. The last step may pass 1, which Lerp clamps, so the end pose is exact.
            zoomLerper += Time.deltaTime * ZoomSpeed;
            cam.fieldOfView = Mathf.Lerp(ZoomedFov, ZoomOutFOV, zoomLerper);
            transform.localPosition = Vector3.Lerp(ZoomedPos, EndCamPos, zoomLerper);
            if(AngleShift) {
                transform.localEulerAngles = Vector3.Lerp(ZoomedEuler, startEuler, zoomLerper);
            }
            if(zoomLerper >= 1) {
                zoomOut = false;
            }
        }

        if(divingNow) {
            // Moves the character and the dive splash down DivingSpeed units per second while
            // turning the character toward straight down.
            Vector3 moveVector = Vector3.down * Time.deltaTime * DivingSpeed;
            diveSplash.transform.Translate(moveVector);
            character.Move(moveVector);
            character.transform.rotation = Quaternion.Lerp(character.transform.rotation, Quaternion.LookRotation(Vector3.down), Time.deltaTime * DivingSpeed);
        }

        // playing makes each field-of-view change happen once per switch between the game state
        // and the ready state.
        if(gameplay.GameOn && !playing) {
            playing = true;
            StartGame();
        }
        if(gameplay.ReadyToPlay && playing) {
            playing = false;
            BackToSurface();
        }
    }
    #endregion

    bool playing;
    Quaternion preDiveRot;

    /// <summary>
    /// Each wait counts from the previous step; together they last 42.9 s (3 + 2 + 1 + 6 + 8 + 2.2
    /// + 0.5 + 0.1 + 0.1 + 20).
    /// </summary>
    IEnumerator RunTrailer() {
        ScoreLine line = FindObjectOfType<ScoreLine>();
        if(line) {
            line.gameObject.SetActive(false);
        }

        divingNow = false;
        floater = unlockables.CurrentCharacter.GetComponent<SurfaceFloat>();
        character = unlockables.CurrentCharacter.GetComponent<CharacterController>();
        // Resets the character's facing and the stim on each run, so the trailer replays from the
        // same start.
        character.transform.localEulerAngles = new Vector3(0, 60, 0);
        floater.enabled = true;

        Stim.transform.position = stimStartPos;
        Stim.transform.localEulerAngles = stimStartRot;

        iconMenu.HideIcons();

        transform.localPosition = ZoomedPos;
        cam.fieldOfView = ZoomedFov;
        transform.localEulerAngles = ZoomedEuler;
        yield return new WaitForSeconds(3);
        Stim.SetActive(true);

        zoomLerper = 0;
        zoomOut = true;

        yield return new WaitForSeconds(2);
        unlockables.CurrentCharacter.Speak();
        yield return new WaitForSeconds(1);
        // SurfaceFloat would keep pulling the character back to the surface, so it is switched off
        // for the 6 s dive; preDiveRot restores the facing that the dive turned away from.
        floater.enabled = false;
        preDiveRot = character.transform.rotation;
        divingNow = true;
        diveSplash.Splash(new Vector3(floater.transform.position.x, gameplay.SurfaceHeight + .1f, floater.transform.position.z));
        yield return new WaitForSeconds(6);
        floater.enabled = true;
        divingNow = false;
        character.transform.rotation = preDiveRot;
        yield return new WaitForSeconds(8);
        for(int i = 0 ; i < fallStuff.Length ; i++) {
            fallStuff[i].Drop();
        }
        yield return new WaitForSeconds(2.2f);
        unlockables.CurrentCharacter.Speak();
        yield return new WaitForSeconds(.5f);
        // These three Speak calls need at least three entries in fallStuff.
        fallStuff[0].Speak();
        yield return new WaitForSeconds(.1f);
        fallStuff[1].Speak();
        yield return new WaitForSeconds(.1f);
        fallStuff[2].Speak();
        yield return new WaitForSeconds(20);
        // The friends go back to their stored poses with AI and floating turned off, ready for the
        // next run.
        for(int i = 0 ; i < fallStuff.Length ; i++) {
            fallStuff[i].transform.position = fallStuffStartPos[i];
            fallStuff[i].GetComponent<Friend>().StopAI();
            fallStuff[i].GetComponent<SurfaceFloat>().enabled = false;
            fallStuff[i].transform.localEulerAngles = fallStuffStartEuler[i];
        }
    }

    void StartGame() {
        cam.fieldOfView = GameFOV;
        ScoreLine line = FindObjectOfType<ScoreLine>();
        if(line) {
            line.gameObject.SetActive(false);
        }
    }

    void BackToSurface() {
        cam.fieldOfView = ZoomOutFOV;
    }

    void ButtonPushed(int id) {
        // Id 0 runs the trailer and id 1 resets the weather positions; other ids do nothing.
        if(id == 0) {
            StartCoroutine(RunTrailer());
        } else if(id == 1) {
            TrailerWeather.ResetPositions();
        }
    }
}
