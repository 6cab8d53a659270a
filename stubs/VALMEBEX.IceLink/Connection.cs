// Stands in for the IceLink SDK: a peer connection. There is no ICE/DTLS/RTP engine behind it: whoever drives it
// (signalling, the device host, a test) sets its states, each change raising its event, and keeps the stats it reports.
using System;
using System.Threading.Tasks;

namespace VALMEBEX.IceLink
{
	public class Connection
	{
		ConnectionState _State;
		SignallingState _SignallingState;
		IceGatheringState _GatheringState;
		IceConnectionState _IceConnectionState;

		public string Id { get; private set; } = Guid.NewGuid().ToString("N");

		public event Action<Connection> OnStateChange;

		public event Action<Connection> OnSignallingStateChange;

		public event Action<Connection> OnGatheringStateChange;

		public event Action<Connection> OnIceConnectionStateChange;

		public ConnectionState State
		{
			get { return _State; }
			set { _State = value; Raise(OnStateChange); }
		}

		public SignallingState SignallingState
		{
			get { return _SignallingState; }
			set { _SignallingState = value; Raise(OnSignallingStateChange); }
		}

		public IceGatheringState GatheringState
		{
			get { return _GatheringState; }
			set { _GatheringState = value; Raise(OnGatheringStateChange); }
		}

		public IceConnectionState IceConnectionState
		{
			get { return _IceConnectionState; }
			set { _IceConnectionState = value; Raise(OnIceConnectionStateChange); }
		}

		public SessionDescription LocalDescription { get; set; }

		public SessionDescription RemoteDescription { get; set; }

		/// <summary>
		/// The statistics the connection reports.
		/// </summary>
		public ConnectionStats Stats { get; set; } = new ConnectionStats();

		public Future<ConnectionStats> GetStats()
		{
			var promise = new Promise<ConnectionStats>();
			promise.Resolve(Stats);
			return promise;
		}

		void Raise(Action<Connection> handler)
		{
			if (handler != null)
			{
				handler(this);
			}
		}
	}

	public class Future<T>
	{
		protected readonly TaskCompletionSource<T> Completion = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);

		/// <summary>
		/// Blocks until the future is resolved and returns its result, or throws its rejection.
		/// </summary>
		public T WaitForResult()
		{
			return Completion.Task.GetAwaiter().GetResult();
		}
	}

	public class Promise<T> : Future<T>
	{
		public void Resolve(T result)
		{
			Completion.TrySetResult(result);
		}

		public void Reject(Exception exception)
		{
			Completion.TrySetException(exception);
		}
	}
}
