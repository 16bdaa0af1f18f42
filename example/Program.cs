/*
 * Runs a scripted session. Start seeds Random with 1, registers the built scenes and loads scene
 * 0. Main then feeds each input line to Run until the input ends or Application.quit is set, and
 * saves PlayerPrefs once at the end. Run splits a line into words and maps each command onto input
 * state, frame stepping, UI clicks, reflection writes or printouts. Set, together with Member and
 * Parse, is also what Scenes.Add uses for every name/value pair.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.PlayerLoop;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The host's part: loads scene 0 and runs the commands read from a file or standard input.</summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Start();
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        for (string line; !Application.quit && (line = input.ReadLine()) != null;) Run(line);
        PlayerPrefs.Save();
    }

    /// <summary>Registers the scenes and loads scene 0.</summary>
    public static void Start()
    {
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        SceneManager.LoadNow(0);
    }

    public static void Run(string line)
    {
        // Text after '#' is dropped first; then each quoted run becomes one word without its
        // quotes. For example, show "Main Camera" Camera # note gives show, Main Camera and
        // Camera. A '#' inside quotes still cuts the line.
        string[] w = Regex.Matches(line.Split('#')[0], "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        if (w.Length == 0) return;
        try
        {
            switch (w[0])
            {
                case "frames": Frames(int.Parse(w[1])); break;
                case "down": Input.Set(w[1], 1f); break;
                case "up": Input.Set(w[1], 0f); break;
                // Holds the input for one frame and releases it for another, so a press costs two
                // frames.
                case "press": Input.Set(w[1], 1f); Frames(1); Input.Set(w[1], 0f); Frames(1); break;
                case "axis": Input.Set(w[1], Number(w[2])); break;
                case "key": Engine.QueueKey(Enum.Parse<KeyCode>(w[1])); break;
                // Without a name, the object under the pointer is clicked; a missing object, or
                // one with no Button, does nothing.
                case "click": (w.Length > 1 ? Find(w[1]) : EventSystem.current.pointerOverGameObject)?.GetComponent<Button>()?.onClick.Invoke(); break;
                case "pointer": EventSystem.current.MovePointer(new Vector2(Number(w[1]), Number(w[2]))); break;
                // A name that finds nothing prints a message and yields a null target, which Set
                // ignores.
                case "set": Set(Component(Find(w[1]), w[2]), w[3], w[4]); break;
                case "mic": Microphone.file = w[1]; break;
                case "show": Show(w[1], w.Length > 2 ? w[2] : null); break;
                case "prefs": foreach (var p in PlayerPrefs.All) Console.WriteLine(p.Key + " = " + Format(p.Value)); break;
                default: Console.WriteLine("unknown command: " + w[0]); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException or FormatException or ArgumentException or NullReferenceException)
        {
            Console.WriteLine("can't run '" + line.Trim() + "': " + e.Message);
        }
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Application.quit; i++) Engine.Frame();
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static GameObject Find(string name)
    {
        GameObject g = GameObject.Find(name);
        if (!g) Console.WriteLine("no active object: " + name);
        return g;
    }

    /// <summary>
    /// Matches the short type name and takes the first such component; a null g gives null rather
    /// than an exception.
    /// </summary>
    static Component Component(GameObject g, string type) =>
        g == null ? null : g.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == type) ?? throw new ArgumentException("no component " + type + " on " + g.name);

    static MemberInfo Member(Type type, string name)
    {
        // Walks up the base types because a private member declared on a base class is not found
        // from the derived type. The most derived match wins, and of several overloads the first
        // is taken.
        for (Type t = type; t != null; t = t.BaseType)
        {
            MemberInfo m = t.GetMember(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault();
            if (m != null) return m;
        }
        throw new ArgumentException("no member " + name + " on " + type.Name);
    }

    /// <summary>Sets a field or property as the Inspector does, or calls a method with one value.</summary>
    public static void Set(object target, string member, object value)
    {
        if (target == null) return;
        MemberInfo m = Member(target.GetType(), member);
        Type type = m is FieldInfo f ? f.FieldType : m is PropertyInfo p ? p.PropertyType : ((MethodInfo)m).GetParameters()[0].ParameterType;
        // Only strings bound for non-string members are parsed; values from Scenes.Add, such as
        // materials or arrays, are stored as given.
        object v = value is string s && type != typeof(string) ? Parse(s, type) : value;
        if (m is FieldInfo field) field.SetValue(target, v);
        else if (m is PropertyInfo property) property.SetValue(target, v);
        else ((MethodInfo)m).Invoke(target, new[] { v });
    }

    static object Parse(string s, Type type)
    {
        // Each comma-separated part becomes a float, and unreadable parts become 0, so "1,x,3"
        // gives (1, 0, 3) for a Vector3. Fewer than three parts throws IndexOutOfRangeException,
        // which Run reports.
        float[] n = s.Split(',').Select(x => float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0f).ToArray();
        if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
        if (type == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
        if (type == typeof(bool)) return bool.Parse(s);
        // References are looked up by active object name; "null" clears them.
        if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return s == "null" ? null : Find(s);
        return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Each active object of that name: its flag, position, and its scripts' (or that component's) values.</summary>
    static void Show(string name, string component)
    {
        var found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToArray();
        if (found.Length == 0) Console.WriteLine("no active object: " + name);
        foreach (Transform t in found)
        {
            Console.WriteLine(name + " active=" + t.gameObject.activeSelf + " position=" + t.position);
            foreach (Component c in t.GetComponents<Component>())
            {
                // A script is a MonoBehaviour from outside the assembly that holds Engine. With no
                // component named, scripts and renderers are printed.
                bool script = c is MonoBehaviour && c.GetType().Assembly != typeof(Engine).Assembly;
                if (component == null ? script || c is Renderer : c.GetType().Name == component) ShowValues(c, script);
            }
        }
    }

    static void ShowValues(Component c, bool script)
    {
        var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (script ? BindingFlags.NonPublic : 0);
        // Stops at MonoBehaviour, Behaviour or Component, so only members declared below those
        // types are printed; non-public ones are printed only for scripts.
        for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            foreach (MemberInfo m in t.GetMembers(flags))
            {
                if (m.Name.Contains('<')) continue;
                if (m is FieldInfo f) Console.WriteLine("  " + t.Name + "." + f.Name + " = " + Format(f.GetValue(c)));
                else if (m is PropertyInfo p && p.GetIndexParameters().Length == 0 && p.GetMethod != null && p.GetMethod.IsPublic) Console.WriteLine("  " + t.Name + "." + p.Name + " = " + Format(p.GetValue(c)));
            }
        if (c is Behaviour b) Console.WriteLine("  " + c.GetType().Name + ".enabled = " + b.enabled);
    }

    /// <summary>
    /// Destroyed Unity objects print "null" through their bool test. Strings come before
    /// IEnumerable so they are not printed letter by letter. Lists are formatted item by item, and
    /// numbers use the invariant culture.
    /// </summary>
    static string Format(object v) => v switch
    {
        null => "null",
        Material m => m.ToString(),
        UnityEngine.Object o => o ? o.name : "null",
        string s => s,
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
        _ => string.Format(CultureInfo.InvariantCulture, "{0}", v)
    };
}
