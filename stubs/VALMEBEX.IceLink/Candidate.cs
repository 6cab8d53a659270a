// Stands in for the IceLink SDK: an ICE candidate as signalled, its SDP attribute and the index of the m= section it belongs to.
namespace VALMEBEX.IceLink
{
	public class Candidate
	{
		public int SdpMediaIndex { get; set; }

		public Sdp.Ice.CandidateAttribute SdpCandidateAttribute { get; set; }
	}
}
