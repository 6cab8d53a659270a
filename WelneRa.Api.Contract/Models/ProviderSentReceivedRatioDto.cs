/*
 * Pairs a priority, kept as text, with a decimal sent-to-received ratio.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class ProviderSentReceivedRatioDto
    {
        public string Priority { get; set; }

        public decimal Ratio { get; set; }
    }
}
