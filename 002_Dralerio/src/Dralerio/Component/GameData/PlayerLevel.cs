/*
 * Xp, gem and gold values for one player level entry.
 */
namespace Dralerio.Component.GameData
{
    public class PlayerLevel
    {
        public int Xp;

        public int Gem;

        public int Gold;
    }
}
