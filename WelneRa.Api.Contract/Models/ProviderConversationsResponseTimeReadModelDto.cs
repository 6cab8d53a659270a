/*
 * Gives one priority's average response time in seconds and a decimal responsiveness figure.
 */
using WelneRa.Api.Contract.Enums;
using System;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class ProviderConversationsResponseTimeReadModelDto
    {
        public MessagePriorityDto Priority { get; set; }

        /// <summary>
        /// Recomputed on each read from Priority's enum name. A value with no defined member prints
        /// as its number.
        /// </summary>
        public string PriorityText { get { return Priority.ToString(); } }

        public int AverageResponseTimeInSeconds { get; set; }

        public decimal Responsiveness { get; set; }
    }
}
