/*
 * Holds a single date with a count.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    public class CommunicationsReadModelDto
    {
        public DateTime Date { get; set; }

        public int Count { get; set; }
    }
}
