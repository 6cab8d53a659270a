/*
 * Wraps an ICE candidate attribute line and its SDP media-line index in an outer object whose
 * single member holds both, giving the nested shape candidate.candidate and
 * candidate.sdpMLineIndex.
 */
namespace Melvidex.Mobile.Services
{
    public class MelvidexCandidateMessage
    {
        public InnerCandidate candidate { get; set; }

        public MelvidexCandidateMessage( string sdpCandidateAttribute, int sdpMediaIndex )
        {
            candidate = new InnerCandidate( sdpCandidateAttribute, sdpMediaIndex );
        }

        public class InnerCandidate
        {
            public string candidate { get; set; }
            public int sdpMLineIndex { get; set; }

            public InnerCandidate( string sdpCandidateAttribute, int sdpMediaIndex )
            {
                candidate = sdpCandidateAttribute;
                sdpMLineIndex = sdpMediaIndex;
            }
        }
    }

}
