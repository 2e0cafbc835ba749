/*
 * One video reward entry: its index, wait time in seconds, and gem and gold amounts.
 */
using System;
using System.Dynamic;

namespace Dralerio.Component.GameData
{
    public class VideoReward
    {
        public int Index;
        public int WaitTimeSeconds;
        public int Gem;
        public int Gold;
    }
}
