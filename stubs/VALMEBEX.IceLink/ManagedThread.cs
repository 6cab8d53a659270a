// Stands in for the IceLink SDK: a background thread running a loop body, its failures logged.
using System;
using System.Threading;

namespace VALMEBEX.IceLink
{
	public class ManagedThread
	{
		readonly Action<ManagedThread> _Loop;

		public ManagedThread(Action<ManagedThread> loop)
		{
			_Loop = loop;
		}

		public void Start()
		{
			new Thread(() =>
			{
				try
				{
					_Loop(this);
				}
				catch (Exception exception)
				{
					Log.Error("Managed thread failed: " + exception);
				}
			}) { IsBackground = true }.Start();
		}

		public void LoopBegin()
		{
		}

		public void LoopEnd()
		{
		}

		public static void Sleep(int millisecondsTimeout)
		{
			Thread.Sleep(millisecondsTimeout);
		}
	}
}
