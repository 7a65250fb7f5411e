// The engine's part at run time: passes typed commands on as input, runs the frames and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public partial class Game
{
    /// <summary>
    /// The hold and release commands treat these names as axes, matched ignoring case; any other
    /// name is a key.
    /// </summary>
    static readonly string[] axes = { "Horizontal", "Vertical", "Mouse ScrollWheel" };

    public const string Help = "Commands: click NAME | type name|comment TEXT | press KEY | hold KEY|mouse0|mouse1|AXIS [VALUE] | release KEY|AXIS | mouse X Y | wait SECONDS | show. Escape quits.";

    /// <summary>Runs one command line and returns what it prints.</summary>
    public string Execute(string line)
    {
        // Empty entries are dropped, so repeated spaces don't matter; rest rejoins the arguments
        // with single spaces.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0].ToLowerInvariant())
        {
            case "click":
                // Matched by exact, case-sensitive name among buttons active in the hierarchy, so
                // a hidden button counts as absent.
                var button = buttons.Keys.FirstOrDefault(b => b.name == rest && b.activeInHierarchy);
                if (button == null) return "no " + rest + " button on the screen\n";
                // Runs Start for behaviours made since the last frame, then the press with any
                // exception logged, then one frame.
                Engine.StartNew();
                Engine.Call(buttons[button]);
                Engine.Frame();
                return "";
            case "type" when words.Length > 1 && (words[1] == "name" || words[1] == "comment"):
                (words[1] == "name" ? nameField : commentField).text = string.Join(" ", words.Skip(2));
                return "";
            case "press" when words.Length > 1:
                // The key is held for exactly one frame, so GetKeyDown sees it during that frame
                // only. A key already held by hold gets no down and is released afterwards.
                Input.SetKey(rest.ToLowerInvariant(), true);
                Engine.Frame();
                Input.SetKey(rest.ToLowerInvariant(), false);
                return "";
            case "hold" when words.Length > 1:
            case "release" when words.Length > 1:
                bool hold = words[0].ToLowerInvariant() == "hold";
                // A trailing number counts as a value only when there are at least three words.
                // "hold Horizontal -1" sets that axis to -1, while "hold 5" holds a key named 5.
                // Without a number the value is 1.
                if (words.Length > 2 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) rest = string.Join(" ", words.Skip(1).SkipLast(1));
                else value = 1f;
                var axis = axes.FirstOrDefault(a => string.Equals(a, rest, StringComparison.OrdinalIgnoreCase));
                // Release always sets the axis back to 0, whatever value was given; keys ignore
                // the value.
                if (axis != null) Input.SetAxis(axis, hold ? value : 0f);
                else Input.SetKey(rest.ToLowerInvariant(), hold);
                return "";
            case "mouse" when words.Length == 3:
                // Screen pixels, parsed with the invariant culture, so the decimal mark is a dot.
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                return "";
            case "wait" when words.Length == 2:
                Wait(Number(words[1]));
                return "";
            case "show":
                return Show();
        }
        // Also reached by known commands whose when clause fails, such as press without a key.
        return "unknown command: " + line + "\n" + Help + "\n";
    }

    public void Wait(float seconds)
    {
        // Runs sixty frames a second, rounded: 0.5 gives 30 frames, while 0.005 or a negative time
        // gives none. It stops early once a quit has been asked for.
        for (int i = (int)Math.Round(seconds * 60); i > 0 && !Engine.quitRequested; i--) Engine.Frame();
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
    /// <summary>
    /// Formats with a fixed culture, so numbers print with a dot on any machine.
    /// </summary>
    static string F(FormattableString text) => text.ToString(CultureInfo.InvariantCulture);
    static string At(Vector3 p) => F($"({p.x:0.0}, {p.y:0.0}, {p.z:0.0})");
    static string OnMap(Vector3 p) => F($"({p.x:0.0}, {p.y:0.0})");
    static string OnOff(bool on) => on ? "on" : "off";

    public string Show()
    {
        var s = new StringBuilder(F($"--- {Time.time:0.00} s\nscreen:\n"));
        Dump(canvas.transform, 1, s);
        s.AppendLine("cursor: " + (Cursor.current?.name ?? "default"));
        // Lists only playing sources on active objects, each with its pitch when that differs from
        // 1.
        var sounds = Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<AudioSource>()).Where(a => a.isPlaying)
            .Select(a => a.clip.name + (a.pitch != 1f ? F($" (pitch {a.pitch:0.00})") : "")).ToArray();
        s.AppendLine("sounds: " + (sounds.Length > 0 ? string.Join(", ", sounds) : "none"));
        var profile = camera.GetComponent<PostProcessingBehaviour>().profile;
        s.AppendLine(F($"post-processing: color grading {OnOff(profile.colorGrading.enabled)} (green mix {profile.colorGrading.settings.channelMixer.green.y:0.00}), chromatic aberration {OnOff(profile.chromaticAberration.enabled)} ({profile.chromaticAberration.settings.intensity:0.00}), depth of field {OnOff(profile.depthOfField.enabled)}"));
        s.AppendLine(F($"camera {At(camera.transform.position)} zoom {camera.GetComponent<CameraFollow>().offset}"));
        var euler = player.transform.rotation.eulerAngles;
        var agent = player.GetComponent<NavMeshAgent>();
        // Flying means the Walkable bit (area 0) is out of the agent's mask; blinking means the
        // Hull renders with the ghost material.
        bool flying = (agent.areaMask & 1) == 0, blinking = player.transform.Find("Hull").GetComponent<Renderer>().sharedMaterial == ghost;
        // The first star's own flag stands for all three.
        bool stars = player.transform.Find("Stars").GetChild(0).gameObject.activeSelf;
        s.AppendLine(F($"cart {At(player.transform.position)} heading {euler.y:0} tilt {Mathf.DeltaAngle(0f, euler.z):0.0} {(flying ? "flying" : "driving")}")
            + (blinking ? " blinking" : "") + (stars ? " stars" : "") + (player.GetComponent<GunAnimations>().bulletBeam.isPlaying ? " shooting" : "")
            + F($" hats on head {manager.hatOnSombreros.Count} near sombreros {manager.nearSombreros.Count} ") + OnScreen(player.transform.position));
        foreach (var o in Engine.Objects.ToArray())
        {
            var parent = o.transform.parent;
            var look = o.GetComponent<Renderer>();
            // Lists only active top-level objects with an enabled Renderer, meaning those directly
            // under the scene root or, like copies, with no parent. The cart has its own line.
            if (o == player || !o.activeInHierarchy || look == null || !look.enabled || !(parent == null || parent == scene.transform)) continue;
            s.Append(o.name.Replace("(Clone)", ""));
            var hat = o.GetComponent<SombreroBehaviour>();
            if (hat != null)
            {
                var color = look.sharedMaterial.color;
                // Names only pure red (r 1, g 0) or pure green (r 0, g 1); any other colour adds
                // nothing.
                s.Append(color.r == 1 && color.g == 0 ? " red" : color.r == 0 && color.g == 1 ? " green" : "").Append(hat.isFlying ? " flying" : " walking").Append(" price " + hat.price);
            }
            s.Append(' ').Append(At(o.transform.position)).Append(' ').AppendLine(OnScreen(o.transform.position));
        }
        return s.ToString();
    }

    static string OnScreen(Vector3 position)
    {
        var p = Camera.main.WorldToScreenPoint(position);
        // A point behind the camera (z at most 0) or outside a 1280 by 720 screen counts as off
        // screen.
        return p.z <= 0 || p.x < 0 || p.x > 1280 || p.y < 0 || p.y > 720 ? "off screen" : F($"screen ({p.x:0}, {p.y:0})");
    }

    void Dump(Transform parent, int depth, StringBuilder s)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            var o = parent.GetChild(i).gameObject;
            // Uses the object's own active flag, so an inactive child is left out together with
            // everything under it.
            if (!o.activeSelf) continue;
            s.Append(' ', depth * 2).AppendLine(Describe(o));
            // Hearts and the minimap are not descended into, because Describe already summarises
            // their children.
            if (o.GetComponent<LifeDisplay>() == null && o.GetComponent<Minimap>() == null) Dump(o.transform, depth + 1, s);
        }
    }

    string Describe(GameObject o)
    {
        // Checked first, so a button always shows as its name in brackets.
        if (buttons.ContainsKey(o)) return "[" + o.name + "]";
        if (o.GetComponent<TMP_Text>() is TMP_Text label) return o.name + ": " + label.text;
        if (o.GetComponent<Text>() is Text text) return o.name + ": " + text.text;
        if (o.GetComponent<InputField>() is InputField field) return o.name + ": [" + field.text + "]";
        if (o.GetComponent<Slider>() is Slider slider) return F($"{o.name}: {slider.value:0.#}");
        var children = Enumerable.Range(0, o.transform.childCount).Select(o.transform.GetChild).Where(c => c.gameObject.activeSelf).ToArray();
        // The number of active hearts: seven hearts with two hidden shows as 5.
        if (o.GetComponent<LifeDisplay>() != null) return o.name + ": " + children.Length;
        if (o.GetComponent<Minimap>() is Minimap map)
            return o.name + ": " + string.Join(" ", children.Select(c => c == map.playerIcon ? F($"you {OnMap(c.localPosition)} facing {c.rotation.eulerAngles.z:0}") : "sombrero " + OnMap(c.localPosition)));
        return o.name;
    }
}
