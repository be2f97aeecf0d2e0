/*
 * Runs func over every item on thread-pool threads and returns the results in input order,
 * blocking the caller until every work item has signalled. Each worker registers itself with
 * ThreadKeeper while it runs. If any call throws, the other items still finish, and once all are
 * done the last exception stored is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Caldavex.Integration.ClientSDK.Helpers;

namespace Caldavex.Integration.ClientSDK
{
    internal static class Parallel
    {
        public static TO[] For<T, TO>(List<T> items, Func<T, TO> func)
        {
            var output = new TO[items.Count];
            List<ManualResetEvent> events = new List<ManualResetEvent>();
            Exception error = null;

            for (int i = 0; i < items.Count; i++)
            {
                // A per-iteration copy, so each closure writes its own output slot instead of
                // sharing the loop variable.
                var currentIndex = i;
                var evt = new ManualResetEvent(false);

                ThreadPool.QueueUserWorkItem(
                    x =>
                        {
                            try
                            {
                                ThreadKeeper.Set(Thread.CurrentThread);
                                output[currentIndex] = func((T)x);
                            }
                            catch (Exception ex)
                            {
                                error = ex;
                            }
                            finally
                            {
                                ThreadKeeper.Delete(Thread.CurrentThread);
                                // Signalled in finally, so the waiting loop below is released even
                                // when func throws.
                                evt.Set();
                            }
                        },
                    items[currentIndex]);

                events.Add(evt);
            }

            foreach (var manualResetEvent in events)
            {
                // Waits for every item in turn; the total wait is that of the slowest item.
                manualResetEvent.WaitOne();
            }

            if (error != null)
            {
                throw error;
            }

            return output;
        }
    }
}
