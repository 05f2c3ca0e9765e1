/*
 * Sends server calls to the direct-access endpoint as JSON instead of through typed proxies, and
 * runs optimization-set helper methods by name via reflection. ExecuteUOW and Execute both
 * serialize a request object and pass it to IClientDataAccess.RequestDirectAccess. Each then
 * deserializes the returned string into Response with Json.NET.
 * GetOptimizationAccessProxyForMethod makes no network call: it invokes a "_DirectAccess" method
 * on the OptimizationSetHelper instance. With useClientAccess set, that invocation runs through
 * Waiter.ExecuteTask with the timeout from the input's apiOptions.
 */
using System;
using System.Threading.Tasks;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataConnector.Model;
using SimCentral.Client.DataServices.Commands;
using SimCentral.Client.DataServices.Connector;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using Newtonsoft.Json;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API
{
    /// <summary>
    /// This class allows HTH API clients to access 
    /// HTH server method through json as RPC wthout 
    /// using strong type. The access method returns
    /// a "Reponce" to the caller. End user can convert
    /// to an appropriate return Type.
    /// </summary>
    public class HelperDirectAccess
    {
        /// <summary>
        /// Builds an anonymous payload that carries the unit-of-work message and an empty
        /// Parameters array. Unlike Request, it has no TimeOut member.
        /// </summary>
        public static async Task<Response> ExecuteUOW(NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg uowMsg, string interfaceName, string methodName, IClientDataAccess clientDataAccess)
        {
            var request = new
            {
                InterfaceName = interfaceName,
                MethodName = methodName,
                UowMsg = uowMsg,
                Parameters = new object[] {}
            };

            var requestString = await clientDataAccess.RequestDirectAccess(JsonConvert.SerializeObject(request));

            var response = JsonConvert.DeserializeObject<Response>(requestString);
            return response;
        }

        /// <summary>
        /// Runs a method of the optimization set manager (interfaceName) on its direct-access path,
        /// the manager's {methodName}_DirectAccess, with the call's input; with useClientAccess it
        /// runs as the client-access paths do, bounded by the options' timeout.
        /// </summary>
        public static Task<object> GetOptimizationAccessProxyForMethod(string interfaceName, string methodName, dynamic input, IClientDataAccess clientDataAccess, bool useClientAccess)
        {
            var helper = SystemHelper.Instance.Value.GeHelper<Manager.OptimizationSetHelper>();
            // Forms the target name from methodName, so "Run" looks up Run_DirectAccess.
            // interfaceName is used only in the exception thrown when no public method has that
            // name. GetMethod throws AmbiguousMatchException if the name is overloaded.
            var method = typeof(Manager.OptimizationSetHelper).GetMethod(methodName + "_DirectAccess")
                ?? throw new MissingMethodException(interfaceName, methodName);
            // The hard cast accepts only a Task<object> result, so a method returning some other
            // Task type fails with InvalidCastException. Wrapping the call in a delegate delays
            // invocation until run is called.
            Func<Task<object>> run = () => (Task<object>)method.Invoke(helper, new object[] { input });
            if (!useClientAccess)
            {
                return run();
            }

            // input is dynamic, so apiOptions is resolved at run time and must exist on the passed
            // object.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // Blocks on Result inside the delegate handed to Waiter. Exceptions from the helper
            // method then arrive wrapped in AggregateException.
            return Waiter.ExecuteTask(() => run().Result, apiOptions.Timeout.Value);
        }

        public static async Task<Response> Execute(string interfaceName, string methodName, object[] param, IClientDataAccess clientDataAccess, int timeOut)
        {
            // Passes null for the unit-of-work message; the timeout travels inside the serialized
            // request.
            var request = new Request(interfaceName, methodName, null, param, timeOut);

            var requestString = await clientDataAccess.RequestDirectAccess(JsonConvert.SerializeObject(request));

            var response = JsonConvert.DeserializeObject<Response>(requestString);
            return response;
        }
    }

    /// <summary>
    /// Json.NET serializes these public readonly fields under their names, which form the wire
    /// field names of the request.
    /// </summary>
    public class Request
    {
        public readonly string InterfaceName;
        public readonly string MethodName;
        public readonly NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg UowMsg;
        public readonly object[] Parameters;
        public readonly int TimeOut;

  
        /// <param name="timeOut">How long the client might wait for the manipulation to be done</param>
        public Request(string interfaceName, string methodName, NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg uowMsg, object[] parameters, int timeOut)
        {
            InterfaceName = interfaceName;
            MethodName = methodName;
            UowMsg = uowMsg;
            Parameters = parameters;
            TimeOut = timeOut;
        }
    }

    /// <summary>
    /// Has no parameterless constructor, so Json.NET fills it by matching the JSON field names to
    /// the constructor parameters. Value stays null when the reply has none.
    /// </summary>
    public class Response
    {
        public readonly NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State State;
        public readonly NextGenServices.Proxy.ISimSessionService.SimSessionService.OperationState CommandStatus;
        public readonly string Value;

        public Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State state, NextGenServices.Proxy.ISimSessionService.SimSessionService.OperationState commandStatus, string value = null)
        {
            State = state;
            CommandStatus = commandStatus;
            Value = value;
        }

    }

    /// <summary>
    /// Calls the base constructor without a value, so Value is always null for this type.
    /// </summary>
    public class ResponseUnitOfWorkMsg : Response
    {
        public readonly NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg UnitOfWorkMsg;

        public ResponseUnitOfWorkMsg(NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg unitOfWorkMsg, NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State state, NextGenServices.Proxy.ISimSessionService.SimSessionService.OperationState commandStatus)
            : base(state, commandStatus)
        {
            UnitOfWorkMsg = unitOfWorkMsg;
        }
    }
}
