using System.IO;
using Android.App;
using Melvidex.Mobile.Contracts;
using SQLite;

namespace Melvidex.Mobile.Android.Services
{
	/// <summary>
	/// The app's SQLite database, a file in the app's data folder; one connection shared under ConnectionLock.
	/// </summary>
	public class SQLite_Android : ISQLite
	{
		const string DatabaseFileName = "Melvidex.db3";

		readonly object _connectionLock = new object();
		SQLiteConnection _connection;

		public object ConnectionLock
		{
			get { return _connectionLock; }
		}

		public SQLiteConnection Connection
		{
			get
			{
				lock (_connectionLock)
				{
					if (_connection == null)
					{
						var path = Path.Combine(Application.Context.FilesDir.AbsolutePath, DatabaseFileName);
						_connection = new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex);
					}
					return _connection;
				}
			}
		}
	}
}
