/*
 * Runs the game from text commands. Main registers the scenes and shows the splash scene, then
 * hands each standard-input line to Execute until input ends or quit returns false. Execute splits
 * the line into words. wait and screen act at once, while click, set, call and shot first find
 * their object and check or parse their values into an Action, which is then given to Host.Frame.
 * Errors of the kinds Execute catches are written to the output, and reading goes on.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Security;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: loads the splash scene, then reads commands from standard input, one a line, and runs a
/// frame after each (see README).
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Execute(line, Console.Out)) break;
    }

    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene(LoadLvls.SplashLevelName);
        // Runs one frame so the splash scene requested above is loaded before the first command is
        // read.
        Host.Frame();
    }

    /// <summary>Runs one command; false for quit.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        var words = Split(line);
        if (words.Length == 0) return true;
        try
        {
            switch (words[0])
            {
                case "quit": return false;
                case "wait": Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); return true;
                case "screen": foreach (var l in Host.ScreenText()) output.WriteLine(l); return true;
                // Click, Set, Call and Shot are evaluated before Host.Frame is entered, so a
                // missing object or a bad value throws here and no frame runs for that command.
                case "click": Host.Frame(Click(Object(words[1]))); break;
                case "set": Host.Frame(Set(Object(words[1]), words[2])); break;
                case "call": Host.Frame(Call(Object(words[1]), words[2], words.Length > 3 ? words[3] : null)); break;
                case "shot": Host.Frame(Shot(words.Skip(1))); break;
                default: output.WriteLine("Unknown command: " + words[0]); break;
            }
        }
        catch (Exception ex) when (ex is ArgumentException || ex is IndexOutOfRangeException || ex is FormatException || ex is MissingMemberException)
        {
            // Only these kinds are reported. They include ArgumentOutOfRangeException from a call
            // target with no dot and IndexOutOfRangeException from a missing word; any other
            // exception leaves Main.
            output.WriteLine(ex.Message);
        }
        return true;
    }

    static string[] Split(string line)
    {
        var parts = line.Split('"');
        // Parts at odd indexes lay between quotes and stay whole, while the rest split on spaces:
        // set Name "Ann Lee" gives set, Name and Ann Lee, and text after an unmatched quote
        // becomes one word.
        return parts.SelectMany((p, i) => i % 2 == 1 ? new[] { p } : p.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();
    }

    static GameObject Object(string path)
    {
        return Host.Find(path) ?? throw new ArgumentException("No object at " + path);
    }

    static Action Click(GameObject go)
    {
        if (!go.activeInHierarchy) throw new ArgumentException(go.name + " is not shown");
        if (ExecuteEvents.GetClickHandler(go) == null) throw new ArgumentException(go.name + " cannot be clicked");
        return () => ExecuteEvents.Click(go);
    }

    static Action Set(GameObject go, string value)
    {
        // Only the first component of each kind counts, and an input field wins over a dropdown,
        // then a slider, then a toggle.
        var input = go.GetComponents<InputField>().FirstOrDefault();
        var dropdown = go.GetComponents<Dropdown>().FirstOrDefault();
        var slider = go.GetComponents<Slider>().FirstOrDefault();
        var toggle = go.GetComponents<Toggle>().FirstOrDefault();
        if (input != null) return () => input.Type(value);
        // A number picks the option by index; any other text picks the first option with that
        // label, or -1 when no option has it.
        if (dropdown != null) return () => dropdown.value = int.TryParse(value, out var i) ? i : dropdown.options.FindIndex(o => o.text == value);
        // Slider and toggle values are parsed now, so a bad value fails before the frame; the
        // dropdown's value is read inside the action.
        if (slider != null) { var v = float.Parse(value, CultureInfo.InvariantCulture); return () => slider.value = v; }
        if (toggle != null) { var on = bool.Parse(value); return () => toggle.isOn = on; }
        throw new ArgumentException(go.name + " has nothing to set");
    }

    /// <summary>Calls a public handler by name, as a scene's persistent call would.</summary>
    static Action Call(GameObject go, string target, string arg)
    {
        // The game scene loads only past LoadLvls's device check, never at a command's word.
        if (arg == LoadLvls.GameLevelName) throw new ArgumentException("The game scene loads only past the device check");
        var dot = target.LastIndexOf('.');
        // The target splits at its last dot, so SessionHistoryView.OnNextPageButtonClick names a
        // component by its type's short name and a parameterless method.
        var component = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == target.Substring(0, dot))
            ?? throw new ArgumentException(go.name + " has no " + target.Substring(0, dot));
        var method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == (arg == null ? 0 : 1))
            ?? throw new MissingMemberException(target + " is not a handler");
        var args = arg == null ? new object[0] : new[] { Convert(arg, method.GetParameters()[0].ParameterType) };
        return () =>
        {
            var result = method.Invoke(component, args);
            // A handler that returns an IEnumerator is started as a coroutine on its component, so
            // it can go on across later frames.
            if (result is System.Collections.IEnumerator routine && component is MonoBehaviour mb) mb.StartCoroutine(routine);
        };
    }

    static object Convert(string value, Type type)
    {
        if (type == typeof(GameObject)) return Object(value);
        // A component parameter takes the first component of that type on the object at the path,
        // or null when there is none; enums parse by name or by number.
        if (typeof(Component).IsAssignableFrom(type)) return Object(value).GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
        if (type.IsEnum) return Enum.Parse(type, value);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The launch monitor reports a shot with the given TFlightData values.</summary>
    static Action Shot(System.Collections.Generic.IEnumerable<string> values)
    {
        var flight = new TFlightData();
        foreach (var pair in values)
        {
            // The split is at the first equals sign, so a value may hold more; a word with none
            // throws IndexOutOfRangeException on kv[1].
            var kv = pair.Split('=', 2);
            var field = typeof(TFlightData).GetField(kv[0]) ?? throw new ArgumentException("No shot value " + kv[0]);
            field.SetValue(flight, Convert(kv[1], field.FieldType));
        }
        return () => SecurityWrapperService.Instance.ReportShot(flight);
    }
}
