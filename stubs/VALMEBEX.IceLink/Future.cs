// Stands in for the IceLink SDK: futures and the promises that resolve or reject them, with Then/Fail chaining.
using System;
using System.Threading.Tasks;

namespace VALMEBEX.IceLink
{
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

		/// <summary>
		/// When resolved, runs the next step and follows the future it returns; a rejection goes to the reject action and on down the chain.
		/// </summary>
		public Future<R> Then<R>(Func<T, Future<R>> resolve, Action<Exception> reject = null)
		{
			var promise = new Promise<R>();
			Completion.Task.ContinueWith(task =>
			{
				if (task.IsFaulted)
				{
					var exception = task.Exception.GetBaseException();
					if (reject != null)
					{
						reject(exception);
					}
					promise.Reject(exception);
					return;
				}
				try
				{
					resolve(task.Result).Completion.Task.ContinueWith(next =>
					{
						if (next.IsFaulted)
						{
							promise.Reject(next.Exception.GetBaseException());
						}
						else
						{
							promise.Resolve(next.Result);
						}
					}, TaskScheduler.Default);
				}
				catch (Exception exception)
				{
					promise.Reject(exception);
				}
			}, TaskScheduler.Default);
			return promise;
		}

		/// <summary>
		/// When resolved, runs the action; the future it returns resolves with the same result, or rejects with what the action threw.
		/// </summary>
		public Future<T> Then(Action<T> resolve)
		{
			return Then(result =>
			{
				resolve(result);
				return Promise<T>.Resolved(result);
			});
		}

		/// <summary>
		/// Runs the action if the future is rejected.
		/// </summary>
		public Future<T> Fail(Action<Exception> reject)
		{
			return Then(result => Promise<T>.Resolved(result), reject);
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

		internal static Future<T> Resolved(T result)
		{
			var promise = new Promise<T>();
			promise.Resolve(result);
			return promise;
		}

		internal static Future<T> Rejected(Exception exception)
		{
			var promise = new Promise<T>();
			promise.Reject(exception);
			return promise;
		}
	}
}
