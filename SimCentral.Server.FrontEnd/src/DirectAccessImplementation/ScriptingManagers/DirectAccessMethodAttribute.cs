/*
 * Marks handler methods and turns them, by reflection, into name-keyed tables of callables for the
 * direct access managers. Discover builds the table for simulation handlers (session, request,
 * simulation, token). DiscoverLibrary builds the table for library handlers (session, request,
 * library, simulation manager, token). Both check the return and parameter types and throw on the
 * first mismatch. Each entry pairs the attribute, whose flags a manager reads before calling, with
 * the callable.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class DirectAccessMethodAttribute : Attribute, IDirectAccessMethodDefinition
    {
        public enum UndoRedoWorkFlow
        {
            DoNothing,
            TrackAndCommit,
            ClearStack
        }

        public DirectAccessMethodAttribute(bool stopIntegrating, UndoRedoWorkFlow undoRedo)
        {
            this.StopIntegrating = stopIntegrating;
            this.UndoRedo = undoRedo;
        }

        /// <summary>
        /// LibraryBasedDirectAccessManager reads this and, when it is true, calls
        /// library.StopIntegrating before running the handler.
        /// </summary>
        public bool StopIntegrating { get; }
        public UndoRedoWorkFlow UndoRedo { get; }

        /// <summary>
        /// Builds the simulation table. GetMethods returns only public methods, static and
        /// instance, inherited ones included, so a non-public attributed method is never found.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantSuppressNullableWarningExpression")]
        public static IReadOnlyDictionary<string, (IDirectAccessMethodDefinition, Func<ISimSessionInternal, Request, ISimulation, CancellationToken, Task<DirectAccessMethodReturnValue>>)> Discover(object obj)
        {
            var retVal = new Dictionary<string, (IDirectAccessMethodDefinition, Func<ISimSessionInternal, Request, ISimulation, CancellationToken, Task<DirectAccessMethodReturnValue>>)>();
            var methods = obj.GetType().GetMethods();
            foreach (var method in methods)
            {
                // AllowMultiple is false, so a method carries at most one of these attributes.
                var attribute = method.GetCustomAttributes(true).OfType<DirectAccessMethodAttribute>().FirstOrDefault();
                if (attribute != null)
                {
                    // Verify runs before the count check and indexes parameters 0 and 1, so a
                    // method with fewer than two parameters throws IndexOutOfRangeException there.
                    Verify(method);
                    if (method.GetParameters().Length != 4)
                    {
                        throw new InvalidOperationException("Method should have 4 parameters");
                    }

                    if (method.GetParameters()[2].ParameterType != typeof(ISimulation))
                    {
                        throw new ArgumentException("Should be ISimulation type", "simulation");
                    }

                    if (method.GetParameters()[3].ParameterType != typeof(CancellationToken))
                    {
                        throw new ArgumentException("Should be CancellationToken type", "cancellationToken");

                    }

                    // Overloads share one key and the last one seen wins. Bound as a delegate, not
                    // invoked through reflection, so a handler's exception arrives as it was thrown
                    // (not wrapped in TargetInvocationException), as an async handler's does.
                    retVal[method.Name] = (attribute, (Func<ISimSessionInternal, Request, ISimulation, CancellationToken, Task<DirectAccessMethodReturnValue>>)method.CreateDelegate(typeof(Func<ISimSessionInternal, Request, ISimulation, CancellationToken, Task<DirectAccessMethodReturnValue>>), method.IsStatic ? null : obj));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Applies the same checks to five-parameter library handlers, and again the last overload
        /// seen wins. Each entry wraps MethodInfo.Invoke in a lambda instead of binding a delegate,
        /// so an exception thrown synchronously by a handler arrives wrapped in
        /// TargetInvocationException. obj is passed even for static methods, and Invoke ignores it
        /// for them.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantSuppressNullableWarningExpression")]
        public static IReadOnlyDictionary<string, (IDirectAccessMethodDefinition, Func<ISimSessionInternal, Request, ILibrary, ISimulationManager, CancellationToken, Task<DirectAccessMethodReturnValue>>)> DiscoverLibrary(object obj)
        {
            var retVal = new Dictionary<string, (IDirectAccessMethodDefinition, Func<ISimSessionInternal, Request, ILibrary, ISimulationManager, CancellationToken, Task<DirectAccessMethodReturnValue>>)>();
            var methods = obj.GetType().GetMethods();
            foreach (var method in methods)
            {
                var attribute = method.GetCustomAttributes(true).OfType<DirectAccessMethodAttribute>().FirstOrDefault();
                if (attribute != null)
                {
                    Verify(method);
                    if (method.GetParameters().Length != 5)
                    {
                        throw new InvalidOperationException("Method should have 5 parameters");
                    }

                    if (method.GetParameters()[2].ParameterType != typeof(ILibrary))
                    {
                        throw new ArgumentException("Should be ILibrary type", nameof(ILibrary));
                    }

                    if (method.GetParameters()[3].ParameterType != typeof(ISimulationManager))
                    {
                        throw new ArgumentException("Should be ISimulationManager type", nameof(SimulationManager));
                    }

                    if (method.GetParameters()[4].ParameterType != typeof(CancellationToken))
                    {
                        throw new ArgumentException("Should be CancellationToken type", "cancellationToken");
                    }

                    retVal[method.Name] = (attribute, (session, r, l, simulationManager, ct) => (Task<DirectAccessMethodReturnValue>)method.Invoke(obj, new object[] { session, r, l, simulationManager, ct }));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Holds the checks both tables share: the return type must be exactly
        /// Task&lt;DirectAccessMethodReturnValue&gt;, and the first two parameters must be exactly
        /// ISimSessionInternal and Request. The comparisons are exact, so a derived or otherwise
        /// compatible type is rejected.
        /// </summary>
        private static void Verify(MethodInfo method)
        {
            if (method.ReturnType != typeof(Task<DirectAccessMethodReturnValue>))
            {
                throw new InvalidOperationException("Method Return type should be Task<DirectAccessMethodReturnValue>");
            }

            if (method.GetParameters()[0].ParameterType != typeof(ISimSessionInternal))
            {
                throw new ArgumentException("Should be ISimSessionInternal type", "simSession");
            }

            if (method.GetParameters()[1].ParameterType != typeof(Request))
            {
                throw new ArgumentException("Should be Request type", "request");
            }
        }
    }
}
