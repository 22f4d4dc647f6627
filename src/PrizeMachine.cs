/*
 * Runs a prize roulette. RandomizePrize shows the machine and flashes 30 shop items in turn,
 * slowing down as it goes, and the last one shown is the prize. If the item's ThisIAP key in
 * PlayerPrefs is still 0, the item is unlocked and handed to DropThis to fall in as a new friend
 * or location; otherwise the spin counts as a loss. Gameplay.PrizeMachineRunning stays true from
 * the start until 2 seconds after the machine's disappear trigger. The machine's object starts out
 * inactive, so the coroutine has to be started from an active component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrizeMachine : MonoBehaviour
{
    /// <summary>
    /// Number of items flashed; the last one is the prize.
    /// </summary>
    const int showAmount = 30;
    const float exploreDropPause = 1.5f;

    public AudioClip EndClip;
    public AudioClip AppearClip;
    public AudioClip LooseClip;

    public List<ShopItem> PossibleItems = new List<ShopItem>();
    /// <summary>
    /// Copied from PossibleItems on the first spin only, so later changes to the list are not seen.
    /// </summary>
    ShopItem[] prizeArray = new ShopItem[0];
    public ShopSlider CharacterShop;

    public Vector3 CharacterOffset;
    public Vector3 CharacterRot;
    public Vector3 LocationOffset;

    public GameObject[] Toggle;

    public Color[] BGColors;

    APGameCenterManager gameCenterManager;
    AudioSource aSource;

    int showThis;

    float pitch;
    float wait;

    Vector3 itemStartPos;
    Vector3 itemStartRot;

    GameObject question;
    GameObject happy;
    GameObject sad;

    Transform target;
    Celebration celeb;
    Animator anim;

    ShopItem prize;

    IconMenu iconMenu;

    int globalFresnel;
    int bgColor;

    Renderer bgRenderer;

    float lerper;

    Transform bg;
    Gameplay gameplay;

    Friends friends;

    int disappear = Animator.StringToHash("disappear");

    CommunicationManager communicationManager;

    SkyDropper characterDropper;
    SkyDropper locationDropper;

    void Awake()
    {
        gameCenterManager = FindObjectOfType<APGameCenterManager>();
        gameplay = FindObjectOfType<Gameplay>();
        friends = FindObjectOfType<Friends>();
        characterDropper = GameObject.Find("CharacterDropper").GetComponent<SkyDropper>();
        locationDropper = GameObject.Find("LocationDropper").GetComponent<SkyDropper>();
        communicationManager = FindObjectOfType<CommunicationManager>();
        anim = GetComponent<Animator>();
        celeb = FindObjectOfType<Celebration>();
        aSource = GetComponent<AudioSource>();
        question = transform.FindChild("question").gameObject;
        happy = transform.FindChild("happy").gameObject;
        sad = transform.FindChild("sad").gameObject;
        bg = transform.FindChild("Background");
        bgRenderer = bg.GetComponent<Renderer>();
        target = transform.FindChild("target");
        iconMenu = FindObjectOfType<IconMenu>();
        globalFresnel = Shader.PropertyToID("_GlobalFresnel");
        bgColor = Shader.PropertyToID("_Color2");
    }

    void Start()       
    {
        // Hidden until RandomizePrize activates it.
        gameObject.SetActive(false);
    }

    public void DropThis(ShopItem shopItem)      
    {
        FallToSurface dropped;

        // Shop index 5, for example, gives dropper index 3.
        int toDrop = shopItem.ShopItemIndex - 2;

        if (shopItem.MyShopSlider == CharacterShop)
        {
            dropped = characterDropper.DropSingle(toDrop, exploreDropPause);
            communicationManager.NewItem(dropped, true);

            Friend droppedFriend = dropped.GetComponent<Friend>();

            // The friend keeps the full shop index, not the shifted dropper index.
            droppedFriend.ShopIndex = shopItem.ShopItemIndex;

            friends.SpawnedFriends.Add(droppedFriend);
        }
        else
        {
            dropped = locationDropper.DropSingle(toDrop, exploreDropPause);
            communicationManager.NewItem(dropped, false);
            friends.SpawnedLocations.Add(dropped);
        }
    }

    public IEnumerator RandomizePrize()       
    {
        gameCenterManager.ReportAchievementHighRoller();

        gameplay.PrizeMachineRunning = true;

        SetColor(0);

        iconMenu.HideIcons();

        yield return new WaitForSeconds(0.75f);

        Shader.SetGlobalColor(globalFresnel, Color.white);

        gameObject.SetActive(true);

        aSource.PlayOneShot(AppearClip);
        
        question.SetActive(true);
        happy.SetActive(false);
        sad.SetActive(false);

        // PossibleItems must not be empty, because the loop below indexes prizeArray.
        if (prizeArray.Length == 0)
            prizeArray = PossibleItems.ToArray();

        // The prize is the item 29 steps past this random start. With 8 items and a start of 3,
        // that is (3 + 29) % 8 = 0.
        showThis = Random.Range(0, prizeArray.Length);

        for (int i = 0; i < Toggle.Length; i++)
        {
            Toggle[i].SetActive(true);
        }

        yield return new WaitForSeconds(1.2f);

        question.SetActive(false);

        for (int i = 0; i < showAmount; i++)
        {
            // Cubic easing keeps the early steps fast. At i = 15, lerper is 0.125, so the wait is
            // about 0.094 s and the pitch about 1.26. At i = 29, lerper is about 0.90, so the wait
            // is about 0.37 s and the pitch about 1.03.
            lerper = Mathf.Pow(i / (float)showAmount, 3);

            pitch = Mathf.Lerp(1.3f, 1, lerper);

            wait = Mathf.Lerp(0.05f, 0.4f, lerper);

            prize = prizeArray[showThis];

            prize.PrizeMachineEnable();
            
            // Saves the item's shop pose so it can be put back after display.
            itemStartPos = prize.transform.position;
            itemStartRot = prize.transform.localEulerAngles;


            aSource.pitch = pitch;

            if (prize.MyShopSlider == CharacterShop)
            {
                prize.transform.localEulerAngles = CharacterRot;
                prize.transform.position = target.position + Vector3.up * prize.YOffset + CharacterOffset;
            }
            else
            {
                prize.transform.localEulerAngles = prize.StartEuler;
                prize.transform.position = target.position + Vector3.up * prize.YOffset + LocationOffset;
            }

            SetColor(prize.PrizeMachineBG);

            // The background turns 90 degrees on every step.
            bg.Rotate(new Vector3(90f, 0f, 0f));

            if (i < showAmount - 1)
            {
                aSource.Play();

                yield return new WaitForSeconds(wait);

                // Returns the item to the shop and moves to the next one, wrapping at the end.
                prize.transform.position = itemStartPos;
                prize.transform.localEulerAngles = itemStartRot;
                prize.PrizeMachineDisable();

                showThis++;
                if (showThis > prizeArray.Length - 1)
                    showThis = 0;
            }
            else
            {
                aSource.PlayOneShot(EndClip);

                yield return new WaitForSeconds(1.4f);

                bg.Rotate(new Vector3(90f, 0f, 0f));

                // GetInt returns 0 for a missing key, so an item never won counts as new. Setting
                // the key to 1 makes the same item a loss next time.
                if (PlayerPrefs.GetInt(prize.ThisIAP.ToString()) == 0)
                {
                    SetColor(1);
                   
                    happy.SetActive(true);
                    celeb.Celebrate();
                    DropThis(prize);
                    PlayerPrefs.SetInt(prize.ThisIAP.ToString(), 1);
                }
                else
                {
                    SetColor(2);

                    aSource.PlayOneShot(LooseClip);
                    sad.SetActive(true);

                    StartCoroutine(communicationManager.OldSkydropCom());
                }

                prize.transform.position = itemStartPos;
                prize.transform.localEulerAngles = itemStartRot;
                
                prize.PrizeMachineDisable();

                yield return new WaitForSeconds(0.4f);
            }
        }
        
        for (int i = 0; i < Toggle.Length; i++)
        {
            Toggle[i].SetActive(false);
        }

        anim.SetTrigger(disappear);

        iconMenu.ShowIcons();

        yield return new WaitForSeconds(2f);

        gameplay.PrizeMachineRunning = false;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Index 0 is used while starting, 1 for a win, 2 for a loss, or the item's PrizeMachineBG;
    /// BGColors must be longer than that index. An empty array leaves the colour unchanged.
    /// </summary>
    void SetColor(int index)        
    {
        if (BGColors.Length > 0)
            bgRenderer.material.SetColor(bgColor, BGColors[index]);
    }
}
