/*
 * Defines a stage task: its description, optional incremental steps, and gold, gem and xp rewards.
 */
namespace Dralerio.Component.GameData
{
    public class Task
    {
        public string Id;
        public string Description;
        public bool Incremental;

        public int Steps;

        public int Gold;
        public int Gem;
        public int Xp;
    }
}
