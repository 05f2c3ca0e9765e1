/*
 * Runs a caller-supplied save action on one background task and lets any number of callers request
 * a save and wait for it with a timeout. Each request is a TaskCompletionSource pushed onto a
 * bounded blocking queue. The background loop takes every request pending at that moment, calls
 * the save action once for the whole batch, and completes all of that batch's promises with the
 * same outcome. Save enqueues a request and then waits on it through the tracked task factory.
 * Dispose or Dispose(int) stop new requests, let the loop drain what is queued, and then release
 * the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvoto.Utilities.Tasks;
using JetBrains.Annotations;
using Ixvoto.Utilities.Tracked;

namespace Ixvoto.Utilities.Saving
{
    public class AsyncSave : IDisposable
    {
        /// <summary>
        /// Capacity of the request queue; once 1024 requests are pending, UserEnqueue blocks in Add
        /// until the background loop takes some.
        /// </summary>
        private const int MaxSaveQueue = 1024;

        private readonly Action saver;
        private readonly ITrackedTaskFactory ffTrackedTaskFactory;
        /// <summary>
        /// The background loop started by the constructor; set to null only after Uninitalize has
        /// seen it finish.
        /// </summary>
        private Task asynctask;
        private BlockingCollection<TaskCompletionSource<bool>> promiseQueue = new BlockingCollection<TaskCompletionSource<bool>>(MaxSaveQueue);

        public AsyncSave(Action saver, ITrackedTaskFactory ffTrackedTaskFactory)
        {
            this.saver = saver;
            this.ffTrackedTaskFactory = ffTrackedTaskFactory;
            // The loop starts at once, so saver can be called as soon as the first request is
            // queued, before any other setup by the caller.
            asynctask = Task.Run(Background);
        }

        private void Background()
        {
            WriteLine("Background start");

            while (true)
            {
                List<TaskCompletionSource<bool>> promiseList = TakePromises();

                // TakePromises returns an empty list only when the queue is completed and empty,
                // which follows Uninitalize calling CompleteAdding; a non-empty batch taken after
                // that point is still saved before the loop exits.
                if (promiseList.Count == 0 && promiseQueue.IsCompleted)
                {
                    break;
                }

                WriteLine("this.promiseQueue is not completed.  Save document");

                // DoSave captures exceptions from saver rather than throwing, so a failed save
                // fails that batch's promises and the loop keeps serving later requests.
                ResovlePromises(DoSave(), promiseList);
            }

            WriteLine("Background end");
        }

        private void ResovlePromises(Exception e, List<TaskCompletionSource<bool>> promiseList)
        {
            // Every promise in the batch gets the same outcome: true on success, or the one
            // captured exception on failure.
            Action<TaskCompletionSource<bool>> copmleter =
                e == null
                    ? new Action<TaskCompletionSource<bool>>(tcs => tcs.SetResult(true))
                    : new Action<TaskCompletionSource<bool>>(tcs => tcs.SetException(e));

            WriteLine("this.promiseQueue Count: {0}", promiseQueue.Count);
            foreach (var tcs in promiseList)
            {
                copmleter(tcs);
            }
        }

        private List<TaskCompletionSource<bool>> TakePromises()
        {
            var promiseList = new List<TaskCompletionSource<bool>>();
            // The first Take blocks until a request arrives or the queue completes; the loop then
            // keeps taking while more are queued, so three Save calls made during one running save
            // are merged into the next single save.
            do
            {
                WriteLine("TakePromises");

                var tcs = TakePromise();
                if (tcs == null)
                {
                    return promiseList;
                }

                WriteLine("TakePromises - got one");

                promiseList.Add(tcs);
                WriteLine("this.promiseQueue.Count: {0}", promiseQueue.Count);
                WriteLine("promiseList.Count: {0}", promiseList.Count);
            } while (promiseQueue.Count != 0);

            return promiseList;
        }

        private TaskCompletionSource<bool> TakePromise()
        {
            TaskCompletionSource<bool> tcs = null;
            try
            {
                tcs = promiseQueue.Take();
            }
            catch (InvalidOperationException)
            {
                if (promiseQueue.IsCompleted)
                {
                    WriteLine("TakePromises - TryTake false; queue completed");
                }
                else
                {
                    throw;
                }
            }

            return tcs;
        }

        private Exception DoSave()
        {
            try
            {
                WriteLine("save start");
                saver();
                WriteLine("save complete");

                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }

        [MustUseReturnValue]
        public Task<Saved> Save(int timeoutMs)
        {
            return UserWait(UserEnqueue(), timeoutMs);
        }

        internal TaskCompletionSource<bool> UserEnqueue()
        {
            var tcs = new TaskCompletionSource<bool>();
            promiseQueue.Add(tcs);

            return tcs;
        }

        internal Task<Saved> UserWait(TaskCompletionSource<bool> promise, int timeoutMs)
        {
            // UnspecifiedTaskTimeoutMs is the sentinel for no timeout given; it becomes
            // TaskHelper.DefaultTimeoutMs.
            if (TaskHelper.UnspecifiedTaskTimeoutMs == timeoutMs)
            {
                timeoutMs = TaskHelper.DefaultTimeoutMs;
            }

            return ffTrackedTaskFactory.Run
            (
                () =>
                {
                    var task = promise.Task;
                    // A timeout yields Saved.Incomplete without withdrawing the request, which
                    // stays queued and is still saved later. A promise failed by SetException
                    // makes Wait throw an AggregateException inside this delegate.
                    if (!task.Wait(timeoutMs))
                    {
                        WriteLine("task.Wait timed out");
                        return Saved.Incomplete;
                    }

                    // DidSave when the promise was resolved with true; a promise resolved with
                    // false maps to Saved.Default.
                    var result = task.IsCompleted && task.Result ? Saved.DidSave : Saved.Default;
                    WriteLine("task result: {0}", result);
                    return result;
                }
            );
        }

        internal bool Uninitalize(int timeoutMs)
        {
            WriteLine("Uninitalize");

            if (TaskHelper.UnspecifiedTaskTimeoutMs == timeoutMs)
            {
                timeoutMs = TaskHelper.DefaultTimeoutMs;
            }

            // Completing the queue lets the loop save any requests still queued and then exit; a
            // Save call after this makes Add throw InvalidOperationException.
            if (promiseQueue != null && !promiseQueue.IsAddingCompleted)
            {
                promiseQueue.CompleteAdding();
            }

            if (asynctask != null)
            {
                // On timeout the method returns false and leaves the task and queue in place, so a
                // later call can wait again; the queue is disposed only after the loop has ended.
                if (!asynctask.Wait(timeoutMs))
                {
                    return false;
                }

                asynctask = null;
            }

            if (promiseQueue != null)
            {
                promiseQueue.Dispose();
                promiseQueue = null;
            }

            return true;
        }

        public void Dispose()
        {
            // The result is discarded; with DefaultTimeoutMs at its initial int.MaxValue this
            // waits until the queue has drained.
            Uninitalize(TaskHelper.DefaultTimeoutMs);
        }

        public bool Dispose(int timeoutMs)
        {
            return Uninitalize(timeoutMs);
        }

        /// <summary>
        /// No-op trace hook called throughout the loop and the wait; a subclass can override it to
        /// log.
        /// </summary>
        public virtual void WriteLine(string s, params object[] args)
        {}
    }
}
