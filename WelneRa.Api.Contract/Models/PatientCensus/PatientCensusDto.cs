/*
 * One patient row in a census: name parts, demographics, diagnosis, room and location, flags and
 * the attending physician, nurse and tech summaries.
 */
using System;
namespace WelneRa.Api.Contract.Models.PatientCensus
{
    public class PatientCensusDto
    {
        public Guid patientId { get; set; }
        /// <summary>
        /// patientName is held next to firstName, middleName and lastName; nothing here derives one
        /// from the others.
        /// </summary>
        public string patientName { get; set; }
        public string firstName { get; set; }
        public string middleName { get; set; }
        public string lastName { get; set; }
        public string sex { get; set; }
        public string avatarUrl { get; set; }
        public string diagnosis { get; set; }
        public string room { get; set; }
        public string currentLocation { get; set; }
        public bool isVIP { get; set; }
        public bool IsConfidential { get; set; }
        /// <summary>
        /// These provider references start null and are not created here.
        /// </summary>
        public PatientCensusCareProviderDto attendingPhysician { get; set; }
        public PatientCensusCareProviderDto nurse { get; set; }
        public PatientCensusCareProviderDto tech { get; set; }
        /// <summary>
        /// A count set by the producer, not computed from any list in this model.
        /// </summary>
        public int numberOfOutstandingMessages { get; set; }
        public bool pinned { get; set; }
        public bool isMelvidexPatient { get; set; }
        public string serviceType { get; set; }
    }
}
