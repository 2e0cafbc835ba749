// Stands in for the Unity scenes' wiring: DoozyUI buttons with their inspector listeners, game-event and
// button listeners, an element's start state, and the small builders the scene files use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DoozyUI;
using RTLTMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Dralerio.Host
{
    using Component = UnityEngine.Component;

    /// <summary>
    /// A button as a scene carries it: its persistent onClick listener (a method by name on a target,
    /// copied with the prefab by Instantiate) and, for a DoozyUI button, its name, the elements it shows
    /// and hides and the game events it sends. A Button beside it may make it not interactable.
    /// </summary>
    public class HostButton : MonoBehaviour
    {
        public Component Target;
        public string Method;
        public string Argument;
        public RTLTextMeshPro Label;
        public string DoozyName;
        public string[] Show = new string[0];
        public string[] Hide = new string[0];
        public string[] Events = new string[0];
        public bool History;

        public bool Interactable
        {
            get
            {
                var button = GetComponent<Selectable>();
                return isActiveAndEnabled && (button == null || button.interactable);
            }
        }

        public void Click()
        {
            if (Target != null && !string.IsNullOrEmpty(Method))
                Call(Target, Method, Argument);
            if (!string.IsNullOrEmpty(DoozyName))
                UIManager.SendButtonClick(DoozyName, History, false, gameObject, Show.ToList(), Hide.ToList(), Events.ToList());
        }

        /// <summary>Calls a public method by name, with its one argument parsed from text, as a persistent listener does.</summary>
        private static void Call(Component target, string method, string argument)
        {
            var info = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.Name == method && m.GetParameters().Length == (argument == null ? 0 : 1)).FirstOrDefault();
            if (info == null)
                throw new ArgumentException(target.GetType().Name + " has no public method " + method + (argument == null ? "()" : "(arg)"));
            var args = argument == null ? new object[0] : new[] { Parse(argument, info.GetParameters()[0].ParameterType) };
            info.Invoke(target, args);
        }

        private static object Parse(string text, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            return type == typeof(string) ? text : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A DoozyUI game-event or button-click listener of a scene: forwards what it listens for while enabled.</summary>
    public class DoozyListener : MonoBehaviour
    {
        public Action<string> Target;
        public bool Buttons;
        public string[] Only;

        private void OnEnable()
        {
            if (Buttons)
                UIManager.OnButtonClick += Forward;
            else
                UIManager.OnGameEvent += Forward;
        }

        private void OnDisable()
        {
            UIManager.OnButtonClick -= Forward;
            UIManager.OnGameEvent -= Forward;
        }

        private void Forward(string name)
        {
            if (Only == null || Only.Contains(name))
                Target(name);
        }
    }

    /// <summary>
    /// A DoozyUI element's start state: after the scene's first Start and Update, an element that
    /// starts hidden is turned off without its hide events, one that starts visible is shown.
    /// </summary>
    public class ElementStart : MonoBehaviour
    {
        public bool Visible;

        private void LateUpdate()
        {
            var element = GetComponent<UIElement>();
            enabled = false;
            if (element.isVisible)
                return;
            if (Visible)
                element.Show(true);
            else
                gameObject.SetActive(false);
        }
    }

    /// <summary>Builders for the scenes' objects.</summary>
    public static class Make
    {
        public static GameObject Obj(string name, Component parent = null)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            if (parent != null)
                go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static T Add<T>(string name, Component parent = null) where T : Component
        {
            return Obj(name, parent).AddComponent<T>();
        }

        public static GameObject Prefab(string name)
        {
            var go = HostLoop.CreatePrefab(name);
            go.AddComponent<RectTransform>();
            return go;
        }

        public static T Prefab<T>(string name) where T : Component
        {
            return Prefab(name).AddComponent<T>();
        }

        /// <summary>A DoozyUI element; one that starts visible is shown once the scene has started.</summary>
        public static UIElement Element(string name, bool visible = false)
        {
            var element = Obj(name).AddComponent<UIElement>();
            element.elementName = name;
            element.gameObject.AddComponent<ElementStart>().Visible = visible;
            return element;
        }

        /// <summary>Wires an element's show/hide events to the view methods they drive.</summary>
        public static void On(UIElement element, UnityAction show, UnityAction hide = null, UnityAction shown = null, UnityAction hidden = null)
        {
            if (show != null) element.onInAnimationsStart.AddListener(show);
            if (shown != null) element.onInAnimationsFinish.AddListener(shown);
            if (hide != null) element.onOutAnimationsStart.AddListener(hide);
            if (hidden != null) element.onOutAnimationsFinish.AddListener(hidden);
        }

        public static HostButton Btn(string name, Component parent, Component target = null, string method = null, string argument = null)
        {
            var button = Add<HostButton>(name, parent);
            button.gameObject.AddComponent<Button>();
            button.Target = target;
            button.Method = method;
            button.Argument = argument;
            return button;
        }

        /// <summary>A DoozyUI button: shows and hides elements (with a back step when history is on) and sends game events.</summary>
        public static HostButton Doozy(string name, Component parent, string[] show, string[] hide = null, string[] events = null, bool history = true)
        {
            var button = Btn(name, parent);
            button.DoozyName = name;
            button.Show = show ?? new string[0];
            button.Hide = hide ?? new string[0];
            button.Events = events ?? new string[0];
            button.History = history;
            return button;
        }

        public static RTLTextMeshPro Txt(string name, Component parent)
        {
            return Add<RTLTextMeshPro>(name, parent);
        }

        public static Image Img(string name, Component parent)
        {
            return Add<Image>(name, parent);
        }

        public static Image[] Imgs(string name, Component parent, int count)
        {
            return Enumerable.Range(0, count).Select(i => Img(name + i, parent)).ToArray();
        }

        public static GameObject[] Objs(string name, Component parent, int count)
        {
            return Enumerable.Range(0, count).Select(i => Obj(name + i, parent)).ToArray();
        }

        public static Sprite[] Sprites(string name, int count)
        {
            return Enumerable.Range(0, count).Select(i => new Sprite(name + i, new Rect(0, 0, 64, 64))).ToArray();
        }

        /// <summary>A scroll view with its content and a vertical scrollbar that has an image.</summary>
        public static ScrollRect Scroll(string name, Component parent)
        {
            var scroll = Add<ScrollRect>(name, parent);
            scroll.content = Obj("Content", scroll).GetComponent<RectTransform>();
            scroll.verticalScrollbar = Add<Scrollbar>("Scrollbar", scroll);
            Img("Handle", scroll.verticalScrollbar);
            return scroll;
        }

        public static TutorialSpot Spot(string id, Component parent)
        {
            var spot = Add<TutorialSpot>("Spot " + id, parent);
            spot.Id = id;
            spot.PanelRoot = spot.transform;
            spot.StartPoint = Obj("Start", spot).transform;
            spot.EndPoint = Obj("End", spot).transform;
            return spot;
        }
    }
}
