// Stands in for the IceLink SDK: video formats, and the data and video buffers and frames that carry media.
using System;
using System.Collections.Generic;

namespace VALMEBEX.IceLink
{
	/// <summary>
	/// A video format, known by its name (e.g. "I420", "H264").
	/// </summary>
	public class VideoFormat
	{
		public string Name { get; private set; }

		public bool IsCompressed { get; private set; }

		public VideoFormat(string name, bool isCompressed)
		{
			Name = name;
			IsCompressed = isCompressed;
		}

		public static VideoFormat I420
		{
			get { return new VideoFormat("I420", false); }
		}

		public bool IsEquivalent(VideoFormat format)
		{
			return format != null && string.Equals(Name, format.Name, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// A slice of a byte array.
	/// </summary>
	public class DataBuffer
	{
		public byte[] Data { get; private set; }

		public int Index { get; private set; }

		public int Length { get; private set; }

		public static DataBuffer Wrap(byte[] data)
		{
			return Wrap(data, 0, data.Length);
		}

		public static DataBuffer Wrap(byte[] data, int index, int length)
		{
			return new DataBuffer { Data = data, Index = index, Length = length };
		}

		public byte[] ToArray()
		{
			var array = new byte[Length];
			Buffer.BlockCopy(Data, Index, array, 0, Length);
			return array;
		}

		/// <summary>
		/// Releases the buffer; managed memory goes back to the garbage collector.
		/// </summary>
		public void Free()
		{
		}
	}

	/// <summary>
	/// A video picture: one buffer (packed or compressed) or one buffer per plane (planar).
	/// </summary>
	public class VideoBuffer
	{
		public int Width { get; private set; }

		public int Height { get; private set; }

		public VideoFormat Format { get; private set; }

		public DataBuffer[] DataBuffers { get; private set; }

		public int[] Strides { get; private set; }

		public DataBuffer DataBuffer
		{
			get { return DataBuffers[0]; }
		}

		public VideoBuffer(int width, int height, DataBuffer dataBuffer, VideoFormat format)
			: this(width, height, new[] { dataBuffer }, new[] { width }, format)
		{
		}

		public VideoBuffer(int width, int height, DataBuffer[] dataBuffers, int[] strides, VideoFormat format)
		{
			Width = width;
			Height = height;
			DataBuffers = dataBuffers;
			Strides = strides;
			Format = format;
		}

		/// <summary>
		/// Gets the buffer with one data buffer per plane (Y, U, V for I420).
		/// </summary>
		public VideoBuffer ToPlanar()
		{
			if (DataBuffers.Length > 1 || Format.IsCompressed)
			{
				return this;
			}
			var chromaWidth = (Width + 1) / 2;
			var lumaLength = Width * Height;
			var chromaLength = chromaWidth * ((Height + 1) / 2);
			var data = DataBuffer;
			return new VideoBuffer(Width, Height, new[]
			{
				DataBuffer.Wrap(data.Data, data.Index, lumaLength),
				DataBuffer.Wrap(data.Data, data.Index + lumaLength, chromaLength),
				DataBuffer.Wrap(data.Data, data.Index + lumaLength + chromaLength, chromaLength)
			}, new[] { Width, chromaWidth, chromaWidth }, Format);
		}
	}

	/// <summary>
	/// A video frame: the buffers of one picture, in the formats the pipeline made so far.
	/// </summary>
	public class VideoFrame
	{
		readonly List<VideoBuffer> _Buffers = new List<VideoBuffer>();

		public VideoFrame(VideoBuffer buffer)
		{
			AddBuffer(buffer);
		}

		public VideoBuffer[] Buffers
		{
			get { return _Buffers.ToArray(); }
		}

		public void AddBuffer(VideoBuffer buffer)
		{
			_Buffers.Add(buffer);
		}

		/// <summary>
		/// Gets the latest buffer in the given format, or null.
		/// </summary>
		public VideoBuffer GetBuffer(VideoFormat format)
		{
			for (var i = _Buffers.Count - 1; i >= 0; --i)
			{
				if (_Buffers[i].Format.IsEquivalent(format))
				{
					return _Buffers[i];
				}
			}
			return null;
		}
	}
}
