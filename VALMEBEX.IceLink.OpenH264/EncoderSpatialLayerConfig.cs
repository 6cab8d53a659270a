namespace VALMEBEX.IceLink.OpenH264
{
    /// <summary>
    /// The options of one spatial layer; the encoder sets its size, frame rate and bitrate.
    /// </summary>
    public sealed class EncoderSpatialLayerConfig
    {

        SSpatialLayerConfig _Config;

        /// <summary>
        /// Sets out libopenh264's defaults: automatic profile and level, base QP 26, one slice, no colour description.
        /// </summary>
        public EncoderSpatialLayerConfig()
        {
            _Config.iDLayerQp = 26;
            _Config.uiVideoFormat = 5;
            _Config.uiColorPrimaries = (byte)ColorPrimaries.Undefined.Value;
            _Config.uiTransferCharacteristics = (byte)TransferCharacteristics.Undefined.Value;
            _Config.uiColorMatrix = (byte)ColorMatrix.Undefined.Value;
        }

        internal SSpatialLayerConfig GetNativeConfig()
        {
            return _Config;
        }

        /// <summary>
        /// Deeps the copy.
        /// </summary>
        /// <returns>EncoderSpatialLayerConfig.</returns>
        public EncoderSpatialLayerConfig DeepCopy()
        {
            return new EncoderSpatialLayerConfig() { _Config = _Config };
        }

    }

}
