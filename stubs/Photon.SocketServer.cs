// Stand-in for Photon.SocketServer, the Photon server host, which is not rebuilt here.
// A peer keeps every event sent to it in SentEvents: that list is this stand-in's wire to the client.
using System.Collections.Generic;

namespace Photon.SocketServer
{
    public struct SendParameters
    {
    }

    public class EventData
    {
        public EventData(byte code)
        {
            Code = code;
        }

        public byte Code { get; set; }
        public Dictionary<byte, object> Parameters { get; set; }

        public void SendTo(IEnumerable<PeerBase> peers, SendParameters sendParameters)
        {
            foreach (var peer in peers)
            {
                peer.SendEvent(this, sendParameters);
            }
        }
    }

    public abstract class PeerBase
    {
        public List<EventData> SentEvents { get; } = new List<EventData>();

        /// <summary>
        /// Only records the event and ignores sendParameters; Photon's PeerBase sends it to the
        /// connected client.
        /// </summary>
        public void SendEvent(EventData eventData, SendParameters sendParameters)
        {
            SentEvents.Add(eventData);
        }
    }
}
