/*
 * Runs an async delegate to completion from synchronous code: Task.Run starts it on the thread
 * pool, and the caller's thread blocks in Wait. Because the delegate starts on the pool, its
 * awaits do not resume on the caller's synchronization context. A fault is rethrown from Wait
 * wrapped in an AggregateException.
 */
using System;
using System.Threading.Tasks;

namespace Ixvoto.Utilities
{
    public static class AsyncHelper
    {
        public delegate Task<T> AsyncMethod1<T>(string parameter);

        public static T Execute<T>(AsyncMethod1<T> method, string parameter)
        {
            // Result is read only after Wait returns, so it does not block a second time.
            var task = Task.Run(async () => await method(parameter));
            task.Wait();
            return task.Result;
        }

        public delegate Task AsyncMethod2(string parameter1, string parameter2);

        public static void Execute(AsyncMethod2 method, string parameter1, string parameter2)
        {
            var task = Task.Run(async () => { await method(parameter1, parameter2); });
            task.Wait();
        }

        public delegate Task<T> AsyncMethod3<T>();

        public static T Execute<T>(AsyncMethod3<T> method)
        {
            var task = Task.Run(async () => await method());
            task.Wait();
            return task.Result;
        }
    }
}
