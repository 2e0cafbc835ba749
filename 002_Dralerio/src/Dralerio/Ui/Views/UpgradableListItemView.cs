/*
 * One row of the kitchen upgrade list, recycled by EnhancedScroller. Init binds the row to the
 * list controller and toggle group, turns the toggle on for the selected dataIndex, and refreshes
 * it. RefreshCellView fills the name, new tag and level bullets from controller data. A toggle
 * change reports back to the controller and swaps the selected and unselected images.
 */
using EnhancedUI.EnhancedScroller;
using Dralerio.Ui.Controllers;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
    public class UpgradableListItemView : EnhancedScrollerCellView
    {
        public RTLTextMeshPro NameText;
        public Image SelectedImage;
        public Image UnselectedImage;
        public Image NewTag;
        public GameObject[] BulletObjects;
        public Image[] BulletEnabledImages;

        /// <summary>
        /// When set, RefreshCellView updates only the name and leaves the tag and bullets as they
        /// were.
        /// </summary>
        public bool Locked;
        
        private KitchenUpgradeListController _controller;
        private Toggle _toggle;

        private void Awake()
        {
            _toggle = GetComponent<Toggle>();
        }

        public void Init(KitchenUpgradeListController controller, ToggleGroup toggleGroup)
        {
            _controller = controller;
            _toggle.group = toggleGroup;
            // Recycled cells receive a new dataIndex, so the toggle state is recomputed from the
            // controller's selection on each Init.
            _toggle.isOn = dataIndex == _controller.SelectedIndex;

            RefreshCellView();
        }

        public override void RefreshCellView()
        {
            base.RefreshCellView();

            var upgradable = _controller.GetUpgradableData(dataIndex);
            NameText.text = upgradable.Name;

            if (!Locked)
            {
                NewTag.enabled = !_controller.GetUpgradableSeen(dataIndex);

                var level = _controller.GetUpgradableLevel(dataIndex);
                for (var i = 0; i < BulletObjects.Length; i++)
                {
                    // With 4 upgrades at level 3, bullets 0 to 2 are shown and 0 to 1 are filled.
                    // BulletEnabledImages must be at least as long as BulletObjects.
                    BulletObjects[i].SetActive(i < upgradable.Upgrades.Length - 1);
                    BulletEnabledImages[i].enabled = i < level - 1;
                }   
            }
        }

        public void OnSelectionChanged(bool selected)
        {
            _controller.OnItemSelectionChanged(dataIndex, selected);
            SelectedImage.enabled = selected;
            UnselectedImage.enabled = !selected;

            // The game event is sent on every call, for selection and deselection alike.
            DoozyUI.UIManager.SendGameEvent("ToggleKitchenItem");
        }
    }
}
