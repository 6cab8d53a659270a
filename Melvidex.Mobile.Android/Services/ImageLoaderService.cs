/*
 * Loads remote images into ImageViewRemote views by downloading bytes with WebClient, decoding
 * them to bitmaps and setting them on the main thread. Every load stamps a fresh Guid on the view
 * and checks it again before downloading, after downloading and on the main thread, so a newer
 * request for the same view silently supersedes older ones. One shared semaphore caps concurrent
 * downloads for both load methods. Avatars also go through an avatar cache, and a per-URL queue
 * lets one caller download a URL while concurrent callers for it wait and then read the bytes from
 * the cache.
 */
using Android.Graphics;
using Android.Widget;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Android.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using ByteSmith.WindowsAzure.Messaging;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;

namespace Melvidex.Mobile.Android.Services
{
	public class ImageLoaderService : IImageLoaderService
	{
		IAvatarCache _avatarCache;
        /// <summary>
        /// Allows at most 10 downloads at a time; both load methods hold it only around the
        /// download and release it in a finally block.
        /// </summary>
        SemaphoreSlim _webRequestSemaphore = new SemaphoreSlim(10);
        /// <summary>
        /// Pairs each avatar URL being downloaded with a semaphore that the downloading caller
        /// holds until the bytes are in the cache; later callers for that URL wait on it.
        /// </summary>
        public List<Tuple<string, SemaphoreSlim>> _avatarQueue = new List<Tuple<string, SemaphoreSlim>>();


		public ImageLoaderService(IAvatarCache avatarCache)
		{
			_avatarCache = avatarCache;
		}

		/// <summary>
		/// Loads an Image into a specified ImageView.
		/// </summary>
		/// <returns>The image async.</returns>
		/// <param name="url">URL.</param>
		/// <param name="imageView">Image view.</param>
		/// <param name="placeholderImageResource">Placeholder image resource.</param>
		public async Task LoadImageAsync(string url, ImageViewRemote imageView, int placeholderImageResource = -1)
		{		
			byte[] imageBytes;
            Bitmap bitmap = null;

            // Overwriting the view's Guid cancels any earlier load into the same view, because
            // that load sees a different value at its next check and returns without touching the
            // view.
            Guid cancelGuid = Guid.NewGuid();
            imageView.ShouldCancelImageLoadGuid = cancelGuid;

            // The default of -1 means no placeholder is shown.
            if (placeholderImageResource != -1)
            {
                imageView.SetImageResource(placeholderImageResource);
            }

            await _webRequestSemaphore.WaitAsync();
            try
            {
                // Checked again after the wait, since a newer request may have claimed the view
                // while this one queued behind other downloads.
                if (imageView.ShouldCancelImageLoadGuid != cancelGuid)
                    return;
                WebClient wc = new WebClient();
                try
                {
                    imageBytes = await wc.DownloadDataTaskAsync(url);
                }
                catch
                {
                    // A failed download is swallowed and leaves the view as it is, showing the
                    // placeholder if one was set.
                    return;
                }
            }
            finally
            {
                _webRequestSemaphore.Release();
            }
		
			if(imageBytes.Length == 0)
				return;

            if (imageView.ShouldCancelImageLoadGuid != cancelGuid)
                return;
            try
            {
                bitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
            }
            catch
            {
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                if (imageView.ShouldCancelImageLoadGuid != cancelGuid)
                    return;

                // A view with no parent is not attached to a layout, so the bitmap is dropped.
                if (bitmap != null && imageView != null && imageView.Parent != null)
                {
                    imageView.SetImageBitmap(bitmap);
                }
            });
		}

		/// <summary>
		/// Loads an avatar asynchronous.
		/// 
		/// Avatars are cached after load.
		/// </summary>
		/// <returns>The avatar async.</returns>
		/// <param name="url">URL.</param>
		/// <param name="imageView">Image view.</param>
		public async Task LoadAvatarAsync(string url, ImageViewRemote imageView, bool smallAvatar)
		{			
			byte[] cachedImage;

			if (_avatarCache.TryGetAvatar(url, out cachedImage))
			{
                try
                {
                    // A new Guid is stamped although nothing here checks it, so any download still
                    // pending for this view gives up instead of overwriting the cached avatar.
                    imageView.ShouldCancelImageLoadGuid = Guid.NewGuid();
                    var bitmap = BitmapFactory.DecodeByteArray(cachedImage, 0, cachedImage.Length);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (bitmap != null)
                        {
                            try
                            {
                                if (imageView != null && imageView.Parent != null && !imageView.IsDisposed)
                                {
                                    imageView.SetImageBitmap(bitmap);
                                    imageView.DrawingCacheEnabled = false;
                                }
                            }
                            catch (ObjectDisposedException) { }
                        }
                    });
                }
                catch { }
            }
			else
			{
                // Drops any queue entry left for this URL; when there is none, FirstOrDefault
                // yields null and Remove finds nothing to remove.
                _avatarQueue.Remove(_avatarQueue.FirstOrDefault(x => x.Item1 == url));

                Guid cancelGuid = Guid.NewGuid();
                imageView.ShouldCancelImageLoadGuid = cancelGuid;

                imageView.SetImageResource(smallAvatar ? Resource.Drawable.DefaultSmall : Resource.Drawable.Default);

                // others can be loading this same URL, need to be mindful
                //limiting task on URL: we don't wanna download same thing multiple times
                // the second guy has to load the avatar from cache.
                // to do this, we also need to check if task that currently does the download procedure has finished
                SemaphoreSlim mySemaphore;
                // The lookup and the insert share one lock, so two callers entering together
                // cannot both miss each other and both register as the downloader of the URL.
                lock (_avatarQueue)
                {
                    var nextInQueue = _avatarQueue.FirstOrDefault(x => x.Item1 == url);
                    if (nextInQueue != null)
                    {
                        // Another caller is already downloading this URL, so the work is handed to
                        // LoadAvatarFromCache without awaiting it and this task completes before
                        // the avatar is shown.
                        LoadAvatarFromCache(nextInQueue.Item2, url, cancelGuid, imageView);
                        return;
                    }
                    // Created with one slot and taken at once, leaving a count of zero, so
                    // followers block in LoadAvatarFromCache until this caller releases it.
                    mySemaphore = new SemaphoreSlim(1);
                    mySemaphore.Wait();
                    _avatarQueue.Add(new Tuple<string, SemaphoreSlim>(url, mySemaphore));
                }

                // Acquired after leaving the lock, because await is not allowed inside a lock
                // statement.
                await _webRequestSemaphore.WaitAsync();
                byte[] imageBytes;
                try
                {
                    if (imageView.ShouldCancelImageLoadGuid != cancelGuid)
                        return;
                    var wc = new WebClient();
                    try
                    {
                        imageBytes = await wc.DownloadDataTaskAsync(url);
                    }
                    catch
                    {
                        return;
                    }
                    // Cached before the finally releases mySemaphore, so a follower woken by that
                    // release finds the bytes.
                    _avatarCache.AddAvatar(url, imageBytes);
                }
                finally
                {
                    // Release(99) raises the count by 99 so all waiting followers can pass, and
                    // each of them releases its slot again when done; this runs on every exit,
                    // including cancellation and a failed download.
                    mySemaphore.Release(99);
                    _webRequestSemaphore.Release();
                }

                if (imageBytes.Length > 0)
                {
                    if (imageView.ShouldCancelImageLoadGuid != cancelGuid)
                        return;

                    Bitmap bitmap = null;
                    try
                    {
                        bitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                    }
                    catch
                    {
                        return;
                    }

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (imageView.ShouldCancelImageLoadGuid != cancelGuid)
                            return;

                        if (bitmap != null)
                        {
                            try
                            {
                                if (imageView != null && imageView.Parent != null)
                                {
                                    imageView.SetImageBitmap(bitmap);
                                }
                            }
                            catch (Exception) { }
                        }
                    });
                }
            }
		}

        private async Task LoadAvatarFromCache(SemaphoreSlim semaphore, string url, Guid cancelGuid, ImageViewRemote imageView)
        {
            // Waits until the downloader releases the URL's semaphore, then holds one slot while
            // reading and gives it back in the finally block for the next follower.
            await semaphore.WaitAsync();
            try
            {
                // Skips the cache read when a newer request has claimed the view in the meantime.
                if (cancelGuid != imageView.ShouldCancelImageLoadGuid)
                    return;

                byte[] bytes;
                _avatarCache.TryGetAvatar(url, out bytes);
                var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);

                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        if (cancelGuid != imageView.ShouldCancelImageLoadGuid)
                            return;

                        imageView.SetImageBitmap(bitmap);
                    }
                    catch { }
                });
            }
            finally
            {
                semaphore.Release();
            }
        }
	}
}
