/*
 * Pairs a tashkeel character with its integer position; both stay settable after construction.
 */
using TMPro;

namespace RTLTMPro
{
    public class TashkeelLocation
    {
        public TashkeelLocation(char tashkeel, int position)
        {
            Tashkeel = tashkeel;
            Position = position;
        }

        public char Tashkeel { get; set; }
        public int Position { get; set; }
    }
}
