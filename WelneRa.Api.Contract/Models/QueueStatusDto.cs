/*
 * Reports how many messages one named queue holds.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class QueueStatusDto
    {
        public string QueueName { get; set; }
        public int MessageCount { get; set; }
    }
}
