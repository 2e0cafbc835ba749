// Stands in for the Unity prefabs: the ones PrefabRepository holds (popups, particles, interiors; the level
// prefabs are added with the stage scenes) and the list cells the menu pages instantiate.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using DoozyUI;
using Dralerio.Component.GameData;
using Dralerio.LevelDesign;
using Dralerio.Ui.Views;
using UnityEngine;
using UnityEngine.UI;
using static Dralerio.Host.Make;

namespace Dralerio.Host
{
    public static partial class Prefabs
    {
        public static void Fill(PrefabRepository repository)
        {
            repository.GoldParticle = Particle("GoldParticle");
            repository.GemParticle = Particle("GemParticle");
            repository.Notification = Popup("Notification");
            repository.LevelUpPopup = Popup("LevelUpPopup");
            repository.PopupBack = Popup("PopupBack");
            repository.PopupYesNo = Popup("PopupYesNo");
            var unlock = Prefab<UINotification>("UnlockStagePopup");
            // Each name becomes a child object of the popup that holds a "Text" label, and
            // specialElements keeps the listed order.
            unlock.specialElements = new[] { "GemPrice", "GoldPrice", "LockInfo", "Price", "Lock" }
                .Select(name => { var go = Obj(name, unlock); Txt("Text", go.transform); return go; }).ToArray();
            repository.UnlockStagePopup = unlock.gameObject;
            var purchase = Prefab<UINotification>("PopupSuccessfulPurchase");
            var purchaseView = purchase.gameObject.AddComponent<SuccessfulPurchaseView>();
            purchaseView.PackImages = Imgs("Pack", purchase, 2);
            purchaseView.ItemSprites = ItemSprites();
            // No argument is given, so at click time HostButton.Call looks for a public OnClaim
            // with no parameters; a mismatch throws ArgumentException only then, not while the
            // prefab is built.
            Btn("Claim", purchase, purchaseView, "OnClaim");
            repository.PopupSuccessfulPurchase = purchase.gameObject;
            repository.InteriorUpgradePopup = InteriorPopup("InteriorUpgradePopup");
            repository.InteriorUpgradePopupUp = InteriorPopup("InteriorUpgradePopupUp");
            // Upgrades.json is read once for all four interiors; each indexer throws
            // KeyNotFoundException if that stage id is not in the file.
            var interiors = StageInteriors();
            repository.DralerioiInterior = Interior("DralerioiInterior", interiors["dralerioi"]);
            repository.KababiInterior = Interior("KababiInterior", interiors["kababi"]);
            repository.PastryInterior = Interior("PastryInterior", interiors["pastry"]);
            repository.PizzaInterior = Interior("PizzaInterior", interiors["pizza"]);
            // An empty array rather than null, so code that walks the customers finds nothing to
            // do.
            repository.Customers = new PrefabRepository.CustomerPrefab[0];
            // Runs last, after every other field above is set.
            FillLevelPrefabs(repository);
        }

        /// <summary>The level prefabs (materials, orders, customers, gold); the stage scenes add them.</summary>
        static partial void FillLevelPrefabs(PrefabRepository repository);

        private static GameObject Particle(string name)
        {
            var particle = Prefab<StatParticleView>(name);
            particle.gameObject.AddComponent<ParticleSystem>();
            // The ParticleSystem is added before the pool is fetched, so the prefab the pool holds
            // already carries it.
            particle.PrefabId = FastPoolManager.GetPool(particle.gameObject).ID;
            return particle.gameObject;
        }

        private static GameObject Popup(string name)
        {
            return Prefab<UINotification>(name).gameObject;
        }

        private static ShopItemSprite[] ItemSprites()
        {
            // Two pack types, three sprites each, named from the enum value plus an index, e.g.
            // GemPack0, GemPack1, GemPack2.
            return new[] { ShopItem.Item.Type.GemPack, ShopItem.Item.Type.GoldPack }
                .Select(type => new ShopItemSprite { Type = type, Sprites = Sprites(type.ToString(), 3) }).ToArray();
        }

        private static GameObject InteriorPopup(string name)
        {
            var popup = Prefab<InteriorUpgradePopupView>(name);
            popup.SmallRoot = Obj("Small", popup);
            // Bullet0 and Bullet1 each get one "On" image, so the image array lines up index by
            // index with the bullet array; the big root below repeats this.
            popup.SmallBulletGameObjects = Objs("Bullet", popup.SmallRoot.transform, 2);
            popup.SmallBulletOnImages = popup.SmallBulletGameObjects.Select(bullet => Img("On", bullet.transform)).ToArray();
            popup.BigRoot = Obj("Big", popup);
            popup.NameText = Txt("Name", popup.BigRoot.transform);
            popup.BigBulletGameObjects = Objs("Bullet", popup.BigRoot.transform, 2);
            popup.BigBulletOnImages = popup.BigBulletGameObjects.Select(bullet => Img("On", bullet.transform)).ToArray();
            popup.UpgradeButton = Btn("Upgrade", popup.BigRoot.transform, popup, "OnUpgradeButton").GetComponent<Button>();
            // Both buttons print NameText as their label in Look, so the Upgrade and Info entries
            // read the interior's name.
            popup.UpgradeButton.GetComponent<HostButton>().Label = popup.NameText;
            Btn("Info", popup.BigRoot.transform, popup, "OnInfoButton").Label = popup.NameText;
            return popup.gameObject;
        }

        /// <summary>A dining room: one selectable item per interior upgrade, with a root for its popup.</summary>
        private static GameObject Interior(string name, List<string> ids)
        {
            var root = Prefab(name);
            foreach (var id in ids)
            {
                var item = Add<InteriorUpgrade>(id, root.transform);
                item.Id = id;
                item.PopupRoot = Obj("PopupRoot", item);
                item.IconImages = Imgs("Icon", item, 2);
                item.gameObject.AddComponent<Toggle>();
                // Clicking the item calls a one-parameter public OnToggleChanged with "true",
                // which Parse turns into the parameter's type (Enum.Parse for an enum,
                // Convert.ChangeType otherwise).
                var select = item.gameObject.AddComponent<HostButton>();
                select.Target = item;
                select.Method = "OnToggleChanged";
                select.Argument = "true";
            }
            return root;
        }

        public static UpgradableListItemView KitchenItem(bool locked)
        {
            // The prefab name depends on locked, so the touch list shows LockedKitchenItem or
            // KitchenItem once Buttons strips "(Clone)".
            var cell = Prefab<UpgradableListItemView>(locked ? "LockedKitchenItem" : "KitchenItem");
            cell.gameObject.AddComponent<Toggle>();
            cell.Locked = locked;
            cell.NameText = Txt("Name", cell);
            cell.BulletObjects = Objs("Bullet", cell, 3);
            cell.BulletEnabledImages = cell.BulletObjects.Select(bullet => Img("On", bullet.transform)).ToArray();
            var select = cell.gameObject.AddComponent<HostButton>();
            select.Target = cell;
            select.Method = "OnSelectionChanged";
            select.Argument = "true";
            select.Label = cell.NameText;
            return cell;
        }

        public static GameObject LevelItem()
        {
            var item = Prefab<LevelsPageItem>("LevelItem");
            item.LevelNameText = Txt("Number", item);
            item.StarImages = Imgs("Star", item, 3);
            // Nothing is shown and history is off, so this click cannot be undone with back. Click
            // calls OnLoadLevel() on the item first, then sends the DoozyUI click that hides the
            // three elements and raises LoadGameLevel.
            var play = Doozy("PlayLevel", item, null, new[] { "LevelsPage", "hud_menu", "bg_blur" }, new[] { "LoadGameLevel" }, false);
            play.Target = item;
            play.Method = "OnLoadLevel";
            play.Label = item.LevelNameText;
            item.PlayButton = play.gameObject;
            return item.gameObject;
        }

        public static GameObject ShopCell()
        {
            var item = Prefab<ShopItemView>("ShopItem");
            item.NameText = Txt("Name", item);
            item.IconImages = Imgs("Icon", item, 2);
            // Two amount texts, indexed like the two icon images.
            item.AmountTexts = new[] { Txt("Amount0", item), Txt("Amount1", item) };
            item.ShopItemSprites = ItemSprites();
            Btn("Buy", item, item, "OnPurchase").Label = item.NameText;
            return item.gameObject;
        }

        public static AchievementListItemView AchievementItem()
        {
            var cell = Prefab<AchievementListItemView>("AchievementItem");
            cell.NameText = Txt("Name", cell);
            var claim = Btn("Claim", cell, cell, "OnClaimButton");
            claim.Label = cell.NameText;
            // RecieveButton is the Button that Btn added. HostButton.Interactable reads that
            // Selectable, so when the view makes it not interactable, Claim drops out of the touch
            // list.
            cell.RecieveButton = claim.GetComponent<Button>();
            return cell;
        }

        public static TaskListItemView TaskItem()
        {
            var cell = Prefab<TaskListItemView>("TaskItem");
            cell.DescriptionText = Txt("Description", cell);
            var claim = Btn("Claim", cell, cell, "OnClaimButton");
            claim.Label = cell.DescriptionText;
            cell.RecieveButton = claim.GetComponent<Button>();
            return cell;
        }

        /// <summary>Per stage, its food and equipment ids (from the upgrades file), for the shop icons.</summary>
        public static Dictionary<string, List<string>> StageUpgradables()
        {
            // Per stage, the Food ids come first, then the Equipment ids, with repeats removed.
            // For example, Food [a, b] and Equipment [b, c] give [a, b, c].
            return ReadUpgrades("Food", "Equipment");
        }

        public static Dictionary<string, List<string>> StageInteriors()
        {
            return ReadUpgrades("Interior");
        }

        private static Dictionary<string, List<string>> ReadUpgrades(params string[] kinds)
        {
            // The file is read again on every call; nothing is cached between StageUpgradables and
            // StageInteriors.
            var file = Path.Combine(Settings.Data, "Resources", "RemoteConfig", "Upgrades.json");
            using (var json = JsonDocument.Parse(File.ReadAllText(file)))
            {
                // ToDictionary throws on two stages with the same Stage value, and GetProperty
                // throws if a stage lacks one of the requested kinds or an item lacks Id.
                return json.RootElement.GetProperty("stages").EnumerateArray().ToDictionary(
                    stage => stage.GetProperty("Stage").GetString(),
                    stage => kinds.SelectMany(kind => stage.GetProperty(kind).EnumerateArray())
                        .Select(item => item.GetProperty("Id").GetString()).Distinct().ToList());
            }
        }
    }
}
