// Stand-in for DoozyUI: UIElement, UINotification and UIButton, the components a scene or prefab carries.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DoozyUI
{
    /// <summary>
    /// A page or panel that UIManager shows and hides by name. Show makes its object active, sets
    /// isVisible and raises the in-animation start event; Hide raises the out-animation start event
    /// and clears isVisible. An animated show or hide finishes on the next frame (an instant one at
    /// once): then the finish event is raised, and a hidden element's object made inactive.
    /// </summary>
    public class UIElement : MonoBehaviour
    {
        public string elementName;
        public bool isVisible;
        public UnityEvent onInAnimationsStart = new UnityEvent();
        public UnityEvent onInAnimationsFinish = new UnityEvent();
        public UnityEvent onOutAnimationsStart = new UnityEvent();
        public UnityEvent onOutAnimationsFinish = new UnityEvent();

        public void Show(bool instantAction)
        {
            Debug.Log("[UI] show " + elementName);
            isVisible = true;
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);
            onInAnimationsStart.Invoke();
            Finish(instantAction, true, () => onInAnimationsFinish.Invoke());
        }

        public void Hide(bool instantAction)
        {
            Debug.Log("[UI] hide " + elementName);
            isVisible = false;
            onOutAnimationsStart.Invoke();
            Finish(instantAction, false, () =>
            {
                onOutAnimationsFinish.Invoke();
                gameObject.SetActive(false);
            });
        }

        // The finish of an animation that was not overtaken by the opposite one in the meantime.
        private void Finish(bool instantAction, bool visible, System.Action finish)
        {
            if (instantAction)
                finish();
            else
                HostLoop.Post(() =>
                {
                    if (this != null && isVisible == visible)
                        finish();
                });
        }
    }

    /// <summary>A button of a notification.</summary>
    public class UIButton : MonoBehaviour
    {
        public string buttonName;
        public string text;
    }

    /// <summary>
    /// A shown copy of a notification prefab. Its buttons carry the callbacks the game gave;
    /// pressing one runs its callback and closes the notification. One with a positive lifetime
    /// closes by itself after that many (unscaled) seconds. Closing runs the hide callback.
    /// </summary>
    public class UINotification : MonoBehaviour
    {
        public GameObject[] specialElements = new GameObject[0];
        public Image icon;
        public UIButton[] buttons = new UIButton[0];
        public string title;
        public string message;
        public float lifetime = -1f;

        internal bool queued;
        private Dictionary<string, UnityAction> callbacks = new Dictionary<string, UnityAction>();
        private UnityAction hideCallback;
        private float shownFor;
        private bool closed;

        internal void Setup(float lifetime, bool queued, string title, string message, Sprite sprite,
            string[] buttonNames, string[] buttonTexts, UnityAction[] buttonCallbacks, UnityAction hideCallback)
        {
            this.lifetime = lifetime;
            this.queued = queued;
            this.title = title;
            this.message = message;
            this.hideCallback = hideCallback;
            if (icon != null && sprite != null)
                icon.sprite = sprite;
            callbacks = new Dictionary<string, UnityAction>();
            if (buttonNames == null)
                return;
            // The prefab's buttons are used in order; missing ones are made as children.
            var list = new List<UIButton>(buttons ?? new UIButton[0]);
            for (var index = 0; index < buttonNames.Length; index++)
            {
                if (index >= list.Count)
                    list.Add(null);
                if (list[index] == null)
                {
                    var child = new GameObject("Button " + buttonNames[index]);
                    child.transform.SetParent(transform, false);
                    list[index] = child.AddComponent<UIButton>();
                }
                list[index].buttonName = buttonNames[index];
                list[index].text = buttonTexts != null && index < buttonTexts.Length ? buttonTexts[index] : null;
                callbacks[buttonNames[index]] = buttonCallbacks != null && index < buttonCallbacks.Length ? buttonCallbacks[index] : null;
            }
            buttons = list.ToArray();
        }

        /// <summary>Presses the named button: runs the game's callback for it, then closes. False if there is no such button shown.</summary>
        public bool PressButton(string buttonName)
        {
            if (closed || !callbacks.TryGetValue(buttonName, out var callback)
                || !System.Array.Exists(buttons, button => button != null && button.buttonName == buttonName && button.gameObject.activeSelf))
            {
                Debug.LogWarning("[UI] notification " + title + " has no button " + buttonName);
                return false;
            }
            Debug.Log("[UI] notification button " + buttonName);
            callback?.Invoke();
            Hide();
            return true;
        }

        /// <summary>Closes the notification (its close button, the back button or its lifetime).</summary>
        public void Hide()
        {
            if (closed)
                return;
            closed = true;
            Debug.Log("[UI] notification closed: " + (title ?? name));
            UIManager.Closed(this);
            hideCallback?.Invoke();
            Destroy(gameObject);
        }

        internal string Describe()
        {
            var text = title == null && message == null ? name : title + ": " + message;
            foreach (var button in buttons ?? new UIButton[0])
            {
                if (button != null && button.buttonName != null && button.gameObject.activeSelf)
                    text += " [" + button.buttonName + (string.IsNullOrEmpty(button.text) ? "" : ": " + button.text) + "]";
            }
            return text;
        }

        private void Update()
        {
            if (closed || lifetime <= 0f)
                return;
            shownFor += Time.unscaledDeltaTime;
            if (shownFor >= lifetime)
                Hide();
        }
    }
}
