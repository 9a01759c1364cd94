// The example host: the Unity player's part and no more. It loads the first scene, runs frames, passes the
// user's touches and focus changes to the game and prints the screen as text. Commands, one a line, on stdin.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Index of the first EngineHost.Errors entry not yet printed; PrintErrors advances it so each
    /// exception is printed once.
    /// </summary>
    static int sErrors;

    static void Main()
    {
        EngineHost.LoadFirstScene("Main");
        // Exceptions thrown while the scene loaded are printed before the first command.
        PrintErrors();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without being echoed.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // Repeated spaces make no empty arguments, and a[0] always exists because the trimmed
            // line is not empty.
            string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a[0] == "quit") break;
            // A missing argument or an unparsable number throws inside Do; it is printed after "?"
            // and the loop goes on.
            try { Do(a); }
            catch (Exception e) { Console.WriteLine("? " + e.Message); }
            PrintErrors();
        }
    }

    static void Do(string[] a)
    {
        switch (a[0])
        {
            case "wait":
                EngineHost.Run(Num(a[1]));
                // Printed only when the game has changed the time scale, for example while paused.
                if (Time.timeScale != 1f) Console.WriteLine("(timeScale " + Time.timeScale.ToString(CultureInfo.InvariantCulture) + ")");
                break;
            case "tap":
                if (Find(a[1]) is GameObject t)
                {
                    if (!EventSystem.Tap(t)) Console.WriteLine("nothing received the tap on " + a[1]);
                    EngineHost.Step();
                }
                break;
            case "drag":
                if (Find(a[1]) is GameObject d)
                {
                    // Coordinates are taken in pairs and a trailing odd number is dropped: "drag P
                    // 1 2 3" gives a.Length 5 and one point (1, 2).
                    var pts = new Vector2[(a.Length - 2) / 2];
                    for (int i = 0; i < pts.Length; i++) pts[i] = new Vector2(Num(a[2 + 2 * i]), Num(a[3 + 2 * i]));
                    // a few frames at each point, so the game moves while the pointer is held
                    if (!EventSystem.Drag(d, pts, () => EngineHost.Run(0.1f))) Console.WriteLine("nothing received the drag on " + a[1]);
                    EngineHost.Step();
                }
                break;
            case "show":
                // With a path, only that object's subtree is printed; without one, every active
                // scene root is printed.
                if (a.Length > 1) { if (Find(a[1]) is GameObject s) Show(s.transform, 0); }
                else foreach (GameObject r in EngineHost.Roots) if (r.activeSelf) Show(r.transform, 0);
                break;
            case "prefs":
                string f = PlayerPrefs.FilePath;
                Console.WriteLine(File.Exists(f) ? File.ReadAllText(f).TrimEnd() : "(no saved prefs at " + f + ")");
                break;
            case "background": EngineHost.SetFocus(false); break;
            case "foreground": EngineHost.SetFocus(true); break;
            default: Console.WriteLine("? commands: wait S, tap PATH, drag PATH X Y [X Y ...], show [PATH], prefs, background, foreground, quit"); break;
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any system locale.
    /// </summary>
    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static GameObject Find(string path)
    {
        // GameObject.Find finds only active objects. A null result prints a note here and fails
        // the "is GameObject" tests in Do.
        GameObject go = GameObject.Find(path);
        if (go == null) Console.WriteLine("no active object at " + path);
        return go;
    }

    // One line an active object: its name and what it shows.
    static void Show(Transform t, int depth)
    {
        // Two spaces of indent per depth level.
        var sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
        foreach (Component c in t.GetComponents<Component>())
        {
            // Newlines are escaped so each object stays on one output line.
            if (c is Text tx) sb.Append(" \"").Append(tx.text.Replace("\n", "\\n")).Append('"');
            else if (c is Button b) sb.Append(b.IsInteractable() ? " [button]" : " [button off]");
            else if (c is Image im)
            {
                sb.Append(" <").Append(im.sprite == null ? "none" : im.sprite.name).Append('>');
                // Shown only when not full: 0.333 prints as "fill 0.33".
                if (im.fillAmount != 1f) sb.Append(" fill ").Append(im.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
            }
        }
        // World position is printed only for non-UI objects.
        if (!(t is RectTransform)) sb.Append(" ").Append(Pos(t.position));
        Console.WriteLine(sb);
        // Inactive children are skipped together with their whole subtree.
        for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).gameObject.activeSelf) Show(t.GetChild(i), depth + 1);
    }

    static string Pos(Vector3 p)
    {
        // + 0.0 turns a rounded -0 into 0
        return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", Math.Round(p.x, 2) + 0.0, Math.Round(p.y, 2) + 0.0, Math.Round(p.z, 2) + 0.0);
    }

    // The exceptions the game threw since the last command (the full trace went to stderr).
    static void PrintErrors()
    {
        // Resumes from sErrors, so only errors added since the last call are printed.
        for (; sErrors < EngineHost.Errors.Count; sErrors++)
        {
            Exception e = EngineHost.Errors[sErrors];
            // Frame 0 is where the exception was thrown. With no frames or no method the location
            // is left out, and without debug info the file name and line come out empty or 0.
            var f = new System.Diagnostics.StackTrace(e, true).GetFrame(0);
            string at = f?.GetMethod() == null ? "" : " (at " + f.GetMethod().DeclaringType?.Name + "." + f.GetMethod().Name + ", " + Path.GetFileName(f.GetFileName()) + ":" + f.GetFileLineNumber() + ")";
            Console.WriteLine("! " + e.GetType().Name + ": " + e.Message + at);
        }
    }
}
