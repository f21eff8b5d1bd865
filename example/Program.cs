// The example host: loads the first scene (or the one named as the argument), then runs the commands read from standard
// input on simulated time, one frame after each, printing notices as they appear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // UTF-8 output, so printed labels with non-ASCII letters come out intact.
        Console.OutputEncoding = Encoding.UTF8;
        // The first argument, if any, picks the scene; otherwise scene 0 is loaded.
        Host.Start(args.Length > 0 ? args[0] : null);
        string line;
        // Reading stops at end of input, on a quit command, or when the game asks to quit.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // With piped input each command is echoed, so the transcript shows every command just
            // before its output.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            if (!Host.Execute(line)) break;
        }
    }
}

public static class Host
{
    /// <summary>
    /// Objects already printed as notices. Each is printed once and stays listed while it exists,
    /// even if it is hidden and shown again.
    /// </summary>
    static readonly HashSet<GameObject> noticed = new HashSet<GameObject>();

    // Registers the scenes and loads the named one (a name or a build index; scene 0 when null).
    public static void Start(string scene = null)
    {
        // Scenes must be registered before any LoadScene call by index or name.
        Scenes.Register();
        if (scene == null) SceneManager.LoadScene(0);
        else if (int.TryParse(scene, out int index)) SceneManager.LoadScene(index);
        else SceneManager.LoadScene(scene);
        // One frame right after loading, so the scene's first notices print before any command
        // runs.
        Step();
    }

    // Runs one command line; false when the host should stop (quit, or the game quit).
    public static bool Execute(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # are skipped without running a frame.
        if (line == "" || line.StartsWith("#")) return true;
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        // The command is the first word and rest is everything after it, so "set
        // Canvas/PopupLogin/Email a b" gives "set" and "Canvas/PopupLogin/Email a b".
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        try
        {
            switch (command.ToLowerInvariant())
            {
                // quit ends at once, with no further frame.
                case "quit":
                    return false;
                case "wait":
                    // wait runs its own frames, so it returns without the Step at the end.
                    Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                    return !Engine.QuitRequested;
                case "show":
                    Engine.Print(Show(rest));
                    break;
                case "tap":
                    var target = Need(rest);
                    // When the path does not resolve, Need has already printed a message; nothing
                    // is run, but a frame still is.
                    if (target != null) Engine.Run(() => Engine.Tap(target));
                    break;
                case "set":
                    int cut = rest.IndexOf(' ');
                    var field = Need(cut < 0 ? rest : rest.Substring(0, cut));
                    // The path ends at the first space of rest and the value is the remainder, so
                    // in the example above Email is set to "a b".
                    if (field != null) Engine.Run(() => Set(field, cut < 0 ? "" : rest.Substring(cut + 1)));
                    break;
                case "key":
                    // The match is case-insensitive, so "escape" gives KeyCode.Escape. An unknown
                    // name throws and is printed by the catch.
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                    Engine.Run(() => Engine.Key(key));
                    break;
                case "swipe":
                    var parts = rest.Split(' ');
                    // The last two words are the offsets and everything before them is the path,
                    // which may contain spaces.
                    var from = Need(string.Join(" ", parts.Take(parts.Length - 2)));
                    if (from != null)
                        Engine.Run(() => Engine.Swipe(from, Float(parts[parts.Length - 2]), Float(parts[parts.Length - 1])));
                    break;
                case "scene":
                    Engine.Run(() =>
                    {
                        if (int.TryParse(rest, out int index)) SceneManager.LoadScene(index);
                        else SceneManager.LoadScene(rest);
                    });
                    break;
                // An unknown command prints the command list and returns without a frame.
                default:
                    Engine.Print("[host] commands: tap PATH, set PATH VALUE, key NAME, swipe PATH DX DY, wait SECONDS, show [PATH], scene NAME, quit");
                    return true;
            }
        }
        catch (Exception e)
        {
            // Any failure in parsing, or in the game code a command runs, is printed, and the
            // frame below still runs.
            Engine.Print("[error] " + e.GetType().Name + ": " + e.Message);
        }
        Step();
        return !Engine.QuitRequested;
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same whatever the machine's locale.
    /// </summary>
    static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static GameObject Need(string path)
    {
        var go = FindPath(path);
        if (go == null) Engine.Print("[host] no active object at " + path);
        return go;
    }

    static void Set(GameObject go, string value)
    {
        var input = go.GetComponent<InputField>();
        var slider = go.GetComponent<Slider>();
        var dropdown = go.GetComponent<Dropdown>();
        // Only the first component present is set, checked in the order input field, slider,
        // dropdown.
        if (input != null) input.text = value;
        else if (slider != null) slider.value = Float(value);
        else if (dropdown != null) dropdown.value = int.Parse(value);
        else Engine.Print("[host] no input field, slider or dropdown at " + go.name);
    }

    static void Step()
    {
        // One frame, then the notices that frame produced.
        Engine.Frame();
        Notices();
    }

    // Frames until that much simulated time has passed, printing notices as they appear.
    public static void Wait(float seconds)
    {
        // The small margin keeps float rounding from adding an extra frame once the target time is
        // reached; "wait 0" runs no frame.
        float end = Time.time + seconds - 1e-4f;
        while (Time.time < end && !Engine.QuitRequested) Step();
    }

    // Prints each board, fading text or achievement that has newly appeared on the notice canvases, and each offer
    // (a clone) put straight on the main canvas.
    static void Notices()
    {
        // Destroyed objects compare equal to null and are dropped from the set.
        noticed.RemoveWhere(go => go == null);
        foreach (var holder in new[] { "CanvasNoti", "CanvasOverLay", "CanvasOverLay/ContainFadeText", "Canvas" })
        {
            var parent = FindPath(holder);
            if (parent == null) continue;
            foreach (Transform child in parent.transform)
            {
                var go = child.gameObject;
                // ContainFadeText is scanned as a holder of its own, so it is not printed as a
                // child of CanvasOverLay.
                if (go.name == "ContainFadeText" || !go.activeInHierarchy || noticed.Contains(go)) continue;
                // On the main canvas only clones count, since its other children are the scene's
                // fixed objects.
                if (holder == "Canvas" && !go.name.EndsWith("(Clone)")) continue;
                noticed.Add(go);
                var texts = go.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t));
                // The non-empty texts under the object are joined by " | " with their line breaks
                // flattened.
                Engine.Print("[notice] " + string.Join(" | ", texts).Replace("\n", " "));
            }
        }
    }

    // An active object by its path: names joined by '/', "Name[k]" picking the k-th (from 0) active sibling of that name.
    public static GameObject FindPath(string path)
    {
        GameObject found = null;
        IEnumerable<GameObject> level = Engine.RootObjects();
        // Leading and trailing spaces and slashes are ignored.
        foreach (var part in path.Trim().Trim('/').Split('/'))
        {
            var m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
            string name = m.Success ? m.Groups[1].Value : part;
            // "Card[1]" gives the name "Card" and k = 1; a plain name means k = 0.
            int k = m.Success ? int.Parse(m.Groups[2].Value) : 0;
            // Each step filters on activeSelf starting from the roots, so a found object is active
            // along with all its ancestors. A k past the last match gives null.
            found = level.Where(go => go.activeSelf && go.name == name).ElementAtOrDefault(k);
            if (found == null) return null;
            level = Children(found);
        }
        return found;
    }

    static IEnumerable<GameObject> Children(GameObject go)
    {
        for (int i = 0; i < go.transform.childCount; i++) yield return go.transform.GetChild(i).gameObject;
    }

    // The active objects (all, or those under path), one a line: path, text, sprite name (unless a later sibling's image
    // lies over it, as the table's back cards over the opponents' hands), tint, button, field values, music playing.
    public static string Show(string path = null)
    {
        var text = new StringBuilder();
        if (string.IsNullOrWhiteSpace(path)) ShowLevel(Engine.RootObjects(), "", text);
        else
        {
            var go = FindPath(path);
            if (go == null) return "[host] no active object at " + path;
            var parent = go.transform.parent;
            // Only active siblings are compared, matching what ShowLevel passes.
            var siblings = (parent == null ? Engine.RootObjects() : Children(parent.gameObject)).Where(o => o.activeSelf).ToList();
            ShowObject(go, path.Trim().Trim('/'), Covered(siblings, siblings.IndexOf(go)), text);
        }
        // The trailing newline of the last line is dropped.
        return text.ToString().TrimEnd('\n');
    }

    static void ShowLevel(IEnumerable<GameObject> objects, string prefix, StringBuilder text)
    {
        var active = objects.Where(go => go.activeSelf).ToList();
        for (int i = 0; i < active.Count; i++)
        {
            var go = active[i];
            var same = active.Where(o => o.name == go.name).ToList();
            // Duplicate active sibling names get an index counted among active siblings, the same
            // numbering FindPath uses, so any printed path can be given back to tap, set or show.
            string name = same.Count > 1 ? go.name + "[" + same.IndexOf(go) + "]" : go.name;
            ShowObject(go, prefix + name, Covered(active, i), text);
        }
    }

    static bool Covered(List<GameObject> siblings, int index)
    {
        var p = siblings[index].transform.position;
        // Later siblings are drawn over earlier ones on a UI canvas, so only siblings after this
        // index can cover it. A match is an enabled Image within 0.01 on both x and y.
        return siblings.Skip(index + 1).Any(s =>
        {
            var image = s.GetComponent<Image>();
            var q = s.transform.position;
            return image != null && image.enabled && Math.Abs(q.x - p.x) < 0.01f && Math.Abs(q.y - p.y) < 0.01f;
        });
    }

    static void ShowObject(GameObject go, string path, bool covered, StringBuilder text)
    {
        text.Append(path);
        var label = go.GetComponent<Text>();
        // Line breaks are shown as \n so each object stays on one line.
        if (label != null && !string.IsNullOrEmpty(label.text)) text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
        var image = go.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null && !covered) text.Append(" <").Append(image.sprite.name).Append('>');
        // A non-white colour is reported even when the sprite name is hidden.
        if (image != null && image.color != Color.white) text.Append(" tint");
        var button = go.GetComponent<Button>();
        if (button != null && button.enabled) text.Append(" [button]");
        var input = go.GetComponent<InputField>();
        if (input != null) text.Append(" [input \"").Append(input.text).Append("\"]");
        var slider = go.GetComponent<Slider>();
        // The create-table stake slider at 1 prints " [slider 1 of 0..2]".
        if (slider != null) text.Append(" [slider ").Append(slider.value).Append(" of ").Append(slider.minValue).Append("..").Append(slider.maxValue).Append(']');
        var dropdown = go.GetComponent<Dropdown>();
        if (dropdown != null)
            text.Append(" [dropdown ").Append(dropdown.value).Append(": ").Append(string.Join(" | ", dropdown.options.Select(o => o.text))).Append(']');
        var audio = go.GetComponent<AudioSource>();
        if (audio != null && audio.isPlaying && audio.clip != null) text.Append(" [playing ").Append(audio.clip.name).Append(audio.loop ? ", loop]" : "]");
        text.Append('\n');
        // Children are listed right after their parent, with paths continuing from this one.
        ShowLevel(Children(go), path + "/", text);
    }
}
