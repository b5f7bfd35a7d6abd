// The player's hands and the renderer's eyes: runs one typed line against the scene (clicks, pointer, text,
// keys, drags, waits) and tells what changed on screen since the last line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Firebase;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns one typed command into simulated input on scene objects and reports what changed on screen
/// afterwards. Do splits the line into words and passes them to Act. Act resolves the NAME through
/// Find and dispatches on the first word: pointer moves, clicks, text entry, dropdowns, sliders,
/// drags, key presses, waits or account confirmation. Do then lets the engine loop run for settle
/// seconds and appends Look's report. Look keeps a snapshot of active objects, parents, display
/// names and rounded poses in four dictionaries, replaced on every call, so each report covers only
/// changes since the previous Look. Point and Drag keep pointer state in pointed and over, so enter
/// and exit callbacks pair up across commands.
/// </summary>
public class Player
{
    /// <summary>Seconds the loop runs after each line before the screen is read.</summary>
    public float settle = 0.25f;
    /// <summary>
    /// Object the simulated pointer is currently over. Point fires PointerExit on it before moving
    /// on, and click re-points only when the target differs, so repeated clicks on one object send
    /// no extra enter events.
    /// </summary>
    GameObject pointed;
    /// <summary>
    /// Maps a dragged object to the target it was last reported as entering. A later drag can then
    /// send OnTriggerExit2D to the old target before entering a new one, and never sends a second
    /// enter for the same pair.
    /// </summary>
    readonly Dictionary<GameObject, GameObject> over = new();
    /// <summary>
    /// Active objects and their State text as of the last Look. Keys missing from the next snapshot
    /// are reported as hidden.
    /// </summary>
    Dictionary<GameObject, string> screen = new();
    /// <summary>
    /// Parent transform of each object at the last Look, null for roots. Look uses it to collapse
    /// hidden subtrees into their topmost hidden object and to detect reparenting.
    /// </summary>
    Dictionary<GameObject, Transform> places = new();
    /// <summary>
    /// Display names from the last Look, so a hidden object is reported under the label it had
    /// while it was visible.
    /// </summary>
    Dictionary<GameObject, string> labels = new();
    /// <summary>
    /// Rounded pose strings from the last Look; only the parts that differ from these are reported
    /// as moves.
    /// </summary>
    Dictionary<GameObject, string[]> poses = new();

    /// <summary>
    /// Command grammar returned when a line cannot be dispatched. Any NAME may carry a #N suffix,
    /// as resolved by Find.
    /// </summary>
    public const string Help = "click NAME | point NAME | type NAME TEXT | choose NAME INDEX | slide NAME VALUE | key KEY... | " +
        "drag NAME TARGET | drag NAME DX DY | wait SECONDS | confirm EMAIL";

    /// <summary>Runs one line, lets the loop run, and returns what changed on screen.</summary>
    public string Do(string line)
    {
        // Empty entries are removed, so runs of spaces still separate single words. The free text
        // for type is taken later from the trimmed line rather than from these words.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line runs nothing, lets no frames pass and returns an empty report.
        if (w.Length == 0) return "";
        string note = null;
        try
        {
            // Act returns an optional note; null means the command has nothing to say beyond the
            // screen diff.
            note = Act(w, line.Trim());
        }
        catch (Exception e)
        {
            // Any failure here is logged, and the line still goes on to the settle and the look,
            // so the session continues. Failures include a missing argument, a number Num cannot
            // parse, or a NAME without the expected component.
            Debug.LogException(e);
        }
        // wait has already run the loop for its own duration, so it skips the extra settle. Every
        // other command gives the scene settle seconds to react before it is read.
        if (w[0] != "wait") EngineHost.Run(settle);
        // The note, if any, comes first on its own line. Look's diff follows, and that call also
        // becomes the new baseline.
        return (note == null ? "" : note + "\n") + Look();
    }

    string Act(string[] w, string line)
    {
        // Resolves the word at index i as an object name, or gives null when the line is too
        // short. It is used for both the acted-on object and a drag target.
        GameObject Target(int i) => w.Length > i ? Find(w[i]) : null;
        var go = Target(1);
        // wait, key and confirm need no object, so they are handled before the on-screen check.
        // wait 1.5 runs the loop for one and a half seconds.
        if (w[0] == "wait") { EngineHost.Run(Num(w[1])); return null; }
        // Key names parse case-insensitively against KeyCode, so key return space presses both
        // keys in one call. An unknown key name throws, and Do logs it.
        if (w[0] == "key") { EngineHost.Press(w.Skip(1).Select(k => Enum.Parse<KeyCode>(k, true)).ToArray()); return null; }
        // The second word is passed to FirebaseServer as the address, and the note says whether an
        // account matched.
        if (w[0] == "confirm") return FirebaseServer.ConfirmEmail(w[1]) ? "e-mail confirmado: " + w[1] : "não há conta com " + w[1];
        // An unknown or inactive object gives a not-on-screen note naming it. A command with no
        // name at all gets the help text instead.
        if (go == null || !go.activeInHierarchy) return w.Length > 1 ? "não está no ecrã: " + w[1] : Help;
        switch (w[0])
        {
            case "point":
                Point(go);
                return null;
            case "click":
                // A click implies pointing first, so the object's PointerEnter entries run as they
                // would for a real mouse.
                if (pointed != go) Point(go);
                // Num frame, as mensagens do rato vêm antes do Update do EventSystem (botões, triggers).
                if (Hit(go)) go.SendMessage("OnMouseUpAsButton");
                // The PointerClick data carries the pointer position that Point has just set on
                // the object.
                var pointer = new PointerEventData { position = UnityEngine.Input.mousePosition };
                // The first non-interactable Selectable ends the click with a disabled note. That
                // happens before the input field is selected and before any trigger entries run.
                foreach (var s in go.GetComponents<Selectable>())
                {
                    if (!s.interactable) return "desativado: " + w[1];
                    if (s is Button b) b.onClick.Invoke();
                    // Flipping isOn runs the Toggle's value-changed listeners, as a real click
                    // would.
                    if (s is Toggle t) t.isOn = !t.isOn;
                }
                // Selecting an input field gives it focus, which State then shows.
                go.GetComponent<TMP_InputField>()?.Select();
                // The triggers list is copied, so a callback that edits the list does not break
                // this enumeration.
                foreach (var entry in go.GetComponents<EventTrigger>().SelectMany(t => t.triggers.ToList()))
                    if (entry.eventID == EventTriggerType.PointerClick) entry.callback.Invoke(pointer);
                return null;
            case "type":
                var field = go.GetComponent<TMP_InputField>();
                field.Select();
                // The text is everything after the second word of the trimmed line, inner spaces
                // included, so type LoginEmail a b sets the text to a b. type NAME with nothing
                // after it clears the field.
                field.text = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(2) ?? "";
                return null;
            case "choose":
                var dropdown = go.GetComponent<TMP_Dropdown>();
                if (!dropdown.interactable) return "desativado: " + w[1];
                // The index is parsed as a float and truncated, so choose CityDropdown 2.7 selects
                // option 2.
                dropdown.value = (int)Num(w[2]);
                return null;
            case "slide":
                // The slider value is set directly, without checking interactable.
                go.GetComponent<Slider>().value = Num(w[2]);
                return null;
            case "drag":
                // There are three drag forms. With an offset and IDragHandler components, one
                // OnDrag with that delta goes to each handler. With an offset and no handlers, it
                // becomes a mouse drag to the shifted position. With a named target, the object is
                // dragged onto that target's position.
                var handlers = go.GetComponents<IDragHandler>();
                if (w.Length == 4 && handlers.Length > 0)
                {
                    foreach (var h in handlers) h.OnDrag(new PointerEventData { delta = new Vector2(Num(w[2]), Num(w[3])) });
                }
                else if (w.Length == 4) Drag(go, null, go.transform.position + new Vector3(Num(w[2]), Num(w[3])));
                else if (Target(2) is not { activeInHierarchy: true }) return "não está no ecrã: " + w[2];
                else Drag(go, Target(2), Target(2).transform.position);
                return null;
        }
        // An unknown command word returns the help text.
        return Help;
    }

    /// <summary>
    /// Invariant culture makes the dot the decimal separator on every machine, so wait 0,5 fails to
    /// parse and is logged.
    /// </summary>
    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Moves the pointer onto an object: exit entries of the last one, then enter entries of this one.</summary>
    void Point(GameObject go)
    {
        // Exit entries of the previous object run while the pointer is still at its old position.
        // A destroyed previous object tests false and is skipped.
        if (pointed) Fire(pointed, EventTriggerType.PointerExit);
        pointed = go;
        // The pointer is placed at the object's world position, which Fire and later clicks read.
        UnityEngine.Input.mousePosition = go.transform.position;
        Fire(go, EventTriggerType.PointerEnter);
    }

    static void Fire(GameObject go, EventTriggerType type)
    {
        // Each matching entry gets a fresh PointerEventData holding the current pointer position.
        foreach (var entry in go.GetComponents<EventTrigger>().SelectMany(t => t.triggers.ToList()))
            if (entry.eventID == type) entry.callback.Invoke(new PointerEventData { position = UnityEngine.Input.mousePosition });
    }

    /// <summary>Mouse messages go, as Unity's raycast sends them, only to an object with an enabled 2D collider.</summary>
    static bool Hit(GameObject go) => go.GetComponents<Collider2D>().Any(c => c.enabled);

    /// <summary>Mouse down on the object, moved to a point over the target's collider (none: empty space), up.</summary>
    void Drag(GameObject go, GameObject target, Vector3 to)
    {
        UnityEngine.Input.mousePosition = to; // with no collider the pointer still ends there
        // Without an enabled 2D collider, Hit is false and no mouse messages are sent; the drag
        // only moves the pointer.
        if (!Hit(go)) return;
        // The press happens at the object's own position. One frame then passes so OnMouseDown
        // handlers run before the move.
        UnityEngine.Input.mousePosition = go.transform.position;
        go.SendMessage("OnMouseDown");
        EngineHost.Frame();
        UnityEngine.Input.mousePosition = to;
        go.SendMessage("OnMouseDrag");
        // Dragging onto a different target, or onto empty space, first ends the overlap recorded
        // by an earlier drag. A destroyed old target gets no exit message.
        if (over.TryGetValue(go, out var old) && old != target)
        {
            if (old) go.SendMessage("OnTriggerExit2D", old.GetComponent<Collider2D>());
            over.Remove(go);
        }
        // Enter is sent once per object and target pair, so a repeat drag onto the same target
        // sends nothing new.
        if (target != null && !over.ContainsKey(go))
        {
            go.SendMessage("OnTriggerEnter2D", target.GetComponent<Collider2D>());
            over[go] = target;
        }
        // A second frame lets the drag take effect before the release.
        EngineHost.Frame();
        go.SendMessage("OnMouseUp");
        // Solto longe do alvo (voltou ao lugar), deixa de estar por cima do seu collider.
        if (target != null && go && Vector3.Dot(go.transform.position - to, go.transform.position - to) > 1)
        {
            // The dot product is the squared distance, so a value above 1 means more than one unit
            // from the drop point, for example an object snapped 300 units back. The overlap is
            // then ended and forgotten.
            go.SendMessage("OnTriggerExit2D", target.GetComponent<Collider2D>());
            over.Remove(go);
        }
    }

    /// <summary>An object by name among the scene's objects: NAME#N is the Nth of that name, else the first on screen.</summary>
    public static GameObject Find(string name)
    {
        // Only a # after the first character marks an index, so a name starting with # is looked
        // up whole.
        int hash = name.LastIndexOf('#');
        var all = EngineHost.SceneObjects.Where(o => o.name == (hash > 0 ? name[..hash] : name)).ToList();
        // Key#2 is the second object named Key in SceneObjects order, active or not. Key#0, a
        // count past the end or a non-number gives null.
        if (hash > 0) return int.TryParse(name[(hash + 1)..], out int n) && n >= 1 && n <= all.Count ? all[n - 1] : null;
        // Without an index, the first active match wins. The first inactive match is the fallback,
        // so Act can report it as not on screen.
        return all.FirstOrDefault(o => o.activeInHierarchy) ?? all.FirstOrDefault();
    }

    /// <summary>What is on screen now against the last look: objects shown (+) and hidden (-), texts, states and moves changed (~).</summary>
    public string Look()
    {
        var now = new Dictionary<GameObject, string>();
        var names = new Dictionary<GameObject, string>();
        // Repeated names get #1, #2 and so on in SceneObjects order, inactive objects included.
        // This is the numbering Find resolves, so a reported name can be typed back.
        foreach (var group in EngineHost.SceneObjects.GroupBy(o => o.name))
        {
            int n = 0;
            foreach (var o in group) names[o] = group.Count() > 1 ? o.name + "#" + ++n : o.name;
        }
        // Only objects active in the hierarchy count as on screen.
        foreach (var o in EngineHost.SceneObjects)
            if (o.activeInHierarchy) now[o] = State(o);
        var sb = new StringBuilder();
        var gone = screen.Keys.Where(o => !now.ContainsKey(o)).ToHashSet();
        foreach (var o in gone)
            if (places[o] is null || !gone.Contains(places[o].gameObject)) sb.Append("- ").AppendLine(labels[o]);
        foreach (var (o, state) in now)
        {
            bool isNew = !screen.TryGetValue(o, out var before);
            // A newly shown object gets a + line only if it is a root or its parent was already on
            // screen. Children appearing with their parent print as indented lines, and only when
            // they have state.
            if (isNew && (o.transform.parent == null || screen.ContainsKey(o.transform.parent.gameObject)))
                sb.Append("+ ").Append(names[o]).AppendLine(state == "" ? "" : ": " + state);
            else if (isNew ? state != "" : before != state)
                sb.Append(isNew ? "  " : "~ ").Append(names[o]).Append(": ").AppendLine(state == "" ? "(vazio)" : state);
            // Only the pose parts that differ are listed, for example just the new position when
            // scale and rotation stayed the same. Objects first seen in this look have no old pose
            // and report none.
            if (poses.TryGetValue(o, out var was) && Pose(o).Except(was).ToList() is { Count: > 0 } moved)
                sb.Append("~ ").Append(names[o]).Append(": ").AppendLine(string.Join(" ", moved));
        }
        // Objects seen before whose parent Transform reference changed are reported with the
        // display name of their new parent.
        foreach (var o in now.Keys.Where(o => screen.ContainsKey(o) && places.GetValueOrDefault(o) != o.transform.parent))
            sb.Append("~ ").Append(names[o]).Append(": em ").AppendLine(names.GetValueOrDefault(o.transform.parent.gameObject));
        // All four baselines are replaced together, so the next Look compares against exactly this
        // screen.
        screen = now;
        places = now.Keys.ToDictionary(o => o, o => o.transform.parent);
        labels = names;
        poses = now.Keys.ToDictionary(o => o, Pose);
        return sb.ToString();
    }

    /// <summary>Local position, scale and rotation, rounded as a player could tell them apart.</summary>
    static string[] Pose(GameObject o)
    {
        var t = o.transform;
        // Position rounds to whole units and rotation to whole degrees, so small jitter is not
        // reported. A z angle of 359.6 rounds to 360, and the modulo prints 0°; scale keeps two
        // decimals.
        return new[] { $"posição ({(int)MathF.Round(t.localPosition.x)}, {(int)MathF.Round(t.localPosition.y)})",
            FormattableString.Invariant($"escala ({t.localScale.x:0.##}, {t.localScale.y:0.##})"), $"rotação {(int)MathF.Round(t.localRotation.eulerAngles.z) % 360}°" };
    }

    /// <summary>
    /// Alpha is left out, so a transparent white graphic still counts as white.
    /// </summary>
    static string ColorHex(Color32 c) => $"{c.r:X2}{c.g:X2}{c.b:X2}";

    static string State(GameObject o)
    {
        var parts = new List<string>();
        // Each component adds its own fragments in component order, and one component can add
        // several. A disabled Toggle, for example, adds its on or off word and then the disabled
        // mark.
        foreach (var c in o.GetComponents<Component>())
        {
            // Rich-text tags are stripped except sprite tags, so <b>Hi</b> reads as Hi.
            if (c is TMP_Text t && !string.IsNullOrEmpty(t.text)) parts.Add("\"" + Regex.Replace(t.text, "<(?!sprite)[^>]*>", "") + "\"");
            if (c is TMP_InputField f) parts.Add("[" + f.text + "]" + (f.isFocused ? " (foco)" : ""));
            if (c is Image i && i.sprite) parts.Add("imagem " + i.sprite.name);
            // A Graphic tinted anything other than white shows its RGB in hex; pure red gives
            // FF0000.
            if (c is Graphic k && ColorHex(k.color) != "FFFFFF") parts.Add("cor #" + ColorHex(k.color));
            // Only a partial fill is shown, rounded to two decimals, so 0.333 prints as 0.33.
            if (c is Image m && m.fillAmount < 1) parts.Add("preenchida " + m.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
            if (c is Button) parts.Add("botão");
            if (c is Toggle g) parts.Add(g.isOn ? "(ligado)" : "(desligado)");
            if (c is Slider s) parts.Add("valor " + s.value.ToString(CultureInfo.InvariantCulture));
            if (c is Selectable sel && !sel.interactable) parts.Add("(desativado)");
            if (c is AudioSource a && a.isPlaying && a.clip) parts.Add("♪ " + a.clip.name);
        }
        // An empty string means there is nothing to show, which Look treats as no state.
        return string.Join(" ", parts);
    }
}
