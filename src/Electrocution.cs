/*
 * Plays an electrocution death on a skeleton rig placed at the player. Electrocute copies the
 * player's pose, shakes the skin and, for 0.6 s, blinks the bright skeleton material. After that
 * the skeleton and face switch to the plain material, dust plays, the rigidbody becomes physical
 * and falls, and the skin dissolves at 0.5 per second, hiding after about 2 s. Reset undoes all of
 * this and parks the rig at z 60. NewPlayerCharacter must set the player transform before
 * Electrocute is called.
 */
using UnityEngine;

public class Electrocution : MonoBehaviour {

    public Material SkeletonMat;

    public Material SkeletonBrightMat;
    private Material skinMat;
    private Renderer skeleton;
    private Renderer face;
    private Renderer skin;
    private int dissolve;
    private int shake;
    private float zapTime;
    private float zapTimer = 0.6f;
    private float zapShowSkeleton = 0.48f;
    private float dissolveSpeed = 0.5f;
    private bool doZap;
    private float dissolver;
    private bool doDissolve;
    private ParticleSystem dust;
    private Transform playerTransform;
    private int blinkSpeed = 50;
    private int hashShow;
    private float shakeAmount = 0.15f;
    private Rigidbody rBody;

    void Awake() {
        shake = Shader.PropertyToID("_Shake");
        dissolve = Shader.PropertyToID("_Dissolve");
        dust = transform.FindChild("DissolveParticles").GetComponent<ParticleSystem>();
        skinMat = transform.FindChild("skin").GetComponent<Renderer>().material;
        skeleton = transform.FindChild("skeleton").GetComponent<Renderer>();
        skin = transform.FindChild("skin").GetComponent<Renderer>();
        face = transform.FindChild("face").GetComponent<Renderer>();
        hashShow = Shader.PropertyToID("_Show");
        rBody = GetComponent<Rigidbody>();
    }

    void Update() {
        if (doZap) {
            // The blinking lasts zapTimer seconds from zapTime, which Electrocute sets.
            if (zapTime + zapTimer > Time.time) {
                BlinkingSkeleton();
            }
            else {
                doZap = false;
                skeleton.material = SkeletonMat;
                face.material = SkeletonMat;
                doDissolve = true;
                dust.Play();
                // Turns physics on so the skeleton drops, and interpolation smooths its motion.
                rBody.isKinematic = false;
                rBody.WakeUp();
                rBody.interpolation = RigidbodyInterpolation.Interpolate;
                skinMat.SetFloat(shake, 0f);
            }
        }
        else if (doDissolve) {
            dissolver += Time.deltaTime * dissolveSpeed;
            // The dissolve value stops just under 1, and at that point the skin renderer is hidden
            // instead.
            if (dissolver < 1) {
                skinMat.SetFloat(dissolve, dissolver);
            }
            else {
                doDissolve = false;
                skin.enabled = false;
            }
        }
    }

    public void Reset() {
        skinMat.SetFloat(dissolve, 0f);
        skin.enabled = true;
        skeleton.material = SkeletonBrightMat;
        face.material = SkeletonBrightMat;
        doDissolve = false;
        doZap = false;
        dissolver = 0;
        dust.Stop();
        rBody.isKinematic = true;
        // Parks the rig at z 60 until the next Electrocute.
        transform.position = Vector3.forward * 60f;
        rBody.interpolation = RigidbodyInterpolation.None;
    }
    void BlinkingSkeleton() {
        // Sin(t·50)+0.2 ranges from −0.8 to 1.2, and rounding then clamping turns it into 0 or 1.
        // The skeleton shows when the sine is at least about 0.3, a little under half of each
        // cycle of about 0.126 s. This is set on the assigned material asset itself.
        float processedSin = Mathf.Clamp01(Mathf.Round(Mathf.Sin(Time.time * blinkSpeed) + 0.2f));
        SkeletonBrightMat.SetFloat(hashShow, processedSin);
    }

    public void Electrocute() {
        doZap = true;
        zapTime = Time.time;
        transform.position = playerTransform.position;
        transform.rotation = playerTransform.rotation;
        skinMat.SetFloat(shake, shakeAmount);
    }

    public void NewPlayerCharacter(PlayerFish newPlayer) {
        playerTransform = newPlayer.transform;
    }
}
