/*
 * Builds the same nested candidate wrapper as MelvidexCandidateMessage but carries only the
 * candidate attribute string, so the inner object has one candidate member and no media-line
 * index.
 */
namespace Melvidex.Mobile.Services
{
    public class MelvidexCandidateMessageNoLineIndex
    {
        public InnerCandidate candidate { get; set; }

        public MelvidexCandidateMessageNoLineIndex( string sdpCandidateAttribute )
        {
            candidate = new InnerCandidate( sdpCandidateAttribute );
        }

        public class InnerCandidate
        {
            public string candidate { get; set; }

            public InnerCandidate( string sdpCandidateAttribute )
            {
                candidate = sdpCandidateAttribute;
            }
        }
    }

}
