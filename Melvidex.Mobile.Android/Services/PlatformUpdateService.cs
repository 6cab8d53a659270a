using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Android.Services
{
	/// <summary>
	/// Downloads a new version of the app (an .apk) into the app's files, reporting progress, then hands it to the installer.
	/// </summary>
	public class PlatformUpdateService : IPlatformUpdateService
	{
		const int BufferSize = 64 * 1024;

		public async Task Update(string url, Action<DownloadBytesProgress> progressAction)
		{
			var context = Application.Context;
			var fileName = Path.GetFileName(new Uri(url).LocalPath);
			if (string.IsNullOrEmpty(fileName))
			{
				fileName = context.PackageName + ".apk";
			}
			var path = Path.Combine(context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDownloads).AbsolutePath, fileName);

			using (var client = new HttpClient())
			using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
			{
				response.EnsureSuccessStatusCode();
				var total = (int)(response.Content.Headers.ContentLength ?? -1);
				using (var input = await response.Content.ReadAsStreamAsync())
				using (var output = File.Create(path))
				{
					var buffer = new byte[BufferSize];
					int read, received = 0;
					while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
					{
						await output.WriteAsync(buffer, 0, read);
						received += read;
						progressAction?.Invoke(new DownloadBytesProgress(fileName, received, total < 0 ? received : total));
					}
				}
			}

			// From Android 7 a file:// URI may not leave the app: the installer gets a content URI from the FileProvider (AndroidManifest.xml).
			var file = new Java.IO.File(path);
			var uri = Build.VERSION.SdkInt >= BuildVersionCodes.N
				? FileProvider.GetUriForFile(context, context.PackageName + ".fileprovider", file)
				: global::Android.Net.Uri.FromFile(file);
			var install = new Intent(Intent.ActionView);
			install.SetDataAndType(uri, "application/vnd.android.package-archive");
			install.AddFlags(ActivityFlags.NewTask | ActivityFlags.GrantReadUriPermission);
			context.StartActivity(install);
		}
	}
}
