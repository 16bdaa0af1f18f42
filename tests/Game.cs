using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.PlayerLoop;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the example afresh: cleared PlayerPrefs in a temporary file, the scripts' statics as at a new run;
/// at its end the temporary files, the microphone's recording too, are deleted.</summary>
public abstract class Game : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly string prefs = Path.GetTempFileName();

    protected Game()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        foreach (FieldInfo f in typeof(PlayerMovement).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
        Program.Start();
    }

    /// <summary>Runs example commands, one a line; returns what they printed.</summary>
    protected string Run(string commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string line in commands.Split('\n')) Program.Run(line);
        return output.ToString().Substring(from);
    }

    /// <summary>A new run of the program: what was saved is read back.</summary>
    protected void Restart()
    {
        PlayerPrefs.Save();
        Engine.Reset();
        Program.Start();
    }

    /// <summary>Level 1 at the given checkpoint (0: after the tutorial; -1: the intro), the player standing at (x, 0.4, z) facing +z.</summary>
    protected PlayerMovement Level(float x, float z, int checkpoint = 0)
    {
        PlayerPrefs.SetInt("CurrentLevel", 2);
        PlayerPrefs.SetInt("Checkpoint", checkpoint);
        PlayerPrefs.SetFloat("PlayerX", x);
        PlayerPrefs.SetFloat("PlayerY", 0.4f);
        PlayerPrefs.SetFloat("PlayerZ", z);
        UnityEngine.SceneManagement.SceneManager.LoadNow(2);
        Run("frames 2");
        return Find("Player")?.GetComponent<PlayerMovement>();
    }

    protected static T Field<T>(object o, string name) =>
        (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static Vector3 Pos(string name) => Find(name).transform.position;
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
        if (UnityEngine.Audio.Microphone.file != null) File.Delete(UnityEngine.Audio.Microphone.file);
        UnityEngine.Audio.Microphone.file = null;
    }
}
