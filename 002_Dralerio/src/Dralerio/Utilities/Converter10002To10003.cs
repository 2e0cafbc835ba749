/*
 * Rewrites a save JSON in place, renaming each stage's LevelStars keys level_g1 through level_g9
 * to level_g01 through level_g09, and returns the same object.
 */
namespace Dralerio.Utilities
{
    public class Converter10002To10003 : IConverter
    {
        public long SourceVersion()
        {
            return 10002;
        }

        public long TargetVersion()
        {
            return 10003;
        }

        public JSONObject Convert(JSONObject input)
        {
            var stages = input["Stages"];
            foreach (var stage in stages.list)
            {
                var levelStars = stage["LevelStars"];
                for (int i = 1; i <= 9; i++)
                {
                    string oldId = "level_g" + i;
                    string newId = "level_g0" + i;

                    if (levelStars.HasField(oldId))
                    {
                        // The value is copied under the new key before the old key is removed;
                        // level_g3 becomes level_g03.
                        levelStars.SetField(newId, levelStars[oldId]);
                        levelStars.RemoveField(oldId);
                    }
                }
            }

            return input;
        }
    }
}
