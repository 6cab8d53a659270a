/*
 * Names the four kinds of connection state that a state-change report can mark as changed.
 */
namespace VALMEBEX.IceLink.CallStats
{
    internal enum ChangedStateType
    {
        SignalingState = 1,
        ConnectionState = 2,
        IceConnectionState = 3,
        IceGatheringState = 4
    }
}
