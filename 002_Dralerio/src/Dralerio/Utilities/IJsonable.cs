/*
 * Contract for objects that write themselves to a JSONObject and read themselves back from one.
 */
namespace Dralerio.Utilities{
    public interface IJsonable{
        JSONObject ToJson();
        void FromJson(JSONObject json);
    }
}
