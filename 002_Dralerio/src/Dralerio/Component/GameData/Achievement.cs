/*
 * Defines an achievement: its display text, step count when incremental, points, and gold, gem and
 * xp rewards.
 */
namespace Dralerio.Component.GameData
{
    public class Achievement
    {
        public string Id;
        public string Name;
        public string Description;
        public bool Incremental;
        public int Steps;
        public int Points;

        public int Gold;
        public int Gem;
        public int Xp;
    }
}
