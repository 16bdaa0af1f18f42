// Stand-in for the Unity engine (not the engine itself): scenes that the host registers, loaded at the end of a frame.
using System;
using System.Collections.Generic;
using UnityEngine.PlayerLoop;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public class AsyncOperation
    {
        internal int index, frames;
        public float progress => Math.Min(frames, 100) / 100f;
    }

    public static class SceneManager
    {
        static readonly SortedDictionary<int, (string name, Action build)> scenes = new SortedDictionary<int, (string, Action)>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static int pending = -1;

        /// <summary>Host side: a builder for a build index and name.</summary>
        public static void Register(int index, string name, Action build) => scenes[index] = (name, build);

        public static Scene GetActiveScene() => active;
        public static Scene GetSceneAt(int index) => active;

        public static void LoadScene(int index)
        {
            if (!scenes.ContainsKey(index)) { Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings."); return; }
            pending = index;
        }

        public static void LoadScene(string name)
        {
            foreach (var s in scenes) if (s.Value.name == name) { LoadScene(s.Key); return; }
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
        }

        /// <summary>Progress rises by 0.01 a frame; the scene loads when it reaches 1.</summary>
        public static AsyncOperation LoadSceneAsync(int index)
        {
            if (!scenes.ContainsKey(index)) { LoadScene(index); return null; }
            var op = new AsyncOperation { index = index };
            loading.Add(op);
            return op;
        }

        internal static void EndOfFrame()
        {
            foreach (AsyncOperation op in loading.ToArray())
                if (++op.frames >= 100) { loading.Remove(op); pending = op.index; }
            if (pending >= 0) LoadNow(pending);
        }

        /// <summary>Host side: switches at once (the old scene's objects are destroyed, static fields stay).</summary>
        public static void LoadNow(int index)
        {
            pending = -1;
            loading.Clear();
            Engine.DestroyAll();
            active = new Scene { name = scenes[index].name, buildIndex = index };
            Time.levelLoadTime = Time.time;
            Console.WriteLine("scene: " + index + " " + active.name);
            Engine.Build(scenes[index].build);
        }
    }
}
