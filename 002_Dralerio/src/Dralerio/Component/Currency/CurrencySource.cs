/*
 * Tags where a currency amount came from, numbered 0 (MatchEarnings) to 13 (InitialResource);
 * inserting a member renumbers every member after it.
 */
namespace Dralerio.Component.Currency {
    public enum CurrencySource {
        MatchEarnings,
        UpgradeReward,
        Achievement,
        Task,
        LevelUpReward,
        MatchReward,
        Shop,
        Gift,
        DailyReward,
        UpdateReward,
        LongTimeNoSeeReward,
        VideoAd,
        FollowReward,
        InitialResource
    }
}
