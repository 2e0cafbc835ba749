/*
 * Names the two pages a level outro can show, with Kitchen at 0 as the default.
 */
namespace Dralerio.Component.GameData{
    public enum LevelOutroPage {
        Kitchen,Interior
    }
}
