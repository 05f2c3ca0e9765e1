using System;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Scripting.Interface;
using Ixvoto.Utilities.Logging;
#pragma warning disable 1584, 1711, 1572, 1581, 1580
using System.CodeDom.Compiler;
#pragma warning restore 1584, 1711, 1572, 1581, 1580

namespace SimCentral.Client.Test.API.Export {
	/// <summary>
	/// 	Provides access to a SnapshotManager instance.
	/// </summary>
	/// <ManagedByClass>JSTestAPI.ManagerClasses.SnapshotManager</ManagedByClass> 
	public partial class SnapshotManagerExport : ISnapshotManager, IAutomationManager {
		

		/// <summary>
		/// 	Resets the specified Snapshot back to the state it was in when it was exported.
		/// </summary>
		///  <param name="simulationName">Specifies the name of the Simulation containing the Snapshot to be reset. This argument must not specify a Text that is Nothing or an empty string.</param>
		///  <param name="snapshotName">Specifies the name of the Snapshot to be reset. This argument must not specify a Text that is Nothing or an empty string.</param>
		///  <param name="timeOut">(Optional) Specifies the time (in milliseconds) to wait for a response from the Simulator. If this argument is omitted, the value specified in the ConnectTimeout configuration setting is used instead. 
		/// @type System.Int32
		///  
		///  </param>
		///  <returns>
		///		True if API call is completed without any issue, if not an exception is thrown. 
		///  </returns>
		/// <exception cref="InvalidOperationException">
		///		Simulator responded with some sort of error.
		///  
		/// - or - 
		/// 
		/// Invalid Simulator response.
		///  
		/// </exception>
		/// <exception cref="TimeoutException">
		///		Simulator did not respond within an acceptable time interval.
		///  
		/// </exception>
		/// <exception cref="NotSupportedException">
		///		Simulator cannot understand the request.
		///  
		/// </exception>
		/// <exception cref="ServerException">
		///		General error has occurred in service or service call.
		///  
		/// </exception>
		[GeneratedCode("Exporter", "1")]
        public async Task<bool> ResetSnapshotAsync( string simulationName,  string snapshotName,  int timeOut=0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: ResetSnapshot";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic args = new ExpandoObject();
            args.simulationName = simulationName;
            args.snapshotName = snapshotName;
            args.timeOut = (timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut);
            dynamic result = null;
            try {
                result = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().ResetSnapshot(args);
                if (result is string) {
                    if (((string)result).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new InvalidOperationException(result);
                    }

                    if (((string)result).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new TimeoutException(result);
                    }
                }
                
	            return (bool)result;
            } catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) 
                    when (result is string) {
                throw new InvalidOperationException(result);
            }
        
}
		/// <summary>
		/// 	Renames the specified Snapshot.
		/// </summary>
		///  <param name="simulationName">Specifies the name of the Simulation containing the Snapshot to be renamed. This argument must not specify a Text that is Nothing or an empty string.</param>
		///  <param name="snapshotName">Specifies the name of the Snapshot to be renamed. This argument must not specify a Text that is Nothing or an empty string.</param>
		///  <param name="newName">Specifies the new Name of the specified Snapshot. This argument must not specify a Text that is Nothing or an empty string.</param>
		///  <param name="timeOut">(Optional) Specifies the time (in milliseconds) to wait for a response from the Simulator. If this argument is omitted, the value specified in the ConnectTimeout configuration setting is used instead. 
		/// @type System.Int32
		///  
		///  </param>
		///  <returns>
		///		True if API call is completed without any issue, if not an exception is thrown. 
		///  </returns>
		/// <exception cref="InvalidOperationException">
		///		Simulator responded with some sort of error.
		///  
		/// - or - 
		/// 
		/// Invalid Simulator response.
		///  
		/// </exception>
		/// <exception cref="TimeoutException">
		///		Simulator did not respond within an acceptable time interval.
		///  
		/// </exception>
		/// <exception cref="NotSupportedException">
		///		Simulator cannot understand the request.
		///  
		/// </exception>
		/// <exception cref="ServerException">
		///		General error has occurred in service or service call.
		///  
		/// </exception>
		[GeneratedCode("Exporter", "1")]
        public async Task<bool> RenameSnapshotAsync( string simulationName,  string snapshotName,  string newName,  int timeOut=0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: RenameSnapshot";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic args = new ExpandoObject();
            args.simulationName = simulationName;
            args.snapshotName = snapshotName;
            args.newName = newName;
            args.timeOut = (timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut);
            dynamic result = null;
            try {
                result = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().RenameSnapshot(args);
                if (result is string) {
                    if (((string)result).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new InvalidOperationException(result);
                    }

                    if (((string)result).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new TimeoutException(result);
                    }
                }
                
	            return (bool)result;
            } catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) 
                    when (result is string) {
                throw new InvalidOperationException(result);
            }
        
}
	}
}
