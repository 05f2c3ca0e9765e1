#region using name changes

using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using static Ixvoto.Utilities.JsonUtil;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Memory;
using Ixvoto.Utilities.Tasks;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SimCentral.Server.FrontEnd.Commands.Utilities;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.LibraryManagement.Engineering.Exceptions;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Engineering.Exceptions;
using SimCentral.Server.Shared;
using ISimSessionServiceMessages = NextGenServices.Contract.ISimSessionService.Messages;
#endregion using name changes

namespace SimCentral.Server.FrontEnd.Commands
{
	/// <summary>
	///    Commands encapsulate actions that are to be done by tasks queued like one might
	///    queue file system events, UI messages, or Windows/database events.
	///    All threads (except Windows UI threads) have a separate task queue and often
	///    process these in priority order as convenient.  Windows UI threads use COM event
	///    objects that are managed by the operating systems to queue and deliver events.
	///    One might use commands to separate UI actions from computation and thus have a
	///    responsive UI.
	///    Microsoft has several .NET classes that implement the concept of a task queue
	///    deliver and process tasks in order.  Here commit to just one -
	///    TPL.Task from the .NET 4.0 library, Microsoft. http://en.wikipedia.org/wiki/Task_Parallel_Library .
	///    Task is sufficient for the DataServer client which delivers message in datagram style udp mode
	///    although from the look of the documentation, Task also works with data streaming protocols.
	///    Note: Microsoft has recently developed similar concepts as the "await" construct (which
	///    is like an intelligent "wait" statement) and "async" to indicate that the work to compute a
	///    function is to be done by a background continuation.  We are not using these now but might
	///    try them later.  See http://msdn.microsoft.com/en-us/library/hh191443.aspx
	///    It is true that the Microsoft further has the more complex notion of a dataflow processing
	///    chain which does something similar to commands and tasks.
	///    http://msdn.microsoft.com/en-us/library/hh228603(v=vs.110).aspx
	///    but it is not clear that anything of that kind is easier here.
	/// </summary>
	[JsonConverter(typeof(ToStringJsonConverter))]
	public abstract class Command : ICommand, IDisposable
	{
		/// <summary>
		/// The task is created with this token, so cancelling before the task starts makes it end
		/// as Canceled without Execute running.
		/// </summary>
		private readonly CancellationTokenSource cancellationTokenSource;
		/// <summary>
		/// Every transition replaces this with a new InternalCommandState and carries History
		/// forward; it is never changed in place.
		/// </summary>
		protected InternalCommandState CommandState;
		/// <summary>
		/// -1 means not tracked, which lets Untrack remove the entry at most once.
		/// </summary>
		private int monId = -1;

		protected abstract void ExecuteTask(out ISimSessionServiceMessages.IResponse response);

		protected Command(SessionDetail sessionDetail)
		{
			SessionDetail = sessionDetail;
			// Track runs from the base constructor, so an override of GetCommandName runs before
			// the derived constructor body.
			Track();
			cancellationTokenSource = new CancellationTokenSource();
			// The task is created but not started; it runs only when Queue hands it to a task
			// starter.
			Task = new Task<ISimSessionServiceMessages.IResponse>(Execute, cancellationTokenSource.Token);
			CommandState = new InternalCommandState(ISimSessionServiceMessages.StatusMsg.State.Queued, OperationState.Idle,
				StringUtilities.FormatWith("Ctor, thread = {0}\n", Environment.CurrentManagedThreadId));
			GuidHandle = Guid.NewGuid();

			string testName = EnvironmentContext.TestName;

			if(testName != null)
				LogUtilities.WriteLine("Command: {0}, Session: {1}, Test name: {2}", GetType().Name, SessionDetail.SimSession.SessionId, testName);
		}

		public FfTaskItems FfTaskItems { get; } = new FfTaskItems();

		public ICommunication Communication => SessionDetail.Managers.Communication;

		public SessionDetail SessionDetail { get; set; }

		public int Id => Task.Id;

		public Task<ISimSessionServiceMessages.IResponse> Task { get; }

		/// <summary>
		/// Blocks until the task finishes, and rethrows its failure wrapped in an
		/// AggregateException.
		/// </summary>
		public virtual ISimSessionServiceMessages.IResponse Result => Task.Result;

		public ISimSessionServiceMessages.StatusMsg.State State => CommandState.State;

		~Command()
		{
			Dispose(false);
		}

		public override string ToString()
		{
			// Result is read only once the task has run to completion, so formatting a queued or
			// running command does not block and a faulted or canceled one does not throw; a command
			// that failed silently has no result.
			string resultString = Task.Status == TaskStatus.RanToCompletion ? Result?.ToString() : StringUtilities.FormatWith("status: {0}", Task.Status);

			return StringUtilities.FormatWith("State: {0}\n SessionId: {1}\n Result: {2}",
				State,
				SessionDetail.SimSession.SessionId,
				resultString);
		}

		public string History => CommandState.History;

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Marks the command Success rather than Aborted, so the aborted checks in Execute do not
		/// fire. The token only stops a task that has not started yet.
		/// </summary>
		public void Stop()
		{
			CommandState = new InternalCommandState(ISimSessionServiceMessages.StatusMsg.State.Success, OperationState.Complete, CommandState.History);
			cancellationTokenSource.Cancel();
			Untrack();
		}

		/// <summary>
		/// Marks the command Aborted, so Execute throws CommandAbortedException at its next check.
		/// The cancel note is added to History only on the first Abort.
		/// </summary>
		public void Abort()
		{
			CommandState = new InternalCommandState(ISimSessionServiceMessages.StatusMsg.State.Aborted, OperationState.Failed,
				State != ISimSessionServiceMessages.StatusMsg.State.Aborted
					? CommandState.History + StringUtilities.FormatWith("Cancel, thread = {0}\n", Environment.CurrentManagedThreadId)
					: CommandState.History);
			cancellationTokenSource.Cancel();
			Untrack();
		}

		/// <summary>
		///    Runs this command either immediately (in the current thread), or on a separate thread.
		///    May also be queued for later processing, depending upon the environment configuration.
		/// </summary>
		public virtual void Queue() =>  Queue(ImmediateTaskStarter.Instance);

		public virtual void RunSync()
		{
			Queue();
			// Blocks the caller until the task ends.
			TaskHelper.WaitInfinite(Task, 600000);
		}

		/// <summary>
		///    Queue the command with Task starter.
		///    This may run it now in this thread, in a separate thread, or use some other
		///    scheduling policy.  See all the implementation classes for ITaskStarter.
		/// </summary>
		/// <param name="taskStarter"></param>
		public virtual void Queue(ITaskStarter taskStarter)
		{
			// The queue note is not added to History when the command is already aborted.
			CommandState = new InternalCommandState(ISimSessionServiceMessages.StatusMsg.State.Queued, OperationState.Idle,
				State != ISimSessionServiceMessages.StatusMsg.State.Aborted
					? CommandState.History + StringUtilities.FormatWith("Queue, thread = {0}\n", Environment.CurrentManagedThreadId)
					: CommandState.History);
			// A Task can be started only once, so each command should be queued at most once.
			taskStarter.Queue(Task);
		}

		/// <summary>
		/// The finalizer path does nothing; the token source and the task are released only by an
		/// explicit Dispose.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				// CommandDispose waits for a running or waiting task first, because TaskDispose
				// disposes the task only once it has completed.
				CommandDispose();
				TaskDispose();
				Untrack();
			}
		}

		private void CommandDispose()
		{
			bool isDisposed = false;

			if(Task.Status == TaskStatus.Running)
			{
				RunningDispose();
				isDisposed = true;
			}

			// A cancelled task that is still waiting to run ends without running Execute, so it is
			// not waited on.
			if(Task.Status == TaskStatus.WaitingToRun
				&& !cancellationTokenSource.IsCancellationRequested)
			{
				WaitingDispose();
				isDisposed = true;
			}

			if(!isDisposed)
			{
				if(!(Task.IsCompleted || !TaskHelper.IsIncomplete(Task)))
					LogUtilities.LogError("Command disposed while task is incomplete: %{0}", Task.Status);
			}

			// Disposed after the waits, because they use its token.
			cancellationTokenSource.Dispose();
		}

		private void TaskDispose()
		{
			if(Task.IsCompleted)
				Task.Dispose();
		}

		private void WaitingDispose()
		{
			// Waiting to run.
			try
			{
				TaskHelper.WaitInfinite(Task, 600000);
			}
			catch(AggregateException e)
			{
				// Look for not addressed OperationCanceledException.
				AggregateException ae = e;

				// Any OperationCanceledException in the aggregate counts as cancellation, and
				// nothing is logged for it.
				if(e.InnerExceptions.FirstOrDefault(ex => ex is OperationCanceledException) == null)
				{
					// Some other exception, not a single OperationCanceledException exception.
					LogUtilities.LogError(ae);
				}
			}
		}

		private void RunningDispose()
		{
			try
			{
				// If the token is already cancelled, Wait throws OperationCanceledException at
				// once instead of waiting for the task.
				Task.Wait(cancellationTokenSource.Token);
			}
			catch(OperationCanceledException)
			{
			}
			catch(AggregateException e)
			{
				// Look for not addressed OperationCanceledException.
				AggregateException ae = e;

				if(e.InnerExceptions.FirstOrDefault(ex => ex is OperationCanceledException) == null)
				{
					// Some other exception, not a single OperationCanceledException exception.
					LogUtilities.LogError(ae);
				}
			}
		}

		private void Track() => 
			monId = ((ICommonManagers)SessionDetail.Managers).TrackedTaskFactory.Add(GetCommandName());

		protected virtual string GetCommandName() => GetType().Name;

		public virtual void ReportMemoryStatus()
		{
			// A memory report is written only when the memory diagnostic flag is on. Untrack asks
			// for one even when nothing is tracked.
			if(!LogUtilities.DiagMemoryUsage.IsDiagnosticFlagsOn)
				return;

			LogUtilities.DiagMemoryUsage.WriteLine("Command completed ({0}):\n{1}", GetType().FullName, MemoryStatus.Report(true, null));
		}

		protected void Untrack()
		{
			ReportMemoryStatus();

			// Untrack is called from Stop, Abort, Dispose and DisconnectClientCmd, so repeated
			// calls must do nothing.
			if(monId == -1)
				return;

			((ICommonManagers)SessionDetail.Managers).TrackedTaskFactory.Remove(monId);
			monId = -1;
		}

		private ISimSessionServiceMessages.IResponse Execute()
		{
			// This check and the licence check sit outside the try. An early abort keeps the
			// Aborted state, and a licence failure keeps the Failed state set by
			// RaiseLicenseError.
			if(State == ISimSessionServiceMessages.StatusMsg.State.Aborted)
				throw new CommandAbortedException();

			CheckOutBaseLicense();

			CommandState = new InternalCommandState(ISimSessionServiceMessages.StatusMsg.State.Working,
				OperationState.Busy, CommandState.History + StringUtilities.FormatWith("started, thread = {0}\n", Environment.CurrentManagedThreadId));

			ISimSessionServiceMessages.IResponse response;

			try
			{
				if(State == ISimSessionServiceMessages.StatusMsg.State.Aborted)
					throw new CommandAbortedException();

				ExecuteTask(out response);

				// An abort during ExecuteTask discards its response and faults the task.
				if(State == ISimSessionServiceMessages.StatusMsg.State.Aborted)
					throw new CommandAbortedException();

				// Only Working becomes Success and only Busy becomes Complete; any other state
				// set by ExecuteTask is kept.
				CommandState = new InternalCommandState(State == ISimSessionServiceMessages.StatusMsg.State.Working ? ISimSessionServiceMessages.StatusMsg.State.Success : State,
					CommandStatus == OperationState.Busy ? OperationState.Complete : CommandStatus,
					CommandState.History + StringUtilities.FormatWith("ended, thread = {0}\n", Environment.CurrentManagedThreadId));
			}
			catch(FailSilentException)
			{
				// The task completes normally with a null response instead of faulting.
				response = null;
				CommandState = new InternalCommandState(ISimSessionServiceMessages.StatusMsg.State.Success, OperationState.Complete,
					CommandState.History + StringUtilities.FormatWith("ended, Failed Silently, thread = {0}\n", Environment.CurrentManagedThreadId));
			}
			catch(FaultException e)
			{
				// A licence fault is not logged again, because RaiseLicenseError has already
				// logged it. A fault with no code counts as not licence-related.
				CancelCommand(e, e.Code is null || e.Code.Name != "LicenseError");
				throw;
			}
			catch(CommandAbortedException e)
			{
				LogUtilities.LogInfo("Command aborted");
				CancelCommand(e, true);
				throw;
			}
			catch(FileNotFoundException e)
			{
				LogUtilities.LogWarning("File not found.  {0}", e.Message);
				// A missing file is logged only as a warning, but the task still faults.
				CancelCommand(e, false);
				throw;
			}
			catch(Exception e)
			{
				CancelCommand(e, true);
				throw;
			}

			return response;
		}

		protected virtual void CheckOutBaseLicense()
		{
			if(!SessionDetail.Managers.GetSimSession(SessionDetail.SimSession.SessionId).CheckOutBaseLicense(out string userMessage))
				RaiseLicenseError(userMessage);
		}

		public void RaiseLicenseError(string userMessage)
		{
			// This always throws, after setting the state to Failed.
			CommandState = new InternalCommandState(ISimSessionServiceMessages.StatusMsg.State.Error, OperationState.Failed,
				RewriteHistoryOnGeneralException(CommandState.History + userMessage));
			LogUtilities.LogError(userMessage);

			throw new FaultException(new FaultReason(userMessage), new FaultCode("LicenseError"), userMessage);
		}

		private void CancelCommand(Exception ex, bool logErrorException)
		{
			CommandState = new InternalCommandState(ISimSessionServiceMessages.StatusMsg.State.Error, OperationState.Failed,
				RewriteHistoryOnGeneralException(CommandState.History + ex));

			if(logErrorException)
			{
				// Each flattened inner exception is logged on its own, and then the aggregate
				// itself is logged. Handle returns true for all, so it does not throw.
				if(ex is AggregateException ae)
					ae.Flatten().Handle(e =>
					{
						LogUtilities.LogError(e);
						return true;
					});

				LogUtilities.LogError(ex);
			}
		}

		[MustUseReturnValue]
		protected virtual string RewriteHistoryOnGeneralException(string newHistory) => newHistory;

		/// <summary>
		/// Calls, including their argument evaluation, are removed unless VERBOSE is defined where
		/// the call is compiled.
		/// </summary>
		[Conditional("VERBOSE")]
		protected void LogExecuteTask(NameKey primaryKey, string workDetails)
		{
			if(LogUtilities.IsDebugEnabled)
				LogUtilities.LogDebug(StringUtilities.FormatWith("{0}: Execute() {1}[0000,0000] {2}", GetType(), primaryKey.Namespace, primaryKey));

			RecordComandInfo(workDetails);
		}

		[Conditional("VERBOSE")]
		protected void LogExecuteTask(HandleKey handleKey, string workDetails)
		{
			if(LogUtilities.IsDebugEnabled)
			{
				// Hex with at least four digits, e.g. 26 gives "001A".
				string topHandle = handleKey.TopHandle.ToString("X4", CultureInfo.InvariantCulture);
				string handle = handleKey.Handle.ToString("X4", CultureInfo.InvariantCulture);
				LogUtilities.LogDebug(StringUtilities.FormatWith("{0}: Execute() {1}[{2},{3}] {4}", GetType(), handleKey.Namespace, topHandle, handle, handleKey.NameKey));
			}

			RecordComandInfo(workDetails);
		}

		private static void RecordComandInfo(string workDetails)
		{
		}

		[Conditional("VERBOSE")]
		protected void LogExecuteTask()
		{
			if(LogUtilities.IsDebugEnabled)
				LogUtilities.LogDebug(GetType() + ": entering ExecuteTask()");
		}

		/// <summary>
		/// Gets the handle of this command as a guid type
		/// </summary>
		public Guid GuidHandle { get; }

		public OperationState CommandStatus => CommandState.CommandStatus;
	}
}
