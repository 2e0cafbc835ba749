/*
 * Provides one matcher per component of the data pool, each selecting entities that carry that
 * single component. Every property works the same way: on its first read it calls Matcher.AllOf
 * with an index from DataComponentIds and attaches DataComponentIds.componentNames. It then stores
 * the result in its own static field, and every later read returns that stored instance. Each
 * property sits in its own partial declaration of DataMatcher, and these combine into one class.
 */
using Entitas;
public partial class DataMatcher {
    /// <summary>
    /// Holds null until AddCurrency is first read, then the one matcher that property returns from
    /// then on.
    /// </summary>
    static IMatcher _matcherAddCurrency;
    public static IMatcher AddCurrency {
        get {
            if(_matcherAddCurrency == null) {
                // AllOf returns an interface type; the cast to the concrete Matcher exposes the
                // componentNames field set on the next line.
                var matcher = (Matcher)Matcher.AllOf(DataComponentIds.AddCurrency);
                // Attaches the DataComponentIds name table so the matcher can describe itself by
                // component names instead of bare indices.
                matcher.componentNames = DataComponentIds.componentNames;
                _matcherAddCurrency = matcher;
            }

            return _matcherAddCurrency;
        }
    }
}
public partial class DataMatcher {
    static IMatcher _matcherUseCurrency;
    public static IMatcher UseCurrency {
        get {
            if(_matcherUseCurrency == null) {
                var matcher = (Matcher)Matcher.AllOf(DataComponentIds.UseCurrency);
                matcher.componentNames = DataComponentIds.componentNames;
                // The field is set only after the names are attached, so the cached matcher always
                // carries them.
                _matcherUseCurrency = matcher;
            }

            return _matcherUseCurrency;
        }
    }
}
public partial class DataMatcher {
    static IMatcher _matcherGame;
    public static IMatcher Game {
        get {
            if(_matcherGame == null) {
                var matcher = (Matcher)Matcher.AllOf(DataComponentIds.Game);
                matcher.componentNames = DataComponentIds.componentNames;
                _matcherGame = matcher;
            }

            return _matcherGame;
        }
    }
}
public partial class DataMatcher {
    static IMatcher _matcherPlayer;
    public static IMatcher Player {
        get {
            if(_matcherPlayer == null) {
                var matcher = (Matcher)Matcher.AllOf(DataComponentIds.Player);
                matcher.componentNames = DataComponentIds.componentNames;
                _matcherPlayer = matcher;
            }

            return _matcherPlayer;
        }
    }
}
public partial class DataMatcher {
    static IMatcher _matcherLevelSetting;
    public static IMatcher LevelSetting {
        get {
            if(_matcherLevelSetting == null) {
                var matcher = (Matcher)Matcher.AllOf(DataComponentIds.LevelSetting);
                matcher.componentNames = DataComponentIds.componentNames;
                _matcherLevelSetting = matcher;
            }

            return _matcherLevelSetting;
        }
    }
}
public partial class DataMatcher {
    static IMatcher _matcherAchievementClaim;
    public static IMatcher AchievementClaim {
        get {
            if(_matcherAchievementClaim == null) {
                var matcher = (Matcher)Matcher.AllOf(DataComponentIds.AchievementClaim);
                matcher.componentNames = DataComponentIds.componentNames;
                _matcherAchievementClaim = matcher;
            }

            return _matcherAchievementClaim;
        }
    }
}
public partial class DataMatcher {
    static IMatcher _matcherTaskClaim;
    public static IMatcher TaskClaim {
        get {
            if(_matcherTaskClaim == null) {
                var matcher = (Matcher)Matcher.AllOf(DataComponentIds.TaskClaim);
                matcher.componentNames = DataComponentIds.componentNames;
                _matcherTaskClaim = matcher;
            }

            return _matcherTaskClaim;
        }
    }
}
