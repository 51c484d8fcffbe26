/*
 * Turns one typed text line into an action on the running scenes and returns a text reply, where
 * an empty reply means the action went through. Register links the scene names to their builders
 * and clears the held joystick state, and Start runs it before loading Main. Execute strips
 * comments, splits the line into a command and up to two arguments, and passes them to Run. The
 * actions then advance time through Step, which sends the held steering direction before each
 * frame. Find, Screen, FindAll and Inspect walk the objects StandInPlayer reports and name each
 * one by its PathOf path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The player's side of the game: one typed command a line, as the table in DESIGN.md lists them.
/// </summary>
public static class Commands
{
    // The held joystick direction, sent to CharacterInputController every frame.
    private static Vector2? _steer;
    /// <summary>
    /// Cached lookup of the scene's controller, filled lazily by Joystick and cleared by Register.
    /// </summary>
    private static CharacterInputController _input;

    // The scene builders; also lets go of the joystick.
    public static void Register()
    {
        _steer = null;
        _input = null;
        StandInPlayer.RegisterScene("Main", MainScene.Build);
        StandInPlayer.RegisterScene("Game", GameScene.Build);
        StandInPlayer.RegisterScene("GameFirst", FirstGameScene.Build);
    }

    /// <summary>
    /// Register comes before LoadScene so that the name "Main" already has its builder when the
    /// scene is requested.
    /// </summary>
    public static void Start()
    {
        Register();
        SceneManager.LoadScene("Main");
        StandInPlayer.Frame();
        JuLiangUN.StandInNativeStart();
    }

    public static string Execute(string line)
    {
        // Everything from the first # on is dropped, so "click Canvas/startBtn # go" runs as
        // "click Canvas/startBtn". This also means no typed text can contain a #.
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        // The split is capped at three pieces, so the last piece keeps its inner spaces: "type
        // Name hello world" gives cmd "type", arg "Name" and rest "hello world". A blank or
        // comment-only line gives an empty reply and runs no frame.
        var a = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return "";
        try
        {
            return Run(a[0], a.Length > 1 ? a[1] : null, a.Length > 2 ? a[2] : null);
        }
        catch (Exception e)
        {
            // Any exception becomes a reply, so a bad number, an unknown key name or a missing
            // argument reports its full exception text and the session goes on.
            return "ERROR: " + e;
        }
    }

    private static string Run(string cmd, string arg, string rest)
    {
        string why;
        switch (cmd)
        {
            case "click":
                var go = Find(arg, out why);
                if (go == null) return why;
                var sel = go.GetComponent<Selectable>();
                // A Button fires its onClick listeners directly, while any other Selectable is
                // only selected. A disabled component or a non-interactable one is refused without
                // advancing a frame.
                if (sel == null) return arg + ": no Button or Selectable there";
                if (!sel.enabled || !sel.interactable) return arg + ": disabled";
                if (sel is Button b) b.onClick.Invoke(); else sel.Select();
                Step();
                return "";
            case "type":
                go = Find(arg, out why);
                if (go == null) return why;
                var input = go.GetComponent<InputField>();
                if (input == null) return arg + ": no InputField there";
                // A missing text gives an empty field, and onEndEdit fires as if the user had
                // finished typing.
                input.text = rest ?? "";
                input.onEndEdit.Invoke(input.text);
                Step();
                return "";
            case "key":
                // The key name is matched case-insensitively, so "key escape" sends
                // KeyCode.Escape. Only a key-up is sent.
                StandInPlayer.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                Step();
                return "";
            case "wait":
                // Seconds become whole frames: a wait of 1.5 runs 1.5 / FrameTime frames, rounded
                // to the nearest. A wait shorter than half a frame runs none.
                int frames = Mathf.RoundToInt(float.Parse(arg, CultureInfo.InvariantCulture) / StandInPlayer.FrameTime);
                for (int i = 0; i < frames; i++) Step();
                return "";
            case "press":
                if (Joystick() == null) return "no joystick in this scene";
                // The move begins before the touch does, and one frame follows.
                _input.MoveBegin();
                _input.TouchBegin();
                Step();
                return "";
            case "release":
                // The held direction is dropped before the joystick check, so it is cleared even
                // in a scene without a controller.
                _steer = null;
                if (Joystick() == null) return "no joystick in this scene";
                _input.TouchEnd();
                Step();
                return "";
            case "steer":
                if (Joystick() == null) return "no joystick in this scene";
                // Both numbers are needed. A missing second one throws and comes back as an ERROR
                // reply. The direction is kept and sent again on every Step until a release.
                _steer = new Vector2(float.Parse(arg, CultureInfo.InvariantCulture), float.Parse(rest, CultureInfo.InvariantCulture));
                Step();
                return "";
            case "focus":
                // Only the exact word "on" counts as on. Focus and reachability change without
                // running a frame.
                StandInPlayer.SendFocus(arg == "on");
                return "";
            case "net":
                StandInPlayer.SetReachable(arg == "on");
                return "";
            case "screen": return Screen();
            case "find": return FindAll(arg ?? "");
            case "inspect":
                go = Find(arg, out why, true);
                return go == null ? why : Inspect(go);
            // Gives an empty reply and takes no action here.
            case "quit": return "";
        }
        return "unknown command: " + cmd;
    }

    // One frame; a held joystick direction is sent first, as the joystick does every frame.
    private static void Step()
    {
        if (_steer.HasValue && Joystick() != null) _input.Move(_steer.Value);
        StandInPlayer.Frame();
    }

    private static CharacterInputController Joystick()
    {
        // A destroyed Unity object compares equal to null, so after a scene change the cached
        // controller is looked up again. When no controller exists, the search repeats on each
        // call.
        if (_input == null) _input = UnityEngine.Object.FindObjectOfType<CharacterInputController>();
        return _input;
    }

    public static string PathOf(Transform t)
    {
        string p = t.name;
        // Names are joined from the leaf up to the root, as in "Canvas/MainMenu/startBtn".
        for (t = t.parent; t != null; t = t.parent) p = t.name + "/" + p;
        return p;
    }

    // A full path or a unique tail of one, among active objects (or a unique inactive one, if asked).
    public static GameObject Find(string path, out string why, bool inactiveToo = false)
    {
        why = null;
        if (string.IsNullOrEmpty(path)) { why = "a path is needed"; return null; }
        var active = new List<GameObject>();
        var inactive = new List<GameObject>();
        foreach (var go in StandInPlayer.AllObjects())
        {
            string p = PathOf(go.transform);
            // A tail must start at a name boundary: "startBtn" matches "Canvas/MainMenu/startBtn",
            // but "Btn" does not.
            if (p != path && !p.EndsWith("/" + path)) continue;
            (go.activeInHierarchy ? active : inactive).Add(go);
        }
        if (active.Count == 1) return active[0];
        // An inactive object is returned only when it is asked for, no active object matches and
        // exactly one inactive one does.
        if (active.Count == 0 && inactive.Count == 1 && inactiveToo) return inactive[0];
        if (active.Count > 1)
        {
            why = path + ": " + active.Count + " active objects match:";
            foreach (var go in active) why += "\n  " + PathOf(go.transform);
        }
        else why = path + (inactive.Count > 0 ? ": not active" : ": no such object");
        return null;
    }

    private static string Screen()
    {
        var sb = new StringBuilder("== screen ==");
        foreach (var go in StandInPlayer.AllObjects())
        {
            // Only active objects under a CanvasScaler are listed, which covers the UI and leaves
            // out the world objects.
            if (!go.activeInHierarchy || go.GetComponentInParent<CanvasScaler>() == null) continue;
            string line = null;
            var g = go.GetComponent<Graphic>();
            // Graphics that are disabled or fully transparent are skipped, so texts faded to alpha
            // 0 stay off the listing. An empty Text adds no line.
            if (g != null && g.enabled && g.color.a > 0)
            {
                if (g is Text t) line = t.text.Length > 0 ? "\"" + t.text + "\"" : null;
                else if (g is Image img)
                    line = (img.sprite != null ? "(" + img.sprite.name + ")" : "(image)") + (img.fillAmount < 1 ? " fill " + img.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "");
                else if (g is RawImage raw) line = raw.texture != null ? "(" + raw.texture.name + ")" : "(raw image)";
            }
            var input = go.GetComponent<InputField>();
            // An InputField's text replaces whatever its own graphic contributed.
            if (input != null) line = "\"" + input.text + "\" [input]";
            var b = go.GetComponent<Button>();
            // A button with no visible graphic line still gets listed, and the leading space it
            // leaves is trimmed when the line is appended.
            if (b != null) line = (line ?? "") + (b.enabled ? " [button]" : " [button, off]");
            if (line != null) sb.Append('\n').Append(PathOf(go.transform)).Append(' ').Append(line.TrimStart());
        }
        var sounds = new List<string>();
        // A source with no clip set is reported as a one-shot.
        foreach (var s in StandInPlayer.Playing()) sounds.Add((s.clip != null ? s.clip.name : "a one-shot") + (s.loop ? " (loop)" : ""));
        sb.Append("\nsounds: ").Append(sounds.Count > 0 ? string.Join(", ", sounds) : "none");
        return sb.ToString();
    }

    private static string FindAll(string name)
    {
        var sb = new StringBuilder();
        foreach (var go in StandInPlayer.AllObjects())
            if (go.activeInHierarchy && go.name.Contains(name))
                sb.Append(PathOf(go.transform)).Append(' ').Append(Vec(go.transform.position))
                    .Append(" angles ").Append(Vec(go.transform.eulerAngles)).Append('\n');
        // The match is a substring test on the object's own name, and an empty name matches every
        // active object. TrimEnd drops the final newline.
        return sb.Length > 0 ? sb.ToString().TrimEnd() : "nothing active named like " + name;
    }

    private static string Vec(Vector3 v)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", v.x, v.y, v.z);
    }

    // The project's scripts with their serialized fields, as the inspector lists them.
    private static string Inspect(GameObject go)
    {
        var sb = new StringBuilder(PathOf(go.transform)).Append(go.activeInHierarchy ? "" : " (inactive)");
        foreach (var c in go.GetComponents<Component>())
        {
            var type = c.GetType();
            sb.Append("\n").Append(type.Name);
            // Walks up the class chain and stops at the first type from UnityEngine's own
            // assembly, so only the project's fields are listed. DeclaredOnly keeps each field
            // from being listed once per level. Built-in components show only their type name.
            for (var tp = type; tp != null && tp.Assembly != typeof(GameObject).Assembly; tp = tp.BaseType)
                foreach (var f in tp.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        sb.Append("\n  ").Append(f.Name).Append(": ").Append(Show(f.GetValue(c)));
        }
        return sb.ToString();
    }

    private static string Show(object v)
    {
        // Unity objects are tested before plain null because a destroyed one is not a null
        // reference but still compares equal to null. Both cases print "None".
        if (v is UnityEngine.Object o) return o == null ? "None" : o.name;
        if (v == null) return "None";
        if (v is Vector3 v3) return Vec(v3);
        if (v is string s) return "\"" + s + "\"";
        // Dictionaries show only their size, while lists and arrays show their size and each
        // element, formatted through Show again.
        if (v is IDictionary d) return d.Count + " entries";
        if (v is IList list)
        {
            var names = new List<string>();
            foreach (var x in list) names.Add(Show(x));
            return list.Count + " [" + string.Join(", ", names) + "]";
        }
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }
}
