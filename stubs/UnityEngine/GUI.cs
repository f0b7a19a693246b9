// Stand-in for Unity's immediate GUI: there is no renderer. Each frame's controls are printed as lines
// whenever they change; a click is a control's text, queued, and taken by the first Button or Toggle drawn with it,
// one click a frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static ConcurrentQueue<string> _clicks = new ConcurrentQueue<string>();
        static List<string> _drawn = new List<string>();
        static string _shown = "";
        static bool _taken;

        public static void Click(string text) { _clicks.Enqueue(text); }

        public static void Label(Rect position, string text) { _drawn.Add("label: " + text); }

        public static bool Button(Rect position, string text)
        {
            _drawn.Add("button: " + text);
            return Take(text);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            _drawn.Add("toggle [" + (value ? "x" : " ") + "] " + text);
            return Take(text) ? !value : value;
        }

        static bool Take(string text)
        {
            string click;
            if (_taken || !_clicks.TryPeek(out click) || click != text) return false;
            _clicks.TryDequeue(out click);
            return _taken = true;
        }

        internal static void EndFrame()
        {
            string shown = string.Join("\n", _drawn);
            _drawn.Clear();
            _taken = false;
            if (shown != _shown) Console.WriteLine(shown);
            _shown = shown;
        }

        internal static void Reset()
        {
            _clicks.Clear();
            _drawn.Clear();
            _shown = "";
        }
    }
}
