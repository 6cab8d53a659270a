/*
 * Event payload reporting a SpeakerState. The settable property and parameterless constructor
 * allow filling it after creation.
 */
using System;
namespace Melvidex.Mobile.Contracts
{
    public class SpeakerStateEventArgs : EventArgs
    {
        public SpeakerState State { get; set; }

        public SpeakerStateEventArgs() { }
        public SpeakerStateEventArgs(SpeakerState state)
        {
            State = state;
        }
    }
}
