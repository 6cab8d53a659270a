/*
 * One recipient of an outstanding message: user id, name, DND flag and an integer responsibility
 * level.
 */
using System;
namespace WelneRa.Api.Contract.Models.PatientCensus
{
    public class OutstandingMessageParticipantDto
    {
        public Guid UserId { get; set; }
        public string Name { get; set; }
        public bool DND { get; set; }
        public int ResponsibilityLevel { get; set; }
    }
}
