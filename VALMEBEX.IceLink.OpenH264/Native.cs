/*
 * Wraps one libopenh264 encoder or decoder instance, chosen at construction, and calls it through
 * the function-pointer table at the start of the native object. The encoder is initialized lazily:
 * Encode (re)initializes it from the stored NativeEncoderConfig, spatial layer templates and
 * bitrate whenever it isn't running or the frame size changes, then passes the I420 planes in
 * place and copies the bitstream out. The decoder is initialized only by SetDecoderConfig, and
 * Decode copies each finished picture into three tightly packed planes. The structs after the
 * class mirror the C headers, so pointers to them go straight to the library. Destroy releases the
 * codec and the marshalled file name.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace VALMEBEX.IceLink.OpenH264
{
    /// <summary>
    /// The native OpenH264 codec: an encoder or a decoder of Debian's libopenh264, called through its vtables (codec_api.h).
    /// </summary>
    unsafe class Native
    {
        /// <summary>
        /// The runtime's native loader resolves every DllImport below against this file name.
        /// </summary>
        const string Library = "libopenh264.so.7";

        [DllImport(Library)] static extern int WelsCreateSVCEncoder(out IntPtr encoder);
        [DllImport(Library)] static extern void WelsDestroySVCEncoder(IntPtr encoder);
        /// <summary>
        /// Unlike the encoder factory, this one returns a native-sized integer, which the
        /// constructor narrows to int before comparing it with 0.
        /// </summary>
        [DllImport(Library)] static extern nint WelsCreateDecoder(out IntPtr decoder);
        [DllImport(Library)] static extern void WelsDestroyDecoder(IntPtr decoder);

        // ISVCEncoderVtbl / ISVCDecoderVtbl slots
        const int EncoderInitializeExt = 1, EncoderGetDefaultParams = 2, EncoderUninitialize = 3, EncoderEncodeFrame = 4, EncoderForceIntraFrame = 6, EncoderSetOption = 7;
        const int DecoderInitialize = 0, DecoderUninitialize = 1, DecoderDecodeFrameNoDelay = 3;
        /// <summary>
        /// Option ids for SetOption: the bitrate option takes an SBitrateInfo, the complexity
        /// option takes an int.
        /// </summary>
        const int OptionBitrate = 5, OptionComplexity = 19;
        /// <summary>
        /// The I420 colour format for SSourcePicture, the layer index Bitrate passes in
        /// SBitrateInfo, and the frame type that marks a skipped frame in SFrameBSInfo.
        /// </summary>
        const int VideoFormatI420 = 23, SpatialLayerAll = 4, FrameTypeSkip = 4;
        /// <summary>
        /// The only state bit Decode doesn't treat as an error; it is masked out before the check.
        /// </summary>
        const int DecodingFramePending = 0x01;

        readonly bool _IsEncoder;
        IntPtr _Codec;
        IntPtr* _Vtbl;
        /// <summary>
        /// True only while the last initialize call returned 0; Encode, Bitrate, SetComplexityMode,
        /// SetDecoderConfig and Destroy branch on it.
        /// </summary>
        bool _Initialized;

        NativeEncoderConfig _EncoderConfig = new NativeEncoderConfig();
        /// <summary>
        /// Up to four per-layer templates; InitializeEncoder overwrites their size, frame rate and
        /// bitrate and keeps their other fields.
        /// </summary>
        readonly SSpatialLayerConfig[] _SpatialLayers = new SSpatialLayerConfig[4];
        /// <summary>
        /// _Width and _Height hold the size last passed to InitializeEncoder, even when that call
        /// failed; _Bitrate starts at 1,000,000 bit/s.
        /// </summary>
        int _Width, _Height, _Bitrate = 1000000;
        /// <summary>
        /// Millisecond timestamp handed to the encoder; it is only ever incremented, including
        /// across re-initialization.
        /// </summary>
        long _Timestamp;
        /// <summary>
        /// Unmanaged ANSI copy of the decoder's file name, freed on the next SetDecoderConfig or in
        /// Destroy.
        /// </summary>
        IntPtr _FileName;

        public Native(bool isEncoder)
        {
            _IsEncoder = isEncoder;
            var rc = isEncoder ? WelsCreateSVCEncoder(out _Codec) : (int)WelsCreateDecoder(out _Codec);
            if (rc != 0 || _Codec == IntPtr.Zero)
            {
                throw new Exception(string.Format("Creating the OpenH264 {0} failed with code {1}.", isEncoder ? "encoder" : "decoder", rc));
            }
            // The codec handle points at an object whose first field is the vtable pointer.
            // Reading it once lets every call below index a slot directly.
            _Vtbl = *(IntPtr**)_Codec;
        }

        /// <summary>
        /// A one-shot request. Encode asks for an IDR frame before submitting the next picture,
        /// then clears the flag whether or not that call succeeded.
        /// </summary>
        public bool ForceKeyFrame { get; set; }

        /// <summary>
        /// Decode sets this flag on any decoding error. It clears the flag only when a picture
        /// comes out, so pending frames leave it unchanged.
        /// </summary>
        public bool NeedsKeyFrame { get; set; }

        /// <summary>
        /// The target bitrate in bits per second.
        /// </summary>
        public int Bitrate
        {
            get { return _Bitrate; }
            set
            {
                _Bitrate = value;
                // Before initialization the value is only stored and used by the next
                // InitializeEncoder. After initialization it is also applied live to all spatial
                // layers.
                if (_Initialized)
                {
                    var info = new SBitrateInfo { iLayer = SpatialLayerAll, iBitrate = value };
                    SetOption(OptionBitrate, &info);
                }
            }
        }

        /// <summary>
        /// Stores a copy, so later changes to the caller's object have no effect. Nothing reaches
        /// the encoder until ApplyEncoderConfig or a re-initialization in Encode. Always returns 0.
        /// </summary>
        public int SetEncoderConfig(NativeEncoderConfig config)
        {
            _EncoderConfig = config.DeepCopy();
            return 0;
        }

        /// <summary>
        /// Stores the template by value. The index must be 0 to 3; otherwise the array access
        /// throws IndexOutOfRangeException.
        /// </summary>
        public int SetEncoderSpatialLayerConfig(SSpatialLayerConfig config, int index)
        {
            _SpatialLayers[index] = config;
            return 0;
        }

        /// <summary>
        /// Applies the configuration: re-initializes a running encoder, else waits for the first frame's size.
        /// </summary>
        public int ApplyEncoderConfig()
        {
            return _Initialized ? InitializeEncoder(_Width, _Height) : 0;
        }

        public int SetComplexityMode(ComplexityMode complexityMode)
        {
            // The mode is also written into the stored config, so a later re-initialization keeps
            // it.
            _EncoderConfig.ComplexityMode = complexityMode.Value;
            var value = complexityMode.Value;
            return _Initialized ? SetOption(OptionComplexity, &value) : 0;
        }

        /// <summary>
        /// Calls the encoder's SetOption slot; value must point to the struct or int that the
        /// option id expects.
        /// </summary>
        int SetOption(int option, void* value)
        {
            return ((delegate* unmanaged<IntPtr, int, void*, int>)_Vtbl[EncoderSetOption])(_Codec, option, value);
        }

        int InitializeEncoder(int width, int height)
        {
            var config = _EncoderConfig;
            // GetDefaultParams fills this first, so each field not assigned below (iMaxBitrate,
            // bFixRCOverShoot, iIdrBitrateRatio) keeps the library's default.
            SEncParamExt param;
            ((delegate* unmanaged<IntPtr, SEncParamExt*, int>)_Vtbl[EncoderGetDefaultParams])(_Codec, &param);
            param.iUsageType = config.UsageType;
            param.iPicWidth = width;
            param.iPicHeight = height;
            param.iTargetBitrate = _Bitrate;
            param.iRCMode = config.RcMode;
            param.fMaxFrameRate = config.MaxFrameRate;
            param.iTemporalLayerNum = config.TemporalLayers;
            param.iSpatialLayerNum = config.SpatialLayers;
            param.iComplexityMode = config.ComplexityMode;
            param.uiIntraPeriod = (uint)config.IntraPeriod;
            param.iNumRefFrame = config.NumRefFrame;
            param.eSpsPpsIdStrategy = config.ParameterStrategy;
            param.bPrefixNalAddingCtrl = (byte)config.PrefixNalAddingControl;
            param.bEnableSSEI = (byte)config.EnableSsei;
            param.bSimulcastAVC = (byte)config.SimulcastAvc;
            param.iPaddingFlag = config.PaddingFlag;
            param.iEntropyCodingModeFlag = config.EntropyCodingModeFlag;
            param.bEnableFrameSkip = (byte)config.EnableFrameSkip;
            param.iMaxQp = config.MaxQP;
            param.iMinQp = config.MinQP;
            param.uiMaxNalSize = (uint)config.MaxNalSize;
            param.bEnableLongTermReference = (byte)config.EnableLongTermReference;
            param.iLTRRefNum = config.LtrNumber;
            param.iLtrMarkPeriod = (uint)config.LtrMarkPeriod;
            param.iMultipleThreadIdc = (ushort)config.MultipleThreadIdc;
            param.bUseLoadBalancing = (byte)config.UseLoadBalancing;
            param.iLoopFilterDisableIdc = config.LoopFilterDisableIdc;
            param.iLoopFilterAlphaC0Offset = config.LoopFilterAlphaC0Offset;
            param.iLoopFilterBetaOffset = config.LoopFilterBetaOffset;
            param.bEnableDenoise = (byte)config.EnableDenoise;
            param.bEnableBackgroundDetection = (byte)config.EnableBackgroundDetection;
            param.bEnableAdaptiveQuant = (byte)config.EnableAdaptiveQuant;
            param.bEnableFrameCroppingFlag = (byte)config.EnableFrameCroppingFlag;
            param.bEnableSceneChangeDetect = (byte)config.EnableSceneChangeDetect;
            param.bIsLosslessLink = (byte)config.IsLosslessLink;
            // the top layer has the frame's size, each layer below half of the one above
            var layers = Math.Min(config.SpatialLayers, _SpatialLayers.Length);
            for (var i = 0; i < layers; ++i)
            {
                var layer = _SpatialLayers[i];
                // Example: with 2 layers and a 1280x720 frame, i = 0 gets shift 1 (640x360) and i
                // = 1 gets shift 0 (1280x720), each with 500,000 of 1,000,000 bit/s. Odd sizes
                // round down: 641 >> 1 = 320.
                var shift = layers - 1 - i;
                layer.iVideoWidth = width >> shift;
                layer.iVideoHeight = height >> shift;
                layer.fFrameRate = config.MaxFrameRate;
                layer.iSpatialBitrate = _Bitrate / layers;
                param.sSpatialLayers[i] = layer;
            }
            var rc = ((delegate* unmanaged<IntPtr, SEncParamExt*, int>)_Vtbl[EncoderInitializeExt])(_Codec, &param);
            // A failed call leaves _Initialized false, so the next Encode tries again. The size is
            // recorded either way.
            _Initialized = rc == 0;
            _Width = width;
            _Height = height;
            return rc;
        }

        /// <summary>
        /// Encodes a planar I420 picture; returns the H.264 Annex B bitstream, or null when the encoder skipped the frame or failed.
        /// </summary>
        public VideoBuffer Encode(VideoBuffer buffer, VideoFormat outputFormat)
        {
            // Re-initializes on the first frame and on any size change; if that fails, this frame
            // is dropped.
            if (!_Initialized || buffer.Width != _Width || buffer.Height != _Height)
            {
                var rc = InitializeEncoder(buffer.Width, buffer.Height);
                if (rc != 0)
                {
                    Log.Error("Initializing the OpenH264 encoder failed with code " + rc + ".");
                    return null;
                }
            }
            // The key frame is requested before the picture is submitted, so this picture is the
            // one encoded as intra.
            if (ForceKeyFrame)
            {
                ((delegate* unmanaged<IntPtr, byte, int, int>)_Vtbl[EncoderForceIntraFrame])(_Codec, 1, -1);
                ForceKeyFrame = false;
            }

            // Both structs start zeroed, so iStride[3] and pData3 are 0 for the three-plane
            // picture.
            SSourcePicture picture = default;
            SFrameBSInfo info = default;
            int result;
            var planes = buffer.DataBuffers;
            // The three plane arrays are pinned only for the encode call. The picture points into
            // them at each buffer's Index offset, with the caller's strides, so no plane is
            // copied.
            fixed (byte* y = planes[0].Data, u = planes[1].Data, v = planes[2].Data)
            {
                picture.iColorFormat = VideoFormatI420;
                picture.iStride[0] = buffer.Strides[0];
                picture.iStride[1] = buffer.Strides[1];
                picture.iStride[2] = buffer.Strides[2];
                picture.pData0 = (IntPtr)(y + planes[0].Index);
                picture.pData1 = (IntPtr)(u + planes[1].Index);
                picture.pData2 = (IntPtr)(v + planes[2].Index);
                picture.iPicWidth = buffer.Width;
                picture.iPicHeight = buffer.Height;
                picture.uiTimeStamp = _Timestamp;
                // The step is 1000 / MaxFrameRate, truncated. At 60 fps that is 16.67, so 16 ms
                // per frame, and 60 frames advance the timestamp by 960 ms.
                _Timestamp += (long)(1000 / _EncoderConfig.MaxFrameRate);
                result = ((delegate* unmanaged<IntPtr, SSourcePicture*, SFrameBSInfo*, int>)_Vtbl[EncoderEncodeFrame])(_Codec, &picture, &info);
            }
            if (result != 0)
            {
                Log.Error("OpenH264 encoding failed with code " + result + ".");
                return null;
            }
            // A skipped frame or an empty result returns null without logging, unlike a failed
            // call.
            if (info.eFrameType == FrameTypeSkip || info.iFrameSizeInBytes <= 0)
            {
                return null;
            }

            // Each layer's bytes are copied from pBsBuf as one block whose length is the sum of
            // its NAL lengths. Layers are appended in order: NAL lengths 20, 8 and 1500 give a
            // 1528-byte block.
            var data = new byte[info.iFrameSizeInBytes];
            var offset = 0;
            for (var i = 0; i < info.iLayerNum; ++i)
            {
                var layer = info.sLayerInfo[i];
                var length = 0;
                for (var n = 0; n < layer.iNalCount; ++n)
                {
                    length += ((int*)layer.pNalLengthInByte)[n];
                }
                Marshal.Copy(layer.pBsBuf, data, offset, length);
                offset += length;
            }
            // Only the bytes actually copied (offset) are wrapped.
            return new VideoBuffer(buffer.Width, buffer.Height, DataBuffer.Wrap(data, 0, offset), outputFormat);
        }

        /// <summary>
        /// Uninitializes a running decoder, replaces the marshalled file name, then initializes
        /// again. The name string is kept in a field and freed only by the next call or by Destroy.
        /// </summary>
        public int SetDecoderConfig(NativeDecoderConfig config)
        {
            if (_Initialized)
            {
                ((delegate* unmanaged<IntPtr, nint>)_Vtbl[DecoderUninitialize])(_Codec);
            }
            Marshal.FreeHGlobal(_FileName);
            // A null name passes a null pointer.
            _FileName = config.FileNameRestructed == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(config.FileNameRestructed);
            // TargetDqLayer (a char) and CpuLoad (an int) are cast down; only their low bits reach
            // the narrower C fields.
            var param = new SDecodingParam
            {
                pFileNameRestructed = _FileName,
                uiCpuLoad = (uint)config.CpuLoad,
                uiTargetDqLayer = (byte)config.TargetDqLayer,
                eEcActiveIdc = config.EcActiveIdc,
                bParseOnly = (byte)config.ParseOnly,
                sVideoProperty = new SVideoProperty { size = (uint)config.VideoSize, eVideoBsType = config.VideoBsType }
            };
            var rc = (int)((delegate* unmanaged<IntPtr, SDecodingParam*, nint>)_Vtbl[DecoderInitialize])(_Codec, &param);
            _Initialized = rc == 0;
            return rc;
        }

        /// <summary>
        /// Decodes an H.264 Annex B access unit; returns the planar I420 picture, or null when none is ready.
        /// </summary>
        public VideoBuffer Decode(VideoBuffer input, VideoFormat outputFormat)
        {
            var source = input.DataBuffer;
            var planes = stackalloc IntPtr[3];
            SBufferInfo info = default;
            int state;
            // The input is pinned only for the call and passed from its Index offset, with its
            // Length.
            fixed (byte* data = source.Data)
            {
                state = ((delegate* unmanaged<IntPtr, byte*, int, IntPtr*, SBufferInfo*, int>)_Vtbl[DecoderDecodeFrameNoDelay])(_Codec, data + source.Index, source.Length, planes, &info);
            }
            // Any state bit other than "frame pending" counts as an error: state 0x01 passes, 0x03
            // fails. An error drops the frame and sets NeedsKeyFrame.
            if ((state & ~DecodingFramePending) != 0)
            {
                Log.Debug("OpenH264 decoding failed with state " + state + ".");
                NeedsKeyFrame = true;
                return null;
            }
            // Only status 1 means a picture is ready. Anything else, such as while a frame is
            // pending, returns null without changing NeedsKeyFrame.
            if (info.iBufferStatus != 1)
            {
                return null;
            }
            NeedsKeyFrame = false;

            var width = info.iWidth;
            var height = info.iHeight;
            // I420 chroma planes are half size, rounded up: 641x481 gives 321x241.
            var chromaWidth = (width + 1) / 2;
            var chromaHeight = (height + 1) / 2;
            // The result's strides equal its widths because CopyPlane packs rows tightly. Both
            // chroma planes are read with iStride1.
            return new VideoBuffer(width, height, new[]
            {
                CopyPlane(info.pDst0, info.iStride0, width, height),
                CopyPlane(info.pDst1, info.iStride1, chromaWidth, chromaHeight),
                CopyPlane(info.pDst2, info.iStride1, chromaWidth, chromaHeight)
            }, new[] { width, chromaWidth, chromaWidth }, outputFormat);
        }

        /// <summary>
        /// Copies height rows of width bytes out of native memory and skips each row's stride
        /// padding. With stride 672 and width 640, 32 bytes per row are dropped.
        /// </summary>
        static DataBuffer CopyPlane(IntPtr source, int stride, int width, int height)
        {
            var data = new byte[width * height];
            for (var row = 0; row < height; ++row)
            {
                Marshal.Copy(source + row * stride, data, row * width, width);
            }
            return DataBuffer.Wrap(data);
        }

        /// <summary>
        /// Uninitializes only if the last initialize succeeded, then destroys the instance and
        /// frees the file name. Zeroing _Codec makes a second call return at once.
        /// </summary>
        public void Destroy()
        {
            if (_Codec == IntPtr.Zero) return;
            if (_IsEncoder)
            {
                if (_Initialized) ((delegate* unmanaged<IntPtr, int>)_Vtbl[EncoderUninitialize])(_Codec);
                WelsDestroySVCEncoder(_Codec);
            }
            else
            {
                if (_Initialized) ((delegate* unmanaged<IntPtr, nint>)_Vtbl[DecoderUninitialize])(_Codec);
                WelsDestroyDecoder(_Codec);
            }
            Marshal.FreeHGlobal(_FileName);
            _Codec = IntPtr.Zero;
            _Initialized = false;
        }
    }

    // The structs of codec_app_def.h / codec_def.h, field for field (LP64: x86_64 and arm64); C bool is a byte.

    [StructLayout(LayoutKind.Sequential)]
    unsafe struct SSliceArgument
    {
        public int uiSliceMode;
        public uint uiSliceNum;
        /// <summary>
        /// The fixed buffer keeps the C array inline, so the fields after sSliceArgument sit at the
        /// same offsets as in C.
        /// </summary>
        public fixed uint uiSliceMbNum[35];
        public uint uiSliceSizeConstraint;
    }

    /// <summary>
    /// Per-layer settings copied into SEncParamExt.sSpatialLayers; InitializeEncoder overwrites the
    /// size, frame rate and bitrate fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct SSpatialLayerConfig
    {
        public int iVideoWidth;
        public int iVideoHeight;
        public float fFrameRate;
        public int iSpatialBitrate;
        public int iMaxSpatialBitrate;
        public int uiProfileIdc;
        public int uiLevelIdc;
        public int iDLayerQp;
        public SSliceArgument sSliceArgument;
        /// <summary>
        /// Eight one-byte fields in a row, so eAspectRatio lands on a 4-byte boundary with no
        /// padding.
        /// </summary>
        public byte bVideoSignalTypePresent;
        public byte uiVideoFormat;
        public byte bFullRange;
        public byte bColorDescriptionPresent;
        public byte uiColorPrimaries;
        public byte uiTransferCharacteristics;
        public byte uiColorMatrix;
        public byte bAspectRatioPresent;
        public int eAspectRatio;
        public ushort sAspectRatioExtWidth;
        public ushort sAspectRatioExtHeight;
    }

    /// <summary>
    /// Four SSpatialLayerConfig values stored inline like a C array, so param.sSpatialLayers[i]
    /// writes into the parameter struct itself.
    /// </summary>
    [InlineArray(4)]
    struct SpatialLayers
    {
        SSpatialLayerConfig _Layer;
    }

    /// <summary>
    /// Sequential layout pads each run of bytes up to the next int, as the C compiler does: the
    /// three bytes before iPaddingFlag get one padding byte.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct SEncParamExt
    {
        public int iUsageType;
        public int iPicWidth;
        public int iPicHeight;
        public int iTargetBitrate;
        public int iRCMode;
        public float fMaxFrameRate;
        public int iTemporalLayerNum;
        public int iSpatialLayerNum;
        public SpatialLayers sSpatialLayers;
        public int iComplexityMode;
        public uint uiIntraPeriod;
        public int iNumRefFrame;
        public int eSpsPpsIdStrategy;
        public byte bPrefixNalAddingCtrl;
        public byte bEnableSSEI;
        public byte bSimulcastAVC;
        public int iPaddingFlag;
        public int iEntropyCodingModeFlag;
        public byte bEnableFrameSkip;
        public int iMaxBitrate;
        public int iMaxQp;
        public int iMinQp;
        public uint uiMaxNalSize;
        public byte bEnableLongTermReference;
        public int iLTRRefNum;
        public uint iLtrMarkPeriod;
        public ushort iMultipleThreadIdc;
        public byte bUseLoadBalancing;
        public int iLoopFilterDisableIdc;
        public int iLoopFilterAlphaC0Offset;
        public int iLoopFilterBetaOffset;
        public byte bEnableDenoise;
        public byte bEnableBackgroundDetection;
        public byte bEnableAdaptiveQuant;
        public byte bEnableFrameCroppingFlag;
        public byte bEnableSceneChangeDetect;
        public byte bIsLosslessLink;
        public byte bFixRCOverShoot;
        public int iIdrBitrateRatio;
    }

    /// <summary>
    /// Offsets: iColorFormat at 0, iStride at 4 to 19, then the four pointers aligned to 24, and
    /// uiTimeStamp at 64.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    unsafe struct SSourcePicture
    {
        public int iColorFormat;
        public fixed int iStride[4];
        public IntPtr pData0, pData1, pData2, pData3;
        public int iPicWidth;
        public int iPicHeight;
        public long uiTimeStamp;
    }

    /// <summary>
    /// Offsets: three bytes, then eFrameType at 4, uiLayerType at 8, iSubSeqId at 12, iNalCount at
    /// 16, and the pointers at 24 and 32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct SLayerBSInfo
    {
        public byte uiTemporalId;
        public byte uiSpatialId;
        public byte uiQualityId;
        public int eFrameType;
        public byte uiLayerType;
        public int iSubSeqId;
        public int iNalCount;
        /// <summary>
        /// Points to iNalCount int lengths; Encode sums them to get the layer's byte count.
        /// </summary>
        public IntPtr pNalLengthInByte;
        public IntPtr pBsBuf;
    }

    /// <summary>
    /// 128 layer records stored inline, so Encode reads sLayerInfo[i] straight out of the frame
    /// info on the stack.
    /// </summary>
    [InlineArray(128)]
    struct LayerInfos
    {
        SLayerBSInfo _Layer;
    }

    [StructLayout(LayoutKind.Sequential)]
    struct SFrameBSInfo
    {
        public int iLayerNum;
        public LayerInfos sLayerInfo;
        public int eFrameType;
        /// <summary>
        /// The total over all layers; Encode sizes its output array from it and returns null when
        /// it is 0 or less.
        /// </summary>
        public int iFrameSizeInBytes;
        public long uiTimeStamp;
    }

    /// <summary>
    /// The value for the bitrate option: the layer index, then the rate in bits per second.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct SBitrateInfo
    {
        public int iLayer;
        public int iBitrate;
    }

    [StructLayout(LayoutKind.Sequential)]
    struct SVideoProperty
    {
        public uint size;
        public int eVideoBsType;
    }

    /// <summary>
    /// The byte fields followed by an int get three padding bytes, as in C.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct SDecodingParam
    {
        public IntPtr pFileNameRestructed;
        public uint uiCpuLoad;
        public byte uiTargetDqLayer;
        public int eEcActiveIdc;
        public byte bParseOnly;
        public SVideoProperty sVideoProperty;
    }

    /// <summary>
    /// SBufferInfo, with its one-member union SSysMEMBuffer inlined.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct SBufferInfo
    {
        /// <summary>
        /// Status 1 means pDst0 to pDst2 hold a finished picture. The 64-bit timestamps that follow
        /// start at offset 8.
        /// </summary>
        public int iBufferStatus;
        public ulong uiInBsTimeStamp;
        public ulong uiOutYuvTimeStamp;
        public int iWidth;
        public int iHeight;
        public int iFormat;
        /// <summary>
        /// Decode uses iStride0 for luma and iStride1 for both chroma planes.
        /// </summary>
        public int iStride0, iStride1;
        public IntPtr pDst0, pDst1, pDst2;
    }

}
