namespace VALMEBEX.IceLink.OpenH264
{
    /// <summary>
    /// Specifies the complexity level.
    /// </summary>
    public sealed class ComplexityMode
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public int Value { get; private set; }
        /// <summary>
        /// Private constructors mean only the three static instances exist. Encoder.SetCodecConfig
        /// relies on that when it compares them with ==.
        /// </summary>
        private ComplexityMode()
        {
        }

        private ComplexityMode(int value)
        {
            Value = value;
        }

        /// <summary>
        /// Encoder.Quality picks Low below 0.4, Medium below 0.8 and High otherwise.
        /// Encoder.SetCodecConfig maps them back to 0, 0.5 and 1, so a Quality of 0.7 reads as 0.5
        /// after a config is accepted.
        /// </summary>
        private static readonly ComplexityMode _Low = new ComplexityMode(0);
        /// <summary>
        /// Low complexity.
        /// </summary>
        /// <value>The low.</value>
        public static ComplexityMode Low
        {
            get { return _Low; }
        }

        private static readonly ComplexityMode _Medium = new ComplexityMode(1);
        /// <summary>
        /// Medium complexity.
        /// </summary>
        /// <value>The medium.</value>
        public static ComplexityMode Medium
        {
            get { return _Medium; }
        }

        private static readonly ComplexityMode _High = new ComplexityMode(2);
        /// <summary>
        /// High complexity.
        /// </summary>
        /// <value>The high.</value>
        public static ComplexityMode High
        {
            get { return _High; }
        }
    }

}
