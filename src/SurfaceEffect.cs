/*
 * Shows a wake on the water surface under the player, or a boost trail while Turbo is set, by
 * fading the material's "_Op" value and moving this object each LateUpdate. At the surface it
 * tracks the player's z, scales its sound with the current character's speed, and flips 180
 * degrees on each change of direction. The boost trail runs only after Boost() and fades out once
 * TurboStop is set. NewPlayerCharacter must run first, since LateUpdate reads the player
 * transform.
 */
using UnityEngine;

public class SurfaceEffect : MonoBehaviour {

    PlayerFish player;
    Transform playerTrans;
    Vector3 lastPos;
    Vector3 flipped;
    int opacity;
    public float Threshold = 0.2f;
    public Material mat;
    float op;

    AudioSource aSource;
    Gameplay gameplay;
    float swimVolume;
    bool goingLeft;

    Unlockables unlockables;
    const float boostMaxOp = 0.2f;

    public bool Turbo;
    public bool TurboStop;
    float boostStart;
    bool boosting;

    public void NewPlayerCharacter(PlayerFish newPlayer) {
        player = newPlayer;
        playerTrans = player.transform;
    }

    public void Boost() {
        boosting = true;
    }

    void Awake() {
        unlockables = FindObjectOfType<Unlockables>();
        opacity = Shader.PropertyToID("_Op");
        gameplay = FindObjectOfType<Gameplay>();
        flipped = new Vector3(0, 180, 0);
        // Reading Renderer.material gives this renderer its own material instance, so the opacity
        // changes here reach no other object that shares the material.
        mat = transform.GetComponent<Renderer>().material;
        mat.SetFloat(opacity, 0);
        aSource = GetComponent<AudioSource>();
    }

    public void StopSurfaceEffect() {
        if(aSource) {
            aSource.Stop();
        }
        swimVolume = 0;
    }

    public void Reset() {
        boosting = false;
        TurboStop = false;
        op = 0;
        mat.SetFloat(opacity, op);
        if(aSource) {
            aSource.Stop();
        }
    }

    float audioSmoothVel;

    void LateUpdate() {
        if(!Turbo) {
            if(gameplay.AtSurface) {
                if(!gameplay.OptionsMenu) {
                    if(!aSource.isPlaying) {
                        aSource.Play();
                    }
                    transform.position = new Vector3(0, gameplay.SurfaceHeight, playerTrans.position.z);
                    float playerVel = Mathf.Abs(unlockables.CurrentCharacter.Velocity().z);
                    float distBetweenFrames = Vector3.Distance(lastPos, transform.position);
                    // Volume eases toward speed scaled by frame time, with a 0.2 s smoothing time.
                    swimVolume = Mathf.SmoothDamp(swimVolume, playerVel * Time.deltaTime * 2, ref audioSmoothVel, 0.2f);
                    aSource.volume = swimVolume;
                    // Opacity reaches 1 after one second of moving more than Threshold per frame,
                    // and drops four times as fast once it slows, so it falls from 1 to 0 in 0.25
                    // s.
                    if(distBetweenFrames > Threshold) {
                        op += Time.deltaTime;
                        if(op > 1) {
                            op = 1;
                        }
                    } else {
                        op -= Time.deltaTime * 4;
                        if(op < 0) {
                            op = 0;
                        }
                    }
                    // A change of direction restarts the fade from 0, so the flipped effect fades
                    // in again from nothing.
                    if(transform.position.z > lastPos.z) {
                        transform.localEulerAngles = Vector3.zero;
                        if(goingLeft) {
                            op = 0;
                        }
                        goingLeft = false;
                    } else if(transform.position.z < lastPos.z) {
                        transform.localEulerAngles = flipped;
                        if(!goingLeft) {
                            op = 0;
                        }
                        goingLeft = true;
                    }
                    mat.SetFloat(opacity, op);
                    lastPos = transform.position;
                } else {
                    // With the options menu open, the sound loses a share of its volume each frame
                    // instead of following speed, and position and opacity stay as they were.
                    swimVolume -= swimVolume * Time.deltaTime * 2;
                    if(swimVolume < 0) {
                        swimVolume = 0;
                    }
                    aSource.volume = swimVolume;
                }
            }
        } else {
            if(boosting) {
                // Boost opacity climbs at 1 per second to about boostMaxOp (0.2). After TurboStop
                // it falls at 0.3 per second, so from 0.2 it takes about 0.67 s to vanish before
                // the torpedo effect is cancelled and the flags clear.
                if(op < boostMaxOp && !TurboStop) {
                    op += Time.deltaTime;
                } else if(op > 0 && TurboStop) {
                    op -= Time.deltaTime * .3f;
                    if(op <= 0) {
                        player.CancelTorpedoEffect();
                        boosting = false;
                        TurboStop = false;
                    }
                }
                transform.position = playerTrans.position;
                mat.SetFloat(opacity, op);
                transform.rotation = Quaternion.LookRotation(transform.position - lastPos);
                lastPos = transform.position;
            }
        }
    }
}
