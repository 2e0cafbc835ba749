/*
 * Adds an empty TutorialProgress object, built from an empty SortedList<string, bool>, to the
 * input and returns the same object.
 */
namespace Dralerio.Utilities
{
    public class Converter10003To10004 : IConverter
    {
        public long SourceVersion()
        {
            return 10003;
        }

        public long TargetVersion()
        {
            return 10004;
        }

        public JSONObject Convert(JSONObject input)
        {
            var tutorialProgress = new global::System.Collections.Generic.SortedList<string, bool>();
            
            input.AddField("TutorialProgress", tutorialProgress.ToJson());
            return input;
        }
    }
}
