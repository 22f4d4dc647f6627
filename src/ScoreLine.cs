/*
 * Draws a marker line at a score depth that bends as the player sinks below it, then breaks or
 * bounces. On first becoming visible it takes the current character from Unlockables. After that,
 * each Update measures how far the player is below the line, and feeds that depth and the player's
 * z into the material's _Stretch and _SideStretch values. It calls BeatScore once the depth drops
 * under Breakpoint while the player is alive. If the player dies after touching the line, the line
 * pushes the player and runs a shrinking oscillation. SetFont, SetName and SetDepth rely on
 * references found in Awake.
 */
using UnityEngine;

public class ScoreLine : MonoBehaviour
{
    /// <summary>
    /// Subtracted in the player-to-line distance, so bending starts once the player's y is below
    /// the line's y plus 0.35; ScoreLines also subtracts it when placing lines.
    /// </summary>
    public const float Margin = 0.35f;
    /// <summary>
    /// With ScoreLines' placement formula, the line breaks when the player's y passes
    /// -(score+1)*DepthPerMeter: line y is that value plus 2.65, and -3 is reached 2.65 below it
    /// after the 0.35 margin.
    /// </summary>
    public const float Breakpoint = -3.0f; 

    /// <summary>
    /// Depth the player must pass before the stretch sound plays.
    /// </summary>
    private const float distForStretchClip = -0.5f;
    /// <summary>
    /// The bounce sound plays only if the line was bent deeper than this when the player died.
    /// </summary>
    private const float distForBounceClip = -0.5f;

    public AudioClip BreakClip;
    public AudioClip BounceClip;
    public AudioClip StretchClip;

    public string FriendName;
    public bool Friend;

    public int Score;

    private int downHash;
    private int sideHash;

    Material mat;

    Renderer textRend;
    Renderer metersTextRend;

    LanguageManager languageManager;

    Transform playerTrans;
    PlayerFish player;

    /// <summary>
    /// Updated only while the player is alive, so after death it keeps the last bend, which becomes
    /// the bounce amplitude.
    /// </summary>
    float distanceDepth;

    ParticleSystem part;

    bool passed;
    bool touched;
    bool bounced;
    float bendDown;
    float maxBent;
    /// <summary>
    /// Once set, the touch, break and death checks in Update stop running for this line.
    /// </summary>
    bool interacted;
    /// <summary>
    /// Gates all of Update until the renderer is first visible, because the player reference is
    /// assigned at that moment.
    /// </summary>
    bool seen;

    TextMesh text;
    TextMesh metersText;

    /// <summary>
    /// Starts at 1 and loses 2 per second, so a bounce lasts 0.5 s.
    /// </summary>
    float bounceForce = 1f;

    bool playedStretchClip;

    Unlockables unlockables;

    Renderer rend;
    AudioSource aSource;
    CommunicationManager communicationManager;

    Animator anim;
    int fade = Animator.StringToHash("fade");

    APGameCenterManager gameCenterManager;

    void Awake()
    {
        anim = GetComponent<Animator>();
        communicationManager = FindObjectOfType<CommunicationManager>();
        unlockables = FindObjectOfType<Unlockables>();

        text = this.transform.FindChild("Text").GetComponent<TextMesh>();
        metersText = this.transform.FindChild("MetersText").GetComponent<TextMesh>();

        languageManager = FindObjectOfType<LanguageManager>();
        textRend = text.GetComponent<Renderer>();
        metersTextRend = metersText.GetComponent<Renderer>();

        part = GetComponentInChildren<ParticleSystem>();

        rend = GetComponent<Renderer>();
        // Renderer.material gives this object its own material copy, so the stretch values bend
        // only this line.
        mat = rend.material;

        aSource = GetComponent<AudioSource>();

        downHash = Shader.PropertyToID("_Stretch");
        sideHash = Shader.PropertyToID("_SideStretch");

        gameCenterManager = FindObjectOfType<APGameCenterManager>();
    }

    void Update()
    {

        if (rend.isVisible && !seen)
        {
            seen = true;
            mat.SetFloat(downHash, 0);
            mat.SetFloat(sideHash, 0);
            // The character is read when the line first appears, so it follows whichever character
            // is current at that time.
            player = unlockables.CurrentCharacter;
            playerTrans = player.transform;
        }

        if (seen)
        {
            if (!interacted)
            {
                if (player.Alive)
                {
                    // Example: player y -10, line y -9 gives -10 + 9 - 0.35 = -1.35, a bend of
                    // 1.35 below the line.
                    distanceDepth = playerTrans.position.y - transform.position.y - ScoreLine.Margin;
                }
                if (distanceDepth < 0)
                {

                    // playedStretchClip makes the stretch sound play at most once per line.
                    if (!playedStretchClip && distanceDepth < distForStretchClip)
                    {
                        aSource.PlayOneShot(StretchClip);
                        playedStretchClip = true;
                    }

                    touched = true;
                    mat.SetFloat(downHash, distanceDepth);
                    // The player's z drives the side stretch, so the bend follows where the player
                    // crosses the line.
                    mat.SetFloat(sideHash, playerTrans.position.z);


                    if (distanceDepth < ScoreLine.Breakpoint && !passed && player.Alive)
                    {
                        BeatScore();
                    }
                }
                // Death after touching pushes the player back with a force of -10 times the depth,
                // e.g. 13.5 for a depth of -1.35. Setting interacted makes this happen only once.
                if (touched && !player.Alive)
                {
                    mat.SetFloat(downHash, 0);
                    bendDown = distanceDepth;
                    maxBent = bendDown;
                    player.Pushed(playerTrans.position * 2, -bendDown * 10);
                    interacted = true;
                    bounced = true;

                    if (maxBent < distForBounceClip)
                    {
                        aSource.PlayOneShot(BounceClip);
                    }
                }
                // Fades the line on death whether or not the player touched it.
                if (!player.Alive)
                {
                    anim.SetTrigger(fade);
                }
            }

            if (bounced)
            {
                // PingPong(time*10, 1) runs 0 to 1 to 0 every 0.2 s, so the bend swings between
                // ±maxBent, scaled by the decaying bounceForce.
                bendDown = Mathf.SmoothStep(-maxBent * bounceForce, maxBent * bounceForce, Mathf.PingPong(Time.time * 10, 1));
                mat.SetFloat(downHash, bendDown);
                bounceForce -= Time.deltaTime * 2;
                if (bounceForce <= 0)
                {
                    mat.SetFloat(downHash, 0);
                    bounced = false;
                }
            }

        }
    }

    /// <summary>
    /// The friend flag decides whether BeatScore reports an achievement and a beaten friend.
    /// </summary>
    public void SetName(string input, bool friend)
    {
        this.Friend = friend;
        text.text = input;
        FriendName = input;
    }

    public void SetFont()
    {
        text.font = languageManager.CurrentFont;
        metersText.font = languageManager.CurrentFont;
        // The font's atlas texture is copied onto both text materials so the glyphs render with
        // the new font.
        metersTextRend.material.mainTexture = languageManager.CurrentFont.material.mainTexture;
        textRend.material.mainTexture = languageManager.CurrentFont.material.mainTexture;
        languageManager.TextPush(text);
        languageManager.TextPush(metersText);
    }

    public void SetDepth(int count, string measureText)
    {
        // Score is later reported by BeatScore and reused by ScoreLines to refresh the unit text
        // and to pick the next friend.
        Score = count;
        metersText.text = measureText;
    }

    public void AddName(string extraName)
    {
        // Used for tied scores; FriendName keeps only the first name.
        text.text = text.text + "\n" + extraName;
    }

    void BeatScore()
    {
        rend.enabled = false;
        // The break particles appear at the player, not at the line's origin.
        part.transform.position = playerTrans.position;
        part.Emit(20);
        // Stops a stretch sound still playing before the break sound starts.
        aSource.Stop();
        aSource.PlayOneShot(BreakClip);
        // passed and interacted stop Update from breaking or bouncing this line again.
        passed = true;
        interacted = true;
        anim.SetTrigger(fade);

        if (this.Friend)
        {
            gameCenterManager.ReportAchievementPwn();
            communicationManager.BeatFriend(FriendName, Score);
        }

        // The 1.2 s delay gives the particles and the break sound time to play before the object
        // is removed.
        Destroy(gameObject, 1.2f);
    }
}
