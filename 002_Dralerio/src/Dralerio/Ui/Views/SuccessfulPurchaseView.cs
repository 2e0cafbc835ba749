/*
 * Shows the purchase confirmation for a shop item. SetData fills the header and pack images and
 * records each shown item's type with its image transform. OnClaim spawns gem or gold particles at
 * those transforms and clears the record, so SetData must run before OnClaim.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dralerio.Component.GameData;
using Dralerio.LevelDesign;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
    public class SuccessfulPurchaseView : MonoBehaviour
    {
        public Image[] PackImages;
        public ShopItemSprite[] ItemSprites;
        public Image PlusImage;
        public RTLTextMeshPro HeaderText;

        /// <summary>
        /// Filled by SetData and consumed and cleared by OnClaim.
        /// </summary>
        private List<KeyValuePair<ShopItem.Item.Type, Transform>> _priceParticles = new List<KeyValuePair<ShopItem.Item.Type, Transform>>(2);

        public void SetData(ShopItem item)
        {
            HeaderText.text = string.Format("{0} مبارکت باشه", item.Name);
            // The plus image appears only when the item holds more than one pack.
            PlusImage.gameObject.SetActive(item.Items.Count > 1);
            
            _priceParticles.Clear();

            // Image slots beyond the item count are hidden; items beyond the number of image slots
            // are neither shown nor recorded.
            for (int i = 0; i < PackImages.Length; i++)
            {
                Image image = PackImages[i];
                image.gameObject.SetActive(i < item.Items.Count);
                if (i >= item.Items.Count)
                {
                    continue;
                }

                ShopItem.Item shopItem = item.Items[i];
                // Single throws unless exactly one ItemSprites entry matches the type; Image is
                // 1-based, so Image 1 selects Sprites[0].
                Sprite sprite = ItemSprites.Single(itemSprite => itemSprite.Type == shopItem.ItemType).Sprites[shopItem.Image - 1];
                image.sprite = sprite;

                _priceParticles.Add(new KeyValuePair<ShopItem.Item.Type, Transform>(shopItem.ItemType, image.transform));
            }
        }

        public void OnClaim()
        {
            foreach (KeyValuePair<ShopItem.Item.Type, Transform> pair in _priceParticles)
            {
                GameObject prefab = null;
                // A gem pack gets the gem particle and a gold pack the gold particle.
                if (pair.Key == ShopItem.Item.Type.GemPack)
                {
                    prefab = PrefabRepository.Instance.GemParticle;
                }
                else if (pair.Key == ShopItem.Item.Type.GoldPack)
                {
                    prefab = PrefabRepository.Instance.GoldParticle;
                }

                prefab.FastInstantiate(pair.Value.position, Quaternion.identity);
            }
            // Cleared so a second claim does not spawn the particles again.
            _priceParticles.Clear();
        }
    }
}
