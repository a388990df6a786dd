// The example host: does Unity's part only. Loads "preload", runs frames, and turns each input line
// into the one kind of input Unity would deliver (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Runs the command loop until input ends or a quit line arrives; a bad line is reported and
    /// the loop goes on.
    /// </summary>
    static void Main()
    {
        // Scenes must be registered before LoadScene can find "preload" by name, and the preload
        // scene then runs 0.1 s of frames before the first command is read.
        Scenes.Register();
        SceneManager.LoadScene("preload");
        World.Run(0.1f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splitting into at most four words lets the fourth keep its spaces, so "press a/0 M x
            // y" gives words[3] = "x y".
            var words = line.Trim().Split(' ', 4);
            try
            {
                switch (words[0])
                {
                    case "wait": World.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                    case "tap": Find(words[1]).SendMessage("OnMouseDown"); break;
                    case "press": Press(Find(words[1]), words[2], words.Length > 3 ? words[3] : null); break;
                    // The line is split again into three so the typed text keeps every space:
                    // "type RegisterSplash/Login Alex Doe" sets the field to "Alex Doe".
                    case "type": Find(words[1]).GetComponent<InputField>().text = line.Trim().Split(' ', 3)[2]; break;
                    case "toggle":
                        var toggle = Find(words[1]).GetComponent<Toggle>();
                        toggle.isOn = !toggle.isOn;
                        break;
                    case "show": Show(); break;
                    case "quit": return;
                    // A blank line trims to "", which lands here and does nothing rather than
                    // printing the help.
                    case "": break;
                    default: Console.WriteLine("Commands: wait S, tap PATH, press PATH METHOD [ARG], type PATH TEXT, toggle PATH, show, quit"); break;
                }
            }
            catch (Exception e) when (e is NullReferenceException || e is IndexOutOfRangeException || e is ArgumentException || e is FormatException)
            {
                // A missing word, an unknown object name (GameObject.Find gives null) or a bad
                // number lands here; an exception of any other type is not caught.
                Console.WriteLine("Can't do that: " + line);
            }
        }
    }

    // An object's name, or a parent's name and a child's index or name: table/3
    static GameObject Find(string path)
    {
        // Any part that parses as an integer is taken as a child index, so "table/3" is the fourth
        // child of the root "table". A child named "3" can only be reached by its index; other
        // parts pick the first child with that exact name.
        var parts = path.Split('/');
        var t = GameObject.Find(parts[0]).transform;
        foreach (var part in parts.Skip(1))
            t = int.TryParse(part, out int i) ? t.GetChild(i) : Enumerable.Range(0, t.childCount).Select(t.GetChild).First(c => c.name == part);
        return t.gameObject;
    }

    /// <summary>
    /// Tries each component in GetComponents order and then the GameObject itself. It invokes only
    /// the first public instance method with that name and at most one parameter.
    /// </summary>
    static void Press(GameObject target, string method, string argument)
    {
        foreach (var receiver in target.GetComponents<Component>().Append<object>(target))
        {
            var m = receiver.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
            if (m == null || m.GetParameters().Length > 1) continue;
            var type = m.GetParameters().FirstOrDefault()?.ParameterType;
            // The argument takes the parameter's type. A GameObject parameter gets the object at
            // that path, a Component parameter gets that component on it, and anything else is
            // converted, so "3" becomes 3 for an int.
            object value = type == null ? null
                : type == typeof(GameObject) ? Find(argument)
                : typeof(Component).IsAssignableFrom(type) ? Find(argument).GetComponent(type)
                : Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
            m.Invoke(receiver, type == null ? null : new[] { value });
            return;
        }
        Console.WriteLine("No " + method + " on " + target.name);
    }

    static void Show()
    {
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject g in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
            if (g.transform.parent == null) Print(g.transform, "");
    }

    static void Print(Transform t, string indent)
    {
        var g = t.gameObject;
        // An inactive object is skipped with all its children, so the hidden RegisterSplash does
        // not print.
        if (!g.activeSelf) return;
        var text = g.GetComponent<Text>()?.text ?? g.GetComponent<TextMesh>()?.text ?? g.GetComponent<InputField>()?.text;
        var sprite = g.GetComponent<SpriteRenderer>()?.sprite ?? g.GetComponent<Image>()?.sprite;
        var renderer = g.GetComponent<SpriteRenderer>();
        // A SpriteRenderer tinted any colour but white prints as (selected).
        Console.WriteLine(indent + g.name + (text != null ? " \"" + text.Replace("\r\n", " / ").Replace("\n", " / ") + "\"" : "")
            + (sprite ? " [" + sprite.name + "]" : "") + (renderer && !renderer.color.Equals(Color.white) ? " (selected)" : "")
            + " at " + t.position);
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), indent + "  ");
    }
}
