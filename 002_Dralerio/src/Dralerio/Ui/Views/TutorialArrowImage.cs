/*
 * Pairs a tutorial direction with the image to show for it; [Serializable] lets Unity edit it
 * inline in the inspector.
 */
using System;
using Dralerio.Tutorial;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
    [Serializable]
    public class TutorialArrowImage
    {
        public TutorialDirection Direction;
        public Image Image;
    }
}
