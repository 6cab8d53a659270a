namespace VALMEBEX.IceLink.OpenH264
{
    /// <summary>
    /// Represents options used when initiating a decoder.
    /// </summary>
    public sealed class DecoderConfig
    {

        /// <summary>
        /// Each enum-like option is held twice: as the wrapper instance for the getter and as its
        /// Value in the native config.
        /// </summary>
        private ErrorConcealmentMethod _ErrorConcealmentMethod;
        private VideoBitstreamType _VideoBitstreamType;

        /// <summary>
        /// Every option ends up here. GetNativeConfig hands this same object to the native decoder.
        /// </summary>
        NativeDecoderConfig _Config = new NativeDecoderConfig();

        /// <summary>
        /// Setouts the default configuration.
        /// </summary>
        public DecoderConfig()
        {
            // Avc is set explicitly, whereas VideoBitstreamType.Default would give Svc.
            _ErrorConcealmentMethod = ErrorConcealmentMethod.Disable;
            _VideoBitstreamType = VideoBitstreamType.Avc;
        }

        /// <summary>
        /// Gets or sets the name to a file (e.g., "reconstructionFile").
        /// Only required if another app -- such as "h264dec.exe" -- is used for testing.
        /// </summary>
        /// <value>The name of the file restructed.</value>
        public string FileNameRestructed
        {
            get { return _Config.FileNameRestructed; }
            set { _Config.FileNameRestructed = value; }
        }

        /// <summary>
        /// Gets or sets the reconstruction CPU load target expressed utilization.
        /// Optional: Only required when using error concealment with a specific target CPU load.
        /// </summary>
        /// <value>The reconstruction CPU load.</value>
        public int CpuLoad
        {
            get { return _Config.CpuLoad; }
            set { _Config.CpuLoad = value; }
        }

        /// <summary>
        /// Gets or sets the index of the target dependency quality layer.
        /// Option: Only required when using scalable video coding.
        /// The dependency quality layer (DQL) is the highest DQL the encoded video will use.
        /// </summary>
        /// <value>The index of the target dq layer.</value>
        public char TargetDqLayer
        {
            get { return _Config.TargetDqLayer; }
            set { _Config.TargetDqLayer = value; }
        }

        /// <summary>
        /// Gets or sets which error concealment method is to be used for decoding.
        /// </summary>
        /// <value>The ec active idc.</value>
        public ErrorConcealmentMethod EcActive
        {
            get { return _ErrorConcealmentMethod; }
            // Both fields are written together. Otherwise the getter and the native value would
            // disagree.
            set { _ErrorConcealmentMethod = value; _Config.EcActiveIdc = value.Value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the decoder only parses the bitstream.
        /// </summary>
        /// <value><c>true</c> if [parse only]; otherwise, <c>false</c>.</value>
        public bool ParseOnly
        {
            // Stored as 1 or 0, and any other native value reads as false.
            get { return _Config.ParseOnly == 1; }
            set { _Config.ParseOnly = value ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the size of the video.
        /// Option: Only required when using OpenH264 encoder.
        /// </summary>
        /// <value>The size of the video.</value>
        public int VideoSize
        {
            get { return _Config.VideoSize; }
            set { _Config.VideoSize = value; }
        }

        /// <summary>
        /// Gets or sets the type of the video bitstream.
        /// </summary>
        /// <value>The type of the video bs.</value>
        public VideoBitstreamType VideoBsType
        {
            get { return _VideoBitstreamType; }
            set { _VideoBitstreamType = value; _Config.VideoBsType = value.Value; }
        }

        internal NativeDecoderConfig GetNativeConfig()
        {
            // Returns the live object, not a copy, so changes made through it alter this config.
            return _Config;
        }

        /// <summary>
        /// Deeps the copy.
        /// </summary>
        /// <returns>DecoderConfig.</returns>
        public DecoderConfig DeepCopy()
        {
            // The initializer runs after the constructor's defaults and overwrites them. _Config
            // is deep-copied so the two configs share no native settings.
            return new DecoderConfig()
            {
                _ErrorConcealmentMethod = _ErrorConcealmentMethod,
                _VideoBitstreamType = _VideoBitstreamType,
                _Config = _Config.DeepCopy()
            };
        }

    }

}
