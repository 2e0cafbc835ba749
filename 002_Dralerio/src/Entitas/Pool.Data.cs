namespace Entitas {
    /// <summary>
    /// Accessors for the Data pool's single-entity components (Game 2, LevelSetting 3, Player 4).
    /// Each reads the component's group, so with no such entity the value getters throw and the
    /// has-getters are false; two entities holding one of them make every accessor throw.
    /// </summary>
    public partial class Pool {
        public Entity playerEntity { get { return GetGroup(DataMatcher.Player).GetSingleEntity(); } }
        public Dralerio.Component.PlayerData.Player player { get { return playerEntity.player; } }

        public Dralerio.Component.GameData.GameComponent game { get { return GetGroup(DataMatcher.Game).GetSingleEntity().game; } }
        public bool hasGame { get { return GetGroup(DataMatcher.Game).GetSingleEntity() != null; } }

        public Dralerio.Component.Wave.LevelSettingComponent levelSetting { get { return GetGroup(DataMatcher.LevelSetting).GetSingleEntity().levelSetting; } }
        public bool hasLevelSetting { get { return GetGroup(DataMatcher.LevelSetting).GetSingleEntity() != null; } }

        /// <summary>
        /// Creates the level-setting entity the first time, and replaces the component on it after
        /// that, so there is never more than one.
        /// </summary>
        public Entity ReplaceLevelSetting(string newStageId, string newLevelId) {
            var entity = GetGroup(DataMatcher.LevelSetting).GetSingleEntity();
            if (entity == null) {
                entity = CreateEntity().AddLevelSetting(newStageId, newLevelId);
            } else {
                entity.ReplaceLevelSetting(newStageId, newLevelId);
            }

            return entity;
        }
    }
}
