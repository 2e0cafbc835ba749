// Stand-in for DoozyUI: UIManager (elements by name, notifications, navigation history, back button, game events, button clicks, scene loader).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace DoozyUI
{
    public static class UIManager
    {
        /// <summary>One step of the back button: what to show and what to hide when it is pressed.</summary>
        public class Navigation
        {
            public List<string> showElements = new List<string>();
            public List<string> hideElements = new List<string>();
        }

        private static readonly List<Navigation> history = new List<Navigation>();
        private static readonly List<UINotification> shown = new List<UINotification>();
        private static readonly Queue<Action> waiting = new Queue<Action>();
        private static SceneLoader loader;

        // A host reset (a new game in the same process) starts the UI afresh.
        static UIManager()
        {
            HostLoop.Resetting += () =>
            {
                history.Clear();
                shown.Clear();
                waiting.Clear();
                loader = null;
                backButtonDisabled = false;
                OnGameEvent = null;
                OnButtonClick = null;
            };
        }

        /// <summary>Raised with each game event sent (the scenes' game-event listeners subscribe here).</summary>
        public static event Action<string> OnGameEvent;

        /// <summary>Raised with the name of each button click sent.</summary>
        public static event Action<string> OnButtonClick;

        public static bool backButtonDisabled { get; private set; }

        public static SceneLoader sceneLoader
        {
            get { return loader ?? (loader = new SceneLoader()); }
        }

        /// <summary>The notifications on screen now, oldest first (a host presses their buttons).</summary>
        public static IList<UINotification> VisibleNotifications
        {
            get { return shown.AsReadOnly(); }
        }

        /// <summary>Every element in the loaded scenes with this name, hidden (inactive) ones too.</summary>
        public static List<UIElement> GetUiElements(string elementName)
        {
            var found = new List<UIElement>();
            foreach (UIElement element in UnityEngine.Object.FindObjectsOfTypeAll(typeof(UIElement)))
            {
                if (element.elementName == elementName)
                    found.Add(element);
            }
            return found;
        }

        public static void ShowUiElement(string elementName)
        {
            var found = GetUiElements(elementName);
            if (found.Count == 0)
                Debug.LogWarning("[UI] no element named " + elementName + " to show");
            foreach (var element in found)
                element.Show(false);
        }

        public static void HideUiElement(string elementName)
        {
            var found = GetUiElements(elementName);
            if (found.Count == 0)
                Debug.LogWarning("[UI] no element named " + elementName + " to hide");
            foreach (var element in found)
                element.Hide(false);
        }

        public static void SendGameEvent(string gameEvent)
        {
            Debug.Log("[UI] game event " + gameEvent);
            OnGameEvent?.Invoke(gameEvent);
        }

        /// <summary>
        /// A UI button press: a back button goes back; otherwise the listed elements are shown and
        /// hidden (and, with addToNavigationHistory, the reverse step is pushed for the back button).
        /// Then the game events are sent and the click reaches its listeners.
        /// </summary>
        public static void SendButtonClick(string buttonName, bool addToNavigationHistory, bool backButton, GameObject sender,
            List<string> showElements, List<string> hideElements = null, List<string> gameEvents = null)
        {
            Debug.Log("[UI] button " + buttonName);
            if (backButton)
            {
                Back();
            }
            else
            {
                Apply(showElements, hideElements);
                if (addToNavigationHistory)
                {
                    AddItemToNavigationHistory(new Navigation
                    {
                        showElements = new List<string>(hideElements ?? new List<string>()),
                        hideElements = new List<string>(showElements ?? new List<string>())
                    });
                }
            }
            if (gameEvents != null)
            {
                foreach (var gameEvent in gameEvents)
                    SendGameEvent(gameEvent);
            }
            OnButtonClick?.Invoke(buttonName);
        }

        public static void AddItemToNavigationHistory(Navigation navigation)
        {
            history.Add(navigation);
        }

        public static void ClearNavigationHistory()
        {
            history.Clear();
        }

        public static void DisableBackButton()
        {
            backButtonDisabled = true;
        }

        public static void EnableBackButton()
        {
            backButtonDisabled = false;
        }

        /// <summary>
        /// The device's back button: closes the newest notification, or else undoes the newest
        /// navigation step. Does nothing while the back button is disabled.
        /// </summary>
        public static void Back()
        {
            if (backButtonDisabled)
            {
                Debug.Log("[UI] back (disabled)");
                return;
            }
            if (shown.Count > 0)
            {
                shown[shown.Count - 1].Hide();
                return;
            }
            if (history.Count == 0)
            {
                Debug.Log("[UI] back (nothing to go back to)");
                return;
            }
            var step = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            Debug.Log("[UI] back");
            Apply(step.showElements, step.hideElements);
        }

        private static void Apply(List<string> showElements, List<string> hideElements)
        {
            if (hideElements != null)
            {
                foreach (var name in hideElements.ToArray())
                    HideUiElement(name);
            }
            if (showElements != null)
            {
                foreach (var name in showElements.ToArray())
                    ShowUiElement(name);
            }
        }

        public static void ApplicationQuit()
        {
            Debug.Log("[UI] quit");
            Application.Quit();
        }

        // ----- notifications -----

        public static UINotification ShowNotification(GameObject prefab)
        {
            return Notify(prefab, -1f, false, null, null, null, null, null, null, null);
        }

        public static UINotification ShowNotification(GameObject prefab, float lifetime, bool addToNotificationQueue,
            string title, string message, Sprite icon, UnityAction hideCallback = null)
        {
            return Notify(prefab, lifetime, addToNotificationQueue, title, message, icon, null, null, null, hideCallback);
        }

        public static UINotification ShowNotification(GameObject prefab, float lifetime, bool addToNotificationQueue,
            string title, string message, Sprite icon, string[] buttonNames, string[] buttonTexts,
            UnityAction[] buttonCallbacks, UnityAction hideCallback = null)
        {
            return Notify(prefab, lifetime, addToNotificationQueue, title, message, icon, buttonNames, buttonTexts, buttonCallbacks, hideCallback);
        }

        // The copy of the prefab is made and filled now; a queued one is put on screen once the
        // queued notifications before it have closed.
        private static UINotification Notify(GameObject prefab, float lifetime, bool queued, string title, string message,
            Sprite icon, string[] buttonNames, string[] buttonTexts, UnityAction[] buttonCallbacks, UnityAction hideCallback)
        {
            var copy = UnityEngine.Object.Instantiate(prefab);
            var notification = copy.GetComponent<UINotification>() ?? copy.AddComponent<UINotification>();
            notification.Setup(lifetime, queued, title, message, icon, buttonNames, buttonTexts, buttonCallbacks, hideCallback);
            if (queued && shown.Exists(other => other.queued))
            {
                copy.SetActive(false);
                waiting.Enqueue(() => Display(notification));
            }
            else
            {
                Display(notification);
            }
            return notification;
        }

        private static void Display(UINotification notification)
        {
            if (notification == null)
                return;
            shown.Add(notification);
            notification.gameObject.SetActive(true);
            Debug.Log("[UI] notification: " + notification.Describe());
        }

        internal static void Closed(UINotification notification)
        {
            shown.Remove(notification);
            if (notification.queued && waiting.Count > 0 && !shown.Exists(other => other.queued))
                waiting.Dequeue()();
        }
    }

    /// <summary>Loads and unloads the stage scenes through the SceneManager.</summary>
    public class SceneLoader
    {
        private readonly List<AsyncOperation> unloading = new List<AsyncOperation>();

        public void LoadLevelAdditiveAsync(string levelName)
        {
            Debug.Log("[UI] load scene " + levelName);
            SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive);
        }

        public void UnloadScene(string levelName)
        {
            Debug.Log("[UI] unload scene " + levelName);
            var operation = SceneManager.UnloadSceneAsync(levelName);
            if (operation != null)
                unloading.Add(operation);
        }

        public bool IsSceneLoaded(string levelName)
        {
            return SceneManager.GetSceneByName(levelName).isLoaded;
        }

        public bool IsUnloadingScene()
        {
            unloading.RemoveAll(operation => operation.isDone);
            return unloading.Count > 0;
        }
    }

    public static class UIAnimator
    {
        /// <summary>Plays a UI sound by name; an empty name plays nothing.</summary>
        public static void PlaySound(string soundName)
        {
            if (!string.IsNullOrEmpty(soundName))
                Debug.Log("[UI] sound " + soundName);
        }
    }
}
