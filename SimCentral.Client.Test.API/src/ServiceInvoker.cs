using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Ixvoto.Utilities.Logging;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API
{
    /// <summary>
    /// One call of an export method (SimulationManagerExport.OpenSimulation, ...): the export class
    /// and method, and the call's arguments in the order of the method's parameters.
    /// </summary>
    public class ServiceInvoker
    {
        /// <summary>
        /// The caller has put its first index arguments into data; the rest of them follow as
        /// arguments and go after those (data grows when it is too short for them).
        /// </summary>
        public ServiceInvoker(string className, string methodName, ref object[] data, int index, params object[] arguments)
        {
            if (data.Length < index + arguments.Length)
            {
                Array.Resize(ref data, index + arguments.Length);
            }

            Array.Copy(arguments, 0, data, index, arguments.Length);
            ClassName = className;
            MethodName = methodName;
            Data = data;
        }

        public string ClassName { get; }

        public string MethodName { get; }

        public object[] Data { get; }
    }

    /// <summary>
    /// Runs an export method's call on its manager: XManagerExport.M goes to XManager.M of the
    /// managers SystemHelper holds, with one dynamic argument that carries the export method's
    /// parameters by name (a timeOut of 0 is the ApiOptions' timeout).
    /// </summary>
    public static class ServiceManager
    {
        private const string ExportSuffix = "Export";

        /// <summary>
        /// The result is the call's task, a Task&lt;T&gt; of the export method's result type T: a
        /// "$EXCEPTION" reply of the manager ends it with InvalidOperationException, a "$TIMEOUT"
        /// reply with TimeoutException.
        /// </summary>
        public static Task<object> ExecuteService(ServiceInvoker invoker)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: " + invoker.MethodName;
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            Assembly assembly = typeof(ServiceManager).Assembly;
            Type exportType = assembly.GetTypes().Single(t => t.Name == invoker.ClassName && t.Namespace == typeof(ServiceManager).Namespace + "." + ExportSuffix);
            MethodInfo exportMethod = exportType.GetMethods().Single(m => m.Name == invoker.MethodName && m.GetParameters().Length == invoker.Data.Length);

            string managerName = invoker.ClassName.Substring(0, invoker.ClassName.Length - ExportSuffix.Length);
            Type managerType = assembly.GetType(typeof(ServiceManager).Namespace + ".Manager." + managerName, throwOnError: true);
            object manager = typeof(SystemHelper).GetMethod(nameof(SystemHelper.GeHelper)).MakeGenericMethod(managerType).Invoke(SystemHelper.Instance.Value, null);
            MethodInfo managerMethod = managerType.GetMethod(invoker.MethodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object) }, null)
                ?? throw new MissingMethodException(managerType.FullName, invoker.MethodName);

            var argument = (IDictionary<string, object>)new ExpandoObject();
            System.Reflection.ParameterInfo[] parameters = exportMethod.GetParameters();
            for (int i = 0; i < parameters.Length; i++)
            {
                argument[parameters[i].Name] = parameters[i].Name == "timeOut" && Equals(invoker.Data[i], 0)
                    ? SystemHelper.Instance.Value.ApiOptions.Timeout
                    : invoker.Data[i];
            }

            Type resultType = exportMethod.ReturnType.GetGenericArguments()[0];
            MethodInfo run = typeof(ServiceManager).GetMethod(nameof(Run), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(resultType);
            return Task.FromResult(run.Invoke(null, new[] { manager, managerMethod, argument }));
        }

        private static async Task<T> Run<T>(object manager, MethodInfo managerMethod, object argument)
        {
            object result = await ((Task<object>)managerMethod.Invoke(manager, new[] { argument })).ConfigureAwait(false);
            if (result is string reply)
            {
                if (reply.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(reply);
                }

                if (reply.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(reply);
                }

                if (typeof(T).IsArray && reply.StartsWith("[", StringComparison.Ordinal))
                {
                    return JsonConvert.DeserializeObject<T>(reply);
                }
            }
            else if (typeof(T).IsArray && result is IEnumerable items)
            {
                object[] values = items.Cast<object>().ToArray();
                Array array = Array.CreateInstance(typeof(T).GetElementType(), values.Length);
                Array.Copy(values, array, values.Length);
                return (T)(object)array;
            }

            try
            {
                return (T)(dynamic)result;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException((string)result);
            }
        }
    }

    /// <summary>
    /// Where a test host records the export calls instead of running them (TestExecutor is null
    /// in a running client).
    /// </summary>
    public static class TestingSupport
    {
        public static ITestExecutor TestExecutor { get; set; }
    }

    /// <summary>
    /// Records an export call; the result stands for the call's task (a Task&lt;T&gt; of the export
    /// method's result type).
    /// </summary>
    public interface ITestExecutor
    {
        object RecordExecution(ServiceInvoker invoker);
    }
}
