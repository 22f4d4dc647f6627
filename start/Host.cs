// The host's part that Unity plays: it opens the first scene, runs the frames and takes typed
// commands, one a line, for the touches, tilt and keys of the phone.
using System;
using System.Collections.Generic;
using System.Globalization;
using StandIn;
using UnityEngine;

/// <summary>
/// Drives the game from text. Main calls Open once, hands each input line to Execute until input
/// ends, and saves the preferences last. Open clears the shared host state before it applies its
/// options, so it can be called again to start over. Execute splits a line into a command word and
/// the rest. Touch commands put one touch per frame into Device.Touches and run Engine.Frame each
/// time; press and swipe first turn an object's name into a screen point through Find and
/// ScreenPoint.
/// </summary>
public static class Host
{
    public static void Main(string[] args)
    {
        Open(args);
        string line;
        while ((line = Console.ReadLine()) != null)
            Execute(line);
        // Unity saves the preferences as the application quits.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A fresh start with these options: the device, the services and the preferences as they say,
    /// then the first scene.
    /// </summary>
    public static void Open(params string[] args)
    {
        Options options = new Options();
        int scene = 0;
        // Preferences, output, errors, service answers and touches from an earlier run are all
        // cleared, so nothing carries over into the new start.
        PlayerPrefs.DeleteAll();
        Engine.PrefsFile = null;
        Engine.Output.Clear();
        Engine.Errors.Clear();
        Services.Reset();
        Device.Touches.Clear();
        Device.Gravity = Device.Acceleration = new Vector3(0, -1, 0);
        Device.Gyroscope = true;
        Device.Language = SystemLanguage.English;
        // The clock seed comes first so that --seed, read later, replaces it.
        Engine.Seed(Environment.TickCount);
        // Options are read in order, and those with a value take the next argument through ++i. A
        // value-taking option given last throws IndexOutOfRangeException, and an unknown option
        // throws ArgumentException before any scene loads.
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--prefs": Engine.LoadPrefs(args[++i]); break;
                case "--seed": Engine.Seed(int.Parse(args[++i])); break;
                case "--language": Device.Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[++i], true); break;
                case "--player":
                    // The value is a name or name=score: "me=120" makes me the player and puts me
                    // with 120 in the leaderboard's score table.
                    string[] player = args[++i].Split('=');
                    Services.Player = player[0];
                    if (player.Length > 1)
                        Services.Scores[APGameCenterManager.leaderboardID] = new Dictionary<string, long> { { player[0], long.Parse(player[1]) } };
                    break;
                case "--friend":
                    // This needs name=score; without the = sign, friend[1] throws.
                    string[] friend = args[++i].Split('=');
                    Services.FriendScores[friend[0]] = long.Parse(friend[1]);
                    break;
                case "--no-gyro": Device.Gyroscope = false; break;
                case "--scene": scene = int.Parse(args[++i]); break;
                case "--empty-start": options.EmptyStart = true; break;
                case "--editor-tools": options.EditorTools = true; break;
                default: throw new ArgumentException("unknown option " + args[i]);
            }
        }
        // This is set before Load, so this scene and every later one the engine builds use the
        // same options.
        Engine.BuildScene = level => Scenes.Build(level, options);
        Engine.Load(scene);
    }

    public static void Execute(string line)
    {
        // The line splits at the first space only, so names with spaces stay whole in rest. A
        // blank line gives the word "" and does nothing.
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "": break;
            case "wait": Engine.Wait(Number(rest)); break;
            case "tap":
                string[] xy = rest.Split(' ');
                Tap(new Vector2(Number(xy[0]), Number(xy[1])));
                break;
            case "press":
                GameObject target = Find(rest);
                if (target != null)
                    Tap(ScreenPoint(target));
                break;
            case "swipe":
                // The last space separates the name from the distance: "swipe ShopSlider -300"
                // finds ShopSlider and moves 300 pixels left.
                int space = rest.LastIndexOf(' ');
                GameObject panel = Find(rest.Substring(0, space));
                if (panel != null)
                    Swipe(ScreenPoint(panel), Number(rest.Substring(space + 1)));
                break;
            // Gravity and acceleration both become (x, -1, 0), so tilt 0 restores the upright
            // value that Open sets.
            case "tilt": Device.Gravity = Device.Acceleration = new Vector3(Number(rest), -1, 0); break;
            case "key":
                Device.Keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                Engine.Frame();
                break;
            case "answer": Services.Answer(rest); break;
            case "show":
                foreach (GameObject go in Engine.Objects)
                {
                    TextMesh text = go.GetComponent<TextMesh>();
                    Renderer renderer = go.GetComponent<Renderer>();
                    // Only visible text that isn't empty is printed, with its line breaks shown as
                    // " / ".
                    if (text != null && renderer != null && renderer.isVisible && !string.IsNullOrEmpty(text.text))
                        Engine.Print(go.name + ": " + text.text.Replace("\n", " / "));
                }
                break;
            case "look":
                foreach (GameObject go in Engine.Objects)
                {
                    Renderer renderer = go.GetComponent<Renderer>();
                    // Each visible renderer without text prints as parent/name with its position
                    // to one decimal.
                    if (renderer == null || !renderer.isVisible || go.GetComponent<TextMesh>() != null) continue;
                    Transform parent = go.transform.parent;
                    Vector3 at = go.transform.position;
                    Engine.Print(string.Format(CultureInfo.InvariantCulture, "look: {0}{1} {2:F1} {3:F1} {4:F1}", parent != null ? parent.name + "/" : "", go.name, at.x, at.y, at.z));
                }
                break;
            case "prefs":
                foreach (KeyValuePair<string, object> pref in Engine.Prefs)
                    Engine.Print(pref.Key + "=" + Convert.ToString(pref.Value, CultureInfo.InvariantCulture).Replace("\n", "\\n"));
                break;
            default: Engine.Print("unknown command: " + line); break;
        }
    }

    /// <summary>
    /// Parsing uses the invariant culture, so the decimal point is always a dot, whatever the
    /// locale.
    /// </summary>
    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    /// <summary>The active object with this name that has a live collider, or the first active one.</summary>
    static GameObject Find(string name)
    {
        GameObject found = null;
        foreach (GameObject go in Engine.Objects)
        {
            // Among same-named active objects, the first with an enabled collider wins; the first
            // active match is kept only as a fallback. With no match, a message is printed and
            // null is returned, and press and swipe then do nothing.
            if (go.name != name || !go.activeInHierarchy) continue;
            Collider collider = go.GetComponent<Collider>();
            if (collider != null && collider.enabled) return go;
            if (found == null) found = go;
        }
        if (found == null)
            Engine.Print("no active object " + name);
        return found;
    }

    static Vector2 ScreenPoint(GameObject go)
    {
        Collider collider = go.GetComponent<Collider>();
        // The collider's centre is used where there is one, else the object's position; the screen
        // z is dropped when the point becomes a Vector2.
        Vector3 at = collider != null ? collider.bounds.center : go.transform.position;
        return Camera.main.WorldToScreenPoint(at);
    }

    static void Touch(Vector2 position, Vector2 delta, TouchPhase phase)
    {
        // Only one touch exists at a time: each call replaces it and runs exactly one frame.
        Device.Touches.Clear();
        Device.Touches.Add(new Touch { position = position, deltaPosition = delta, phase = phase });
        Engine.Frame();
    }

    /// <summary>A touch begins, and ends on the next frame.</summary>
    static void Tap(Vector2 at)
    {
        Touch(at, Vector2.zero, TouchPhase.Began);
        Touch(at, Vector2.zero, TouchPhase.Ended);
        // The touch is cleared after the Ended frame, so later frames see no touch.
        Device.Touches.Clear();
    }

    /// <summary>A touch begins, moves dx pixels over four frames, and ends.</summary>
    static void Swipe(Vector2 at, float dx)
    {
        Touch(at, Vector2.zero, TouchPhase.Began);
        // With dx 200, each of the four Moved frames moves 50 pixels and carries that step as its
        // delta, ending 200 to the right.
        Vector2 step = new Vector2(dx / 4, 0);
        for (int i = 0; i < 4; i++)
        {
            at += step;
            Touch(at, step, TouchPhase.Moved);
        }
        Touch(at, Vector2.zero, TouchPhase.Ended);
        Device.Touches.Clear();
    }
}
