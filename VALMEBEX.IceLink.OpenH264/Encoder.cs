using System;

namespace VALMEBEX.IceLink.OpenH264
{
	/// <summary>
	/// An OpenH264 video encoder.
	/// </summary>
	public class Encoder : VideoEncoder {

		Native _Encoder;
		/// <summary>
		/// Last config accepted by the native encoder. Quality updates its ComplexityMode in place.
		/// </summary>
		EncoderConfig _CodecConfig;
		/// <summary>
		/// The codec configuration to use for this instance.
		/// </summary>
		/// <value>The codec configuration.</value>
		public EncoderConfig CodecConfig {
			get { return _CodecConfig.DeepCopy(); }
		}

		/// <summary>
		/// Forces a key frame when the next frame is processed.
		/// </summary>
		/// <value><c>true</c> if [force key frame]; otherwise, <c>false</c>.</value>
		public override bool ForceKeyFrame {
			get { return _Encoder.ForceKeyFrame; }
			set { _Encoder.ForceKeyFrame = value; }
		}

		/// <summary>
		/// Gets or sets the maximum output bitrate in bits per second.
		/// </summary>
		/// <value>The maximum output bitrate.</value>
		public override int MaxOutputBitrate {
			get {
				// For example, a user bitrate of 800 with a base of 500 gives 500. A negative base
				// gives 800, and an unset user bitrate (-1) gives the base value. A base of 0
				// gives 0.
				var maxOutputBitrate = base.MaxOutputBitrate;
				if (_UserSetBitrate >= 0)
				{
					if (maxOutputBitrate >= 0)
					{
						return MathAssistant.Min(_UserSetBitrate, maxOutputBitrate);
					}
					else
					{
						return _UserSetBitrate;
					}
				}
				return maxOutputBitrate;
			}
		}

		/// <summary>
		/// The level of quality to encode at.
		/// </summary>
		/// <value>The quality.</value>
		public double Quality {
			get { return _Quality; }
			set {
				// 0.39 maps to Low, 0.4 to Medium, and 0.8 or more to High.
				var complexityMode = value < 0.4 ? ComplexityMode.Low : value < 0.8 ? ComplexityMode.Medium : ComplexityMode.High;
				var errorCode = _Encoder.SetComplexityMode(complexityMode);
				// Throws before the stored config or _Quality is touched, so on failure both keep
				// their old values.
				if (errorCode != 0) throw new Exception(string.Format("Setting quality for the OpenH264 encoder failed with code {0}.", errorCode));
				_CodecConfig.ComplexityMode = complexityMode;
				_Quality = value;
			}
		}

		/// <summary>
		/// Gets or sets the encoder target bitrate.
		/// </summary>
		/// <value>The bitrate.</value>
		public int Bitrate {
			get { return _Encoder.Bitrate; }
			set {
				// Recorded so that MaxOutputBitrate caps at this value. A negative value drops the
				// cap again.
				_UserSetBitrate = value;
				_Encoder.Bitrate = value;
			}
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
		public override string Label {
			get { return "OpenH264 Encoder"; }
		}

        /// <summary>
        /// -1 means no user bitrate. 0.5 matches the Medium complexity the default config sets.
        /// </summary>
        int _UserSetBitrate = -1;
        double _Quality = 0.5;

		/// <summary>
		/// Initializes a new instance of the <see cref="Encoder"/> class.
		/// </summary>
		public Encoder()
            : base(VideoFormat.I420, new VALMEBEX.IceLink.H264.Format())
		{
            // The decoder passes false here.
            _Encoder = new Native(true);
            ProfileLevelId = H264.ProfileLevelId.Default;
            var config = new EncoderConfig();
            SetCodecConfig(config);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Encoder"/> class.
		/// </summary>
		/// <param name="input">The input.</param>
		public Encoder(IVideoOutput input)
			: this()
		{
			AddInput(input);
		}

		/// <summary>
		/// Does the destroy.
		/// </summary>
		protected override void DoDestroy()
		{
			_Encoder.Destroy();
			_Encoder = null;
		}

        /// <summary>
        /// Sets the codec configuration.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <returns>int.</returns>
        public int SetCodecConfig(EncoderConfig config)
        {
            // The order is base config, then each spatial layer by index, then apply. The first
            // nonzero code stops the chain and is returned.
            var errorCode = _Encoder.SetEncoderConfig(config.GetNativeConfig());
            // Every entry of SpatialLayers is sent, whatever SpatialLayerNum says.
            for (var i = 0; i < config.SpatialLayers.Length && errorCode == 0; ++i)
            {
                errorCode = _Encoder.SetEncoderSpatialLayerConfig(config.SpatialLayers[i].GetNativeConfig(), i);
            }
            if (errorCode == 0)
            {
                errorCode = _Encoder.ApplyEncoderConfig();
            }
            if (errorCode == 0)
            {
                _CodecConfig = config.DeepCopy();
                // == compares references, which works because ComplexityMode instances come only
                // from its static members.
                _Quality = _CodecConfig.ComplexityMode == ComplexityMode.Low ? 0 : _CodecConfig.ComplexityMode == ComplexityMode.Medium ? 0.5 : 1;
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
			var maxOutputBitrate = MaxOutputBitrate;
			// A zero or negative limit leaves the native bitrate as it is. The bitrate is written
			// only when it differs, before this frame is encoded.
			if (maxOutputBitrate > 0 && maxOutputBitrate != _Encoder.Bitrate)
			{
				Log.Debug("Changing OpenH264 encoder bitrate from " + _Encoder.Bitrate + " to " + maxOutputBitrate);
				_Encoder.Bitrate = maxOutputBitrate;
			}

            // The input is converted with ToPlanar before the native encoder sees it.
            var outputBuffer = _Encoder.Encode(inputBuffer.ToPlanar(), OutputFormat);
            if (outputBuffer != null)
            {
                if (H264.Utility.IsKeyFrame(outputBuffer.DataBuffer))
                {
                    Log.Debug("Encoder generated H.264 keyframe.");
                }
                frame.AddBuffer(outputBuffer);
                RaiseFrame(frame);
                // Freed right after RaiseFrame returns, so handlers must copy any data they keep.
                outputBuffer.DataBuffer.Free();
            }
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
			if (err != null) return err;

			VALMEBEX.IceLink.H264.ProfileLevelId profileLevelId = null;
			// OutputFormat is the H.264 side for the encoder.
			err = H264.Utility.NegotiateProfileLevelId(mediaDescription, isOffer, isLocalDescription, OutputFormat, ProfileLevelId, out profileLevelId);
			if (err != null) return err;
			ProfileLevelId = profileLevelId;

			return null;
		}

	}

}
