/*
 * Event payload carrying one ICE candidate for a peer: its SDP candidate attribute, media line
 * index and peer id.
 */
using System;
namespace Melvidex.Mobile.Contracts
{
    public class SendCandidateEventArgs : EventArgs
    {
        public string SdpCandidateAttribute { get; private set; }
        /// <summary>
        /// Nullable, so a candidate may arrive without a media line index.
        /// </summary>
        public int? SdpMediaIndex { get; private set; }
        public string PeerId { get; private set; }

        public SendCandidateEventArgs(string sdpCandidateAttribute, int? sdpMediaIndex,string peerId)
        {
            SdpCandidateAttribute = sdpCandidateAttribute;
            SdpMediaIndex = sdpMediaIndex;
            PeerId = peerId;
        }
    }
}
