/*
 * Holds one participant in a call: user id, connection id, display name and whether audio and
 * video are on. All of these can still be changed after construction.
 */
using System;

namespace Melvidex.Mobile.Services.SignalR
{
    public class UserInCall
    {
        public UserInCall(Guid userId, string connectionId, string name, bool audioEnabled, bool videoEnabled)
        {
            Id = userId;
            Connection = connectionId;
            Name = name;
            AudioEnabled = audioEnabled;
            VideoEnabled = videoEnabled;
        }
        
        public Guid Id { get; set; }
        public string Connection { get; set; }
        public string Name { get; set; }
        public bool AudioEnabled { get; set; }
        public bool VideoEnabled { get; set; }
        /// <summary>
        /// The constructor does not set this value, so it stays null until it is assigned.
        /// </summary>
        public string ChannelId { get; set; }
    }
}
