using System;

using VALMEBEX.IceLink.CallStats.Data.User.JoinConference;

namespace VALMEBEX.IceLink.CallStats
{
	/// <summary>
	/// IceLink CallStats Connection Manager for Android Platform
	/// </summary>
	internal class ConnectionManager
	{
		/// <summary>
		/// Our API manager object that will be use
		/// </summary>
		private ApiManager _apiManager;
		/// <summary>
		/// The current connection
		/// </summary>
		private Connection _connection;
		/// <summary>
		/// CallStats Stat interval in milliseconds
		/// </summary>
		private int _statsInterval;
		/// <summary>
		/// Sentinel
		/// </summary>
		private bool _isAlive;
		/// <summary>
		/// Sentinel
		/// </summary>
		private bool _isStats;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="connection">The User Connection object</param>
		/// <param name="apiManager">The API manager Object</param>
		/// <param name="statsInterval">The CallStats reporting interval</param>
		internal ConnectionManager(Connection connection, ApiManager apiManager, int statsInterval)
		{
			_apiManager = apiManager;
			_connection = connection;
			_statsInterval = statsInterval;
		}

		/// <summary>
		/// Start CallStats client. Enable reporting to CallStats backend
		/// </summary>
		/// <param name="endPointInfo">Endpoint information</param>
		internal void Start(EndPointInfo endPointInfo)
		{
			InitializeCallStats(endPointInfo);
		}

		/// <summary>
		/// Stop user connection. It will stop communicating with CallStats backend
		/// </summary>
		internal void Stop()
		{
			// Both loops check these flags before each pass, so each finishes its current pass and
			// sleep and then exits.
			_isAlive = _isStats = false;
			// UserLeft is reported before FabricTerminated.
			_apiManager.UserLeft();
			_apiManager.FabricTerminated(_connection);
		}

		/// <summary>
		/// Initialize CallStats manager object. It will decide the first call to be made
		/// It will issue a call pipeline which will initialize sending multiple stats message to CallStats API
		/// </summary>
		/// <param name="endPointInfo">EndPoint Information related to this connection</param>
		private void InitializeCallStats(EndPointInfo endPointInfo)
		{
			// The flags below are set even if joining fails; only the alive loop depends on
			// Success.
			var result = _apiManager.JoinConference(endPointInfo);

			_isAlive = _isStats = true;

			if (result.Type == ResultType.Success)
			{
				// UserAlive is sent every 5000 ms, independent of StatsInterval.
				new ManagedThread(SendUserAlive).Start();
			}

			_connection.OnStateChange += delegate (Connection c)
			{
				_apiManager.FabricConnectionStateChange(c);
				// The stats loop starts only once the connection reaches Connected, not at join.
				if (c.State == ConnectionState.Connected)
				{
					_apiManager.FabricSetUpEvent(c);
					new ManagedThread(SendStats).Start();
				}
			};

			_connection.OnSignallingStateChange += delegate (Connection c)
			{
				_apiManager.FabricSignallingStateChange(c);
			};

			_connection.OnGatheringStateChange += delegate (Connection c)
			{
				_apiManager.FabricIceGatheringStateChange(c);
			};

			_connection.OnIceConnectionStateChange += delegate (Connection c)
			{
				_apiManager.FabricIceConnectionStateChange(c);
			};
		}

		/// <summary>
		/// Keep sending UserAlive event at specific interval
		/// </summary>
		/// <param name="thread">The managed thread</param>
		private void SendUserAlive(ManagedThread thread)
		{
			while (_isAlive)
			{
				thread.LoopBegin();
				_apiManager.UserAlive();
				// The keep-alive period is fixed at 5 s.
				ManagedThread.Sleep(5000);
				thread.LoopEnd();
			}
		}

		/// <summary>
		/// Keep sending conference stats at specific interval
		/// </summary>
		/// <param name="thread">The managed thread</param>
		private void SendStats(ManagedThread thread)
		{
			while (_isStats)
			{
				thread.LoopBegin();
				_apiManager.SubmitConferenceStats(_connection);
				_apiManager.SpecialSSRCMapEvent(_connection);
				// Stats and the SSRC map are each sent once per interval, for example every 10000
				// ms by default.
				ManagedThread.Sleep(_statsInterval);
				thread.LoopEnd();
			}
		}
	}
}
