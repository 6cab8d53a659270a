// Stands in for the IceLink SDK's Android camera source. The device has no camera: each input (back, front) gives blank
// (black) I420 pictures of the configured size at the configured rate, on the source's own thread; its preview view shows nothing.
using System;
using System.Threading;

namespace VALMEBEX.IceLink.Android
{
	public class CameraSource : VideoSource
	{
		readonly VideoConfig _Config;
		Thread _Thread;
		volatile bool _Running;

		public CameraSource(global::Android.Views.SurfaceView preview, VideoConfig config)
		{
			_Config = config;
			Input = GetInputs()[0];
		}

		public override SourceInput[] GetInputs()
		{
			return new[] { new SourceInput("0", "Back camera"), new SourceInput("1", "Front camera") };
		}

		public override void Start()
		{
			_Running = true;
			_Thread = new Thread(Run) { IsBackground = true, Name = "CameraSource" };
			_Thread.Start();
		}

		public override void Stop()
		{
			_Running = false;
			if (_Thread != null && _Thread != Thread.CurrentThread)
			{
				_Thread.Join();
			}
			_Thread = null;
		}

		void Run()
		{
			var width = _Config.Width;
			var height = _Config.Height;
			var interval = TimeSpan.FromSeconds(1 / _Config.FrameRate);
			while (_Running)
			{
				var data = new byte[width * height * 3 / 2];
				for (var i = 0; i < data.Length; ++i)
				{
					data[i] = i < width * height ? (byte)16 : (byte)128;
				}
				try
				{
					RaiseFrame(new VideoFrame(new VideoBuffer(width, height, DataBuffer.Wrap(data), VideoFormat.I420)));
				}
				catch (Exception exception)
				{
					Log.Error("Camera frame not delivered: " + exception.Message);
				}
				Thread.Sleep(interval);
			}
		}
	}
}
