/*
 * Holds the encoder settings that Native.InitializeEncoder copies into SEncParamExt, plus the
 * layer counts. The int flags are cast to bytes there, so only their low eight bits reach the
 * library. DeepCopy is a memberwise clone; every field is a value type, so the copy is
 * independent.
 */
namespace VALMEBEX.IceLink.OpenH264
{
    /// <summary>
    /// The encoder parameters handed to libopenh264 (SEncParamExt); the defaults are libopenh264's.
    /// </summary>
    class NativeEncoderConfig
    {
        public int UsageType;
        public int RcMode;
        /// <summary>
        /// Also sets each spatial layer's frame rate and Encode's timestamp step: 60 gives 16 ms
        /// per frame.
        /// </summary>
        public float MaxFrameRate = 60;
        public int ComplexityMode;
        public int IntraPeriod;
        public int NumRefFrame = -1;
        public int ParameterStrategy = 1;
        public int PrefixNalAddingControl;
        public int EnableSsei;
        public int SimulcastAvc;
        public int PaddingFlag;
        public int EntropyCodingModeFlag;
        public int EnableFrameSkip = 1;
        public int MinQP;
        public int MaxQP = 51;
        public int MaxNalSize;
        public int EnableLongTermReference;
        public int LtrNumber;
        public int LtrMarkPeriod = 30;
        public int MultipleThreadIdc = 1;
        public int UseLoadBalancing = 1;
        public int LoopFilterDisableIdc;
        public int LoopFilterAlphaC0Offset;
        public int LoopFilterBetaOffset;
        public int EnableDenoise;
        public int EnableBackgroundDetection = 1;
        public int EnableAdaptiveQuant = 1;
        public int EnableFrameCroppingFlag = 1;
        public int EnableSceneChangeDetect = 1;
        public int IsLosslessLink;
        public int TemporalLayers = 1;
        /// <summary>
        /// Native configures at most four layers and splits the bitrate evenly: 2 layers get half
        /// each.
        /// </summary>
        public int SpatialLayers = 1;

        public NativeEncoderConfig DeepCopy()
        {
            return (NativeEncoderConfig)MemberwiseClone();
        }
    }

}
