namespace VALMEBEX.IceLink.OpenH264
{
    /// <summary>
    /// Represents options used when initiating an encoder.
    /// </summary>
    public sealed class EncoderConfig
    {

        /// <summary>
        /// Enum-like options are mirrored as wrapper fields, so getters return the shared static
        /// instances while the native config holds their Value.
        /// </summary>
        private UsageType _UsageType;
        private RateControlMode _RcMode;
        private ComplexityMode _ComplexityMode;
        private ParameterSetStrategy _ParameterSetStrategy;

        /// <summary>
        /// Holds every native setting. GetNativeConfig returns this same object to the encoder.
        /// </summary>
        NativeEncoderConfig _Config = new NativeEncoderConfig();

        /// <summary>
        /// Setouts the default configurations.
        /// </summary>
        public EncoderConfig()
        {
            // Always four layers, and Encoder.SetCodecConfig sends each one with its index. The
            // array is built before the setters below run.
            SpatialLayers = new EncoderSpatialLayerConfig[4];
            for (var i = 0; i < SpatialLayers.Length; ++i)
            {
                SpatialLayers[i] = new EncoderSpatialLayerConfig();
            }
            // Setters are used instead of fields, so each Value also reaches the native config.
            UsageType = UsageType.CameraVideoRealTime;
            RcMode = RateControlMode.BitrateMode;
            // Medium corresponds to a Quality of 0.5 in the encoder.
            ComplexityMode = ComplexityMode.Medium;
            SpsPpsIdStrategy = ParameterSetStrategy.ConstantId;
        }

        /// <summary>
        /// Gets the spatial layers.
        /// </summary>
        /// <value>The spatial layers.</value>
        public EncoderSpatialLayerConfig[] SpatialLayers { get; private set; }

        /// <summary>
        /// Gets or sets the type of the usage.
        /// </summary>
        /// <value>The type of the usage.</value>
        public UsageType UsageType
        {
            get { return _UsageType; }
            // Wrapper and native value are written together. Writing only one would leave the
            // getter and the native config disagreeing.
            set { _UsageType = value; _Config.UsageType = value.Value; }
        }

        /// <summary>
        /// Gets or sets the rate control mode.
        /// </summary>
        /// <value>The rate control mode.</value>
        public RateControlMode RcMode
        {
            get { return _RcMode; }
            set { _RcMode = value; _Config.RcMode = value.Value; }
        }

        /// <summary>
        /// Gets or sets the maximum frame rate.
        /// </summary>
        /// <value>The maximum frame rate.</value>
        public float MaxFrameRate
        {
            get { return _Config.MaxFrameRate; }
            set { _Config.MaxFrameRate = value; }
        }

        /// <summary>
        /// Gets or sets the complexity mode.
        /// </summary>
        /// <value>The complexity mode.</value>
        public ComplexityMode ComplexityMode
        {
            get { return _ComplexityMode; }
            set { _ComplexityMode = value; _Config.ComplexityMode = value.Value; }
        }

        /// <summary>
        /// Gets or sets the intra period.
        /// </summary>
        /// <value>The intra period.</value>
        public int IntraPeriod
        {
            get { return _Config.IntraPeriod; }
            set { _Config.IntraPeriod = value; }
        }

        /// <summary>
        /// Gets or sets the number ref frame.
        /// </summary>
        /// <value>The number ref frame.</value>
        public int NumRefFrame
        {
            get { return _Config.NumRefFrame; }
            set { _Config.NumRefFrame = value; }
        }

        /// <summary>
        /// Gets or sets the SPS pps identifier strategy.
        /// </summary>
        /// <value>The SPS pps identifier strategy.</value>
        public ParameterSetStrategy SpsPpsIdStrategy
        {
            get { return _ParameterSetStrategy; }
            // Written to the native ParameterStrategy field. The codes have a gap (0 to 3, then 6)
            // and pass through unchanged.
            set { _ParameterSetStrategy = value; _Config.ParameterStrategy = value.Value; }
        }

        /// <summary>
        /// Gets or sets the prefix nal adding control.
        /// </summary>
        /// <value>The prefix nal adding control.</value>
        public bool PrefixNalAddingControl
        {
            // Boolean options are stored as 1 or 0 in the native config. A native value other than
            // 1 reads as false.
            get { return _Config.PrefixNalAddingControl == 1; }
            set { _Config.PrefixNalAddingControl = value ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the enabled SSEI.
        /// </summary>
        /// <value>The enabled SSEI.</value>
        public bool EnableSsei
        {
            get { return _Config.EnableSsei == 1; }
            set { _Config.EnableSsei = value ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the simulcast AVC.
        /// </summary>
        /// <value>The simulcast AVC.</value>
        public bool SimulcastAvc
        {
            get { return _Config.SimulcastAvc == 1; }
            set { _Config.SimulcastAvc = value ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the padding flag.
        /// </summary>
        /// <value>The padding flag.</value>
        public bool PaddingFlag
        {
            get { return _Config.PaddingFlag == 1; }
            set { _Config.PaddingFlag = value ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the entropy coding mode flag.
        /// </summary>
        /// <value>The entropy coding mode flag.</value>
        public int EntropyCodingModeFlag
        {
            get { return _Config.EntropyCodingModeFlag; }
            set { _Config.EntropyCodingModeFlag = value; }
        }

        /// <summary>
        /// Gets or sets the enable frame skip.
        /// </summary>
        /// <value>The enable frame skip.</value>
        public bool EnableFrameSkip
        {
            get { return _Config.EnableFrameSkip == 1; }
            set { _Config.EnableFrameSkip = value ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the minimum qp.
        /// </summary>
        /// <value>The minimum qp.</value>
        public int MinQP
        {
            get { return _Config.MinQP; }
            set { _Config.MinQP = value; }
        }

        /// <summary>
        /// Gets or sets the maximum qp.
        /// </summary>
        /// <value>The maximum qp.</value>
        public int MaxQP
        {
            get { return _Config.MaxQP; }
            set { _Config.MaxQP = value; }
        }

        /// <summary>
        /// Gets or sets the maximum size of the nal.
        /// </summary>
        /// <value>The maximum size of the nal.</value>
        public int MaxNalSize
        {
            get { return _Config.MaxNalSize; }
            set { _Config.MaxNalSize = value; }
        }

        /// <summary>
        /// Gets or sets the enabled long term reference.
        /// </summary>
        /// <value>The enabled long term reference.</value>
        public bool EnableLongTermReference
        {
            get { return _Config.EnableLongTermReference == 1; }
            set { _Config.EnableLongTermReference = value ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the LTR reference number.
        /// </summary>
        /// <value>The LTR reference number.</value>
        public int LtrRefNum
        {
            // Backed by the native LtrNumber field.
            get { return _Config.LtrNumber; }
            set { _Config.LtrNumber = value; }
        }

        /// <summary>
        /// Gets or sets the LTR mark period.
        /// </summary>
        /// <value>The LTR mark period.</value>
        public int LtrMarkPeriod
        {
            get { return _Config.LtrMarkPeriod; }
            set { _Config.LtrMarkPeriod = value; }
        }

        /// <summary>
        /// Gets or sets the multiple thread idc.
        /// </summary>
        /// <value>The multiple thread idc.</value>
        public int MultipleThreadIdc
        {
            get { return _Config.MultipleThreadIdc; }
            set { _Config.MultipleThreadIdc = value; }
        }

        /// <summary>
        /// Gets or sets the use load balancing.
        /// </summary>
        /// <value>The use load balancing.</value>
        public bool UseLoadBalancing
        {
            get { return _Config.UseLoadBalancing == 1; }
            set { _Config.UseLoadBalancing = value ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the loop filter disable idc.
        /// </summary>
        /// <value>The loop filter disable idc.</value>
        public int LoopFilterDisableIdc
        {
            get { return _Config.LoopFilterDisableIdc; }
            set { _Config.LoopFilterDisableIdc = value; }
        }

        /// <summary>
        /// Gets or sets the loop filter alpha c0 offset.
        /// </summary>
        /// <value>The loop filter alpha c0 offset.</value>
        public int LoopFilterAlphaC0Offset
        {
            get { return _Config.LoopFilterAlphaC0Offset; }
            set { _Config.LoopFilterAlphaC0Offset = value; }
        }

        /// <summary>
        /// Gets or sets the loop filter beta offset.
        /// </summary>
        /// <value>The loop filter beta offset.</value>
        public int LoopFilterBetaOffset
        {
            get { return _Config.LoopFilterBetaOffset; }
            set { _Config.LoopFilterBetaOffset = value; }
        }

        /// <summary>
        /// Gets or sets the enable denoise.
        /// </summary>
        /// <value>The enable denoise.</value>
        public bool EnableDenoise
        {
            get { return _Config.EnableDenoise == 1; }
            set { _Config.EnableDenoise = value ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the enable background detection.
        /// </summary>
        /// <value>The enable background detection.</value>
        public bool EnableBackgroundDetection
        {
            get { return _Config.EnableBackgroundDetection == 1; }
            set { _Config.EnableBackgroundDetection = value ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the enable adaptive quant.
        /// </summary>
        /// <value>The enable adaptive quant.</value>
        public bool EnableAdaptiveQuant
        {
            get { return _Config.EnableAdaptiveQuant == 1; }
            set { _Config.EnableAdaptiveQuant = value ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the enable frame cropping flag.
        /// </summary>
        /// <value>The enable frame cropping flag.</value>
        public bool EnableFrameCroppingFlag
        {
            get { return _Config.EnableFrameCroppingFlag == 1; }
            set { _Config.EnableFrameCroppingFlag = value ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the enable scene change detect.
        /// </summary>
        /// <value>The enable scene change detect.</value>
        public bool EnableSceneChangeDetect
        {
            get { return _Config.EnableSceneChangeDetect == 1; }
            set { _Config.EnableSceneChangeDetect = value ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the is lossless link.
        /// </summary>
        /// <value>The is lossless link.</value>
        public bool IsLosslessLink
        {
            get { return _Config.IsLosslessLink == 1; }
            set { _Config.IsLosslessLink = value ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the temporal layer number.
        /// </summary>
        /// <value>The temporal layer number.</value>
        public int TemporalLayerNum
        {
            // A count held in the native TemporalLayers field.
            get { return _Config.TemporalLayers; }
            set { _Config.TemporalLayers = value; }
        }

        /// <summary>
        /// Gets or sets the spatial layer number.
        /// </summary>
        /// <value>The spatial layer number.</value>
        public int SpatialLayerNum
        {
            // Only a count. SpatialLayers always holds four entries regardless of this number.
            get { return _Config.SpatialLayers; }
            set { _Config.SpatialLayers = value; }
        }

        internal NativeEncoderConfig GetNativeConfig()
        {
            // Returns the live object, not a copy.
            return _Config;
        }

        /// <summary>
        /// Deeps the copy.
        /// </summary>
        /// <returns>EncoderConfig.</returns>
        public EncoderConfig DeepCopy()
        {
            // The new instance builds its own four default layers and default native config. The
            // loop and the last assignment replace them.
            var copy = new EncoderConfig();
            // Assigned to fields directly, because setters would write into the copy's fresh
            // native config, which is replaced below anyway.
            copy._UsageType = _UsageType;
            copy._RcMode = _RcMode;
            copy._ComplexityMode = _ComplexityMode;
            copy._ParameterSetStrategy = _ParameterSetStrategy;
            for (var i = 0; i < SpatialLayers.Length; ++i)
            {
                // Both arrays have four entries, since each is built in the constructor and the
                // property setter is private.
                copy.SpatialLayers[i] = SpatialLayers[i].DeepCopy();
            }
            // Done last so that nothing after it overwrites the copied native values.
            copy._Config = _Config.DeepCopy();
            return copy;
        }

    }

}
