/*
 * Holds per-priority counts named Asap, Stat, Ayc and Fyi for one patient on one date, hour and
 * slot.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;

    public class CommunicationHistoryDto
    {
        public Guid PatientId { get; set; }

        public DateTime Date { get; set; }

        public int AsapCount { get; set; }

        public int StatCount { get; set; }

        public int AycCount { get; set; }

        public int FyiCount { get; set; }

        public int Hour { get; set; }

        public int Slot { get; set; }
    }
}
