/*
 * One daily reward entry: its index and its gem and gold amounts.
 */
using System;
using System.Dynamic;

namespace Dralerio.Component.GameData
{
    public class DailyReward
    {
        public int Index;
        public int Gem;
        public int Gold;
    }
}
