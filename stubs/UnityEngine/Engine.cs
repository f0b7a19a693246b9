// Stand-in for the Unity engine: objects, components, application, time, screen, resources and the frame loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            // Removes the object at once in this stub, while Unity delays actual destruction until
            // after the current Update loop.
            Player.objects.Remove(obj as GameObject);
            Component c = obj as Component;
            if (c != null && c.gameObject != null) c.gameObject.components.Remove(c);
        }

        /// <summary>
        /// Does nothing here, while Unity keeps the object across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }
    }

    public class Component : Object
    {
        public GameObject gameObject;
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public void Play() { }  // no sound here
        public void Stop() { }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Player.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public static class Application
    {
        public static bool isEditor;
        public static int targetFrameRate = -1;
        static string _persistent = Path.GetFullPath("PersistentData");

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(_persistent); return _persistent; }
            // Unity's persistentDataPath has no setter; this one can be reassigned.
            set { _persistent = value; }
        }

        /// <summary>
        /// Only prints the URL here; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        public static void Quit() { Player.quit = true; }
    }

    public static class Profiler
    {
        public static bool enabled;
    }

    public static class Time
    {
        static Stopwatch _clock = Stopwatch.StartNew();
        static float _last;
        public static float deltaTime;

        public static float realtimeSinceStartup { get { return (float)_clock.Elapsed.TotalSeconds; } }

        internal static void Tick()
        {
            float now = realtimeSinceStartup;
            deltaTime = now - _last;
            _last = now;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable values here; Unity reports the real screen size, read-only.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        public float yMax { get { return y + height; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        // Resources/<path>.* beside the program
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Only a TextAsset can be returned here; any other T gives null.
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }
    }

    // The frame loop: Start once, then Update and OnGUI on every live MonoBehaviour, as Unity does.
    public static class Player
    {
        internal static List<GameObject> objects = new List<GameObject>();
        public static bool quit;

        public static void Frame()
        {
            Time.Tick();
            MonoBehaviour[] live = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour b in live.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in live) Call(b, "Update");
            foreach (MonoBehaviour b in live) Call(b, "OnGUI");
            GUI.EndFrame();
        }

        static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { m?.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        public static void Reset()
        {
            objects.Clear();
            quit = false;
            GUI.Reset();
        }
    }
}
