/*
 * Logs a Fabric Answers content view each time the UIElement on this GameObject starts its show
 * animations. The element name is used as both the content name and the id.
 */
using Fabric.Answers;
using UnityEngine;
using DoozyUI;

namespace Dralerio.Ui
{
    [RequireComponent(typeof(DoozyUI.UIElement))]
    public class UiPageAnswersLog : MonoBehaviour
    {
        public ContentType ContentType;

        private UIElement _element;

        private void Awake()
        {
            _element = GetComponent<UIElement>();
        }

        /// <summary>
        /// The listener is added on enable and removed on disable, so a disabled page logs nothing
        /// and the listener is never added twice.
        /// </summary>
        private void OnEnable()
        {
            _element.onInAnimationsStart.AddListener(OnShow);
        }

        private void OnDisable()
        {
            _element.onInAnimationsStart.RemoveListener(OnShow);
        }

        private void OnShow()
        {
            Answers.LogContentView(_element.elementName, ContentType.ToString(), _element.elementName, null);
        }
    }
}
