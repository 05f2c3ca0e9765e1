using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Client.Test.API;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Scripting.Interface;
using System.Dynamic;
using Microsoft.CSharp.RuntimeBinder;

#pragma warning disable CS0108

namespace SimCentral.Client.Test.API.Export
{
	///<summary>
	///SimCentral hosted API grouping for SimulationManager management.
	///</summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
	public partial class SimulationManagerExport : SimCentral.Scripting.Interface.ISimulationManager, SimCentral.Scripting.Interface.IAutomationManager
	{
		///<summary>
		///Exports machinery to create a new simulation from a given template.
		///Accepts the simulation name, the template for the simulation and the timeout duration for the simulation.
		///Default options can be passed to the API via Machinery.SetApiOptions().
		///The function will either return with an updated simulation name (if simulation name is not specified, server will generate a unique random name) if successfully created
		///or return $EXCEPTION::message. Field $message may indicate the simulation creation failed as well as the reason.
		///The function will return $TIMEOUT, if it can not return within the specified timeout value. Note that if it does time out, the underlying API call is left pending until the server returns an
		///answer at a later date.
		///</summary>
		///<param name="creator">Creator of this simulation. It could also be considered as category.</param>
		///<param name="template">Template associated with this simulation.</param>
		///<param name="timeOut">Timeout parameter in mili-second to designate how long to wait for the API to return a response. Value 0 indicates using the default timeout value.</param>.
		public async System.Threading.Tasks.Task<string> CreateSim(string creator, string template, int timeOut)
		{
			{
				// This is set before the call, so diagnostics name this method even if the call
				// below throws.
				DiagSupport.LastApiMethodMessage = "Scripting: CreateSim";
				LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

				dynamic parameters = new ExpandoObject();
				parameters.creator = creator;
				parameters.template = template;
				// Only exactly 0 selects the configured default. Negative values are passed to the
				// server unchanged.
				parameters.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

				dynamic o = null;
				try
				{
					// The reply is dynamic, so its runtime type decides which branch of the switch
					// runs.
					o = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().CreateSim(parameters);

					switch (o)
					{
						case string stringObjectR:
							// The check is a prefix match, so any text after the marker, such as
							// "::message", is kept in the exception message.
							if (stringObjectR.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
							{ throw new InvalidOperationException(stringObjectR); }
							else if (stringObjectR.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
							{ throw new System.TimeoutException(stringObjectR); }
							else
							{
								// convert to return type
								return o;
							}

						// A non-string reply is converted to string at runtime when it is
						// returned. A RuntimeBinderException from that conversion is not caught
						// below.
						default:
							// convert the return
							return o;
					}
				}
				catch (RuntimeBinderException) when (o is string)
				{
					// Only a string reply reaches this point. The reply text becomes the exception
					// message, so the script still sees the server's reason.
					throw new InvalidOperationException(o);
				}
			}
		}

		///<summary>
		///Exports machinery to close a simulation.
		///Accepts the simulation name, discard indicator specifying whether to save the simulation before close, and the timeout duration for the simulation.
		///Default options can be passed to the API via Machinery.SetApiOptions().
		///If discard indicator is false, simulation infomation including template and run results will be updated.
		///The function will return true if the simulation is succesfully closed, or return $EXCEPTION::message. Field $message indicates the reason when the simulation fails to close.
		///The function will return $TIMEOUT, if it can not return within the specified timeout value. Note that if it does time out, the underlying API call is left pending until the server returns an
		///answer at a later date.
		///</summary>
		///<param name="simulationName">Unique simulation name</param>
		///<param name="discard">Indicate whether to save the updated simulation configuration.</param>
		///<param name="timeOut">Timeout parameter in mili-second to designate how long to wait for the API to return a response. Value 0 indicates using the default timeout value.</param>.
		public async System.Threading.Tasks.Task<bool> CloseSimulation(string simulationName, bool discard, int timeOut)
		{
			{
				DiagSupport.LastApiMethodMessage = "Scripting: CloseSimulation";
				LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

				dynamic parameters = new ExpandoObject();
				parameters.simulationName = simulationName;
				parameters.discard = discard;
				// As in CreateSim, only 0 selects the ApiOptions default timeout.
				parameters.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

				dynamic o = null;
				try
				{
					o = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().CloseSimulation(parameters);

					// Error markers arrive as ordinary string replies, so they must be turned into
					// exceptions here or the script would receive them as results.
					switch (o)
					{
						case string stringObjectR:
							// The prefix match ignores case under the current culture, so
							// "$exception::..." is treated the same as "$EXCEPTION::...".
							if (stringObjectR.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
							{ throw new InvalidOperationException(stringObjectR); }
							else if (stringObjectR.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
							{ throw new System.TimeoutException(stringObjectR); }
							else
							{
								// convert to return type
								return o;
							}

						// A non-string reply is converted to bool at runtime when it is returned.
						// A reply that cannot convert throws RuntimeBinderException, and the
						// filter below does not catch it because the reply is not a string.
						default:
							// convert the return
							return o;
					}
				}
				catch (RuntimeBinderException) when (o is string)
				{
					// A non-error string reply cannot bind to the bool return type and raises
					// RuntimeBinderException. This filter turns it into InvalidOperationException
					// that carries the server text. Binder failures on non-string replies pass
					// through unchanged.
					throw new InvalidOperationException(o);
				}
			}
		}
	}
}
