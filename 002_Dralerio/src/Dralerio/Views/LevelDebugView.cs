/*
 * Draws a draggable IMGUI debug window with the current level's data and progress. Init at stage 0
 * places the window at the top right and attaches this object to the level entity as its view.
 * Each level change stores the level component and precomputes the expected order income, tip and
 * customer counts, which the window prints beside the live counters.
 */
using System;
using System.Linq;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.Wave;
using Dralerio.Utilities;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Dralerio.Views
{
    [RequireComponent(typeof(EntityLink))]
    public class LevelDebugView : LevelDesign.LevelDesignNode, ILevelVisualHandler
    {
        private LevelComponent _level;

        private Rect _windowRect;

        private int _totalCustomers;
        private int _extraClients;
        private int _totalGold;
        private int _totalTip;

        private void OnGUI()
        {
            // The background colour is restored after the window, so GUI drawn later keeps its own
            // colour.
            Color prevColor = GUI.backgroundColor;
            GUI.backgroundColor = Color.magenta;
            _windowRect = GUILayout.Window(4409, _windowRect, DoMyWindow, "Wave Debug");
            GUI.backgroundColor = prevColor;
        }

        private void LabelField(string label, string text)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(label);
            GUILayout.Label(text);
            GUILayout.EndHorizontal();
        }

        private void DoMyWindow(int windowID)
        {
            // Nothing is drawn until the first level change has stored a level.
            if (_level == null) return;

            LabelField("Level Id", _level.Data.Id);
            LabelField("Total Orders Price", _totalGold.ToString());
            LabelField("Total Tip", _totalTip.ToString());
            
            LabelField("Order Idx", _level.OrderIdx.ToString());
            LabelField("Total Time", _level.Data.Time.ToString());
            LabelField("Extra Time", _level.ExtraTime.ToString());
            LabelField("Time Elapsed", _level.TimeElapsed.ToString());

            LabelField("Total Customers", _totalCustomers.ToString());
            LabelField("Extra Customers", _extraClients.ToString());
            LabelField("Customers Served", _level.CustomersServed.ToString());
            LabelField("Customers Lost", _level.CustomersLost.ToString());

            // Tip gold is truncated toward zero before adding, so gold 50 and tip 3.7 show 53.
            LabelField("Total Gold", (_level.GoldGained + (int) _level.TipGoldGained).ToString());
            LabelField("Gold", _level.GoldGained.ToString());
            LabelField("Tip", ((int)_level.TipGoldGained).ToString());
            LabelField("Xp", _level.XpGained.ToString());

            // Called last so that dragging anywhere in the window moves it.
            GUI.DragWindow();
        }

        public void OnLevelChanged(Entity entity)
        {
            _level = entity.level;
            _totalGold = _level.Data.Orders.Where(order => order.Type == OrderType.Customer).Sum(Utilities.PriceComputationExtensions.ComputePrice);
            // Extra orders count only customer orders whose Id is below ExtraIdxLimit; their
            // prices are added to the main customer order total.
            _totalGold += _level.ExtraData.Orders.Where(order => order.Type == OrderType.Customer && order.Id < _level.ExtraIdxLimit).Sum(Utilities.PriceComputationExtensions.ComputePrice);
            _totalTip = (int) _totalGold.ComputeTip();

            // Counts only main-data customer orders; extra customers come separately from the
            // player's stage stats.
            _totalCustomers = _level.Data.Orders.Sum(order => order.Type == OrderType.Customer ? 1 : 0);
            var stageData = StatHelper.GetPlayerStageData();
            _extraClients = stageData.AggregateInteriorStat.ExtraClientsIncrease;
        }

        public override void Init(int stage)
        {
            if (stage != 0) return;

            // A 200 by 300 window flush with the screen's top-right corner.
            _windowRect = new Rect(Screen.width - 200, 0, 200, 300);

            Pool gameplayPool = Pools.sharedInstance.gameplay;

            Entity levelEntity = gameplayPool.levelEntity;
            levelEntity.AddView(gameObject);
        }
    }
}
