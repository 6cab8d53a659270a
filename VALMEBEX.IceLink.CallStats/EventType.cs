/*
 * Lists the kinds of call-statistics events, grouped by prefix into user actions, user media,
 * fabric, stats and special events, plus the SSRC map and SDP.
 */
namespace VALMEBEX.IceLink.CallStats
{
    internal enum EventType
    {
        /// <summary>
        /// Numbering starts at 1, so default(EventType) matches no member.
        /// </summary>
        User_Action_Join_Conference = 1,
        User_Action_Alive = 2,
        User_Action_Details = 3,
        User_Action_Left = 4,

        User_Media_ConnectedDevices = 5,
        User_Media_Actions = 6,

        Fabric_Setup = 7,
        Fabric_Setup_Failed = 8,
        Fabric_Terminated = 9,
        Fabric_State_Change = 10,
        Fabric_Dropped = 11,
        Fabric_Action = 12,

        Stats_Conference = 13,
        Stats_System = 14,

        Special_Feedback = 15,
        Special_Dominant_Speaker = 16,
        SSRC_Map = 17,
        SDP = 18
    }
}
