/*
 * Blocks test code until the simulation server reaches a wanted state by checking a condition and,
 * while it fails, waiting on the next server tick from IClientDataAccess.GetNextTickTask.
 * WaitForInprogress is the shared loop, and after its condition holds it calls WaitForResult,
 * which waits until the simulation's message queue is empty and then one more tick.
 * WaitForExecutionThenResult records the simulation's ItemId, waits until no compiling or solving
 * is going on, runs the launcher, and then waits until ItemId grows past the recorded value. Most
 * waits can be switched off through ApiOptions, which come from SystemHelper when none are passed.
 * ExecuteTask runs a delegate against a timeout and reports exceptions and timeouts as marker
 * strings.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Tasks;

using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API
{
    static class Waiter
    {
        /// <summary>
        /// The result is always true: a condition that never holds is not reported, the loop just
        /// keeps waiting one tick at a time, and a condition already true waits for no tick here.
        /// </summary>
        public static bool WaitForInprogress(Func<bool> condition, IClientDataAccess clientDataAccess, ISimulation simulation = null)
        {
            while (!condition())
            {
                TaskHelper.WaitMax(clientDataAccess.GetNextTickTask());
            }
            if (clientDataAccess != null)
                WaitForResult(clientDataAccess, simulation);
            return true;
        }

        /// <summary>
        /// ItemId is read before the idle wait and the launch, so the tuple pairs the pre-launch
        /// value with the launcher's own success flag.
        /// </summary>
        private static Task<Tuple<Int64, bool>> GetSimulationRevisionBeforeLaunchingTask(ISimulation simulation, Func<Task<bool>> launcher, IClientDataAccess clientDataAccess, ApiOptions apiOptions)
        {
            int revision = simulation.ItemId;
            WaitForNoActivity(simulation, clientDataAccess, apiOptions);
            return launcher().ContinueWith(d => { return new Tuple<Int64, bool>(revision, d.Result); });
        }

        public static bool WaitForExecutionThenResult(ISimulation simulation, Func<Task<bool>> launcher, IClientDataAccess clientDataAccess, ApiOptions apiOptions = null)
        {
            if (apiOptions == null)
            {
                apiOptions = SystemHelper.Instance.Value.ApiOptions;
            }
            // With message-queue waiting disabled, the launcher is never invoked and false is
            // returned.
            if (!apiOptions.WaitOnMessageQueueUpdate.Value)
                return false;
            return WaitForExecutionThenResult(GetSimulationRevisionBeforeLaunchingTask(simulation, launcher, clientDataAccess, apiOptions), simulation, clientDataAccess, apiOptions);
        }

        private static bool WaitForExecutionThenResult(Task<Tuple<Int64,bool>> task, ISimulation simulation, IClientDataAccess clientDataAccess, ApiOptions apiOptions)
        {
            if (apiOptions == null)
            {
                apiOptions = SystemHelper.Instance.Value.ApiOptions;
            }
            if (!apiOptions.WaitOnMessageQueueUpdate.Value)
                return false;
            // Blocks until the launcher's task finishes; a launcher fault surfaces here through
            // Task.Result.
            var result = task.Result;
            if (result.Item2)
            {
                WaitForNoActivity(simulation, clientDataAccess);
                // Waits until ItemId exceeds the pre-launch value; for example, 41 recorded means
                // waiting until it reads 42 or more, and then for the emptied message queue.
                WaitForInprogress(() =>
                {
                    return simulation.ItemId > result.Item1;
                }
                , clientDataAccess, simulation);
            }
            return result.Item2;
        }

        public static void WaitForNoActivity(ISimulation simulation, IClientDataAccess clientDataAccess, ApiOptions apiOptions = null)
        {
            if (apiOptions == null)
            {
                apiOptions = SystemHelper.Instance.Value.ApiOptions;
            }
            if (!apiOptions.WaitForNoSimulationActivity.Value)
                return;

            var serverActivities = simulation.GetExtension<IServerActivitiesIDataConsumer>();
            WaitForInprogress(() =>
            {
                // Idle means compiling and solving progress add up to zero.
                return serverActivities.CompilingProgress + serverActivities.SolvingProgress == 0;
            }
            , clientDataAccess, simulation);
        }

        /// <summary>
        /// Unlike the other waits, this ignores ApiOptions and does not call WaitForResult
        /// afterwards; it returns as soon as SolvingProgress reaches the given level, such as 0.5.
        /// </summary>
        public static void WaitForSolverActivity(ISimulation simulation, IClientDataAccess clientDataAccess, double solveActivityLevel)
        {
            var serverActivities = simulation.GetExtension<IServerActivitiesIDataConsumer>();
            Func<bool> isFinished = () => { return serverActivities.SolvingProgress >= solveActivityLevel; };
            while (!isFinished())
            {
                TaskHelper.WaitMax(clientDataAccess.GetNextTickTask());
            }
        }

        public static void WaitForResult(IClientDataAccess clientDataAccess, ISimulation simulation = null, ApiOptions apiOptions = null)
        {
            // A failing queue-length query counts as pending, so the loop keeps waiting instead of
            // throwing.
            bool hasPendingChanged()
            {
                try
                {
                    return clientDataAccess.GetMsgQueueLenForSimulation(simulation) > 0;
                }
                catch (Exception)
                {
                    return true;
                }
            }

            if (apiOptions == null)
            {
                apiOptions = SystemHelper.Instance.Value.ApiOptions;
            }
            if (!apiOptions.WaitOnMessageQueueUpdate.Value)
                return;

            // wait for a first server tick
            if (!clientDataAccess.GetNextTickTask().Wait(300000))
                throw new System.TimeoutException("WaitForResult: clientDataAccess.GetNextTickTask()");

            // cycle n: time to the server to empty the message queue
            while (hasPendingChanged())
            {
                TaskHelper.WaitMax(clientDataAccess.GetNextTickTask());
            }
            // one extra cycle to sync
            TaskHelper.WaitMax(clientDataAccess.GetNextTickTask());
        }

        public static bool WaitForScenarioRunCompletion(IScenario scenario, IClientDataAccess clientDataAccess, int timeOut)
        {
            // timeOut is in milliseconds, measured against the wall clock; WaitForResult still
            // runs after a timeout.
            var waitStart = DateTime.Now;
            while (scenario.RunState != ScenarioRunState.Ran
                    && (DateTime.Now - waitStart).TotalMilliseconds < timeOut)
            {
                TaskHelper.WaitMax(clientDataAccess.GetNextTickTask());
            }
            WaitForResult(clientDataAccess, scenario.Sim);
            // Returns false when the timeout expired before the run reached Ran (the server's Completed).
            return scenario.RunState == ScenarioRunState.Ran;
        }

        public static async Task<object> ExecuteTask(Func<object> action, int timeout, string timeoutInfo = null)
        {
            // The action runs on a pool thread; losing the race to the delay does not stop it.
            var task = Task.Factory.StartNew<object>(action);

            if (await Task.WhenAny(task, Task.Delay(timeout)) == task)
            {
                // A single inner exception is unwrapped so the returned text shows that exception
                // rather than the aggregate.
                if (task.Exception == null)
                    return task.Result;
                else if (task.Exception.InnerExceptions.Count == 1)
                    return "$EXCEPTION: " + task.Exception.InnerException?.ToString();
                else
                    return "$EXCEPTION: " + task.Exception?.ToString();
            }
            else
            {
                // For example, timeout 5000 and timeoutInfo "load" give "$TIMEOUT(5000) -
                // test-specific - consider adjusting :load".
                var timeoutMessage = string.Format(CultureInfo.InvariantCulture, "$TIMEOUT({0}) - test-specific - consider adjusting", timeout);
                return timeoutInfo == null ? timeoutMessage : timeoutMessage + " :" + timeoutInfo;
            }
        }
    }
}
