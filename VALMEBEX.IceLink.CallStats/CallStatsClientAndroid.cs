using System;
using System.Collections.Generic;

using VALMEBEX.IceLink.CallStats.Data.User.JoinConference;

namespace VALMEBEX.IceLink.CallStats
{
	/// <summary>
	/// Base class for each CallStats client
	/// </summary>
	public abstract class ClientBase
	{
		/// <summary>
		/// Add a IceLink Connection to CallStats SDK
		/// </summary>
		/// <param name="connection">The IceLink Connection object</param>
		/// <param name="userId">The User ID of the fabric</param>
		/// <param name="confId">The Conference ID</param>
		/// <param name="remoteId">The Remote End ID (generally received from the peer)</param>
		/// <param name="deviceId">The device ID</param>
		public abstract void AddConnection(Connection connection, string userId, string confId, string remoteId, string deviceId);
	}

	/// <summary>
	/// The CallStats client implementation of Android Platform
	/// </summary>
	public class Client : ClientBase
	{
		/// <summary>
		/// Connections list
		/// </summary>
		private Dictionary<string, ConnectionManager> _connections;
		/// <summary>
		/// The most recently added connection manager
		/// </summary>
		private ConnectionManager _connection;
		/// <summary>
		/// The lock object
		/// </summary>
		private object _connectionsLock = new object();
		/// <summary>
		/// The ECDSA Private Key
		/// </summary>
		private EcdsaKey _privateKey;
		/// <summary>
		/// ApplicationID obtained from CallStats
		/// </summary>
		private string _applicationId;
		/// <summary>
		/// ECDSA public key ID
		/// </summary>
		private string _ecdsaPublicKeyId;
		/// <summary>
		/// StatsInterval in milliseconds
		/// </summary>
		private int _statsInterval = 10000;

		/// <summary>
		/// JwtTokenValidity in minutes
		/// </summary>
		public int TokenValidity { get; set; }
		/// <summary>
		/// Managed Types for EndPoint Information. It is always set to native
		/// </summary>
		public string EndPointType { get; set; }
		/// <summary>
		/// OperatingSystem type of endpoint
		/// </summary>
		public OperatingSystem EndPointOS { get; set; }
		/// <summary>
		/// OperatingSystemVersion endpoint
		/// </summary>
		public string EndPointOSVersion { get; set; }
		/// <summary>
		/// AppVersion of the endpoint
		/// </summary>
		public string EndPointAppVersion { get; set; }
		/// <summary>
		/// Client name of the endpoint
		/// </summary>
		public string EndPointClientName { get; set; }
		/// <summary>
		/// Client Version of the endpoint
		/// </summary>
		public string EndPointClientVersion { get; set; }

		/// <summary>
		/// StatsInterval
		/// </summary>
		public int StatsInterval
		{
			// Read back in milliseconds; the default is 10000.
			get { return _statsInterval; }
			// The setter takes seconds and stores milliseconds, so setting 5 makes the getter
			// return 5000.
			set { _statsInterval = value * 1000; }
		}

		/// <summary>
		/// Construction
		/// </summary>
		/// <param name="privateKey">The ECDSA Private Key</param>
		/// <param name="applicationId">Application ID obtained from CallStats</param>
		/// <param name="ecdsaPublicKeyId">ECDSA public key ID</param>
		public Client(EcdsaKey privateKey, string applicationId, string ecdsaPublicKeyId)
		{
			_privateKey = privateKey;
			_applicationId = applicationId;
			_ecdsaPublicKeyId = ecdsaPublicKeyId;
			_connections = new Dictionary<string, ConnectionManager>();
			// These defaults apply to every connection added later, so change the properties
			// before calling AddConnection.
			TokenValidity = 5;
			EndPointType = "native";
			EndPointOS = OperatingSystem.Android;
			EndPointOSVersion = "unknown";
			EndPointAppVersion = "0.0.0.0";
			EndPointClientName = "IceLink";
			EndPointClientVersion = Build.Version;
		}

		/// <summary>
		/// AddConnection to the client.
		/// </summary>
		/// <param name="connection">The IceLink Connection object</param>
		/// <param name="userId">The user ID of the connection</param>
		/// <param name="confId">Conference ID</param>
		/// <param name="remoteId">The remote ID of the connection</param>
		/// <param name="deviceId">The unique device ID</param>
		public override void AddConnection(Connection connection, string userId, string confId, string remoteId, string deviceId)
		{
			// Each connection gets its own ApiManager, which uses TokenValidity and the key as
			// they are at this moment.
			var apiManager = new ApiManager(userId, deviceId, confId, remoteId, _privateKey, _applicationId, _ecdsaPublicKeyId, TokenValidity);

			var endPointInfo = new EndPointInfo
			{
				Type = EndPointType,
				Os = EndPointOS,
				OsVersion = EndPointOSVersion,
				BuildName = EndPointClientName,
				BuildVersion = EndPointClientVersion,
				AppVersion = EndPointAppVersion
			};

			// The field always holds the newest manager. The handler below uses the local copy, so
			// a later AddConnection cannot make it stop the wrong manager.
			_connection = new ConnectionManager(connection, apiManager, StatsInterval);
			var connectionManager = _connection;

			lock (_connectionsLock)
			{
				// Dictionary.Add throws if a connection with the same Id is still registered,
				// meaning it has not yet failed or closed.
				_connections.Add(connection.Id, _connection);
			}

			// On Failed or Closed, this stops reporting and removes the entry, so the same Id can
			// be added again.
			connection.OnStateChange += delegate (Connection c)
			{
				if (c.State == ConnectionState.Failed || c.State == ConnectionState.Closed)
				{
					connectionManager.Stop();
					lock (_connectionsLock)
					{
						_connections.Remove(connection.Id);
					}
				}
			};

			// Start calls JoinConference on this thread before returning.
			_connection.Start(endPointInfo);
		}
	}
}
