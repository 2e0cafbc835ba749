/*
 * Shows the detail panel for the kitchen upgradable selected in KitchenUpgradeListController.
 * SetData takes the list index and asks the controller for the item's data and purchased level. It
 * then either hides everything (index -1), shows a locked panel naming the unlock stage, or shows
 * the unlocked panel. The unlocked panel compares the current level's stat with the next one
 * through SetStats, shows the next upgrade's gem, gold and xp cost, and picks an icon from the set
 * configured for the current stage. For refillable food, a refill panel prices filling the
 * consumable count up to its maximum.
 */
using System;
using System.Linq;
using DoozyUI;
using Entitas;
using EnhancedUI.EnhancedScroller;
using Dralerio.Component.GameData;
using Dralerio.Ui.Controllers;
using Dralerio.Utilities;
using Ounce.Dependency;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
    /// <summary>
    /// Icons for one upgradable, matched by Id; Icons[n] is shown once the item reaches level n +
    /// 1.
    /// </summary>
    [Serializable]
    public class ShopIconSet
    {
        public string Id;
        public Sprite[] Icons;
    }
    
    /// <summary>
    /// Icon sets for one stage; SetData selects with Single, so each stage id in use needs exactly
    /// one entry here.
    /// </summary>
    [Serializable]
    public class StageShopIcons
    {
        public string StageId;
        public ShopIconSet[] ShopIconSets;
    }
    
    public class UpgradableDetailView : MonoBehaviour
    {
        [Space]
        public KitchenUpgradeListController Controller;
        public GameObject ContentRoot;
        public GameObject LockedContentRoot;

        [Header("Locked")]
        public RTLTextMeshPro LockedText;

        [Header("Unlocked")]
        public GameObject GemRoot;
        public RTLTextMeshPro GemText;
        public GameObject GoldRoot;
        public RTLTextMeshPro GoldText;
        public GameObject XpRoot;
        public RTLTextMeshPro XpText;
        public Image IconImage;
        public GameObject PlusRoot;
        public Button UpgradeButton;

        [Header("Portions Stats")] 
        public GameObject PortionsStatRoot;
        public RTLTextMeshPro PortionsStatBeforeText;
        public RTLTextMeshPro PortionsStatAfterText;
        public GameObject PortionsStatArrowRoot;
        public GameObject PortionsStatAfterRoot;

        [Header("Time Stats")] 
        public GameObject TimeStatRoot;
        public RTLTextMeshPro TimeStatBeforeText;
        public RTLTextMeshPro TimeStatAfterText;
        public GameObject TimeStatArrowRoot;
        public GameObject TimeStatAfterRoot;
        
        [Header("Price Stats")] 
        public GameObject PriceStatRoot;
        public RTLTextMeshPro PriceStatBeforeText;
        public RTLTextMeshPro PriceStatAfterText;
        public GameObject PriceStatArrowRoot;
        public GameObject PriceStatAfterRoot;
        
        [Header("Refill Panel")]
        public GameObject RefillPanelRoot;
        public RTLTextMeshPro RefillCurrentText;
        public Button RefillButton;
        public GameObject RefillPriceRoot;
        public RTLTextMeshPro RefillPriceText;
        
        [Space]
        public Sprite LockIcon;
        public StageShopIcons[] StageShopIcons;
        
        [Header("Development Only")]
        public Slider LevelSlider;

        /// <summary>
        /// A value of -1 means nothing is selected.
        /// </summary>
        private int _index = -1;

        /// <summary>
        /// before is the stat of the current level (null at level 0), and after is the next level's
        /// stat (null at max). Whichever is non-null decides which rows show; if both are null,
        /// every stat row and the refill panel are hidden.
        /// </summary>
        private void SetStats(string id, Stat before, Stat after)
        {
            var stat = before ?? after;

            PortionsStatRoot.SetActive(stat is EquipmentStat);
            TimeStatRoot.SetActive(stat is EquipmentStat);
            PriceStatRoot.SetActive(stat is FoodStat);

            if (stat is EquipmentStat)
            {
                // With both stats, shows the arrow and the next value; with one, shows only that
                // value, either the current one or the first upgrade's before purchase.
                if (before != null && after != null)
                {
                    PortionsStatAfterRoot.SetActive(true);
                    PortionsStatArrowRoot.SetActive(true);
                    PortionsStatBeforeText.text = ((EquipmentStat)before).PortionAtOnce.ToString();
                    PortionsStatAfterText.text = ((EquipmentStat)after).PortionAtOnce.ToString();
                    
                    TimeStatAfterRoot.SetActive(true);
                    TimeStatArrowRoot.SetActive(true);
                    TimeStatBeforeText.text = ((EquipmentStat)before).PrepTime.ToString();
                    TimeStatAfterText.text = ((EquipmentStat)after).PrepTime.ToString();
                }
                else
                {
                    PortionsStatAfterRoot.SetActive(false);
                    PortionsStatArrowRoot.SetActive(false);
                    PortionsStatBeforeText.text = ((EquipmentStat)stat).PortionAtOnce.ToString();
                    
                    TimeStatAfterRoot.SetActive(false);
                    TimeStatArrowRoot.SetActive(false);
                    TimeStatBeforeText.text = ((EquipmentStat)stat).PrepTime.ToString();
                }
            }
            else if (stat is FoodStat)
            {
                if (before != null && after != null)
                {
                    PriceStatAfterRoot.SetActive(true);
                    PriceStatArrowRoot.SetActive(true);
                    PriceStatBeforeText.text = ((FoodStat)before).PricePerPortion.ToString();
                    PriceStatAfterText.text = ((FoodStat)after).PricePerPortion.ToString();   
                }
                else
                {
                    PriceStatAfterRoot.SetActive(false);   
                    PriceStatArrowRoot.SetActive(false);
                    PriceStatBeforeText.text = ((FoodStat)stat).PricePerPortion.ToString();
                }
            }

            // Only the current stat is checked, so an item not yet bought shows no refill panel.
            var refillable = before != null && before is RefillableFoodStat;

            RefillPanelRoot.SetActive(refillable);
            if (refillable)
            {
                var count = StatHelper.GetConsumableCount(id);
                // Picks one of three texts: one for zero, one for a single item, or the formatted
                // count otherwise.
                if (count == 0)
                {
                    RefillCurrentText.text = "هیچی نداری";
                }
                else if (count == 1)
                {
                    RefillCurrentText.text = "یکی داری";
                }
                else
                {
                    RefillCurrentText.text = string.Format("{0} تا داری", count);
                }

                // At or above MaxCount, both the refill button and the price are hidden.
                RefillButton.gameObject.SetActive(count < RefillableFoodStat.MaxCount);
                RefillPriceRoot.SetActive(count < RefillableFoodStat.MaxCount);

                if (count < RefillableFoodStat.MaxCount)
                {
                    // The price is charged per missing unit: 3 missing with a RefillGem of 10
                    // gives 30.
                    var value = (RefillableFoodStat.MaxCount - count) * ((RefillableFoodStat)before).RefillGem;
                    RefillPriceText.text = value.ToString();
                }
            }
        }

        public void SetData(int index)
        {
            _index = index;
            // An index of -1 hides both panels and skips all controller lookups.
            if (index == -1)
            {
                ContentRoot.SetActive(false);
                LockedContentRoot.SetActive(false);
                return;
            }

            var upgradable = Controller.GetUpgradableData(_index);
            var level = Controller.GetUpgradableLevel(_index);

            // An item counts as locked only while nothing has been bought; at level 1 or more it
            // shows unlocked content even if IsLocked is true.
            var locked = Controller.IsLocked(index) && level == 0;

            ContentRoot.SetActive(!locked);
            LockedContentRoot.SetActive(locked);

            LevelSlider.maxValue = upgradable.Upgrades.Length;
            LevelSlider.value = level;

            if (locked)
            {
                var upgradableData = Controller.GetUpgradableData(index);
                LockedText.text = string.Format("در مرحله {0} آزاد می شود", upgradableData.MinStageLevel);
            }
            else
            {
                // With 3 upgrades: level 0 gives null and Upgrades[0]; level 2 gives Upgrades[1]
                // and Upgrades[2]; level 3 gives Upgrades[2] and null.
                var before = level <= 0 ? null : upgradable.Upgrades[level - 1].Value;
                var after = level >= upgradable.Upgrades.Length ? null : upgradable.Upgrades[level].Value;
                SetStats(upgradable.Id, before, after);

                if (level < upgradable.Upgrades.Length)
                {
                    // Key holds the cost of buying the next level.
                    var upgrade = upgradable.Upgrades[level].Key;

                    GemText.text = upgrade.Gem.ToString();
                    GoldText.text = upgrade.Gold.ToString();
                    XpText.text = upgrade.Xp.ToString();

                    GemRoot.SetActive(upgrade.Gem > 0);
                    GoldRoot.SetActive(upgrade.Gold > 0);
                    // The plus sign shows only when both gems and gold are charged.
                    PlusRoot.SetActive(upgrade.Gem > 0 && upgrade.Gold > 0);
                    XpRoot.SetActive(upgrade.Xp > 0);

                    UpgradeButton.gameObject.SetActive(true);
                }
                else
                {
                    // At max level, the cost rows are hidden and emptied, and the upgrade button
                    // disappears.
                    GemRoot.SetActive(false);
                    GoldRoot.SetActive(false);
                    PlusRoot.SetActive(false);
                    XpRoot.SetActive(false);

                    GemText.text = string.Empty;
                    GoldText.text = string.Empty;
                    XpText.text = string.Empty;

                    UpgradeButton.gameObject.SetActive(false);
                }

                var stageId = Pools.sharedInstance.data.levelSetting.StageId;
                // Single throws when the stage has no matching entry or several; the lookup by
                // upgradable Id below behaves the same way.
                var currentStageIcons = StageShopIcons.Single(icons => icons.StageId == stageId);
                // Level 0 shows LockIcon and level n shows Icons[n-1], so each set needs an icon
                // for every level up to Upgrades.Length.
                var sprite = level == 0 ? LockIcon : currentStageIcons.ShopIconSets.Single(shopIconSet => shopIconSet.Id == upgradable.Id).Icons[level - 1];
                IconImage.sprite = sprite;
            }
        }

        public void OnLevelSliderChanged(float level)
        {
        }
    }
}
