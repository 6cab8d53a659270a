/*
 * Tests the OpenH264 encoder and decoder on a small synthetic I420 picture. The encoder must raise
 * one H.264 bitstream per input frame, beginning with a start code, and must make a key frame on
 * the first frame and when forced. A decoder fed by the encoder must give back a picture of the
 * same size whose luma is close to the input. A config the library refuses must return its error
 * code and leave the previous config in place.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.IceLink;
using VALMEBEX.IceLink.OpenH264;
using Xunit;

namespace Melvidex.Tests.OpenH264
{
	public class CodecTests
	{
		const int Width = 64, Height = 48;

		// An I420 picture: a luma gradient that moves with the frame number, flat chroma.
		static VideoFrame Picture(int number)
		{
			// I420 takes 3/2 bytes per pixel: 64 × 48 = 3072 luma bytes, then two chroma planes of
			// 768 bytes each, 4608 in all.
			var data = new byte[Width * Height * 3 / 2];
			for (var y = 0; y < Height; ++y)
				for (var x = 0; x < Width; ++x)
					data[y * Width + x] = (byte)(2 * x + y + number);
			// Both chroma planes are set to the middle value 128.
			for (var i = Width * Height; i < data.Length; ++i)
				data[i] = 128;
			return new VideoFrame(new VideoBuffer(Width, Height, DataBuffer.Wrap(data), VideoFormat.I420));
		}

		[Fact]
		public void EncoderTurnsI420IntoH264AndMakesAKeyFrameWhenForced()
		{
			var encoder = new Encoder();
			var bitstreams = new List<DataBuffer>();
			// Each bitstream is copied into its own array, so the list keeps the bytes as they
			// were when raised.
			encoder.OnRaiseFrame += frame => bitstreams.Add(DataBuffer.Wrap(frame.GetBuffer(encoder.OutputFormat).DataBuffer.ToArray()));

			encoder.ProcessFrame(Picture(0));
			encoder.ProcessFrame(Picture(1));
			encoder.ForceKeyFrame = true;
			encoder.ProcessFrame(Picture(2));
			encoder.Destroy();

			// Each of the three inputs gives exactly one output.
			Assert.Equal(3, bitstreams.Count);
			// The first bitstream begins with the H.264 Annex B four-byte start code.
			Assert.Equal(new byte[] { 0, 0, 0, 1 }, DataBuffer.Wrap(bitstreams[0].Data, 0, 4).ToArray());
			Assert.True(VALMEBEX.IceLink.H264.Utility.IsKeyFrame(bitstreams[0]));
			// The second frame is a normal delta frame. The third is a key frame only because
			// ForceKeyFrame was set.
			Assert.False(VALMEBEX.IceLink.H264.Utility.IsKeyFrame(bitstreams[1]));
			Assert.True(VALMEBEX.IceLink.H264.Utility.IsKeyFrame(bitstreams[2]));
		}

		[Fact]
		public void DecoderBehindTheEncoderGivesBackTheI420Picture()
		{
			var encoder = new Encoder();
			// The decoder takes the encoder as its source, so each bitstream the encoder raises is
			// decoded.
			var decoder = new Decoder(encoder);
			VideoBuffer decoded = null;
			decoder.OnRaiseFrame += frame => decoded = frame.GetBuffer(VideoFormat.I420);
			var input = Picture(0);
			var source = input.GetBuffer(VideoFormat.I420);

			encoder.ProcessFrame(input);
			encoder.Destroy();
			decoder.Destroy();

			Assert.NotNull(decoded);
			// The decoder returns a new buffer, so this compares decoded data, not the input
			// buffer.
			Assert.NotSame(source, decoded);
			Assert.Equal(Width, decoded.Width);
			Assert.Equal(Height, decoded.Height);
			var luma = decoded.DataBuffers[0].Data;
			var error = 0;
			for (var i = 0; i < Width * Height; ++i)
				error = Math.Max(error, Math.Abs(source.DataBuffer.Data[i] - luma[i]));
			// H.264 is lossy, so each luma sample may differ by up to 24. Chroma is not checked.
			Assert.InRange(error, 0, 24);
		}

		[Fact]
		public void ConfigTheLibraryRefusesComesBackAsItsErrorCodeAndIsNotTaken()
		{
			var encoder = new Encoder();
			encoder.ProcessFrame(Picture(0));
			// The config is read after one frame, while the encoder holds its real-time usage.
			var config = encoder.CodecConfig;
			config.UsageType = UsageType.CameraVideoNonRealTime; // libopenh264 encodes real-time content only

			var errorCode = encoder.SetCodecConfig(config);
			encoder.Destroy();

			// A nonzero return is the library's error code.
			Assert.NotEqual(0, errorCode);
			// The refused usage was not taken, and the real-time usage remains.
			Assert.Same(UsageType.CameraVideoRealTime, encoder.CodecConfig.UsageType);
		}
	}
}
