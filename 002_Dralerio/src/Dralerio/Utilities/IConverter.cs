/*
 * Converts a JSONObject and reports its source and target version numbers as longs.
 */
namespace Dralerio.Utilities{
    public interface IConverter{
        long SourceVersion();
        long TargetVersion();
        JSONObject Convert(JSONObject input);
    }
}
