/*
 * Holds a count with an average and a standard deviation, and derives how many standard deviations
 * the count lies from the average.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    public class BenchmarkUnitDto
    {
        public int Count { get; set; }

        public decimal Average { get; set; }

        public decimal StandardDeviation { get; set; }

        public decimal Deviation
        {
            get
            {
                // Returns 0 for a zero standard deviation, because decimal division by zero would
                // throw; otherwise Count 10, Average 6 and StandardDeviation 2 give |10 - 6| / 2 =
                // 2.
                if (this.StandardDeviation == 0)
                    return 0;

                return Math.Abs(this.Count - this.Average) / this.StandardDeviation;
            }
        }
    }
}
