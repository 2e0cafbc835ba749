/*
 * Pairs an id and a numeric code with a message text.
 */
namespace Dralerio.Component.GameData
{
    public class BazaarMessage
    {
        public string Id;
        public int Code;
        public string Message;
    }

}
