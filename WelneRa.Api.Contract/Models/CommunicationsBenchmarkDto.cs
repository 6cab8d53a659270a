/*
 * Holds two numbered benchmark units for each of Stat, Asap, Ayc and Fyi, plus a total pair.
 */
namespace WelneRa.Api.Contract.Models
{
    public class CommunicationsBenchmarkDto
    {
        /// <summary>
        /// Creates all ten units up front, so callers can set Count, Average or StandardDeviation
        /// on any of them without a null check; a unit later replaced with null is not guarded.
        /// </summary>
        public CommunicationsBenchmarkDto()
        {
            this.Stat1 = new BenchmarkUnitDto();
            this.Stat2 = new BenchmarkUnitDto();
            this.Asap1 = new BenchmarkUnitDto();
            this.Asap2 = new BenchmarkUnitDto();
            this.Ayc1 = new BenchmarkUnitDto();
            this.Ayc2 = new BenchmarkUnitDto();
            this.Fyi1 = new BenchmarkUnitDto();
            this.Fyi2 = new BenchmarkUnitDto();
            this.Total1 = new BenchmarkUnitDto();
            this.Total2 = new BenchmarkUnitDto();
        }

        public BenchmarkUnitDto Stat1 { get; set; }

        public BenchmarkUnitDto Stat2 { get; set; }

        public BenchmarkUnitDto Asap1 { get; set; }

        public BenchmarkUnitDto Asap2 { get; set; }

        public BenchmarkUnitDto Ayc1 { get; set; }

        public BenchmarkUnitDto Ayc2 { get; set; }

        public BenchmarkUnitDto Fyi1 { get; set; }

        public BenchmarkUnitDto Fyi2 { get; set; }

        public BenchmarkUnitDto Total1 { get; set; }

        public BenchmarkUnitDto Total2 { get; set; }
    }
}
