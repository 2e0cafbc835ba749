/*
 * Shows one shop offer. SetData fills an icon and amount label for each bundled item, plus the
 * name, the normal and discounted prices, the discount visuals and a tag. OnPurchase starts a
 * store purchase with the discount or normal SKU when the billing controller is ready, and logs a
 * checkout. Update replaces the tag with a countdown once the offer is within ten days of expiry.
 */
using System;
using System.Linq;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using BazaarPlugin;
using Fabric.Answers;
using RTLTMPro;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Dralerio.Ui.Views
{
    /// <summary>
    /// Pairs an item type with its icon set, which SetData looks up by type.
    /// </summary>
    [Serializable]
    public class ShopItemSprite
    {
        public ShopItem.Item.Type Type;
        public Sprite[] Sprites;
    }

    public class ShopItemView : MonoBehaviour
    {
        public RTLTextMeshPro NameText;
        public RTLTextMeshPro PriceText;

        public GameObject OldPriceLabel;
        public GameObject OldPriceBackground;
        public GameObject DiscountedPriceObject;
        public RTLTextMeshPro DiscountedPriceText;
        
        public GameObject GlowVfx;

        [Header("Icon")] 
        public Image[] IconImages;

        public ShopItemSprite[] ShopItemSprites;

        public RTLTextMeshPro[] AmountTexts;

        [Header("Tag")]
        public GameObject TagRoot;
        public RTLTextMeshPro TagText;

        private ShopItem _shopItem;

        public void SetData(ShopItem shopItem)
        {
            _shopItem = shopItem;

            for (int i = 0; i < _shopItem.Items.Count; i++)
            {
                var item = _shopItem.Items[i];
                // Single requires exactly one ShopItemSprites entry per item type and throws
                // otherwise. item.Image is one-based, so Image 1 selects Sprites[0], and
                // IconImages and AmountTexts need as many entries as the offer has items.
                var sprites = ShopItemSprites.Single(sprite => sprite.Type == item.ItemType);
                IconImages[i].sprite = sprites.Sprites[item.Image - 1];
                
                if(AmountTexts != null && AmountTexts.Length > 0)
                {
                    string title;
                    if (item.ItemType == ShopItem.Item.Type.GemPack)
                    {
                        title = "الماس";
                    }
                    else if (item.ItemType == ShopItem.Item.Type.GoldPack)
                    {
                        title = "سکه";
                    }
                    else
                    {
                        title = string.Empty;
                    }
                    AmountTexts[i].text = $"{item.Amount:n0} {title}";
                }
            }

            NameText.text = _shopItem.Name;

            var isOnDiscount = _shopItem.IsOnDiscount();

            DiscountedPriceObject.SetActive(isOnDiscount);
            OldPriceLabel.SetActive(isOnDiscount);
            if (OldPriceBackground != null)
            {
                OldPriceBackground.SetActive(isOnDiscount);
            }
            GlowVfx.SetActive(isOnDiscount);

            // Prices are shown divided by 10 with digit grouping; for example, a Price of 50000
            // reads 5,000, followed by a fixed unit word.
            PriceText.text = $"{(_shopItem.Price/10):n0} تومان";
            DiscountedPriceText.text = $"{(_shopItem.DiscountedPrice/10):n0} تومان";

            bool isTagEnable = !string.IsNullOrEmpty(_shopItem.Tag);
            bool isDiscountTagEnable = !string.IsNullOrEmpty(_shopItem.DiscountTag) && isOnDiscount;
            if (TagRoot != null)
            {
                TagRoot.SetActive(isTagEnable || isDiscountTagEnable);
            }
            // A discount tag takes priority over the plain tag when it is set and the offer is on
            // discount.
            TagText.text = isDiscountTagEnable? _shopItem.DiscountTag : _shopItem.Tag;
            lastDataSet = Time.timeSinceLevelLoad;
        }

        private float lastDataSet;

        public void OnPurchase()
        {
            if (CafeBazaarController.Ready)
            {
                BazaarIAB.purchaseProduct(_shopItem.IsOnDiscount() ? _shopItem.DiscountSku : _shopItem.Sku);
            }
            // The checkout is logged with the undivided price, even when the billing controller is
            // not ready.
            Answers.LogStartCheckout((decimal)_shopItem.Price, "IRR", 1, null);
        }

        void Update()
        {
            if (_shopItem == null)
                return;

            var now = DateTime.UtcNow;
            var remaining = _shopItem.ExpiryTime - now;
            // Offers more than ten days from expiry keep the tag from SetData; closer ones force
            // the tag root on and show a countdown.
            if (remaining.TotalDays > 10)
                return;

            if (TagRoot != null)
                TagRoot.SetActive(true);
            // A passed expiry shows a fixed label. Otherwise the tag shows whole days, then
            // unpadded hours, minutes and seconds (2 h 5 min 9 s reads 2:5:9), then minutes and
            // seconds under an hour.
            if (remaining.TotalSeconds < 0)
            {
                TagText.text = "لحظه آخری";
            }
            else if (remaining.Days > 0)
            {
                TagText.text = $"{remaining.Days} روز مانده";
            }
            else if (remaining.Hours > 0)
            {
                TagText.text = $"{remaining.Hours}:{remaining.Minutes}:{remaining.Seconds}";
            }
            else
            {
                TagText.text = $"{remaining.Minutes}:{remaining.Seconds}";
            }
        }
    }
}
