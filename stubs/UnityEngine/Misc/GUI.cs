// Stand-in for Unity: GUI and GUILayout for the debug window; nothing is drawn, and a host may read what would be.
using System;
using System.IO;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color backgroundColor { get; set; } = Color.white;

        // Where windows and labels are written while OnGUI runs; null writes nothing.
        public static TextWriter output { get; set; }

        public static void DragWindow()
        {
        }

        internal static void Write(string line)
        {
            if (output != null)
            {
                output.WriteLine(line);
            }
        }
    }

    public static class GUILayout
    {
        static int _horizontal;
        static string _line;

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
        {
            GUI.Write("[" + text + "]");
            if (func != null)
            {
                func(id);
            }
            return screenRect;
        }

        public static void BeginHorizontal()
        {
            _horizontal++;
        }

        public static void EndHorizontal()
        {
            if (_horizontal > 0 && --_horizontal == 0 && _line != null)
            {
                GUI.Write(_line);
                _line = null;
            }
        }

        public static void Label(string text)
        {
            if (_horizontal > 0)
            {
                _line = _line == null ? text : _line + " " + text;
            }
            else
            {
                GUI.Write(text);
            }
        }
    }
}
