/*
 * Wraps a session description in an outer object whose sdp member holds the raw SDP text and a
 * type string, "offer" or "answer", chosen by isOffer.
 */
namespace Melvidex.Mobile.Services
{
    public class MelvidexSDPMessage
    {
        public InnerSDP sdp { get; set; }

        public MelvidexSDPMessage( string data, bool isOffer )
        {
            sdp = new InnerSDP( data, isOffer );
        }

        public class InnerSDP
        {
            public string sdp { get; set; }
            public string type { get; set; }

            public InnerSDP( string data, bool isOffer )
            {
                sdp = data;
                type = isOffer ? "offer" : "answer";
            }
        }

    }

}
