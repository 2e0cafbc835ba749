/*
 * Displays one cell of a level list. SetData maps a level and its progress value to a panel
 * sprite, a star count and tier, a name label, a play button and a reward tag. It also stores the
 * level id, which OnLoadLevel hands to the assigned controller.
 */
using System;
using Dralerio.Component.GameData;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;
using Random = UnityEngine.Random;

namespace Dralerio.Ui.Views
{
    public class LevelsPageItem : MonoBehaviour
    {
        [Header("Panel")]
        public Image PanelImage;
        public Sprite LockedSprite;
        public Sprite UnlockedBronzeSprite;
        public Sprite UnlockedSilverSprite;
        public Sprite UnlockedGoldSprite;
        public Image GoldenBorderImage;

        [Header("Stars")]
        public Image[] StarImages;
        public Sprite BronzeStarSprite;
        public Sprite SilverStarSprite;
        public Sprite GoldStarSprite;

        [Space]
        public Image AwardTagImage;
        public GameObject PlayButton;

        public RTLTextMeshPro LevelNameText;

        [HideInInspector]
        public string LevelId;
        [HideInInspector]
        public LevelsListController Controller;

        public void SetData(Level level, int progress)
        {
            LevelId = level.Id;
            
            AwardTagImage.enabled = level.GemReward > 0 || level.GoldReward > 0;
            // A negative progress marks a locked level, whose number and play button are hidden.
            // The label shows the zero-based Index plus one.
            LevelNameText.enabled = progress >= 0;
            
            if(progress >= 0)
                LevelNameText.text = (level.Index + 1).ToString();
            GoldenBorderImage.enabled = progress == 3;

            PlayButton.SetActive(progress >= 0);

            Sprite starSprite = null;

            // Progress 3, 2 and 1 pick the gold, silver and bronze panel and star sprites; 0 and
            // negative values both fall through to the locked panel with no star sprite.
            if (progress == 3)
            {
                PanelImage.sprite = UnlockedGoldSprite;
                starSprite = GoldStarSprite;
            }
            else if (progress == 2)
            {
                PanelImage.sprite = UnlockedSilverSprite;
                starSprite = SilverStarSprite;
            }
            else if (progress == 1)
            {
                PanelImage.sprite = UnlockedBronzeSprite;
                starSprite = BronzeStarSprite;
            }
            else
                PanelImage.sprite = LockedSprite;

            // Enables the stars below the progress count; for example, progress 2 lights the first
            // two with the silver sprite.
            for (int i = 0; i < StarImages.Length; i++)
            {
                StarImages[i].enabled = i < progress;
                StarImages[i].sprite = starSprite;
            }
        }

        public void OnLoadLevel()
        {
            Controller.LoadLevel(LevelId);
        }
    }
}
