/*
 * Holds inspector-assigned references to view prefabs, order views, popups, icons, interior
 * objects and sound group names, reached through a static instance that is found on first use. The
 * class has no logic beyond that lookup: it only stores these references in public fields for
 * other code to read.
 */
using System;
using Dralerio.Component.Material;
using Dralerio.Utilities;
using UnityEngine;
using DarkTonic.MasterAudio;

namespace Dralerio.LevelDesign
{
    public class PrefabRepository : MonoBehaviour
    {
        private static PrefabRepository _instance;
        /// <summary>
        /// The first access searches the scene with FindObjectOfType and caches the result. If no
        /// instance exists, null is stored and the search runs again on the next access.
        /// </summary>
        public static PrefabRepository Instance
        {
            get { return _instance ?? (_instance = FindObjectOfType<PrefabRepository>()); }
        }

        public GameObject MealView;
        public GameObject MealKababView;
        public GameObject SandwichView;
        public GameObject CholoView;
        public GameObject CakeView;
        public GameObject PizzaView;
        public GameObject AjilPesteView;
        public GameObject AjilFandoghView;
        public GameObject AjilBadoomView;
        public GameObject CookingExtrasView;
        public GameObject CookedBreadView;
        public GameObject FriesView;
        public GameObject FriedMushroomView;
        public GameObject SoupView;
        public GameObject PotatoView;
        public GameObject OrderView;
        public GameObject DelayOrderDebugView;
        public GameObject PickableGold;
        public GameObject GoldParticle;
        public GameObject GemParticle;
        /// <summary>
        /// Each entry pairs a customer id string with a prefab. Nothing here checks the ids for
        /// uniqueness or for null.
        /// </summary>
        public CustomerPrefab[] Customers;
        /// <summary>
        /// Marked Serializable so Unity can show and save the array entries in the inspector.
        /// </summary>
        [Serializable]
        public class CustomerPrefab
        {
            public string CustomerId;
            public GameObject Prefab;
        }

        /// <summary>
        /// The Space attributes only add a visual gap between field groups in the inspector and
        /// change no data.
        /// </summary>
        [Space]
        public GameObject OrderSandwichView;
        public GameObject OrderCholoView;
        public GameObject OrderCakeView;
        public GameObject OrderPizzaView;
        public GameObject OrderFriesView;
        public GameObject OrderFriedMushroomView;
        public GameObject OrderSoupView;
        public GameObject OrderDrinkView;
        public GameObject OrderPashmakView;
        public GameObject OrderAjilView;

        [Space]
        public GameObject InteriorUpgradePopup;
        public GameObject InteriorUpgradePopupUp;

        [Space]
        public GameObject Notification;
        public GameObject LevelUpPopup;
        public GameObject UnlockStagePopup;
        public GameObject PopupBack;
        public GameObject PopupYesNo;
        public GameObject PopupSuccessfulPurchase;

        [Space]
        public Sprite AchievementIcon;
        public Sprite LevelUpIcon;
        public Sprite GemIcon;
        public Sprite UpdateIcon;
        public Sprite GoldIcon;
        public Sprite RestaurantIcon;
        public Sprite PoliceIcon;

        [Space]
        public GameObject DralerioiInterior;
        public GameObject KababiInterior;
        public GameObject PastryInterior;
        public GameObject PizzaInterior;

        /// <summary>
        /// SoundGroup comes from the MasterAudio library and makes the inspector offer sound group
        /// names for these fields. The stored values remain plain strings.
        /// </summary>
        [Space]
        [SoundGroup]
        public string CustomerQuickDeliverySound;
        [SoundGroup]
        public string CustomerQuickDeliveryDrinkSound;
        [SoundGroup]
        public string CustomerNormalDeliverySound;
        [SoundGroup]
        public string CustomerLateDeliverySound;

    }
}
