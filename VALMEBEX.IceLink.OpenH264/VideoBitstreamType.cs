namespace VALMEBEX.IceLink.OpenH264
{
    /// <summary>
    /// Specifies the video bitstream type.
    /// </summary>
    public sealed class VideoBitstreamType
    {

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public int Value { get; private set; }
        /// <summary>
        /// Private constructors keep the set closed. Value goes into DecoderConfig's native
        /// VideoBsType field.
        /// </summary>
        private VideoBitstreamType()
        {
        }

        private VideoBitstreamType(int value)
        {
            Value = value;
        }

        private static readonly VideoBitstreamType _Avc = new VideoBitstreamType(0);
        /// <summary>
        /// Avcs this instance.
        /// </summary>
        /// <returns>VideoBitstreamType.</returns>
        public static VideoBitstreamType Avc
        {
            get { return _Avc; }
        }

        private static readonly VideoBitstreamType _Svc = new VideoBitstreamType(1);
        /// <summary>
        /// Svcs this instance.
        /// </summary>
        /// <returns>VideoBitstreamType.</returns>
        public static VideoBitstreamType Svc
        {
            get { return _Svc; }
        }

        /// <summary>
        /// Gets the default.
        /// </summary>
        /// <value>The default.</value>
        public static VideoBitstreamType Default
        {
            // Returns Svc, whereas a new DecoderConfig starts with Avc set explicitly.
            get { return Svc; }
        }
    }

}
