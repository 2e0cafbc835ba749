/*
 * Holds the text, images and button of one sponsor-video slot; because the class is serializable,
 * Unity can store it as a component field.
 */
using System;
using Dralerio.Component.PlayerData;
using RTLTMPro;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
    [Serializable]
    public class SponsorVideo
    {
        public RTLTextMeshPro TimerText;
        public Image EnabledImage;
        public Image PlayIcon;
        public Button PlayButton;
        public RTLTextMeshPro RewardText;
        public Image ClaimedTag;
    }
}
