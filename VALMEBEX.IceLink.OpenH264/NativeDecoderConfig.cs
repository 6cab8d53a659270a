/*
 * Holds the decoder settings that Native.SetDecoderConfig copies into SDecodingParam. DeepCopy is
 * a memberwise clone, which copies every field, since the only reference field is an immutable
 * string.
 */
namespace VALMEBEX.IceLink.OpenH264
{
    /// <summary>
    /// The decoder parameters handed to libopenh264 (SDecodingParam).
    /// </summary>
    class NativeDecoderConfig
    {
        public string FileNameRestructed;
        public int CpuLoad;
        public char TargetDqLayer;
        public int EcActiveIdc;
        public int ParseOnly;
        public int VideoSize;
        public int VideoBsType;

        public NativeDecoderConfig DeepCopy()
        {
            return (NativeDecoderConfig)MemberwiseClone();
        }
    }

}
