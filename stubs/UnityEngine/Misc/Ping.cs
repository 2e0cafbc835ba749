// Stand-in for Unity: Ping. It never sends anything: it is done at once and reports Unity's unanswered time, -1.
namespace UnityEngine
{
    public sealed class Ping
    {
        public Ping(string address)
        {
            ip = address;
        }

        public string ip { get; private set; }
        public bool isDone { get { return true; } }
        public int time { get { return -1; } }

        // Nothing native to release here.
        public void DestroyPing()
        {
        }
    }
}
