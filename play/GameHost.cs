/*
 * Drives the game from typed text commands. The constructor resets Engine, hooks
 * Application.quitting to clear Running, registers the two scene builders from Scenes, loads the
 * scene at index 0 and runs one frame. Execute splits each line on spaces and dispatches on the
 * first word, and only "wait" advances frames. Lookups go through Action, Find and Element, which
 * print a message and return null when nothing matches, so the null-conditional calls turn such a
 * command into a no-op. Show, ShowTree, ShowObject and Format print the scene's state, reading
 * component fields by reflection.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

/// <summary>
/// Does Unity's part for the scripts: registers the scenes, loads MainMenu, runs the frames and
/// passes on the commands typed by the player (see README).
/// </summary>
public class GameHost
{
    /// <summary>
    /// Built once per host; Input and Action both read its action asset.
    /// </summary>
    private readonly Scenes scenes;

    /// <summary>
    /// Cleared by the quit command or by Application.quitting; the wait loop checks it before every
    /// frame, so frames stop as soon as it turns false.
    /// </summary>
    public bool Running { get; private set; } = true;

    public InputActionAsset Input => scenes.input;

    public GameHost()
    {
        Engine.Reset();
        Application.quitting += () => Running = false;
        scenes = new Scenes();
        Engine.RegisterScene("MainMenu", scenes.BuildMainMenu);
        Engine.RegisterScene("Level1", scenes.BuildLevel1);
        // Both scenes are registered before LoadNow, which is given an index rather than a name.
        Engine.LoadNow(0);
        // The first frame runs before anything is shown, as in the engine
        Engine.Frame();
    }

    public void Execute(string line)
    {
        // RemoveEmptyEntries makes a run of spaces count as one separator, so "wait   3" gives
        // ["wait", "3"]; a blank line gives no words and returns at once.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // rest rejoins every word after the command with single spaces, so names containing spaces
        // still reach click, hover and show.
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "wait":
                // A missing count means one frame; "wait 30" runs up to 30 frames, and fewer if
                // Running turns false partway through.
                int frames = words.Length > 1 ? int.Parse(words[1]) : 1;
                for (int i = 0; i < frames && Running; i++) Engine.Frame();
                break;
            case "press":
                Action(words[1])?.Press();
                break;
            case "hold":
                // The vector needs both numbers: "hold Player/Move 1 0" passes (1, 0), while "hold
                // Player/Move 1" has only three words and passes Vector2.zero.
                Action(words[1])?.Hold(words.Length > 3 ? new Vector2(Number(words[2]), Number(words[3])) : Vector2.zero);
                break;
            case "release":
                Action(words[1])?.Release();
                break;
            case "mouse":
                Mouse.current.position.Set(new Vector2(Number(words[1]), Number(words[2])));
                break;
            case "click":
                Click(rest);
                break;
            case "hover":
                Element<VisualElement>(rest)?.SendEvent(new PointerEnterEvent());
                break;
            case "set":
                SetValue(words[1], Number(words[2]));
                break;
            case "send":
                Send(words);
                break;
            case "show":
                if (words.Length > 1) ShowObject(rest);
                else Show();
                break;
            case "quit":
                Running = false;
                break;
            default:
                Console.WriteLine($"unknown command: {words[0]}");
                break;
        }
    }

    /// <summary>
    /// Invariant culture keeps "0.5" meaning one half even where the locale uses a decimal comma.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private InputAction Action(string name)
    {
        InputAction action = scenes.input.FindAction(name);
        if (action == null) Console.WriteLine($"no action {name}");
        return action;
    }

    private static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) Console.WriteLine($"no object {name}");
        return go;
    }

    // Named elements of the UI Toolkit documents in the scene
    private static T Element<T>(string name, bool quiet = false) where T : VisualElement
    {
        // Searches every UIDocument and returns the first match; with FindObjectsSortMode.None the
        // order of documents is not fixed, so a name found in two documents may resolve to either.
        T element = UnityEngine.Object.FindObjectsByType<UIDocument>(FindObjectsSortMode.None)
            .Select(doc => doc.rootVisualElement.Q<T>(name)).FirstOrDefault(e => e != null);
        // quiet lets Click and SetValue try UI Toolkit first and fall back to a GameObject without
        // printing a miss that does not matter.
        if (element == null && !quiet) Console.WriteLine($"no element {name}");
        return element;
    }

    private static void Click(string name)
    {
        Button button = Element<Button>(name, true);
        if (button != null)
        {
            button.SendEvent(new ClickEvent());
            return;
        }
        // Otherwise every IPointerClickHandler on the object is called, each with its own new
        // event data; an object with no handlers does nothing.
        GameObject go = Find(name);
        if (go == null) return;
        foreach (IPointerClickHandler handler in go.GetComponents<IPointerClickHandler>())
            handler.OnPointerClick(new PointerEventData());
    }

    private static void SetValue(string name, float value)
    {
        UnityEngine.UIElements.Slider slider = Element<UnityEngine.UIElements.Slider>(name, true);
        if (slider != null)
        {
            slider.value = value;
            return;
        }
        GameObject go = Find(name);
        if (go == null) return;
        // The uGUI Slider is tried before TMP_Dropdown; a dropdown index is truncated, so "set X
        // 2.7" selects index 2.
        if (go.TryGetComponent(out UnityEngine.UI.Slider uiSlider)) uiSlider.value = value;
        else if (go.TryGetComponent(out TMPro.TMP_Dropdown dropdown)) dropdown.value = (int)value;
        else Console.WriteLine($"{name} has no slider or dropdown");
    }

    private static void Send(string[] words)
    {
        GameObject go = Find(words[1]);
        if (go == null) return;
        object arg = null;
        if (words.Length > 3)
        {
            // The argument's type comes from its text: "5" becomes int 5, "0.5" becomes float 0.5
            // because the int parse fails, and "left" stays a string; any words after the fourth
            // are ignored.
            if (int.TryParse(words[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) arg = i;
            else if (float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) arg = f;
            else arg = words[3];
        }
        // With only an object and a method name given, arg stays null and the method is sent a
        // null argument.
        go.SendMessage(words[2], arg);
    }

    private static void Show()
    {
        Console.WriteLine($"scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
        // Only root transforms start a walk and ShowTree recurses from them; this
        // FindObjectsByType overload leaves out inactive objects, and ShowTree leaves out inactive
        // children through activeSelf.
        foreach (Transform t in UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsSortMode.None).Where(t => t.parent == null))
            ShowTree(t, "");
        var shown = UnityEngine.Object.FindObjectsByType<UIDocument>(FindObjectsSortMode.None)
            .SelectMany(doc => doc.rootVisualElement.Descendants()).Where(e => e.name != "" && e.displayed).Select(e => e.name);
        Console.WriteLine("ui " + string.Join(" ", shown));
    }

    private static void ShowTree(Transform t, string indent)
    {
        // The cast to Vector2 drops z, so a position prints as (x, y).
        string line = $"{indent}{t.name} at {(Vector2)t.position}";
        if (t.TryGetComponent(out HealthManager health)) line += $" health {Format(health.CurrentHealth)}/{Format(health.MaxHealth)}";
        Console.WriteLine(line);
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf) ShowTree(child, indent + "  ");
        }
    }

    // The inspector's view: each component with its fields
    private static void ShowObject(string name)
    {
        GameObject go = Find(name);
        if (go == null) return;
        Console.WriteLine($"{go.name} tag {go.tag} layer {go.layer} active {go.activeSelf}");
        foreach (Component c in go.GetComponents<Component>())
        {
            Console.WriteLine(c.GetType().Name);
            // Walks from the concrete type up through its bases and stops at Component, Behaviour
            // or MonoBehaviour, so engine base classes add nothing; DeclaredOnly lists each field
            // once, under the type that declares it.
            for (Type type = c.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Skips [NonSerialized] fields and delegate-typed fields such as events, which
                    // are not shown as values.
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Auto-property backing fields are named like <Speed>k__BackingField;
                    // IndexOf('>') is 6, so Substring(1, 5) prints Speed.
                    string field = f.Name.StartsWith("<") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;
                    Console.WriteLine($"  {field} = {Format(f.GetValue(c))}");
                }
            }
        }
    }

    private static string Format(object value)
    {
        // Case order matters: null comes first, string before IEnumerable because a string is
        // enumerable, and IDictionary before IEnumerable so that dictionaries print as key: value
        // pairs.
        switch (value)
        {
            case null:
                return "null";
            case string s:
                return $"\"{s}\"";
            case UnityEngine.Object o:
                // Unity's == reports a destroyed object as null even though the reference is not
                // null, hence the separate text; components and GameObjects print by name only.
                return o == null ? "null (destroyed)" : o is Component || o is GameObject ? o.name : o.ToString();
            case float f:
                // Up to three decimals with trailing zeros dropped: 1.23456f prints 1.235 and 2f
                // prints 2.
                return f.ToString("0.###", CultureInfo.InvariantCulture);
            case IDictionary d:
                return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => $"{Format(k)}: {Format(d[k])}")) + "}";
            case IEnumerable e:
                return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
            default:
                return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
