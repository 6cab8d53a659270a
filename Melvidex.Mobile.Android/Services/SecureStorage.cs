/*
 * Stores string values by key for each user id, as a JSON dictionary in a file of its own under
 * the securestorage folder. Each change reads the whole file, edits the dictionary and writes it
 * back. All of this runs under one static lock that every instance shares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Melvidex.Mobile.Android.Helpers;
using Melvidex.Mobile.Contracts;
using Newtonsoft.Json;

namespace Melvidex.Mobile.Android.Services
{
	/// <summary>
	/// Keeps each user's secrets (refresh token, PIN…) in a file of its own in the app's private data.
	/// A file that is replaced or emptied is securely erased.
	/// </summary>
	public class SecureStorage : ISecureStorage
	{
		static readonly object _lock = new object();

		string StoreFolder
		{
			get
			{
				var folder = Path.Combine(Application.Context.FilesDir.AbsolutePath, "securestorage");
				Directory.CreateDirectory(folder);
				return folder;
			}
		}

		string StorePath(Guid userId)
		{
			// "N" writes the Guid as 32 hex digits with no hyphens.
			return Path.Combine(StoreFolder, userId.ToString("N") + ".json");
		}

		public bool StoreKey(string key, Guid userId, string value)
		{
			lock (_lock)
			{
				var values = Read(userId);
				values[key] = value;
				Write(userId, values);
				// Returns true whenever no exception is thrown.
				return true;
			}
		}

		public string GetValue(string key, Guid userId)
		{
			lock (_lock)
			{
				string value;
				return Read(userId).TryGetValue(key, out value) ? value : null;
			}
		}

		public void Delete(string key, Guid userId)
		{
			lock (_lock)
			{
				var values = Read(userId);
				if (values.Remove(key))
				{
					Write(userId, values);
				}
			}
		}

		Dictionary<string, string> Read(Guid userId)
		{
			var path = StorePath(userId);
			// A missing file, or one whose JSON is null, reads as an empty dictionary.
			return File.Exists(path)
				? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
				: new Dictionary<string, string>();
		}

		void Write(Guid userId, Dictionary<string, string> values)
		{
			var path = StorePath(userId);
			// The old file is handed to SecureEraseHelper before the new text is written. When no
			// keys remain, no file is written at all.
			SecureEraseHelper.SecureDelete(path);
			if (values.Count > 0)
			{
				File.WriteAllText(path, JsonConvert.SerializeObject(values));
			}
		}
	}
}
