/*
 * Event payload carrying a session description for one peer. IsOffer marks whether the SDP is an
 * offer.
 */
using System;
namespace Melvidex.Mobile.Contracts
{
    public class SendSDPEventArgs : EventArgs
    {
        public string SDP { get; private set; }
        public string PeerId { get; private set; }
        public bool IsOffer { get; private set; }

        public SendSDPEventArgs(string sdp, string peerId, bool isOffer)
        {
            SDP = sdp;
            PeerId = peerId;
            IsOffer = isOffer;
        }
    }
}
