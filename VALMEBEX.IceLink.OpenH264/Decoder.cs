namespace VALMEBEX.IceLink.OpenH264
{
    /// <summary>
    /// An OpenH264 video decoder.
    /// </summary>
    public class Decoder : VideoDecoder
    {

        /// <summary>
        /// Created in the constructor, then destroyed and set to null in DoDestroy.
        /// </summary>
        Native _Decoder;

        /// <summary>
        /// Gets the codec configuration
        /// </summary>
        /// <value>The codec configuration.</value>
        public DecoderConfig CodecConfig
        {
            // Returns a deep copy, so edits to it change nothing until the copy is passed back
            // through SetCodecConfig.
            get { return _CodecConfig.DeepCopy(); }
        }
        DecoderConfig _CodecConfig;

        /// <summary>
        /// Gets or sets a value indicating whether the decoder needs a keyframe.
        /// </summary>
        /// <value><c>true</c> if decoder needs keyframe; otherwise, <c>false</c>.</value>
        public bool NeedsKeyFrame
        {
            // Read from the native object on every access. DoProcessFrame checks it after each
            // decode attempt.
            get { return _Decoder.NeedsKeyFrame; }
            private set { _Decoder.NeedsKeyFrame = value; }
        }

        /// <summary>
        /// The profile to negotiate.
        /// </summary>
        public VALMEBEX.IceLink.H264.ProfileLevelId ProfileLevelId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the label.
        /// </summary>
        /// <value>The label.</value>
        public override string Label
        {
            get { return "OpenH264 Decoder"; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Decoder"/> class.
        /// </summary>
        public Decoder()
            : base(new VALMEBEX.IceLink.H264.Format(), VideoFormat.I420)
        {
            // The encoder builds the same Native type with true.
            _Decoder = new Native(false);

            ProfileLevelId = H264.ProfileLevelId.Default;

            var config = new DecoderConfig();
            // Goes through SetCodecConfig, so _CodecConfig is set only if the native side accepts
            // the defaults.
            SetCodecConfig(config);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Decoder"/> class.
        /// </summary>
        /// <param name="input">The input.</param>
        public Decoder(IVideoOutput input)
            : this()
        {
            AddInput(input);
        }

        /// <summary>
        /// Sets the codec configuration.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <returns>int.</returns>
        public int SetCodecConfig(DecoderConfig config)
        {
            // The native side is set first. The stored copy changes only on a zero code, so after
            // a failure CodecConfig still reports the last accepted config.
            var errorCode = _Decoder.SetDecoderConfig(config.GetNativeConfig());
            if (errorCode == 0)
            {
                // Copied, so later edits to the caller's object don't reach the stored config.
                _CodecConfig = config.DeepCopy();
            }

            return errorCode;
        }

        /// <summary>
        /// Does the process frame.
        /// </summary>
        /// <param name="frame">The frame.</param>
        /// <param name="inputBuffer">The input buffer.</param>
        protected override void DoProcessFrame(VALMEBEX.IceLink.VideoFrame frame, VALMEBEX.IceLink.VideoBuffer inputBuffer)
        {
            // Base handling runs first, even when decoding is delayed.
            base.DoProcessFrame(frame, inputBuffer);

            if (!DelayDecode)
            {
                var outputBuffer = _Decoder.Decode(inputBuffer, OutputFormat);

                // Decode can return null. In that case no frame is raised.
                if (outputBuffer != null)
                {
                    frame.AddBuffer(outputBuffer);
                    RaiseFrame(frame);
                    // Freed right after RaiseFrame returns, so handlers that need the data later
                    // must keep their own copy.
                    outputBuffer.DataBuffer.Free();
                }
                // Checked whether or not a picture came out, so a decode that gives no output can
                // still trigger a keyframe request.
                if (NeedsKeyFrame)
                {
                    SendKeyFrameRequest("H.264 decoder needs a keyframe.");
                }
            }
        }

        /// <summary>
        /// Determines whether this instance is key frame.
        /// </summary>
        /// <param name="dataBuffer">The data buffer.</param>
        /// <returns><c>true</c> if the data buffer holds a keyframe, <c>false</c> otherwise.</returns>
        protected override bool IsKeyFrame(DataBuffer dataBuffer)
        {
            return H264.Utility.IsKeyFrame(dataBuffer);
        }

        /// <summary>
        /// Does the process SDP media description.
        /// </summary>
        /// <param name="mediaDescription">The media description.</param>
        /// <param name="isOffer">if set to <c>true</c> [is offer].</param>
        /// <param name="isLocalDescription">if set to <c>true</c> [is local description].</param>
        /// <returns>Error.</returns>
        protected override Error DoProcessSdpMediaDescription(VALMEBEX.IceLink.Sdp.MediaDescription mediaDescription, bool isOffer, bool isLocalDescription)
        {
            var err = base.DoProcessSdpMediaDescription(mediaDescription, isOffer, isLocalDescription);
            // A base error ends processing before any profile negotiation.
            if (err != null) return err;

            VALMEBEX.IceLink.H264.ProfileLevelId profileLevelId = null;
            // InputFormat is the H.264 side for the decoder, whereas the encoder passes
            // OutputFormat.
            err = H264.Utility.NegotiateProfileLevelId(mediaDescription, isOffer, isLocalDescription, InputFormat, ProfileLevelId, out profileLevelId);
            if (err != null) return err;
            // Replaced only after negotiation succeeds. On an error the previous profile stays.
            ProfileLevelId = profileLevelId;

            return null;
        }

        /// <summary>
        /// Does the destroy.
        /// </summary>
        protected override void DoDestroy()
        {
            _Decoder.Destroy();
            // After this, members that go through _Decoder throw NullReferenceException.
            _Decoder = null;
        }

    }

}
