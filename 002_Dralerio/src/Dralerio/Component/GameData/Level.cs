/*
 * Holds the static definition of one level. This covers its orders, how many of each customer
 * appear, gold targets, the time limit with its overtime extension and customer intro duration,
 * gold and gem rewards, an optional extra level id and the outro page.
 */
using System.Collections.Generic;
using Dralerio.Component.Material;
using Dralerio.Component.Placement;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Utilities;
using UnityEngine;
using Task = Dralerio.Component.GameData.Task;
using Object = System.Object;

namespace Dralerio.Component.GameData
{
    public class Level
    {
        public string Id;

        public bool Hidden;

        public int Index;

        public Order[] Orders;

        public string ExtraLevelId;

        /// <summary>
        /// Key: customer id (character id)
        /// Value: count of this customer id
        /// </summary>
        public Dictionary<string, int> CustomerCount;

        public int[] GoldTargets;

        public float Time;

        public float OvertimeExtension;

        public float CustomerIntroDuration;

        public int GoldReward;

        public int GemReward;

        public LevelOutroPage OutroPage;
    }
}
