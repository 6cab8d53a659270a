using System;

namespace VALMEBEX.IceLink.OpenH264
{
    /// <summary>
    /// Specifies the rate-control algorithm to use.
    /// </summary>
    public sealed class RateControlMode
    {

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public int Value { get; private set; }
        /// <summary>
        /// Private constructors keep the set closed. This one leaves Value at 0, the same code as
        /// QualityMode, and Value goes into the native RcMode field.
        /// </summary>
        private RateControlMode()
        {
        }

        private RateControlMode(int value)
        {
            Value = value;
        }

        private static readonly RateControlMode _QualityMode = new RateControlMode(0);
        /// <summary>
        /// Quality mode, used for high-quality video conferencing applications.
        /// </summary>
        /// <value>The quality mode.</value>
        public static RateControlMode QualityMode
        {
            get { return _QualityMode; }
        }

        /// <summary>
        /// EncoderConfig's default.
        /// </summary>
        private static readonly RateControlMode _BitrateMode = new RateControlMode(1);
        /// <summary>
        /// Bitrate mode, used for bitrate-sensitive delivery scenarios.
        /// </summary>
        /// <value>The bitrate mode.</value>
        public static RateControlMode BitrateMode
        {
            get { return _BitrateMode; }
        }

        private static readonly RateControlMode _BufferBasedMode = new RateControlMode(2);
        /// <summary>
        /// Buffer-based mode, don't use (experimental feature only).
        /// </summary>
        /// <value>The buffer based mode.</value>
        public static RateControlMode BufferBasedMode
        {
            get { return _BufferBasedMode; }
        }

        private static readonly RateControlMode _TimestampMode = new RateControlMode(3);
        /// <summary>
        /// This mode is in use by VideoEncEngine and X264based engines and based on timestamps.
        /// </summary>
        /// <value>The timestamp mode.</value>
        public static RateControlMode TimestampMode
        {
            get { return _TimestampMode; }
        }

        private static readonly RateControlMode _BitrateModePostSkip = new RateControlMode(4);
        /// <summary>
        /// Use this to suppress BITRATE_MODE overflow bitrate adaptations.
        /// </summary>
        /// <value>The bitrate mode post skip.</value>
        public static RateControlMode BitrateModePostSkip
        {
            get { return _BitrateModePostSkip; }
        }

        /// <summary>
        /// The only negative code. Value is an int, so -1 is kept as it is.
        /// </summary>
        private static readonly RateControlMode _OffMode = new RateControlMode(-1);
        /// <summary>
        /// Not recommended.  Don't use unless you really know what you are doing.
        /// </summary>
        /// <value>The off mode.</value>
        public static RateControlMode OffMode
        {
            get { return _OffMode; }
        }
    }

}
