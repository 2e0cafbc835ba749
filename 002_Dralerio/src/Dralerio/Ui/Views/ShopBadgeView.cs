/*
 * Shows the shop badge and its glow while any shop item is both unexpired and on discount,
 * rechecking once per second from the time Start runs.
 */
using System;
using System.Linq;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using RTLTMPro;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
    public class ShopBadgeView : MonoBehaviour
    {
        public Image BadgeIcon;
        public Image GlowVfxImage;
        public RTLTextMeshPro CountText;

        private int _segment;

        void Start()
        {
            // InvokeRepeating finds UpdateView by name, so renaming that method stops the badge
            // updates without a compile error.
            InvokeRepeating("UpdateView", 0, 1);

            var player = Pools.sharedInstance.data.player;
            _segment = player.GetSegment(2);
        }

        private void UpdateView()
        {
            var game = Pools.sharedInstance.data.game;
            var now = DateTime.UtcNow;

            bool isEnable = game.ShopItems.Values.Count(item => item.ExpiryTime > now && item.IsOnDiscount()) > 0;
            BadgeIcon.enabled = isEnable;
            GlowVfxImage.enabled = isEnable;
        }
    }
}
