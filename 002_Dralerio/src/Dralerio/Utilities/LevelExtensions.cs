/*
 * Queries the pool's spot entities: by SpotType, by id, the first unoccupied spot of a type, and
 * the count of unoccupied ones. Each call scans the pool's matching entities again.
 */
using System.Linq;
using Dralerio.Component.Placement;
using Entitas;

namespace Dralerio.Utilities
{
    public static class LevelExtensions
    {
        public static Entity[] GetSpots(this Pool pool, SpotType type)
        {
            return pool.GetEntities(GameplayMatcher.Spot).Where(entity => entity.spot.Type == type).ToArray();
        }

        public static Entity GetSpot(this Pool pool, string id)
        {
            return pool.GetEntities(GameplayMatcher.Spot).FirstOrDefault(entity => entity.spot.Id == id);
        }

        public static Entity GetFreeSpot(this Pool pool, SpotType type)
        {
            // Ordering by spot.Id makes the pick stable: among free spots of the type, the one
            // with the lowest id wins, or null if none.
            return pool.GetEntities(Matcher.AllOf(GameplayMatcher.Spot, GameplayMatcher.Occupable)).OrderBy(entity => entity.spot.Id).FirstOrDefault(entity => entity.spot.Type == type && !entity.occupable.IsOccupied);
        }

        public static int FreeSpotsCount(this Pool pool, SpotType type)
        {
            return pool.GetEntities(Matcher.AllOf(GameplayMatcher.Spot, GameplayMatcher.Occupable)).Count(entity => entity.spot.Type == type && !entity.occupable.IsOccupied);
        }
    }
}
