/*
 * Sets the hint label to a random hint from StatHelper whenever OnShow runs.
 */
using Dralerio.Ui;
using RTLTMPro;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
    public class LoadingView : MonoBehaviour
    {
        public RTLTextMeshPro HintText;

        public void OnShow()
        {
            var hintMessage = StatHelper.GetRandomHint();
            HintText.text = hintMessage;
        }
    }
}
