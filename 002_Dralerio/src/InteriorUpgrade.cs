/*
 * Drives one interior-upgrade button. While shown, it mirrors the item's level in its icons and
 * hosts a pooled popup for its upgrade id. During the interior tutorial, every button except tv
 * stays locked until a set tutorial step. OnShow and OnHide must be paired, since OnShow registers
 * player and tutorial listeners and creates the popup that OnHide undoes.
 */
using DoozyUI;
using Entitas;
using Dralerio;
using Dralerio.Ui.Controllers;
using Dralerio.Component.PlayerData;
using Dralerio.Component.GameData;
using Dralerio.LevelDesign;
using Dralerio.Ui.Views;
using Dralerio.Utilities;
using Dralerio.Tutorial;
using UnityEngine;
using UnityEngine.UI;

public class InteriorUpgrade : MonoBehaviour
{
    public string Id;
    public GameObject PopupRoot;
    public bool Upside;
    public Image[] IconImages;

    private Toggle _toggle;
    private GameObject _prefab;
    private InteriorUpgradePopupView _popupView;
    /// <summary>
    /// Half-transparent white, used for the placeholder icon at level 0.
    /// </summary>
    static readonly Color _itemFadedColor = new Color(1, 1, 1, 0.5f);

    void Awake()
    {
        _toggle = GetComponent<Toggle>();

        var player = Pools.sharedInstance.data.player;
        // During the new interior tutorial in the dralerioi stage, the first TV upgrade's duration
        // is set to 1, changing the shared upgrade data at runtime.
        if (Kernel.Instance.applyNewTutorial && !Dralerio.Utilities.StatHelper.GetTutorialProgress("interior"))
        {
            var stage = Dralerio.Utilities.StatHelper.GetStage();
            if (stage.Id == "dralerioi")
            {
                var upgradable = stage.InteriorUpgradables["tv"];
                var kv = upgradable.Upgrades[0];
                var upgrade = (LazyUpgrade)kv.Key;
                upgrade.UpgradeDuration = 1;
            }
        }
    }

    /// <summary>
    /// Enables only the icon for the current level, e.g. level 2 shows IconImages[1] in white. At
    /// level 0 no index matches, so the first icon is re-enabled, faded, as a placeholder. The
    /// level is read through StatHelper, not from the player argument.
    /// </summary>
    void OnPlayerChanged(Player player)
    {
        var level = StatHelper.GetInteriorLevel(Id);
        for (var i = 0; i < IconImages.Length; i++)
        {
            IconImages[i].enabled = i == level - 1;
        }
        if (level == 0)
        {
            IconImages[0].enabled = true;
            IconImages[0].color = _itemFadedColor;
        }
        else
        {
            IconImages[level - 1].color = Color.white;
        }

    }

    void OnTutorialChanged(TutorialEventData data)
    {
        // Unlocks at step 5, or step 6 in the interior_1 tutorial, then stops listening so it acts
        // once per OnShow.
        if (data.StepIndex == 5 + (data.TutorialId == "interior_1" ? 1 : 0))
        {
            if (_toggle != null)
                _toggle.interactable = true;
            TutorialManager.Instance.Event.RemoveListener(OnTutorialChanged);
        }
    }

    /// <summary>
    /// Forwards only when a popup root exists, since _popupView is created only then.
    /// </summary>
    public void OnToggleChanged(bool value)
    {
        if (PopupRoot != null)
        {
            _popupView.OnSelectedChanged(value);
        }
    }

    public void OnShow()
    {
        // Registering also calls OnPlayerChanged right away, so the icons are set before any
        // change arrives.
        Kernel.Instance.RegisterPlayerListener(OnPlayerChanged);
        if (PopupRoot != null)
        {
            _prefab = Upside ?
                PrefabRepository.Instance.InteriorUpgradePopupUp :
                PrefabRepository.Instance.InteriorUpgradePopup;

            // Which prefab is used depends on Upside; it is kept in _prefab so that OnHide
            // releases the popup against the same prefab.
            var popup = _prefab.FastInstantiate(PopupRoot.transform);
            _popupView = popup.GetComponent<InteriorUpgradePopupView>();
            _popupView.SetId(Id);

            _popupView.OnSelectedChanged(false);
        }

        var interiorTutorial = FindObjectOfType<TutorialInterior>();
        // While a TutorialInterior object exists, only the tv button is interactable and the
        // others wait for OnTutorialChanged; a button without PopupRoot is never interactable.
        var interactable = interiorTutorial == null || Id == "tv";

        if (_toggle != null)
            _toggle.interactable = interactable && PopupRoot != null;

        if (!interactable)
        {
            TutorialManager.Instance.Event.AddListener(OnTutorialChanged);
        }

        if (PopupRoot != null)
        {
            _popupView.OnShow();
        }
    }

    /// <summary>
    /// Undoes OnShow: removes the listeners and returns the popup to the pool.
    /// </summary>
    public void OnHide()
    {
        Kernel.Instance.RemovePlayerListener(OnPlayerChanged);
        TutorialManager.Instance.Event.RemoveListener(OnTutorialChanged);
        if (PopupRoot != null)
        {
            _popupView.OnHide();
            _popupView.gameObject.FastDestroy(_prefab);
            _popupView = null;
            _prefab = null;
        }
    }
}
