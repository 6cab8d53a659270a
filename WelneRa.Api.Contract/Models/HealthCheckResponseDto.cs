/*
 * Reports a health check as the message receipt time, the status of each queue and a process time
 * whose unit is not given here.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class HealthCheckResponseDto
    {
        public DateTime MessageReceiptTime { get; set; }

        public List<QueueStatusDto> CurrentQueueStatuses { get; set; }

        public double ProcessTime { get; set; }
    }
}
