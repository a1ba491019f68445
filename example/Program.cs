// The start: plays the engine's host part. It registers the scenes and prefabs, loads scene 0,
// then reads a player's input, one word a line, and runs the frames (see the README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Taps always use finger 0, while Finger hands out ids from 1 up, so a tap never moves or
    /// lifts a finger held by touch or stick.
    /// </summary>
    const int tapFinger = 0;
    /// <summary>
    /// Maps a name given to touch, lift or stick to its finger id. Entries are never removed, so
    /// touching the same name again after a lift reuses its old id.
    /// </summary>
    static readonly Dictionary<string, int> heldFingers = new Dictionary<string, int>();

    public static void Main(string[] args)
    {
        string prefs = "prefs.txt";
        TextReader input = Console.In;
        // "--prefs" consumes the next argument as the prefs path. Any other argument is read as an
        // input file, and when there are several the last one wins.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs") prefs = args[++i];
            else input = File.OpenText(args[i]);
        }
        Boot(prefs);
        Play(input);
    }

    public static void Boot(string prefsFile)
    {
        // Must come before anything reads prefs. PlayerPrefs loads its file once, on first access,
        // and a later change of File only moves where Save writes.
        PlayerPrefs.File = prefsFile;
        Screen.width = 1280;
        Screen.height = 720;
        Screen.dpi = 320f;
        Scenes.Register();
        Engine.Start();
    }

    public static void Play(TextReader input)
    {
        // Stops at the end of input, or as soon as the game calls Application.Quit, which sets
        // Engine.Quit.
        string line;
        while (!Engine.Quit && (line = input.ReadLine()) != null) Do(line.Trim());
    }

    static void Frames(int count)
    {
        // A quit in the middle of a "wait" ends the remaining frames early.
        for (int i = 0; i < count && !Engine.Quit; i++) Engine.Frame();
    }

    static void Do(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without being echoed.
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        Engine.Print("> " + line);
        switch (w[0])
        {
            case "wait": Frames(int.Parse(w[1])); break;
            // The finger is down for one frame and up for the next. Two more frames then run so
            // the game can react to the lift before the next word is read.
            case "tap":
                if (!Aim(w[1], out Vector2 at)) return;
                Input.SetFinger(tapFinger, at);
                Frames(1);
                Input.LiftFinger(tapFinger);
                Frames(2);
                break;
            // Unlike tap, the finger stays down through later words until "lift" names it.
            case "touch":
                if (!Aim(w[1], out Vector2 on)) return;
                Input.SetFinger(Finger(w[1]), on);
                Frames(1);
                break;
            case "lift": Input.LiftFinger(Finger(w[1])); Frames(1); break;
            case "stick":
                float x = float.Parse(w[1]), y = float.Parse(w[2]);
                // "stick 0 0" lifts the stick finger. Otherwise the finger sits at the centre plus
                // x and y times half the stick's size. For example, x = 1 on the 240-pixel stick
                // puts it 120 px right, which Joystick divides back to 1. Values beyond ±1 are
                // clamped there.
                if (x == 0f && y == 0f) Input.LiftFinger(Finger("Joystick"));
                else if (Aim("Joystick", out Vector2 centre))
                {
                    // Aim has already checked that "Joystick" exists and has a GUI texture.
                    Rect area = GameObject.Find("Joystick").guiTexture.GetScreenRect();
                    Input.SetFinger(Finger("Joystick"), centre + new Vector2(x * area.width / 2f, y * area.height / 2f));
                }
                Frames(1);
                break;
            case "press":
            case "release":
                Input.SetKey(Enum.Parse<KeyCode>(w[1]), w[0] == "press");
                Frames(1);
                break;
            case "tilt": Input.acceleration = new Vector3(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3])); Frames(1); break;
            case "look": Look(); break;
            case "prefs": foreach (KeyValuePair<string, object> kv in PlayerPrefs.All) Engine.Print(kv.Key + " = " + kv.Value); break;
            default: Engine.Print("unknown word: " + w[0]); break;
        }
    }

    /// <summary>
    /// The first new name gets 1, the next 2, and so on: Count + 1 is taken before the entry is
    /// added.
    /// </summary>
    static int Finger(string name)
    {
        if (!heldFingers.TryGetValue(name, out int id)) heldFingers[name] = id = heldFingers.Count + 1;
        return id;
    }

    /// <summary>Where a finger goes for a GUI element (its centre) or a 3D object (through the main camera).</summary>
    static bool Aim(string name, out Vector2 point)
    {
        GameObject go = GameObject.Find(name);
        point = Vector2.zero;
        if (go == null) { Engine.Print("nothing called " + name + " on screen"); return false; }
        GUITexture gui = go.guiTexture;
        // A GUI element is aimed at its rectangle's centre. A 3D object is projected through the
        // main camera, and the depth is dropped.
        point = gui != null ? gui.GetScreenRect().center : (Vector2)Camera.main.WorldToScreenPoint(go.transform.position);
        return true;
    }

    /// <summary>What the screen shows, from the live objects.</summary>
    static void Look()
    {
        Camera main = Camera.main;
        // The exit popup counts as shown exactly when the second camera is on.
        bool popup = Persistent.self != null && Persistent.self.secondCamera.enabled;
        Engine.Print("screen: " + (Persistent.self != null ? Persistent.curScreen : "loading") + (popup ? " (exit popup)" : "") + (Time.timeScale == 0f ? " (paused)" : ""));
        Engine.Print("camera: " + (main != null ? main.name : "none") + (popup ? ", Second Camera" : ""));
        // ExitPopup stays active all the time, so its buttons are filtered out unless the popup is
        // showing.
        List<GameObject> shown = All().Where(go => go.activeInHierarchy && (popup || !Under(go, "ExitPopup"))).ToList();
        Engine.Print("buttons: " + string.Join(", ", shown.Where(go => go.guiTexture != null && go.guiTexture.enabled).Select(go => go.name)));
        foreach (GameObject go in shown)
            if (go.GetComponent<GUIText>() is GUIText text && text.text != "" && !go.name.EndsWith("Shadow")) Engine.Print("text " + go.name + ": " + text.text.Replace("\n", " "));
        if (main != null)
        {
            List<GameObject> menu = shown.Where(go => Under(go, "LevelMenu") && go.name != "LevelMenu").ToList();
            if (menu.Count > 0)
                Engine.Print("menu: " + string.Join(" ", menu.Select(go => go.name + (go.renderer.enabled ? "" : "(open)"))));
        }
        // A hoop counts as lit while its outer ring is active.
        foreach (LoopScript hoop in shown.Select(go => go.GetComponent<LoopScript>()).Where(l => l != null && l.outerRing.activeSelf))
            Engine.Print("lit hoop: " + hoop.name);
        if (Motorcycle_Controller.self != null)
            Engine.Print("plane: at " + Motorcycle_Controller.self.body.position + ", speed " + Motorcycle_Controller.forwardSpeed.ToString("0.0"));
    }

    static bool Under(GameObject go, string name)
    {
        // Starts at the object itself, so an object with that name counts as under itself. This is
        // why Look excludes LevelMenu by name.
        for (Transform t = go.transform; t != null; t = t.parent) if (t.name == name) return true;
        return false;
    }

    static IEnumerable<GameObject> All() => UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>();
}
