/// <summary>
/// Maps each component of the Data pool to a fixed index; componentNames and componentTypes are
/// parallel arrays read by those same indices, so index 4 gives "Player" and
/// Dralerio.Component.PlayerData.Player.
/// </summary>
public static class DataComponentIds {

    public const int AchievementClaim = 0;
    public const int AddCurrency = 1;
    public const int Game = 2;
    public const int LevelSetting = 3;
    public const int Player = 4;
    public const int TaskClaim = 5;
    public const int UseCurrency = 6;

    /// <summary>
    /// Equals the length of both arrays; a new component needs its own index, a name and a type at
    /// that position, and a higher count.
    /// </summary>
    public const int TotalComponents = 7;

    public static readonly string[] componentNames = {
        "AchievementClaim",
        "AddCurrency",
        "Game",
        "LevelSetting",
        "Player",
        "TaskClaim",
        "UseCurrency"
    };

    public static readonly System.Type[] componentTypes = {
        typeof(Dralerio.Event.Achievement.AchievementClaim),
        typeof(Dralerio.Component.Currency.AddCurrencyComponent),
        typeof(Dralerio.Component.GameData.GameComponent),
        typeof(Dralerio.Component.Wave.LevelSettingComponent),
        typeof(Dralerio.Component.PlayerData.Player),
        typeof(Dralerio.Event.Task.TaskClaim),
        typeof(Dralerio.Component.Currency.UseCurrencyComponent)
    };
}
