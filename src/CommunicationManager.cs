/*
 * Picks one speech bubble or sky prompt to show on the menu after a run. BackToMenu allows talking
 * and schedules SaySomething 1.1 s later through Invoke. SaySomething recomputes every criterion
 * in CheckCriteria and runs the first true one in a fixed priority order. Each *Com method first
 * hides open prompts and the bubble through CancelAll, then spawns a new bubble or shows a prompt,
 * and sets the "shown" flags that later checks read. BeatPersonal and BeatFriend record results
 * during a run, and GameStart cancels pending invokes, removes what is on screen and resets the
 * per-run flags.
 */
using System.Collections;
using UnityEngine;

public class CommunicationManager : MonoBehaviour {
    public SpeachBubble Bubble;
    private SkyPrompt explorePrompt;
    private SkyPrompt videoPrompt;
    private CoinManager coinManager;
    private VideoAds videoAds;
    private Unlockables unlockables;
    private LanguageManager languageManager;

    /// <summary>
    /// A stored high score below 6 marks a new player: the help bubble is allowed, while the
    /// beat-score bubble and the confetti are suppressed.
    /// </summary>
    private const int helpScoreThreshold = 6;
    /// <summary>
    /// Smallest wallet size at which the explore-soon bubble may appear; the upper bound of 48 is
    /// inline in CheckCriteria.
    /// </summary>
    private const int exploreSoonThreshold = 15;
    /// <summary>
    /// Delay between BackToMenu and SaySomething firing.
    /// </summary>
    private const float invokeTime = 1.1f;
    /// <summary>
    /// Delay before the new-character, new-location and bad-luck bubbles, which lets the dropped
    /// item land first.
    /// </summary>
    private const float invokeTimeAfterExplore = 2.2f;
    /// <summary>
    /// GameStart resets videoCountDown to this after a video prompt was shown. Trace: the reset
    /// gives 2, the next GameStart gives 1, the one after gives 0, and only then is the prompt
    /// eligible again (it needs &lt; 1).
    /// </summary>
    private const int videoDensity = 2;

    public ButtonFlash CharacterButton;
    public ButtonFlash LocationButton;
    private const string coinTag = "FallingCoin";

    private float bubbleTime = 5f;

    // Strings
    private const string invoke = "SaySomething";
    private const string playerhighScore = "HighScore";
    /// <summary>
    /// PlayerPrefs keys whose stored strings are the bubble texts; a missing key yields an empty
    /// string.
    /// </summary>
    private const string bubbleHelp = "bubbleHelp";
    private const string bubbleNewBest = "bubbleNewBest";
    private const string bubbleNewCharacter = "bubbleNewCharacter";
    private const string bubbleNewLocation = "bubbleNewLocation";
    private const string bubbleBadLuck = "bubbleBadLuck";
    private const string bubbleFreeCoins = "bubbleFreeCoins";
    private const string bubbleBeatFriend = "bubbleBeatFriend";
    private const string bubbleTryBeat = "bubbleTryBeat";
    private const string bubbleExploreSoon = "bubbleExploreSoon";
    /// <summary>
    /// Placeholders inside the stored texts, replaced with runtime values before Speak.
    /// </summary>
    private const string nameTag = "<name>";
    private const string metersTag = "<meters>";
    /// <summary>
    /// Replaced only when the current language is Russian; other languages leave this tag
    /// untouched.
    /// </summary>
    private const string russianTag = "<russianCurrency1>";
    private const string coinsTag = "<coins>";

    /// <summary>
    /// Last spawned bubble. CancelAll only hides it, while GameStart destroys its object.
    /// </summary>
    private SpeachBubble currentBubble;
    private GameObject prizeMachine;

    // Criteria
    private bool helpCriteria;
    private bool videoCriteria;
    private bool exploreCriteria;
    private bool beatScoreCriteria;
    private bool beatFriendCriteria;
    private bool timedRewardCriteria;
    private bool tryToBeatCriteria;
    private bool exploreSoonCriteria;
    private ScoreLines scoreLines;
    private string beatFriendName;
    /// <summary>
    /// Set by BeatPersonal during a run and cleared by GameStart; BackToMenu and CheckCriteria read
    /// it.
    /// </summary>
    public bool newPersonalHighScore = false;
    /// <summary>
    /// When null, the try-to-beat bubble is never chosen.
    /// </summary>
    public ScoreLine NextFriendLine;

    // Shown state
    private Celebration celeb;
    /// <summary>
    /// Gate for SaySomething, turned on only by BackToMenu and turned off by Disable and GameStart.
    /// </summary>
    private bool communicationAllowed = false;
    private bool explorePromptShown = false;
    private bool videoPromptShown = false;
    private bool exploreSoonShown = false;
    /// <summary>
    /// Together with exploreSoonShown, this limits the explore-soon bubble to every other menu
    /// visit. The GameStart after it shows clears exploreSoonShown but keeps this flag set, which
    /// blocks the next check. The GameStart after that, finding exploreSoonShown false, clears this
    /// flag.
    /// </summary>
    private bool exploreSoonShownLastTime = false;
    private bool helpShown = false;
    private bool celebrationShown = false;
    private bool tryBeatShown = false;
    private bool bubbleShown = false;
    /// <summary>
    /// True from NewItem until the delayed bubble coroutine finishes; while set, it blocks the
    /// explore prompt.
    /// </summary>
    private bool fallingStuff;
    private bool confettiRained;

    // misc
    private int criteriaChecks;
    private int personalScoreBeat;
    private bool beatFriend = false;
    private int friendScoreBeat;
    /// <summary>
    /// Starts at 1, so the first GameStart brings it to 0 and the first menu after a run can
    /// already offer the video.
    /// </summary>
    private int videoCountDown = 1;
    private const string cloneTag = "(Clone)";
    private const string emptyString = "";

    /// <summary>
    /// Scene lookups by name and type; a missing VideoPrompt or ExplorePrompt object makes
    /// GetComponent throw here.
    /// </summary>
    void Awake() {
        prizeMachine = GameObject.Find("PrizeMachine");
        celeb = FindObjectOfType<Celebration>();
        languageManager = FindObjectOfType<LanguageManager>();
        scoreLines = FindObjectOfType<ScoreLines>();
        unlockables = FindObjectOfType<Unlockables>();
        coinManager = FindObjectOfType<CoinManager>();
        videoAds = FindObjectOfType<VideoAds>();
        videoPrompt = GameObject.Find("VideoPrompt").GetComponent<SkyPrompt>();
        explorePrompt = GameObject.Find("ExplorePrompt").GetComponent<SkyPrompt>();
    }

    // Invoked
    void SaySomething() {
        if (communicationAllowed) {
            CheckCriteria();
            if (beatFriendCriteria) {
                BeatFriendCom();
            } else if (beatScoreCriteria) {
                BeatScoreCom();
            } else if (helpCriteria) {
                HelpCom();
            } else if (timedRewardCriteria) {
                StartCoroutine(TimedRewardCom());
            } else if (exploreCriteria) {
                ExploreCom();
            } else if (videoCriteria) {
                VideoCom();
            } else if (exploreSoonCriteria) {
                ExploreSoonCom();
            } else if (tryToBeatCriteria) {
                TryToBeatCom();
            }
        }
    }

    /// <summary>
    /// Leaves any scheduled SaySomething in place; that call then does nothing when it fires.
    /// </summary>
    public void Disable() {
        communicationAllowed = false;
    }

    public void InvokedCommunication() {
        Invoke(invoke, invokeTime);
    }

    public void GameStart() {
        // Drops a pending SaySomething so that no menu message pops up during play.
        CancelInvoke();
        // A shown video prompt restarts the countdown, and any other run moves it one step closer
        // to eligibility.
        if (videoPromptShown) {
            videoCountDown = videoDensity;
            videoPrompt.InstaKill();
            videoPromptShown = false;
        }
        else {
            videoCountDown--;
        }

        if (explorePromptShown) {
            explorePromptShown = false;
            explorePrompt.InstaKill();
        }

        if (currentBubble) {
            Destroy(currentBubble.gameObject);
        }
        communicationAllowed = false;
        helpShown = false;
        celebrationShown = false;
        beatFriend = false;
        tryBeatShown = false;
        // Alternation step explained at exploreSoonShownLastTime.
        if (exploreSoonShown) {
            exploreSoonShown = false;
        } else {
            exploreSoonShownLastTime = false;
        }
        personalScoreBeat = 0;
        friendScoreBeat = 0;
        newPersonalHighScore = false;
        criteriaChecks = 0;
        bubbleShown = false;
        confettiRained = false;
    }

    /// <summary>
    /// The message is scheduled before the confetti check, so confetti plays at once and the bubble
    /// follows 1.1 s later.
    /// </summary>
    public void BackToMenu() {
        communicationAllowed = true;
        InvokedCommunication();

        if (beatFriend || newPersonalHighScore) {
            // Confetti plays once per run and only for players whose stored high score is at least
            // 6; GetInt returns 0 when the key is missing.
            if(!confettiRained && PlayerPrefs.GetInt(playerhighScore) >= helpScoreThreshold) {
                celeb.Celebrate();
                confettiRained = true;
            }
        }
    }

    /// <summary>
    /// Hides visuals only; the "shown" flags stay set, so hidden messages still count as shown this
    /// run.
    /// </summary>
    public void CancelAll() {
        videoPrompt.Hide();
        explorePrompt.Hide();
        if (currentBubble) {
            currentBubble.HideBubble();
        }
    }

    IEnumerator TimedRewardCom() {
        // The coin reward is granted first, and the bubble appears 1.5 s later.
        CancelAll();
        coinManager.TimedReward();
        yield return new WaitForSeconds(1.5f);
        currentBubble = Instantiate(Bubble);
        currentBubble.Speak(PlayerPrefs.GetString(bubbleFreeCoins), bubbleTime, unlockables.CurrentCharacter.transform);
        unlockables.CurrentCharacter.Speak();
    }

    /// <summary>
    /// Same bubble as the timed reward but grants nothing itself; callers must run it with
    /// StartCoroutine.
    /// </summary>
    public IEnumerator VideoRewardCom() {
        CancelAll();
        yield return new WaitForSeconds(1.5f);
        currentBubble = Instantiate(Bubble);
        currentBubble.Speak(PlayerPrefs.GetString(bubbleFreeCoins), bubbleTime, unlockables.CurrentCharacter.transform);
        unlockables.CurrentCharacter.Speak();
    }


    void ExploreCom() {
        CancelAll();
        explorePrompt.Show();
        explorePromptShown = true;
    }

    void BeatScoreCom() {
        CancelAll();
        celebrationShown = true;
        currentBubble = Instantiate(Bubble);
        currentBubble.Speak(PlayerPrefs.GetString(bubbleNewBest), bubbleTime, unlockables.CurrentCharacter.transform);
        unlockables.CurrentCharacter.Speak();
    }

    void BeatFriendCom() {
        CancelAll();
        celebrationShown = true;
        // Clearing beatFriend, together with celebrationShown, keeps the friend message to once
        // per run.
        beatFriend = false;
        currentBubble = Instantiate(Bubble);
        currentBubble.Speak(PlayerPrefs.GetString(bubbleBeatFriend).Replace(nameTag, beatFriendName), bubbleTime, unlockables.CurrentCharacter.transform);
        unlockables.CurrentCharacter.Speak();
    }

    void VideoCom() {
        CancelAll();
        videoPrompt.Show();
        videoPromptShown = true;
    }

    void HelpCom() {
        CancelAll();
        currentBubble = Instantiate(Bubble);
        currentBubble.Speak(PlayerPrefs.GetString(bubbleHelp), bubbleTime, unlockables.CurrentCharacter.transform);
        unlockables.CurrentCharacter.Speak();
        helpShown = true;
        bubbleShown = true;
    }

    void TryToBeatCom() {
        CancelAll();
        tryBeatShown = true;
        currentBubble = Instantiate(Bubble);
        // Fills in the next friend's name and score; this needs NextFriendLine to be non-null,
        // which tryToBeatCriteria guarantees.
        currentBubble.Speak(PlayerPrefs.GetString(bubbleTryBeat).Replace(nameTag, NextFriendLine.FriendName).Replace(metersTag, NextFriendLine.Score.ToString()), bubbleTime, unlockables.CurrentCharacter.transform);
        unlockables.CurrentCharacter.Speak();
    }

    void ExploreSoonCom() {
        CancelAll();
        // Coins still needed to reach 50. CheckCriteria only allows wallets from 15 to 48, so this
        // ranges from 2 to 35; for example, a wallet of 30 gives 20.
        int missing = 50 - coinManager.WalletSize();
        currentBubble = Instantiate(Bubble);
        string text;
        if (languageManager.CurrentLanguage == SystemLanguage.Russian) {
            text = PlayerPrefs.GetString(bubbleExploreSoon).Replace(coinsTag, missing.ToString()).Replace(russianTag, languageManager.RussianValue(true, missing));
        }
        else {
            text = PlayerPrefs.GetString(bubbleExploreSoon).Replace(coinsTag, missing.ToString());
        }
        currentBubble.Speak(text, bubbleTime, unlockables.CurrentCharacter.transform);
        unlockables.CurrentCharacter.Speak();
        // Setting both explore-soon flags starts the every-other-visit alternation, and
        // bubbleShown blocks a second explore-soon on this visit.
        exploreSoonShown = true;
        exploreSoonShownLastTime = true;
        bubbleShown = true;
    }

    // Other fx
    public void NewItem(FallToSurface item, bool character) {
        fallingStuff = true;
        if (character) {
            StartCoroutine(NewCharacterCom(item));
            StartCoroutine(CharacterButton.Alert());
        } else {
            StartCoroutine(NewLocationCom());
            StartCoroutine(LocationButton.Alert());
        }
    }

    IEnumerator NewCharacterCom(FallToSurface newFish) {
        yield return new WaitForSeconds(invokeTimeAfterExplore);
        currentBubble = Instantiate(Bubble);
        // Strips "(Clone)" from the instantiated object's name, so "Foo(Clone)" is shown as "Foo".
        currentBubble.Speak(PlayerPrefs.GetString(bubbleNewCharacter).Replace(nameTag, newFish.name.Replace(cloneTag, emptyString)), bubbleTime, newFish.transform);
        newFish.Speak();
        fallingStuff = false;
    }

    /// <summary>
    /// Public coroutine for callers to start; like the other item bubbles it clears fallingStuff
    /// when done.
    /// </summary>
    public IEnumerator OldSkydropCom() {
        yield return new WaitForSeconds(invokeTimeAfterExplore);
        currentBubble = Instantiate(Bubble);
        currentBubble.Speak(PlayerPrefs.GetString(bubbleBadLuck), bubbleTime, unlockables.CurrentCharacter.transform);
        unlockables.CurrentCharacter.Speak();
        fallingStuff = false;
    }

    IEnumerator NewLocationCom() {
        yield return new WaitForSeconds(invokeTimeAfterExplore);
        currentBubble = Instantiate(Bubble);
        currentBubble.Speak(PlayerPrefs.GetString(bubbleNewLocation), bubbleTime, unlockables.CurrentCharacter.transform);
        unlockables.CurrentCharacter.Speak();
        fallingStuff = false;
    }

    public void BeatPersonal(int scoreBeat) {
        personalScoreBeat = scoreBeat;
        newPersonalHighScore = true;
    }

    public void BeatFriend(string name, int scoreBeat) {
        friendScoreBeat = scoreBeat;
        beatFriendName = name;
        beatFriend = true;
    }

    /// <summary>
    /// Every criterion is evaluated on each call whatever its priority, and all of them are logged.
    /// </summary>
    void CheckCriteria() {
        criteriaChecks++;
        // Coins still tagged as falling hold back the timed reward, the video and explore-soon
        // until they are gone.
        GameObject[] fallingCoins = GameObject.FindGameObjectsWithTag(coinTag);

        timedRewardCriteria =
            fallingCoins.Length == 0 &&
            coinManager.TimeForReward();

        helpCriteria =
            PlayerPrefs.GetInt(playerhighScore) < helpScoreThreshold &&
            !helpShown;

        videoCriteria =
            !videoPrompt.Visible &&
            videoAds.HasAd() && 
            !explorePromptShown &&
            fallingCoins.Length == 0 &&
            !videoPromptShown &&
            !helpShown &&
            videoCountDown < 1;

        exploreCriteria =
            !unlockables.EverythingUnlocked() &&
            !prizeMachine.activeInHierarchy &&
            coinManager.AffordExplore() &&
            !helpShown &&
            !fallingStuff &&
            !explorePrompt.Visible;

        // The personal margin must beat the friend margin. For example, with personal 40 and
        // friend 0 (no friend beaten) this can hold, but with personal 10 and friend 25 it cannot.
        beatScoreCriteria =
            newPersonalHighScore &&
            personalScoreBeat > friendScoreBeat &&
            !celebrationShown &&
            !(PlayerPrefs.GetInt(playerhighScore) < helpScoreThreshold);

        beatFriendCriteria =
            beatFriend &&
            !celebrationShown;

        // Needs more than one score line and no sky prompt shown.
        tryToBeatCriteria =
            !videoPromptShown &&
            !explorePromptShown &&
            NextFriendLine != null &&
            scoreLines.NrOfLines > 1 &&
            !tryBeatShown;

        int walletSize = coinManager.WalletSize();
        // The wallet must be between 15 and 48 inclusive.
        exploreSoonCriteria =
            !unlockables.EverythingUnlocked() &&
            !explorePromptShown &&
            !bubbleShown &&
            !exploreSoonShown &&
            !exploreSoonShownLastTime &&
            walletSize < 49 &&
            walletSize >= exploreSoonThreshold &&
            fallingCoins.Length == 0;

        Debug.Log("Criteria checks: " + criteriaChecks +
            "\ntimedReward " + timedRewardCriteria +
            "\nhelpCriteria " + helpCriteria +
            "\nvideoCriteria " + videoCriteria +
            "\nexploreCriteria " + exploreCriteria +
            "\nbeatScoreCriteria " + beatScoreCriteria +
            "\nbeatFriendCriteria " + beatFriendCriteria +
            "\ntryToBeatCriteria " + tryToBeatCriteria +
            "\nexploreSoonCriteria " + exploreSoonCriteria +
            "\n");
    }
}
