namespace Entitas {
    /// <summary>
    /// Accessors for the Gameplay pool's single-entity components (Level 24, LevelResult 25,
    /// LevelSystemConfig 26). As in the Data pool, the value getters throw when the entity is
    /// missing and the has-getters are false.
    /// </summary>
    public partial class Pool {
        public Entity levelEntity { get { return GetGroup(GameplayMatcher.Level).GetSingleEntity(); } }
        public Dralerio.Component.Wave.LevelComponent level { get { return levelEntity.level; } }
        public bool hasLevel { get { return levelEntity != null; } }

        public Dralerio.Component.Wave.LevelResultComponent levelResult { get { return GetGroup(GameplayMatcher.LevelResult).GetSingleEntity().levelResult; } }
        public bool hasLevelResult { get { return GetGroup(GameplayMatcher.LevelResult).GetSingleEntity() != null; } }

        public Entity levelSystemConfigEntity { get { return GetGroup(GameplayMatcher.LevelSystemConfig).GetSingleEntity(); } }
        public Dralerio.Component.Wave.LevelSystemConfigComponent levelSystemConfig { get { return levelSystemConfigEntity.levelSystemConfig; } }
    }
}
