/*
 * Describes a shop offer: its price and optional discounted price, the gem and gold items it
 * grants, the SKUs it is sold under, its expiry and its display text. FinalPrice, IsOnDiscount and
 * IsOnSale evaluate the offer's condition strings against the current player level, which is read
 * from the data pool.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Entitas;
using Dralerio.Component.PlayerData;
using Dralerio.Utilities;

namespace Dralerio.Component.GameData
{
    public class ShopItem
    {
        /// <summary>
        /// One grant inside an offer: a gem or gold pack of Amount units.
        /// </summary>
        public class Item
        {
            public enum Type
            {
                GemPack,
                GoldPack
            }

            public Type ItemType;
            public int Amount;
            public int Image;
        }

        public int Index;

        public string Id;

        public string Name;

        public int Price;

        public string SaleCondition;

        public int DiscountedPrice;

        public string DiscountCondition;

        public ShopItemCartType CartType;

        public ShopItemType ItemType;

        public List<Item> Items;

        public DateTime ExpiryTime;

        public string Sku;

        public string DiscountSku;

        public string Tag;

        public string DiscountTag;

        public int Segment;

        public string LocPrice;

        public string Title;

        public string Description;

        /// <summary>
        /// Returns DiscountedPrice while the discount condition holds and Price otherwise, so the
        /// result can change as the player levels up.
        /// </summary>
        public int FinalPrice()
        {
            return IsOnDiscount() ? DiscountedPrice : Price;
        }

        public bool IsOnDiscount()
        {
            return CheckConditions(DiscountCondition);
        }

        public bool IsOnSale()
        {
            return CheckConditions(SaleCondition);
        }

        /// <summary>
        /// Null or empty gives false and "1" gives true. The form lvl:min:max is true when Level +
        /// 1 lies within min to max inclusive, and any other text is false. Example: lvl:3:7 with
        /// player.Level 6 checks 7 and returns true; with Level 7 it checks 8 and returns false.
        /// </summary>
        private bool CheckConditions(string condition)
        {
            if (string.IsNullOrEmpty(condition))
            {
                return false;
            }

            if (condition == "1") // equals to true
            {
                return true;
            }

            // The anchored pattern admits only digits, so the parses below cannot fail on format.
            // A number too large for int still makes int.Parse throw OverflowException.
            if (Regex.IsMatch(condition, @"^lvl:\d+:\d+$"))
            {
                var temp = Regex.Split(condition, ":");
                float minLevel = int.Parse(temp[1]);
                float maxLevel = int.Parse(temp[2]);

                var player = Pools.sharedInstance.data.player;
                return player.Level + 1 >= minLevel && player.Level + 1 <= maxLevel;
            }

            return false;
        }
    }
}
