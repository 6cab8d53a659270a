namespace VALMEBEX.IceLink.OpenH264
{
    /// <summary>
    /// Specifies the basic encoder configurations.
    /// </summary>
    public sealed class UsageType
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public int Value { get; private set; }
        /// <summary>
        /// Private constructors keep the set closed. This one leaves Value at 0, the same code as
        /// CameraVideoRealTime, and Value goes into the encoder's native UsageType field.
        /// </summary>
        private UsageType()
        {
        }

        private UsageType(int value)
        {
            Value = value;
        }

        /// <summary>
        /// EncoderConfig's default.
        /// </summary>
        private static readonly UsageType _CameraVideoRealTime = new UsageType(0);
        /// <summary>
        /// Camera video for real-time communications.
        /// </summary>
        /// <value>The camera video real time.</value>
        public static UsageType CameraVideoRealTime
        {
            get { return _CameraVideoRealTime; }
        }

        private static readonly UsageType _ScreenContentRealTime = new UsageType(1);
        /// <summary>
        /// Screen content for real-time communications.
        /// </summary>
        /// <value>The screen content real time.</value>
        public static UsageType ScreenContentRealTime
        {
            get { return _ScreenContentRealTime; }
        }

        private static readonly UsageType _CameraVideoNonRealTime = new UsageType(2);
        /// <summary>
        /// Camera video for non-real-time communications.
        /// </summary>
        /// <value>The camera video non real time.</value>
        public static UsageType CameraVideoNonRealTime
        {
            get { return _CameraVideoNonRealTime; }
        }
    }

}
