/*
 * Extension methods that let a Player be initialised, or assigned a segment, by handing it to the
 * player controller singleton.
 */
namespace Dralerio.Utilities
{
    public static class PlayerExtensions
    {
        public static void Initialize(this Dralerio.Component.PlayerData.Player player)
        {
            global::Dralerio.Ui.Controllers.PlayerController.Instance.InitializePlayer(player);
        }

        public static int GetSegment(this Dralerio.Component.PlayerData.Player player, int segmentsCount)
        {
            return global::Dralerio.Ui.Controllers.PlayerController.Instance.GetSegment(player, segmentsCount);
        }
    }
}
