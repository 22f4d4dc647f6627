// The host's part that the Unity editor's scene files play: scenes 0 and 1 built in code from the
// game's own scripts, with the objects, names, tags, layers, colliders, fields and prefabs that the
// scripts look up. Art is a blank placeholder.
using System;
using System.IO;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds each scene as an object tree that the game's scripts can find. Build first sets the layer
/// collision rules and registers a Font for each LanguageButton font name, then builds scene 0 or
/// the game. Small helpers create objects under a parent and add renderers, colliders, audio, text
/// or buttons, and Prefab passes the root of each reusable object to Engine.Asset. BuildGame makes
/// each part before anything that is handed it or looks it up, such as the icon buttons before the
/// communication manager, and the droppers before Friends. The static tables are parallel arrays
/// indexed by shop index or language index.
/// </summary>
public class Options
{
    /// <summary>
    /// EmptyStart puts Level0Empty in scene 0 in place of Level0. EditorTools adds the trailer and
    /// editor objects at the end of scene 1. Host.Open sets them from --empty-start and
    /// --editor-tools.
    /// </summary>
    public bool EmptyStart, EditorTools;
}

/// <summary>
/// Holds no state besides its read-only tables, so Build can run again for each scene the engine
/// loads.
/// </summary>
public static class Scenes
{
    // The project's layers and layer collision settings.
    const int playerLayer = 9, hazardLayer = 10, pickupLayer = 11, guiLayer = 12;

    /// <summary>
    /// Indexed by shop index: 0 is the random pick, 1 the free default, and 2 onward the bought
    /// characters. Its 13 entries size the character shop, the fish and the body colours, and, less
    /// two, the falling friends.
    /// </summary>
    static readonly string[] characterNames = { "Random", "Diver", "Ruby", "Silver", "Space Gray", "Gold", "Conrad", "Rose", "Margaret", "Bowler", "Alice", "Rainbow", "Jean Poisson" };
    /// <summary>
    /// Same indexing for locations. Only index 2 gets an IAP type, so location 1 counts as owned
    /// from the start.
    /// </summary>
    static readonly string[] locationNames = { "Random", "Lagoon", "TPB" };
    /// <summary>
    /// The four language tables are parallel: language button i takes its label, SystemLanguage,
    /// font and text file from entry i of each, so all four must keep one length and one order.
    /// </summary>
    static readonly string[] languageNames = { "English", "Svenska", "Deutsch", "Français", "Español", "Русский", "Suomi", "Italiano", "Português", "日本語", "한국어", "简体中文", "繁體中文" };
    static readonly SystemLanguage[] languages = { SystemLanguage.English, SystemLanguage.Swedish, SystemLanguage.German, SystemLanguage.French, SystemLanguage.Spanish, SystemLanguage.Russian, SystemLanguage.Finnish, SystemLanguage.Italian, SystemLanguage.Portuguese, SystemLanguage.Japanese, SystemLanguage.Korean, SystemLanguage.ChineseSimplified, SystemLanguage.ChineseTraditional };
    static readonly LanguageButton.FontName[] fonts =
    {
        LanguageButton.FontName.MoonFlowerBold, LanguageButton.FontName.MoonFlowerBold, LanguageButton.FontName.MoonFlowerBold,
        LanguageButton.FontName.MoonFlowerBold, LanguageButton.FontName.MoonFlowerBold, LanguageButton.FontName.Frenchpress,
        LanguageButton.FontName.MoonFlowerBold, LanguageButton.FontName.MoonFlowerBold, LanguageButton.FontName.MoonFlowerBold,
        LanguageButton.FontName.Chigfont, LanguageButton.FontName.UhBeeMiMi, LanguageButton.FontName.NotoSansSC, LanguageButton.FontName.NotoSansTC
    };
    /// <summary>
    /// These are file names in the Languages folder beside the host, read with a .txt ending when
    /// the language buttons are built.
    /// </summary>
    static readonly string[] languageFiles = { "English", "Swedish", "German", "French", "Spanish", "Russian", "Finnish", "Italian", "Portuguese", "Japanese", "Korean", "ChineseSimplified", "ChineseTraditional" };

    public static void Build(int level, Options options)
    {
        // The GUI layer is set to collide with none of Unity's 32 layers. Hazards ignore pickups
        // and each other, and pickups ignore each other, so the player layer is left to meet both.
        for (int i = 0; i < 32; i++)
            Physics.IgnoreLayerCollision(guiLayer, i);
        Physics.IgnoreLayerCollision(hazardLayer, pickupLayer);
        Physics.IgnoreLayerCollision(hazardLayer, hazardLayer);
        Physics.IgnoreLayerCollision(pickupLayer, pickupLayer);
        // Each LanguageButton.FontName gets a Font carrying its own name, so every entry of the
        // fonts table has one registered.
        foreach (LanguageButton.FontName font in Enum.GetValues(typeof(LanguageButton.FontName)))
            Engine.Register(font.ToString(), new Font { name = font.ToString() });
        // Any level other than 0 builds the game.
        if (level == 0)
            BuildStartUp(options);
        else
            BuildGame(options);
    }

    // Helpers

    static GameObject Make(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        // Without a parent, the object is a scene root. SetParent with false keeps local values,
        // so the localPosition set next is relative to the parent.
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static GameObject Make(string name, Transform parent) { return Make(name, parent, Vector3.zero); }

    static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    /// <summary>
    /// The length defaults to 1 second. Code timed by a clip sees this length, as Friend.Speak does
    /// with SpeakClip.length.
    /// </summary>
    static AudioClip Clip(string name, float length = 1f) { return new AudioClip { name = name, length = length }; }

    static AudioSource Audio(GameObject go, float clipLength = 1f)
    {
        AudioSource source = Add<AudioSource>(go);
        // Each source gets a clip named after its object.
        source.clip = Clip(go.name, clipLength);
        return source;
    }

    static GameObject Shape(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = Make(name, parent, localPosition);
        // Each shape gets its own material, named after it, which Swapper later reads as the
        // surface material.
        Add<Renderer>(go).sharedMaterial = new Material { name = name };
        return go;
    }

    static ParticleSystem Particles(string name, Transform parent) { return Add<ParticleSystem>(Make(name, parent)); }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        BoxCollider box = Add<BoxCollider>(go);
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static TextMesh Text(string name, Transform parent, Vector3 localPosition, string text = "", LanguageItem.Message message = LanguageItem.Message.none)
    {
        GameObject go = Shape(name, parent, localPosition);
        TextMesh mesh = Add<TextMesh>(go);
        mesh.text = text;
        mesh.characterSize = 0.034f;
        // Only text with a message gets a LanguageItem; literal text, such as the language names,
        // stays as given.
        if (message != LanguageItem.Message.none)
            Add<LanguageItem>(go).MyMessage = message;
        return mesh;
    }

    /// <summary>A button on the GUI layer that ButtonFlash drives.</summary>
    static ButtonFlash Button(string name, Transform parent, Vector3 localPosition, int id, ButtonFlash.Reciever reciever, Transform other = null)
    {
        GameObject go = Shape(name, parent, localPosition);
        // Build turns off every collision for the GUI layer, but the box stays, giving Host's
        // press a centre to aim at.
        go.layer = guiLayer;
        // The default box is thin along x and wide along z, because buttons outside the camera
        // face a camera that looks down -x, with z across the screen.
        Box(go, new Vector3(0.2f, 0.6f, 1.2f), false);
        Add<Animator>(go);
        Audio(go);
        ButtonFlash button = Add<ButtonFlash>(go);
        button.ButtonId = id;
        button.MyReciever = reciever;
        button.OtherReciever = other;
        button.ClickSound = Clip("Click");
        button.AlertClip = Clip("Alert");
        return button;
    }

    static Eye Eyes(Transform parent, bool speaks)
    {
        GameObject go = Make("Eyes", parent, new Vector3(0.2f, 0.1f, 0.3f));
        // Open, closed and dead eye parts are always made; the two mouth parts only for characters
        // that speak.
        foreach (string part in new[] { "openEyes", "closedEyes", "deadEyes" })
            Shape(part, go.transform, Vector3.zero);
        if (speaks)
        {
            Shape("mouth", go.transform, Vector3.zero);
            Shape("mouthOpen", go.transform, Vector3.zero);
        }
        return Add<Eye>(go);
    }

    /// <summary>Swaps the renderer's own material for a dive one as a dive starts, and back.</summary>
    static void Swapper(GameObject go)
    {
        DiveMaterialSwapper swapper = Add<DiveMaterialSwapper>(go);
        // This must run on a Shape: the surface material is the renderer's own, and the dive
        // material is a new one named with Dive added.
        swapper.SurfaceMat = new[] { go.GetComponent<Renderer>().sharedMaterial };
        swapper.DiveMat = new[] { new Material { name = go.name + "Dive" } };
    }

    static T Prefab<T>(T root) where T : Object { return Engine.Asset(root); }

    // Scene 0: the start-up scene.

    static void BuildStartUp(Options options)
    {
        // The MainCamera tag lets Camera.main find it.
        GameObject cam = Make("Main Camera", null);
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        Add<GUILayer>(cam);
        // The fader is built before the branch, so both start-up variants have one.
        GameObject faderObject = Make("ScreenFader", null);
        Add<GUITexture>(faderObject).color = Color.black;
        ScreenFader fader = Add<ScreenFader>(faderObject);
        if (options.EmptyStart)
        {
            Add<Level0Empty>(Make("Level0Empty", null));
            return;
        }
        Level0 level0 = Add<Level0>(Make("Level0", null));
        level0.Fader = fader;
        level0.Blue = new Texture { name = "Blue" };
    }

    // Scene 1: the game.

    static void BuildGame(Options options)
    {
        GameObject gameplayObject = Make("Gameplay", null);
        Gameplay gameplay = Add<Gameplay>(gameplayObject);
        // Two root rotations: 160 degrees about z, and the second also turned 180 degrees about y.
        Make("DeathPose1", null).transform.rotation = Quaternion.Euler(0, 0, 160);
        Make("DeathPose2", null).transform.rotation = Quaternion.Euler(0, 180, 160);
        PlayerColor colors = Add<PlayerColor>(Make("PlayerColor", null));
        // One body colour for each character shop item.
        colors.PlayerColors = new Color[characterNames.Length];
        // Green falls and blue rises by twelfths: shop index 0 gets (1, 1, 0), 6 gets (1, 0.5,
        // 0.5) and 12 gets (1, 0, 1).
        for (int i = 0; i < characterNames.Length; i++)
            colors.PlayerColors[i] = new Color(1, 1 - i / 12f, i / 12f);
        colors.MaskColors = new[] { Color.white, Color.black };

        // The camera rig: the rig follows the fish down and tilts, the camera travels to the menus.
        GameObject rig = Make("CameraRig", null, new Vector3(10, 0, 0));
        // The rig stands at x 10, the camera distance that ScreenWidthAt measures from.
        CameraController camController = Add<CameraController>(rig);
        Audio(rig, 2.25f);
        camController.ElevatorSkyClip = Clip("ElevatorSky");
        GameObject cam = Make("Main Camera", rig.transform);
        cam.tag = "MainCamera";
        // Turned -90 degrees about y, the camera looks along -x toward the scene at x 0, and its
        // right is world +z. That is why clouds travel along z and submenus wait along z.
        cam.transform.localEulerAngles = new Vector3(0, -90, 0);
        // CameraSetup widens the view until it is 7.7 wide at x 0: to 69 degrees.
        Add<Camera>(cam).fieldOfView = 60;
        Add<GUILayer>(cam);
        Audio(cam);
        Particles("Splash", cam.transform);
        Add<CameraSetup>(cam);
        CameraSurfaceEffect surfaceEffect = Add<CameraSurfaceEffect>(cam);
        surfaceEffect.DiveClip = Clip("Dive");
        surfaceEffect.ResurfaceClip = Clip("Resurface");
        Particles("DiveBubbles", cam.transform);
        Particles("DiveBokehBubbles", cam.transform);
        // The sky dome sits 30 ahead and the underwater fog 29 ahead, with opposite PreDiveObject
        // flags.
        GameObject skyDome = Shape("SkyDome", cam.transform, new Vector3(0, 0, 30));
        Add<DiveObjectToggle>(skyDome).PreDiveObject = true;
        Add<ScaleToCamera>(skyDome);
        Add<DiveObjectToggle>(Shape("UnderwaterFog", cam.transform, new Vector3(0, 0, 29))).PreDiveObject = false;
        // At rig-local (-10, -14, 0), the target sits at world x 0, 14 below the rig.
        Make("SpawnerTarget", rig.transform, new Vector3(-10, -14, 0));
        Particles("LevelBubbles", rig.transform);
        Particles("LevelBokehBubbles", rig.transform);

        // HUD, seen from the camera: x right, y up, z ahead.
        GUIelement scoreHUD = Add<GUIelement>(Text("TextScore", cam.transform, new Vector3(-1, 3.2f, 6)).gameObject);
        // Each title sits 0.5 above its value, and the coin pair sits 2 to the right of the score.
        Text("HudScoreTitle", scoreHUD.transform, new Vector3(0, 0.5f, 0), "", LanguageItem.Message.hudScore);
        Text("TextCoins", scoreHUD.transform, new Vector3(2, 0, 0));
        Text("TextCoinsTitle", scoreHUD.transform, new Vector3(2, 0.5f, 0), "", LanguageItem.Message.menuCoins);
        // Every renderer under the score HUD starts disabled, so the HUD is out of view until it
        // is faded in.
        foreach (Renderer r in scoreHUD.GetComponentsInChildren<Renderer>())
            r.enabled = false;
        GUIelement highScore = Add<GUIelement>(Text("TextHighScore", cam.transform, new Vector3(0, 1, 6)).gameObject);
        // The high score also starts hidden.
        highScore.GetComponent<Renderer>().enabled = false;

        // The surface menu: best score, coins and the four icons.
        GameObject iconMenuObject = Make("IconMenu", cam.transform, new Vector3(0, 0, 6));
        IconMenu iconMenu = Add<IconMenu>(iconMenuObject);
        GUIelement scoreMenu = Add<GUIelement>(Text("MenuScore", iconMenuObject.transform, new Vector3(-1, 3.2f, 0)).gameObject);
        Text("MenuHighScoreTitle", scoreMenu.transform, new Vector3(0, 0.5f, 0), "", LanguageItem.Message.menuHighScore);
        Text("MenuCoins", scoreMenu.transform, new Vector3(2, 0, 0));
        Text("MenuCoinsTitle", scoreMenu.transform, new Vector3(2, 0.5f, 0), "", LanguageItem.Message.menuCoins);
        // This order sets each icon's ButtonId and lets iconButtons[0] and [1] be handed out below
        // as the character and location buttons.
        string[] icons = { "CharacterIcon", "LocationIcon", "LeaderboardIcon", "MenuIcon" };
        ButtonFlash[] iconButtons = new ButtonFlash[icons.Length];
        for (int i = 0; i < icons.Length; i++)
        {
            // The icons sit one unit apart, at x -1.5, -0.5, 0.5 and 1.5 and 3.3 below centre, and
            // each reports to IconMenu on the parent.
            iconButtons[i] = Button(icons[i], iconMenuObject.transform, new Vector3(-1.5f + i, -3.3f, 0), i, ButtonFlash.Reciever.Parent);
            // Under the camera, z points ahead, so the icons get a box that is thin along z
            // instead of the default one that is thin along x.
            iconButtons[i].GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
            Add<GUIelement>(iconButtons[i].gameObject);
        }

        // The effects that follow the fish, and the water surface.
        GameObject wake = Shape("SurfaceEffect", null, Vector3.zero);
        Audio(wake);
        Add<SurfaceEffect>(wake);
        GameObject turbo = Shape("turboEffect", null, Vector3.zero);
        Audio(turbo);
        // The same wake effect a second time, flagged as the turbo one.
        Add<SurfaceEffect>(turbo).Turbo = true;
        Add<DiveEffect>(Particles("DiveEffect", null).gameObject);
        Add<Surface>(Make("Surface", null));
        GameObject water = Shape("WaterSurface", null, new Vector3(-2, 0, 0));
        Add<ShaderTime>(water);
        Add<LockOnSurface>(water);
        // A second ShaderTime on its own object, flagged for the player's waves.
        Add<ShaderTime>(Make("PlayerWaves", null)).PlayerWaves = true;
        Add<ShaderWarmup>(Make("ShaderWarmup", null)).Vars = new ShaderVariantCollection();
        GameObject electroObject = Make("Electrocution", null, new Vector3(0, 0, 60));
        Particles("DissolveParticles", electroObject.transform);
        foreach (string part in new[] { "skin", "skeleton", "face" })
            Shape(part, electroObject.transform, Vector3.zero);
        // Kinematic, so physics does not move it.
        Add<Rigidbody>(electroObject).isKinematic = true;
        Electrocution electro = Add<Electrocution>(electroObject);
        electro.SkeletonMat = new Material { name = "Skeleton" };
        electro.SkeletonBrightMat = new Material { name = "SkeletonBright" };
        Particles("BubbleBubbles", null);
        GameObject jellySplash = Make("JellySplash", null);
        foreach (string part in new[] { "ParticleLegs", "ParticleLumps1", "ParticleLumps2" })
            Particles(part, jellySplash.transform);
        Add<JellySplash>(jellySplash);

        // Pickups and hazards.
        GameObject spawnerObject = Make("LevelSpawner", null);
        Audio(spawnerObject);
        // The torpedo and the tank are single scene objects; only the objects in LevelObjects are
        // pooled.
        Torpedo torpedo = BuildTorpedo();
        BuildTank();
        LevelSpawner spawner = Add<LevelSpawner>(spawnerObject);
        // Each entry is a prefab with its pool size, from 1 for the coin to 5 for the air bubble.
        spawner.LevelObjects = new[]
        {
            Jelly("RedJellyfish", false, 4), Jelly("BlueJellyfish", true, 4), Eel(3), Snakefish(3),
            Puffer("Puffer", false, 3), Puffer("BluePuffer", true, 3), Bloated(4), Bubble(5), CoinPrefab(1)
        };
        // Treasure coins pair with BigCoinsDepth by index: the 25 coin with 25, the 50 with 50 and
        // the 100 with 100.
        spawner.BigCoins = new[] { TreasureCoin(25), TreasureCoin(50), TreasureCoin(100) };
        spawner.BigCoinsDepth = new float[] { 25, 50, 100 };
        // The density table and the six availability tables are parallel, with five entries each.
        // At entry 0 only the blue jelly is available, and at entry 4 every hazard is.
        spawner.EnemyDensities = new float[] { 12, 10, 8, 7, 6 };
        spawner.BlueJellyAv = new[] { true, true, true, true, true };
        spawner.RedJellyAv = new[] { false, true, true, true, true };
        spawner.EelAv = new[] { false, false, true, true, true };
        spawner.SnakeAv = new[] { false, false, false, true, true };
        spawner.PufferAv1 = new[] { false, true, true, true, true };
        spawner.PufferAv2 = new[] { false, false, false, false, true };

        // Coins, hints, prompts and the prize machine.
        Add<CoinManager>(Make("CoinManager", null));
        // The communication manager takes the icons built above, so the icon menu has to exist
        // first.
        CommunicationManager communication = Add<CommunicationManager>(Make("CommunicationManager", null));
        communication.Bubble = SpeachBubblePrefab();
        communication.CharacterButton = iconButtons[0];
        communication.LocationButton = iconButtons[1];
        // Both prompts are built at y 3.5; the type decides which button and scripts each one
        // gets.
        Prompt("ExplorePrompt", SkyPrompt.PromtType.Explore, LanguageItem.Message.explorePrompt);
        Prompt("VideoPrompt", SkyPrompt.PromtType.Video, LanguageItem.Message.videoPrompt);
        GameObject celebration = Make("Celebration", null, new Vector3(0, 6, 0));
        Audio(celebration);
        for (int i = 1; i <= 3; i++)
            Particles("Confetti" + i, celebration.transform);
        Add<Celebration>(celebration);
        // Scene 1 builds a fader of its own, like scene 0's.
        GameObject faderObject = Make("ScreenFader", null);
        Add<GUITexture>(faderObject).color = Color.black;
        Add<ScreenFader>(faderObject);

        // Characters and locations, the shops and the droppers.
        Unlockables unlockables = Add<Unlockables>(Make("Unlockables", null));
        // Characters[0] stays null because the random pick has no fish of its own.
        unlockables.ShopCharacters = new ShopItem[characterNames.Length];
        unlockables.Characters = new PlayerFish[characterNames.Length];
        // There is one falling friend for each bought character, stored at shop index minus 2, the
        // dropper index that Friends.PurchasedFriend uses.
        FallToSurface[] fallingCharacters = new FallToSurface[characterNames.Length - 2];
        for (int i = 0; i < characterNames.Length; i++)
        {
            // The IAP types follow location_tpb in the shop order of the characters.
            ShopItem.IAPType iap = i < 2 ? ShopItem.IAPType.none : (ShopItem.IAPType)i;
            // The shop index doubles as the colour index, so character item i wears
            // PlayerColors[i].
            unlockables.ShopCharacters[i] = ShopItemPrefab(characterNames[i], iap, i);
            if (i > 0)
                unlockables.Characters[i] = Fish(characterNames[i], iap);
            if (i > 1)
                fallingCharacters[i - 2] = FallingFriend(characterNames[i], iap);
        }
        unlockables.ShopLocations = new ShopItem[locationNames.Length];
        unlockables.Locations = new Location[locationNames.Length];
        for (int i = 0; i < locationNames.Length; i++)
        {
            // Only index 2 gets an IAP type; Unlockables.Owned counts any item of type none as
            // owned.
            ShopItem.IAPType iap = i == 2 ? ShopItem.IAPType.location_tpb : ShopItem.IAPType.none;
            // No colour index is passed, so location items get no AssignColors.
            unlockables.ShopLocations[i] = ShopItemPrefab(locationNames[i], iap);
            // Locations[0] stays null; SelectLocation starts its loop at 1.
            if (i > 0)
                unlockables.Locations[i] = BuildLocation(locationNames[i]);
        }
        // One splash prefab is shared by every dropper.
        FallSplash splash = FallSplashPrefab();
        // The two shops wait 20 below and 20 above the surface.
        ShopSlider characterShop = Shop("CharacterShop", new Vector3(0, -20, 0), ShopSlider.ShopType.Character);
        ShopSlider locationShop = Shop("LocationShop", new Vector3(0, 20, 0), ShopSlider.ShopType.Location);
        // IconMenu is given each shop's root, the slider's parent.
        iconMenu.CharacterShop = characterShop.transform.parent.gameObject;
        iconMenu.LocationShop = locationShop.transform.parent.gameObject;
        // CharacterDropper is the name that Friends looks up with GameObject.Find.
        Dropper("CharacterDropper", new Vector3(-3, 15, 0), splash, fallingCharacters);
        Dropper("LocationDropper", new Vector3(-4, 15, 0), splash, new[] { FallingLocation("TPB", ShopItem.IAPType.location_tpb) });
        // Of these droppers, only the coin dropper drops at random positions.
        Dropper("CoinDropper", new Vector3(0, 15, 0), splash, new[] { FallingCoin() }).RandomPos = true;
        // Friends comes after Unlockables and the character dropper, the two objects its Awake
        // looks up.
        Add<Friends>(Make("Friends", null));
        BuildPrizeMachine(characterShop);

        // Scores, services and languages.
        ScoreLines scoreLines = Add<ScoreLines>(Make("ScoreLines", null));
        scoreLines.Line = ScoreLinePrefab();
        Add<APGameCenterManager>(Make("GameCenter", null));
        Add<PaymentManager>(Make("PaymentManager", null));
        Add<LanguageManager>(Make("LanguageManager", null));
        iconMenu.TopMenu = BuildTopMenu();

        // The editor tools are built last, after the locations, because the trailer is handed
        // whichever Weather FindObjectOfType returns.
        if (options.EditorTools)
            BuildEditorTools(cam, splash);
    }

    static Torpedo BuildTorpedo()
    {
        GameObject go = Make("Torpedo", null, new Vector3(0, 0, 45));
        // It goes on the pickup layer, which hazards and other pickups ignore.
        go.layer = pickupLayer;
        Shape("propeller", go.transform, Vector3.zero);
        Particles("DiveBubbles", go.transform);
        Particles("HoverBubbles", go.transform);
        Audio(go);
        // A trigger box, so the fish passes through it and gets only trigger events.
        Box(go, new Vector3(0.6f, 1.2f, 0.6f), true);
        return Add<Torpedo>(go);
    }

    static Tank BuildTank()
    {
        GameObject go = Shape("Tank", null, new Vector3(0, 0, 70));
        go.layer = pickupLayer;
        Add<Animator>(go);
        Audio(go);
        Audio(Particles("Bubbles", go.transform).gameObject);
        Box(go, new Vector3(0.6f, 1, 0.6f), true);
        Tank tank = Add<Tank>(go);
        tank.PickupClip = Clip("TankPickup");
        tank.ReleaseClip = Clip("TankRelease");
        return tank;
    }

    static LevelObject Pooled(GameObject go, int amount)
    {
        // Amount is the pool size; the LevelObject is then passed through Prefab and returned.
        Add<LevelObject>(go).Amount = amount;
        return Prefab(go.GetComponent<LevelObject>());
    }

    static LevelObject Jelly(string name, bool harmless, int amount)
    {
        GameObject go = Shape(name, null, new Vector3(0, 0, 90));
        go.layer = hazardLayer;
        Rigidbody body = Add<Rigidbody>(go);
        body.useGravity = false;
        // With gravity off and kinematic set, physics does not move the jelly.
        body.isKinematic = true;
        body.drag = 1;
        // A solid box and a trigger sphere on the same object.
        Box(go, new Vector3(0.9f, 0.8f, 0.9f), false);
        Add<SphereCollider>(go).isTrigger = true;
        Add<Animator>(go);
        Audio(go);
        Shape("jellyTailMesh", go.transform, Vector3.zero);
        Transform root = Make("Jellyroot", go.transform).transform;
        Make("tailTarget", root, new Vector3(0, -1.5f, 0));
        Make("midTarget", root, new Vector3(0, -0.8f, 0));
        Make("tail", root, new Vector3(0, -1.5f, 0));
        Make("tailMid", root, new Vector3(0, -0.8f, 0));
        // Only a harmful jelly gets a catch target and a bottom trigger. Its CatchPlayer moves the
        // caught fish to 0.5 above the trigger.
        if (!harmless)
        {
            Make("CatchTarget", root, new Vector3(0, -1, 0));
            GameObject trigger = Make("triggerBottom", root, new Vector3(0, -0.9f, 0));
            trigger.layer = hazardLayer;
            Box(trigger, new Vector3(0.8f, 1.4f, 0.8f), true);
            CatchPlayer catcher = Add<CatchPlayer>(trigger);
            catcher.MoveTo = true;
            catcher.MoveOffset = new Vector3(0, 0.5f, 0);
        }
        Jellyfish jelly = Add<Jellyfish>(go);
        jelly.Harmless = harmless;
        jelly.SplashClip = Clip("JellySplash");
        return Pooled(go, amount);
    }

    static LevelObject Eel(int amount)
    {
        GameObject go = Make("Eel", null, new Vector3(0, 0, -85));
        go.layer = hazardLayer;
        Audio(go);
        Box(go, new Vector3(0.6f, 0.6f, 2.5f), true);
        // The propeller renderer starts hidden.
        Shape("Propeller", go.transform, Vector3.zero).GetComponent<Renderer>().enabled = false;
        Shape("electricField", go.transform, Vector3.zero);
        Shape("eelMesh1", go.transform, Vector3.zero);
        // The eel's eyes have no mouth.
        Eyes(go.transform, false);
        Add<Eel>(go).PropellerClip = Clip("Propeller");
        return Pooled(go, amount);
    }

    static LevelObject Snakefish(int amount)
    {
        GameObject go = Shape("Snakefish", null, new Vector3(0, 0, 55));
        go.layer = hazardLayer;
        Add<Animator>(go);
        Audio(go);
        Transform head = Make("head", go.transform, new Vector3(0, 0, 1)).transform;
        Make("CatchTarget", head, new Vector3(0, 0, 5));
        GameObject mouth = Make("Mouth", head, new Vector3(0, 0, 5));
        mouth.layer = hazardLayer;
        Box(mouth, new Vector3(1, 2, 7), true);
        Add<CatchPlayer>(mouth);
        // The mouth trigger starts inactive.
        mouth.SetActive(false);
        // The sensor lies where the bite reaches; the retract sensor below it catches a fish that got by.
        GameObject sensor = Make("Sensor", go.transform, new Vector3(0, 0, 6));
        Box(sensor, new Vector3(1, 2, 7), true).gameObject.layer = hazardLayer;
        Add<SnakeTrigger>(sensor);
        GameObject retract = Make("RetractSensor", go.transform, new Vector3(0, -3, 6));
        Box(retract, new Vector3(1, 1, 8), true).gameObject.layer = hazardLayer;
        Add<SnakeTrigger>(retract);
        Particles("RetractBubbles", go.transform);
        Add<Snakefish>(go).BiteClip = Clip("Bite");
        return Pooled(go, amount);
    }

    static LevelObject Puffer(string name, bool blue, int amount)
    {
        GameObject go = Shape(name, null, new Vector3(0, 0, -85));
        go.layer = hazardLayer;
        Add<SphereCollider>(go).isTrigger = true;
        // ColorShifted marks the blue puffer.
        Add<Puffer>(go).ColorShifted = blue;
        return Pooled(go, amount);
    }

    static LevelObject Bloated(int amount)
    {
        GameObject go = Make("PufferBloated", null, new Vector3(0, 0, 100));
        Shape("pufferMeshBloated", go.transform, Vector3.zero);
        Add<Rigidbody>(go).useGravity = false;
        Audio(go);
        // Two colour variations, red and blue by material name.
        Add<PufferBloated>(go).ColorVariations = new[] { new Material { name = "Red" }, new Material { name = "Blue" } };
        return Pooled(go, amount);
    }

    static LevelObject Bubble(int amount)
    {
        GameObject go = Make("AirBubble", null, new Vector3(0, 0, 70));
        go.layer = pickupLayer;
        Shape("bubbleMesh", go.transform, Vector3.zero);
        // A chain of two joints, with the lag target under the first joint.
        Transform joint = Make("joint1", go.transform).transform;
        Make("joint2", joint);
        Make("lagTarget", joint);
        Add<SphereCollider>(go).isTrigger = true;
        Audio(go);
        Add<PickupBubble>(go).PickupClip = Clip("BubblePickup");
        return Pooled(go, amount);
    }

    static GameObject CoinObject(string name, int value, Vector3 position)
    {
        GameObject go = Shape(name, null, position);
        go.layer = pickupLayer;
        Add<SphereCollider>(go).isTrigger = true;
        Audio(go);
        Particles("Stars", go.transform);
        Add<Animator>(Make("Model", go.transform));
        // Value is the coin's worth: 1 for the pooled coin and the falling coin, and 25, 50 or 100
        // for treasure.
        Add<Coin>(go).Value = value;
        return go;
    }

    static LevelObject CoinPrefab(int amount) { return Pooled(CoinObject("Coin", 1, new Vector3(0, 0, 100)), amount); }

    /// <summary>
    /// Treasure coins are not passed to Prefab; the spawner holds the Coin of a scene object.
    /// </summary>
    static Coin TreasureCoin(int value) { return CoinObject("TreasureCoin" + value, value, new Vector3(0, 0, 100)).GetComponent<Coin>(); }

    static SpeachBubble SpeachBubblePrefab()
    {
        GameObject go = Make("SpeachBubble", null);
        Make("bubbleArrow", go.transform);
        Shape("bubbleMesh", go.transform, Vector3.zero);
        Text("Text", go.transform, new Vector3(0.1f, 0.5f, 0));
        SpeachBubble bubble = Add<SpeachBubble>(go);
        // The bubble is placed 1.5 above its position.
        bubble.PositionOffset = new Vector3(0, 1.5f, 0);
        return Prefab(bubble);
    }

    static SkyPrompt Prompt(string name, SkyPrompt.PromtType type, LanguageItem.Message message)
    {
        GameObject go = Make(name, null, new Vector3(0, 3.5f, 0));
        Audio(go);
        Particles("Particles", go.transform);
        Shape("mesh", go.transform, Vector3.zero);
        TextMesh text = Text("Text", go.transform, new Vector3(0.1f, 0.3f, 0), "", message);
        // The video prompt's text takes the prompt root as its controller, and the prompt gets
        // VideoAds. The explore prompt's button instead gets a text of its own.
        if (type == SkyPrompt.PromtType.Video)
        {
            text.GetComponent<LanguageItem>().ComplexTextController = go.transform;
            Add<VideoAds>(go);
            Button("VideoButton", go.transform, new Vector3(0.1f, -0.5f, 0), 0, ButtonFlash.Reciever.Parent);
        }
        else
        {
            ButtonFlash button = Button("ExploreButton", go.transform, new Vector3(0.1f, -0.5f, 0), 0, ButtonFlash.Reciever.Parent);
            Text("ButtonText", button.transform, Vector3.zero);
        }
        SkyPrompt prompt = Add<SkyPrompt>(go);
        prompt.MyType = type;
        return prompt;
    }

    static ShopItem ShopItemPrefab(string name, ShopItem.IAPType iap, int colorIndex = -1)
    {
        GameObject go = Shape(name, null, Vector3.zero);
        Add<Animator>(go);
        // Only character items pass their shop index, so only they get AssignColors.
        if (colorIndex >= 0)
            Add<AssignColors>(go).ColorIndex = colorIndex;
        ShopItem item = Add<ShopItem>(go);
        item.ThisIAP = iap;
        return Prefab(item);
    }

    static PlayerFish Fish(string name, ShopItem.IAPType iap)
    {
        GameObject go = Make(name, null);
        // The fish is tagged Player and sits on the player layer, the one layer that still meets
        // hazards and pickups.
        go.tag = "Player";
        go.layer = playerLayer;
        CharacterController controller = Add<CharacterController>(go);
        controller.radius = 0.4f;
        controller.height = 0.6f;
        Add<Animator>(go);
        Audio(go);
        Add<SurfaceFloat>(go);
        Transform head = Make("head", go.transform, new Vector3(0, 0.2f, 0.4f)).transform;
        Make("TankTarget", head);
        Particles("ScreamBubbles", head);
        // The body mesh swaps to its dive material.
        Swapper(Shape("playerMesh", go.transform, Vector3.zero));
        Eyes(go.transform, true);
        Transform inhalator = Make("Inhalator", go.transform, new Vector3(0, 0, 0.5f)).transform;
        Particles("SnorkelBubbles", inhalator);
        // character_bowler wears a Hat and sets WearingHat; every other fish wears a Mask.
        GameObject mask = Shape(iap == ShopItem.IAPType.character_bowler ? "Hat" : "Mask", go.transform, new Vector3(0, 0.3f, 0.2f));
        // The headgear is a kinematic body with a solid box and Gear.
        Add<Rigidbody>(mask).isKinematic = true;
        Box(mask, new Vector3(0.3f, 0.3f, 0.3f), false);
        Add<Gear>(mask);
        PlayerFish fish = Add<PlayerFish>(go);
        fish.Inhalator = inhalator;
        fish.WearingHat = iap == ShopItem.IAPType.character_bowler;
        // With no tank slaves, both arrays are empty rather than null.
        fish.TankSlaves = new Transform[0];
        fish.TankSlaveTargets = new Transform[0];
        // A 0.8 second speech clip.
        fish.SpeakClip = Clip("Speak", 0.8f);
        fish.SwimClip = Clip("Swim");
        fish.TorpedoExitClip = Clip("TorpedoExit");
        fish.PickupClip = Clip("Pickup");
        fish.HitClip = Clip("Hit");
        fish.DeathClipJelly = Clip("DeathJelly");
        fish.MaskReleaseClip = Clip("MaskRelease");
        return Prefab(fish);
    }

    static FallToSurface Falling(GameObject go, ShopItem.IAPType iap)
    {
        // Every falling item gets SurfaceFloat and a FallToSurface that carries its IAP type.
        Add<SurfaceFloat>(go);
        FallToSurface fall = Add<FallToSurface>(go);
        fall.ThisIAP = iap;
        return fall;
    }

    static FallToSurface FallingFriend(string name, ShopItem.IAPType iap)
    {
        GameObject go = Shape(name, null, Vector3.zero);
        Audio(go);
        Eyes(go.transform, true);
        // The AudioSource, Eye and SurfaceStim come before Friend because Friend.Awake fetches all
        // three and at once disables the SurfaceStim. The friend stays still until Dropped turns
        // it back on.
        Add<SurfaceStim>(go);
        // With a 0.8 second clip, the mouth moves for 0.8 seconds each time the friend speaks.
        Add<Friend>(go).SpeakClip = Clip("FriendSpeak", 0.8f);
        return Falling(go, iap);
    }

    static FallToSurface FallingLocation(string name, ShopItem.IAPType iap)
    {
        GameObject go = Shape(name, null, Vector3.zero);
        // The location item swaps to its dive material, like the rock.
        Swapper(go);
        return Prefab(Falling(go, iap));
    }

    static FallToSurface FallingCoin()
    {
        GameObject go = CoinObject("FallingCoin", 1, Vector3.zero);
        // The tag and the Coin flag set it apart from the pooled coins.
        go.tag = "FallingCoin";
        go.GetComponent<Coin>().FallingCoin = true;
        return Prefab(Falling(go, ShopItem.IAPType.none));
    }

    static FallSplash FallSplashPrefab()
    {
        GameObject go = Make("FallSplash", null);
        Audio(go);
        Particles("Splash", go.transform);
        FallSplash splash = Add<FallSplash>(go);
        splash.SplashClip = Clip("Splash");
        // Splash pitch ranges from 0.9 to 1.1.
        splash.Pitch = new Vector2(0.9f, 1.1f);
        return Prefab(splash);
    }

    static SkyDropper Dropper(string name, Vector3 position, FallSplash splash, FallToSurface[] stuff)
    {
        // Each falling item goes through Prefab before the dropper holds it.
        for (int i = 0; i < stuff.Length; i++)
            Prefab(stuff[i]);
        SkyDropper dropper = Add<SkyDropper>(Make(name, null, position));
        dropper.Splash = splash;
        dropper.FallingStuff = stuff;
        return dropper;
    }

    static Location BuildLocation(string name)
    {
        GameObject go = Make(name, null);
        Audio(go);
        // The water plane lies at x -20, 30 from the camera at x 10.
        Add<WaterPlane>(Shape("WaterPlane", go.transform, new Vector3(-20, 0, 0)));
        GameObject weatherObject = Make("Weather", go.transform);
        Weather weather = Add<Weather>(weatherObject);
        weather.CloudMaterial = new Material { name = "Cloud" };
        // Three clouds, i 0 at (-8, 5), i 1 at (-9, 6) and i 2 at (-10, 7). Weather.Start keeps
        // their x and y and places them along z.
        for (int i = 0; i < 3; i++)
            Add<Cloud>(Shape("Cloud" + i, weatherObject.transform, new Vector3(-8 - i, 5 + i, 0)));
        // Placed below the spawner target (y -14): they scroll up through the view as the fish dives.
        BackgroundObject rock = Add<BackgroundObject>(Shape("Rock", go.transform, new Vector3(-6, -20, -5)));
        rock.Flippable = true;
        Swapper(rock.gameObject);
        Add<BackgroundObject>(Shape("Kelp", go.transform, new Vector3(-6, -20, 4))).Vertical = true;
        // The beach sits at the surface and the seafloor 30 below it, with opposite PreDiveObject
        // flags.
        Add<DiveObjectToggle>(Shape("Beach", go.transform, new Vector3(-15, 0, 0))).PreDiveObject = true;
        Add<DiveObjectToggle>(Shape("Seafloor", go.transform, new Vector3(-15, -30, 0))).PreDiveObject = false;
        Location location = Add<Location>(go);
        location.SurfaceAmbience = Clip("Surface");
        location.UnderwaterAmbience = Clip("Underwater");
        return location;
    }

    static ShopSlider Shop(string name, Vector3 position, ShopSlider.ShopType type)
    {
        GameObject root = Make(name, null, position);
        GameObject sliderObject = Make("ShopSlider", root.transform);
        sliderObject.layer = guiLayer;
        // A unit box on the GUI layer; its centre is where Host's swipe starts.
        Box(sliderObject, Vector3.one, false);
        Audio(sliderObject);
        Make("SlideThis", sliderObject.transform);
        Make("HighlightPosition", sliderObject.transform, new Vector3(2, 0.5f, 0));
        Transform slider = sliderObject.transform;
        // Every shop button reports to the slider by id: 2 locked, 0 purchase, 1 select and -1
        // back.
        Button("LockedButton", root.transform, new Vector3(1, -2.5f, 0), 2, ButtonFlash.Reciever.Other, slider);
        ButtonFlash purchase = Button("PurchaseButton", root.transform, new Vector3(1, -2.5f, -1.5f), 0, ButtonFlash.Reciever.Other, slider);
        Text("Text", purchase.transform, Vector3.zero);
        Text("TextGray", purchase.transform, Vector3.zero);
        Button("SelectButton", root.transform, new Vector3(1, -2.5f, 1.5f), 1, ButtonFlash.Reciever.Other, slider);
        Button("BackArrow", root.transform, new Vector3(1, 3, -2.5f), -1, ButtonFlash.Reciever.Other, slider);
        TextMesh selectedName = Text("SelectedName", root.transform, new Vector3(1, 2, 0));
        ShopSlider shop = Add<ShopSlider>(sliderObject);
        shop.TypeOfShop = type;
        shop.LockForItems = LockPrefab();
        // The selected name is localized with the slider as its controller.
        Add<LanguageItem>(selectedName.gameObject).ComplexTextController = slider;
        return shop;
    }

    static ShopItemLock LockPrefab()
    {
        GameObject go = Make("ShopLock", null);
        Audio(go);
        Add<Animator>(go);
        Particles("Sparks", go.transform);
        Shape("ShopLock", Make("Position", go.transform).transform, Vector3.zero);
        return Prefab(Add<ShopItemLock>(go));
    }

    static void BuildPrizeMachine(ShopSlider characterShop)
    {
        GameObject go = Make("PrizeMachine", null, new Vector3(-1, 1.5f, 0));
        Add<Animator>(go);
        Audio(go);
        foreach (string part in new[] { "question", "happy", "sad", "target" })
            Shape(part, go.transform, Vector3.zero);
        Shape("Background", go.transform, new Vector3(-1, 0, 0));
        PrizeMachine machine = Add<PrizeMachine>(go);
        // The prize machine is handed the character shop.
        machine.CharacterShop = characterShop;
        machine.Toggle = new[] { Shape("Lights", go.transform, Vector3.zero) };
        // Four background colours, the third one black.
        machine.BGColors = new[] { Color.white, Color.white, Color.black, Color.white };
        machine.EndClip = Clip("PrizeEnd");
        machine.AppearClip = Clip("PrizeAppear");
        machine.LooseClip = Clip("PrizeLoose");
    }

    static ScoreLine ScoreLinePrefab()
    {
        GameObject go = Shape("ScoreLine", null, Vector3.zero);
        Add<Animator>(go);
        Audio(go);
        // The score text sits 3 above the line and the metres text 3 below it.
        Text("Text", go.transform, new Vector3(0, 3, 0));
        Text("MetersText", go.transform, new Vector3(0, -3, 0));
        Particles("Break", go.transform);
        ScoreLine line = Add<ScoreLine>(go);
        line.BreakClip = Clip("Break");
        line.BounceClip = Clip("Bounce");
        line.StretchClip = Clip("Stretch");
        return Prefab(line);
    }

    static GameObject BuildTopMenu()
    {
        // The menu plane is at x 6, like the PageSlider; the camera travels to it from above.
        GameObject top = Make("TopMenu", Make("Menus", null, new Vector3(6, 0, 0)).transform, new Vector3(0, 20, 0));
        GameObject menuObject = Make("ButtonMenu", top.transform);
        Audio(menuObject);
        Transform menu = menuObject.transform;
        Add<OptionsPlatform>(Shape("AppleOnly", menu, new Vector3(0, -3, 0)));
        string[] buttons = { "InstructionsButton", "LanguageButton", "GamesButton", "CreditsButton", "RestoreButton" };
        LanguageItem.Message[] labels = { LanguageItem.Message.menuButtonInstructions, LanguageItem.Message.menuButtonLanguage, LanguageItem.Message.menuButtonGames, LanguageItem.Message.menuButtonCredits, LanguageItem.Message.menuButtonRestore };
        ButtonFlash restore = null;
        // restore holds each button in turn and ends as RestoreButton, the last. Only that button
        // gets a hidden gray text and goes into RestoreFades.
        for (int i = 0; i < buttons.Length; i++)
        {
            // Rows at y 2, 1, 0, -1 and -2 take ids 0 to 4 and report to ButtonMenu on the parent.
            restore = Button(buttons[i], menu, new Vector3(0, 2 - i, 0), i, ButtonFlash.Reciever.Parent);
            Text("Text", restore.transform, Vector3.zero, "", labels[i]);
        }
        Text("TextGray", restore.transform, Vector3.zero).GetComponent<Renderer>().enabled = false;
        BackButton("BackButton", menu, menu);
        // Submenus sit one screen width along z, where ButtonMenu slides them into view.
        float width = ScreenWidthAt(6);
        GameObject instructions = Make("Instructions", menu, new Vector3(0, 0, width));
        BuildPageSlider(instructions.transform);
        BackButton("InstructionsBack", instructions.transform, menu);
        GameObject languages = Make("Languages", menu, new Vector3(0, 0, width));
        BuildLanguageButtons(languages.transform);
        BackButton("LanguagesBack", languages.transform, menu);
        GameObject credits = Make("Credits", menu, new Vector3(0, 0, width));
        string[] links = { "FacebookButton", "TwitterButton", "YouTubeButton", "HomeButton", "SoundLicenseButton" };
        for (int i = 0; i < links.Length; i++)
            Button(links[i], credits.transform, new Vector3(0, 2 - i, 0), 10 + i, ButtonFlash.Reciever.Other, menu);
        BackButton("CreditsBack", credits.transform, menu);
        ButtonMenu buttonMenu = Add<ButtonMenu>(menuObject);
        // Entries line up with ids 0 to 3, so the games button at 2 has no submenu.
        buttonMenu.SubMenus = new[] { instructions, languages, null, credits };
        buttonMenu.RestoreFades = new[] { restore };
        return top;
    }

    /// <summary>
    /// The view's width at x, from the camera at x 10 once CameraSetup has widened it to 69 degrees.
    /// </summary>
    static float ScreenWidthAt(float x)
    {
        // The view height at distance d is 2d·tan(34.5°), and width is height times aspect. At x
        // 6, d is 4 and the height 5.50; on a 1080 by 1920 screen the width is 3.09.
        return 2 * (10 - x) * (float)Math.Tan(69 * Math.PI / 360) * Screen.width / Screen.height;
    }

    static void BackButton(string name, Transform parent, Transform menu)
    {
        // Id -1 goes to the menu, from the top of its panel.
        ButtonFlash back = Button(name, parent, new Vector3(0, 2.6f, -1), -1, ButtonFlash.Reciever.Other, menu);
        Text("Text", back.transform, Vector3.zero, "", LanguageItem.Message.menuButtonBack);
    }

    static void BuildPageSlider(Transform parent)
    {
        GameObject go = Make("PageSlider", parent);
        go.layer = guiLayer;
        // A default box on the GUI layer.
        Add<BoxCollider>(go);
        Audio(go);
        Transform pages = Make("Pages", go.transform).transform;
        LanguageItem.Message[] texts = { LanguageItem.Message.instructionControls, LanguageItem.Message.instructionObjective, LanguageItem.Message.instructionBubbles, LanguageItem.Message.instructionDangers, LanguageItem.Message.instructionPickups, LanguageItem.Message.instructionCoins };
        Transform indicators = Make("Indicators", go.transform, new Vector3(0, -3, 0)).transform;
        for (int i = 0; i < texts.Length; i++)
        {
            GameObject page = Make("Page" + i, pages);
            // Each page holds its position, 0 to 5.
            Add<UIPage>(page).position = i;
            TextMesh text = Text("Text", page.transform, new Vector3(0, 1, 0), "", texts[i]);
            // The coins page controls its own text and gets InstructionCoins.
            if (texts[i] == LanguageItem.Message.instructionCoins)
            {
                text.GetComponent<LanguageItem>().ComplexTextController = text.transform;
                Add<InstructionCoins>(text.gameObject);
            }
            if (texts[i] == LanguageItem.Message.instructionPickups)
                Add<InstructionItem>(Shape("PickupItem", page.transform, new Vector3(0, -1, 0))).Spin = new Vector3(0, 90, 0);
            // The dots run from z -1.25 to 1.25, 0.5 apart, centred for six pages.
            GameObject dot = Shape("Indicator" + i, indicators, new Vector3(0, 0, -1.25f + i * 0.5f));
            ButtonFlash indicator = Add<ButtonFlash>(dot);
            // Select-type dots with no receiver, using the page number as id.
            indicator.MyType = ButtonFlash.ButtonType.Select;
            indicator.MyReciever = ButtonFlash.Reciever.None;
            indicator.ButtonId = i;
        }
        Add<PageSlider>(go);
    }

    static void BuildLanguageButtons(Transform parent)
    {
        for (int i = 0; i < languages.Length; i++)
        {
            // Two columns at z -0.7 and 0.7, with rows 0.6 apart from y 2. Button 5 sits at y 0.8,
            // z 0.7, and button 12 is alone in the seventh row at y -1.6.
            ButtonFlash flash = Button("Language" + i, parent, new Vector3(0, 2 - i / 2 * 0.6f, i % 2 * 1.4f - 0.7f), i, ButtonFlash.Reciever.Self);
            flash.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.4f, 1.2f);
            flash.MyType = ButtonFlash.ButtonType.Select;
            TextMesh name = Text("lang", flash.transform, Vector3.zero, languageNames[i]);
            // Tagged KeepFont, the text with the language's own name.
            name.tag = "KeepFont";
            LanguageButton button = Add<LanguageButton>(flash.gameObject);
            button.MyLanguage = languages[i];
            button.MyIndex = i;
            // The text file is read now, so a missing file throws while the scene is built.
            button.MyTextFile = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Languages", languageFiles[i] + ".txt")));
            button.MyFontName = fonts[i];
            // Latin and Cyrillic names keep their own font; the Asian scripts need the language's.
            button.UseKeepFont = i < 9;
            button.SelectedTextColor = new Color(1, 0.8f, 0);
        }
    }

    static void BuildEditorTools(GameObject cam, FallSplash splash)
    {
        Trailer trailer = Add<Trailer>(cam);
        trailer.Stim = Shape("Stim", null, new Vector3(-2, 0, 2));
        trailer.TrailerWeather = Object.FindObjectOfType<Weather>();
        trailer.FriendSplash = splash;
        trailer.ZoomedFov = 30;
        trailer.ZoomedPos = new Vector3(-4, 0, 0);
        trailer.EndCamPos = new Vector3(2, 1, 0);
        // Three falling friends from shop indices 2 to 4, with IAP type none, left in the scene
        // rather than made prefabs, above the surface at z -2, 0 and 2.
        trailer.fallStuff = new FallToSurface[3];
        for (int i = 0; i < 3; i++)
        {
            trailer.fallStuff[i] = FallingFriend(characterNames[2 + i], ShopItem.IAPType.none);
            trailer.fallStuff[i].transform.position = new Vector3(-3, 12, -2 + 2 * i);
        }
        GameObject diveSplash = Make("SplashTrailerDive", null);
        Audio(diveSplash);
        Particles("Splash", diveSplash.transform);
        Add<FallSplash>(diveSplash).SplashClip = Clip("Splash");
        GameObject buttons = Make("TrailerButtons", cam.transform, new Vector3(2, 3.5f, 6));
        // Two trailer buttons, ids 0 and 1, report to the camera.
        Button("TrailerButton0", buttons.transform, Vector3.zero, 0, ButtonFlash.Reciever.Other, cam.transform);
        Button("TrailerButton1", buttons.transform, new Vector3(0.5f, 0, 0), 1, ButtonFlash.Reciever.Other, cam.transform);
        Add<EditorArt>(Shape("EditorArt", null, new Vector3(-2, 2, 0)));
        GameObject sounds = Make("PlayAllSounds", null);
        Audio(sounds);
        Add<PlayAllSounds>(sounds).sounds = new[] { Clip("Dive"), Clip("Resurface"), Clip("Splash"), Clip("Bite") };
    }
}
