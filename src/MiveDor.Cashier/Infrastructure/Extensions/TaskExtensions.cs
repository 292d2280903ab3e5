/*
 * Helpers for running a task without awaiting it, and for abandoning a wait when a token is
 * cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Infrastructure.Extensions
{
    public static class TaskExtensions
    {
        public static async void Await(this Task task, Action onCompleted = null, Action<Exception> onError = null)
        {
            try
            {
                await task;
                // onCompleted runs inside the try, so any exception it throws also goes to
                // onError; when onError is null, exceptions are dropped.
                onCompleted?.Invoke();
            }
            catch (Exception ex)
            {
                onError?.Invoke(ex);
            }
        }

        public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>();
            using (cancellationToken.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
            {
                // On cancellation this stops waiting and throws, but the original task keeps
                // running. A token that is already cancelled sets the signal during Register.
                if (task != await Task.WhenAny(task, tcs.Task))
                    throw new OperationCanceledException(cancellationToken);
            }

            return await task;
        }

        public static async Task WithCancellation(this Task task, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>();
            using (cancellationToken.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
            {
                if (task != await Task.WhenAny(task, tcs.Task))
                    throw new OperationCanceledException(cancellationToken);
            }

            await task;
        }
    }
}
