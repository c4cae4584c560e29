// The start: does what Unity's player does for the game. It builds the Loading scene, runs frames
// until the Main scene is up, prints the screen, then plays the player's commands from stdin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Drives the game from text: Main starts the scenes, prints the screen once, then plays one
/// command per input line.
/// </summary>
public static class HostProgram
{
    public static void Main()
    {
        Start();
        Screen();
        string line;
        // The loop ends when a command asked to quit or when input runs out, because ReadLine
        // returns null at end of input.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            Run(line);
        PlayerPrefs.Save();   // the player prefs are written on quit, as Unity does
    }

    /// <summary>Loads the Loading scene and runs frames until the Main scene has started.</summary>
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("Loading");
        // Waits at most 600 frames for the Main scene to become active. If it never does, the loop
        // gives up and the host carries on anyway.
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != "Main"; i++) Engine.Frame();
        // Two more frames run whether or not Main was reached.
        Frames(2);
    }

    public static void Frames(int n)
    {
        // Stops early once a quit has been requested, so a long wait after quit runs no further
        // frames.
        for (int i = 0; i < n && !Application.quitRequested; i++) Engine.Frame();
    }

    /// <summary>
    /// Parses with the invariant culture, so "0.5" reads the same on any locale. Bad text throws,
    /// and Run reports it as an error.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static Vector2 ScreenPoint(string x, string y)
    {
        // Command coordinates are world units on the z = 0 plane, turned into screen pixels
        // through the game camera.
        return GameController.THIS.mainCamera.WorldToScreenPoint(new Vector3(F(x), F(y), 0));
    }

    /// <summary>Plays one command line; what goes wrong is printed as an error.</summary>
    public static void Run(string line)
    {
        // Splits the line into tokens: a quoted run becomes one token without its quotes, anything
        // else splits on whitespace. For example, send "Main Menu" Open 3 gives send, Main Menu,
        // Open and 3.
        var a = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
        if (a.Length == 0) return;
        try
        {
            switch (a[0])
            {
                // Seconds become frames at 60 per second, so wait 0.5 runs 30 frames.
                case "wait": Frames((int)Math.Round(F(a[1]) * 60)); break;
                case "screen": Screen(); break;
                case "tap":
                    // A tap is a Began touch on one frame and an Ended touch at the same point on
                    // the next.
                    Input.SetTouch(0, ScreenPoint(a[1], a[2]), TouchPhase.Began); Frames(1);
                    Input.SetTouch(0, ScreenPoint(a[1], a[2]), TouchPhase.Ended); Frames(1);
                    break;
                case "hold":
                    Input.SetTouch(0, ScreenPoint(a[1], a[2]), TouchPhase.Began); Frames(1);
                    // Between Began and Ended, the touch is held for the given seconds at 60
                    // frames each.
                    Frames((int)Math.Round(F(a[3]) * 60));
                    Input.SetTouch(0, ScreenPoint(a[1], a[2]), TouchPhase.Ended); Frames(1);
                    break;
                // The key must be a KeyCode member name with matching case. Any other name throws,
                // and the error is printed.
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1])); Frames(1); break;
                case "send":
                    var target = GameObject.Find(a[1]) ?? throw new ArgumentException("no object " + a[1]);
                    // The optional fourth token goes through Arg, so "3" arrives as an int and
                    // "0.5" as a float.
                    target.SendMessage(a[2], a.Length > 3 ? Arg(a[3]) : null);
                    Frames(1);
                    break;
                case "set": Set(a[1], a[2]); Frames(1); break;
                case "background": Engine.Pause(true); Frames(1); break;
                case "foreground": Engine.Pause(false); Frames(1); break;
                case "notify":
                    // The JSON is taken raw from the first '{' to the end of the line, not from
                    // the tokens. A line without '{' makes Substring throw, and the error is
                    // printed.
                    OneSignal.Open(new Dictionary<string, object>((IDictionary<string, object>)GameSparks.Core.Json.Read(line.Substring(line.IndexOf('{')))));
                    Frames(1);
                    break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("error: unknown command " + a[0]); break;
            }
        }
        catch (Exception e)
        {
            // When the exception wraps another, the inner message is printed. A missing argument,
            // such as tap with no y, also lands here as an index error.
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
    }

    static object Arg(string s)
    {
        // An int is tried before a float, and a float before falling back to the raw text.
        if (int.TryParse(s, out int i)) return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        return s;
    }

    static void Set(string name, string value)
    {
        var go = GameObject.Find(name) ?? throw new ArgumentException("no object " + name);
        // The first editable component found wins, checked in this order. A Toggle turns on only
        // for the exact text "on".
        if (go.GetComponent<InputField>() is InputField field) field.text = value;
        else if (go.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = value == "on";
        else if (go.GetComponent<Slider>() is Slider slider) slider.value = F(value);
        else if (go.GetComponent<Scrollbar>() is Scrollbar bar) bar.value = F(value);
        else throw new ArgumentException(name + " is not editable");
    }

    /// <summary>Prints each Text shown, then each tile on the board.</summary>
    public static void Screen()
    {
        Console.WriteLine("screen:");
        // Prints one line per active object whose enabled Text is non-empty. Newlines are
        // flattened so each entry stays on a single line.
        foreach (var go in Engine.AllObjects())
        {
            if (!go.activeInHierarchy) continue;
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                Console.WriteLine(Engine.PathOf(go) + ": " + text.text.Replace("\n", " "));
        }
        var gc = GameController.THIS;
        // Before the game controller exists, only the texts are printed.
        if (gc == null) return;
        // Only direct children of the tile container are listed, and inactive ones are skipped.
        foreach (Transform t in gc.boxsContainer.transform)
        {
            var box = t.GetComponent<BoxBase>();
            if (box == null || !t.gameObject.activeInHierarchy) continue;
            // Numbers print with up to two decimals, so 1.5 prints as "1.5" and 2.0 as "2".
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "tile x={0:0.##} y={1:0.##} h={2:0.##} notes={3} {4}",
                t.position.x, t.position.y, box.sizeY, box.num, box.isTouched ? "touched" : "-"));
        }
    }
}
