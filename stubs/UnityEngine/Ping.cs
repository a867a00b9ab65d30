// Stand-in for the Unity engine: Ping, an ICMP echo to an address. No echo is sent from here, so a ping never answers: isDone stays false and time stays -1, and callers run into their time-out.
namespace UnityEngine
{
    public sealed class Ping
    {
        public Ping(string address)
        {
        }

        public bool isDone
        {
            get { return false; }
        }

        /// <summary>The round trip in milliseconds; -1 while there is no answer.</summary>
        public int time
        {
            get { return -1; }
        }

        public void DestroyPing()
        {
        }
    }
}
