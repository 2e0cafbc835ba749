/*
 * Shows a level's gold targets as text and its level number as sprite digits. Awake caches each
 * digit image's RectTransform and LayoutElement. SetData then picks the digit sprites and resizes
 * every image to its sprite's native size, so Awake must run before SetData.
 */
using DoozyUI;
using Dralerio.Component.GameData;
using Dralerio.Component.Wave;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
    public class LevelTargetView : MonoBehaviour
    {
        public RTLTextMeshPro[] GoldTargetTexts;

        public Image[] NumberImages;
        public Sprite[] NumberSprites;

        private RectTransform[] _rectTransforms;
        private LayoutElement[] _layoutElements;

        private void Awake()
        {
            _rectTransforms = new RectTransform[NumberImages.Length];
            _layoutElements = new LayoutElement[NumberImages.Length];


            for (int i = 0; i < NumberImages.Length; i++)
            {
                _rectTransforms[i] = NumberImages[i].GetComponent<RectTransform>();
                _layoutElements[i] = NumberImages[i].GetComponent<LayoutElement>();

            }
        }

        /// <summary>
        /// Writes goldTargets one per text, so GoldTargetTexts needs at least as many entries. For
        /// level 23, image 0 gets sprite 3 and image 1 gets sprite 2; for level 7 the tens image is
        /// hidden.
        /// </summary>
        public void SetData(int level, int[] goldTargets)
        {
            for (int i = 0; i < goldTargets.Length; i++)
            {
                GoldTargetTexts[i].text = goldTargets[i].ToString();
            }


            NumberImages[0].sprite = NumberSprites[level % 10];

            NumberImages[1].gameObject.SetActive(level >= 10);
            NumberImages[1].sprite = NumberSprites[(level / 10) % 10];


            for (int i = 0; i < NumberImages.Length; i++)
            {
                _rectTransforms[i].sizeDelta = NumberImages[i].sprite.rect.size;
                _layoutElements[i].preferredWidth = NumberImages[i].sprite.rect.width;
                _layoutElements[i].preferredHeight = NumberImages[i].sprite.rect.height;
            }
        }
    }
}
