using SimCentral.Client.ApiHub.Interface;
using SimCentral.Scripting.Interface;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace SimCentral.Client.Test.API.Manager
{
	/// <summary>
	/// C# Script for invoking SimCentral API implementations.
	/// </summary>
	public partial class TagCollectionManager : IHelper
	{
		/// <summary>
		/// Invokes an API.
		/// </summary>
		/// <param name="input">
		/// The input data provided to the C# function on the ExecuteManagerFunction command.
		/// 
		/// mandatory properties :
		/// simulationName
		/// tagCollectionName
		/// systemName
		/// 
		/// Property Name  	: simulationName
		/// Property Type	: string
		/// 
		/// Property Name  	: tagCollectionName
		/// Property Type	: string
		/// 
		/// Property Name  	: systemName
		/// Property Type	: string
		/// 
		/// Property Name  	: apiOptions
		/// Property Type	: SimCentral.Scripting.Interface.ApiOptions
		/// </param>
		private async Task<object> IsExternalHistorianSystemSet_ClientTest(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var tagCollectionName = (string)input.tagCollectionName;
            var systemName = (string)input.systemName;

			var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
			// Stays null when no timeout is given, so a null token is passed on and no
			// cancellation is requested.
			CancellationTokenSource cancellationTokenSource = null;
			if (apiOptions.Timeout != null)
			{
				// The cancellation token source will cancel a wait for a result after a certain abount of time.
				cancellationTokenSource = new CancellationTokenSource();
				// CancelAfter counts milliseconds; for example, a Timeout of 5000 cancels after
				// five seconds. A negative value other than -1 throws ArgumentOutOfRangeException.
				cancellationTokenSource.CancelAfter((int)apiOptions.Timeout);
			}

			using (cancellationTokenSource)
			{
			// The wrapper must be created first because the call below needs its ApiClient. The
			// token is not passed here, so creation is not bounded by the timeout.
			var taskWrapper = await ClientTestInvoker.CreateIsExternalHistorianSystemSet
            (
                simulationName,
                tagCollectionName,
                systemName
			);
			// The token covers only this call; its clock started before the wrapper was created,
			// so creation time uses up part of the timeout.
			return await ClientTestInvoker.IsExternalHistorianSystemSet(
				taskWrapper.ApiClient,
				cancellationTokenSource?.Token);
			}
		}

		/// <summary>
		/// Invokes an API Direct Access implementation.
		/// </summary>
		/// <param name="input">
        /// The input data provided to the C# function on the ExecuteManagerFunction command.
		/// 
		/// NOTE: This method is used for SimCentral developer use only to assist in testing the SimCentral C# API library being developed. 
		/// </param>
		private async Task<object> IsExternalHistorianSystemSet_DirectAccess(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var tagCollectionName = (string)input.tagCollectionName;
            var systemName = (string)input.systemName;

			var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
			CancellationTokenSource cancellationTokenSource = null;
			if (apiOptions.Timeout != null)
			{
				// The cancellation token source will cancel a wait for a result after a certain abount of time.
				cancellationTokenSource = new CancellationTokenSource();
				// Milliseconds, so the clock starts before the call below is made.
				cancellationTokenSource.CancelAfter((int)apiOptions.Timeout);
			}

			// Passes null rather than a token when no timeout was given.
			using (cancellationTokenSource)
			{
			return await DirectAccessInvoker.IsExternalHistorianSystemSet(
				simulationName,
				tagCollectionName,
				systemName,
				cancellationTokenSource?.Token);
			}
        }
    }
}
