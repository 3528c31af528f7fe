// Stand-in for ParallelForEachAsync of the AsyncEnumerator package (Dasync.Collections), which is
// not served here. See README.md, "stubs/".
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Dasync.Collections
{
    public static class ParallelForEachExtensions
    {
        /// <summary>
        /// Runs body for each item, at most maxDegreeOfParallelism at once. Once the token is
        /// cancelled no further body starts and the call ends with OperationCanceledException, also
        /// when the cancel came from the last running body. Otherwise the first error a body threw
        /// surfaces as it was thrown.
        /// </summary>
        public static async Task ParallelForEachAsync<T>(this IEnumerable<T> source, Func<T, Task> body, int maxDegreeOfParallelism, CancellationToken cancellationToken = default)
        {
            var throttle = new SemaphoreSlim(maxDegreeOfParallelism, maxDegreeOfParallelism);
            var running = new List<Task>();
            Exception error = null;

            foreach (var item in source)
            {
                await throttle.WaitAsync();
                if (cancellationToken.IsCancellationRequested || error != null)
                {
                    throttle.Release();
                    break;
                }

                running.Add(Task.Run(async () =>
                {
                    try
                    {
                        await body(item);
                    }
                    catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
                    {
                    }
                    catch (Exception ex)
                    {
                        Interlocked.CompareExchange(ref error, ex, null);
                    }
                    finally
                    {
                        throttle.Release();
                    }
                }));
            }

            await Task.WhenAll(running);

            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }

            cancellationToken.ThrowIfCancellationRequested();
        }
    }
}
