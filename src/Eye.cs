/*
 * Drives a face's eye and mouth renderers. It blinks at random intervals between minWait and
 * maxWait by hiding the open eyes for closedTime and scheduling OpenEye. Speak swaps the closed
 * and open mouth for the given seconds. NoEyes and Dead stop blinking through doNothing until
 * OpenEye clears it, and Panic shows open eyes, talks for 1 s and turns to dead eyes at 1.25 s.
 * Children deadEyes, mouth and mouthOpen are optional, but openEyes and closedEyes are required.
 */
using UnityEngine;
using System.Collections;

public class Eye : MonoBehaviour {
    private bool isPlayer;
    private PlayerFish player;
    private Renderer openEye;
    private Renderer closedEye;
    private const string openEyeCommand = "OpenEye";
    private const string deadEyeCommand = "Dead";
    public float closedTime = 0.2f;
    public float minWait = 3f;
    public float maxWait = 6f;
    private Renderer deadEye;
    private Renderer mouth;
    private Renderer openMouth;
    private float wait;
    private float blinkTime;
    private bool doNothing;

    void Awake() {
        player = FindObjectOfType<PlayerFish>();
        // A face counts as the player's when its root object is tagged "Player"; player blinking
        // then depends on player.Alive.
        isPlayer = transform.root.gameObject.CompareTag("Player");
        Transform child = transform.FindChild("deadEyes");
        if (child) {
            deadEye = child.GetComponent<Renderer>();
            child = null;
        }

        child = transform.FindChild("mouth");
        if (child) {
            mouth = child.GetComponent<Renderer>();
            child = null;
        }

        child = transform.FindChild("mouthOpen");
        if (child) {
            openMouth = child.GetComponent<Renderer>();
        }
        

        openEye = transform.FindChild("openEyes").GetComponent<Renderer>();
        closedEye = transform.FindChild("closedEyes").GetComponent<Renderer>();
    }
    void Start() {
        OpenEye();
        wait = Random.Range(minWait, maxWait);
        if (openMouth) openMouth.enabled = false;
    }

    void Update() {
        if (!doNothing) {
            // blinkTime starts at 0, so the first blink comes once game time passes the first
            // random wait.
            if (Time.time > blinkTime + wait) Blink();
        }
    }

    public IEnumerator Speak(float time) {
        // Uses mouth as well, so a face with mouthOpen must also have mouth.
        if (openMouth) {
            mouth.enabled = false;
            openMouth.enabled = true;
            yield return new WaitForSeconds(time);
            mouth.enabled = true;
            openMouth.enabled = false;
        }
        else {
            Debug.Log("No open mouth renderer to speak with");
        }
        
    }

    void Blink() {
        // A dead player's eyes skip the blink, and because wait is not renewed the check repeats
        // every frame.
        if ((isPlayer && player.Alive) || !isPlayer) {
            wait = Random.Range(minWait, maxWait);
            openEye.enabled = false;
            closedEye.enabled = true;
            Invoke(openEyeCommand, closedTime);
            blinkTime = Time.time;
        }
    }

    public void NoEyes() {
        CancelInvoke();
        if (deadEye) deadEye.enabled = false;
        openEye.enabled = false;
        closedEye.enabled = false;
        doNothing = true;
    }

    public void Dead() {
        CancelInvoke();
        deadEye.enabled = true;
        openEye.enabled = false;
        closedEye.enabled = false;
        doNothing = true;
    }

    /// <summary>
    /// Needs the deadEyes child, as Dead does.
    /// </summary>
    public void Panic() {
        deadEye.enabled = false;
        openEye.enabled = true;
        closedEye.enabled = false;
        Invoke(deadEyeCommand, 1.25f);
        StartCoroutine(Speak(1f));
    }

    public void OpenEye() {
        doNothing = false;
        // A living player also gets dead eyes hidden, while other faces leave deadEye as it is.
        if (isPlayer && player.Alive) {
            deadEye.enabled = false;
            openEye.enabled = true;
            closedEye.enabled = false;
        }
        else {
            openEye.enabled = true;
            closedEye.enabled = false;
        }
    }
}
