/*
 * Exposes optimization-set and optimizer-variable operations to scripts by forwarding each call to
 * the OptimizationSetHelper returned by SystemHelper.Instance.Value.GeHelper. Every method follows
 * one pattern: it records its own name in the static DiagSupport.LastApiMethodMessage and logs it,
 * packs its arguments into an ExpandoObject whose property names match the parameter names, and
 * awaits the helper method of the same name. It then turns a string result beginning with
 * "$EXCEPTION" or "$TIMEOUT" into an InvalidOperationException or a TimeoutException. Bool methods
 * then convert the result to bool, and object methods return it unchanged. The only state the
 * methods share is that static diagnostic message.
 */
using System;
using SimCentral.Client.Test.API.ProxyService;
#pragma warning disable
namespace SimCentral.Client.Test.API.Export
{
    [global::System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
    public partial class OptimizationSetManagerExport : SimCentral.Scripting.Interface.IOptimizationSetManager, SimCentral.Scripting.Interface.IAutomationManager
    {
        /// <summary>
        /// Sends simulationName, optimizationSetName, optimizationSetDescription and apiOptions to
        /// the helper and reports its answer as a bool. A false from the helper is returned as
        /// false, not thrown.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CreateOptimizationSet(string simulationName, string optimizationSetName, string optimizationSetDescription, object apiOptions = null)
        {
            // Set before logging and before the helper call, so the static message still names
            // this method if the call fails. Any later call from any thread overwrites it, so it
            // holds only the most recently entered scripting method.
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: CreateOptimizationSet";
            // Logs exactly the text just stored, so the diagnostic log and LastApiMethodMessage
            // always agree on which method ran.
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            // Because contract is dynamic, the helper call below is bound at run time by method
            // name and argument. A misspelt or missing helper method therefore fails with a
            // RuntimeBinderException when called, not at build time.
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.optimizationSetName = optimizationSetName;
            contract.optimizationSetDescription = optimizationSetDescription;
            // Each assignment adds an Expando member under exactly this name, and the helper
            // receives the members under those keys. apiOptions is added even when it is null, so
            // the key is always present.
            contract.apiOptions = apiOptions;
            // Declared outside the try and set to null so that the catch filter can inspect it. If
            // the helper call itself throws, result__ stays null, the filter rejects the
            // exception, and it propagates unchanged.
            dynamic result__ = null;
            try
            {
                // GeHelper is asked for the helper on every call, and this class keeps no
                // reference to it. Awaiting a dynamic value needs the helper's return to be
                // awaitable at run time, and the awaited value is what gets checked.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().CreateOptimizationSet(contract);
                // Only string results get the prefix checks. A boxed bool goes straight to the
                // conversion below.
                if (result__ is string)
                {
                    // The match ignores case under the current culture, so "$exception ..." also
                    // matches. The whole string, prefix included, becomes the exception message.
                    // For example, "$EXCEPTION set not found" is thrown as an
                    // InvalidOperationException with that exact text.
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // A result such as "$TIMEOUT waiting" becomes a TimeoutException. Neither
                        // this nor the exception above is a RuntimeBinderException, so both pass
                        // the catch below untouched.
                        throw new TimeoutException(((string)result__));
                    }
                }
                // A dynamic explicit conversion. A boxed true or false unboxes. Any other string,
                // such as "set not found", fails with a RuntimeBinderException and reaches the
                // catch. A null or numeric result also fails, but it is not a string, so the
                // binder exception escapes as it is.
                return (bool)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                // The dynamic argument makes constructor selection happen at run time, and a
                // string picks the message overload. For the "set not found" result above, the
                // caller gets an InvalidOperationException whose message is "set not found".
                throw new System.InvalidOperationException(result__);
            }
        }

        /// <summary>
        /// Same flow as creation, but the contract carries only simulationName, optimizationSetName
        /// and apiOptions, because no description is needed to remove a set.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> DeleteOptimizationSet(string simulationName, string optimizationSetName, object apiOptions = null)
        {
            // The name stored here is the name of this method, so a failure while deleting is
            // reported as DeleteOptimizationSet, not as a preceding call.
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: DeleteOptimizationSet";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.optimizationSetName = optimizationSetName;
            contract.apiOptions = apiOptions;
            dynamic result__ = null;
            try
            {
                // Dispatches by name to the helper's DeleteOptimizationSet. Renaming either side
                // without the other breaks only at run time, through the dynamic binding.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().DeleteOptimizationSet(contract);
                if (result__ is string)
                {
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(((string)result__));
                    }
                }
                // The helper must answer with a bool or a prefixed string. Plain text becomes an
                // InvalidOperationException through the catch, and null surfaces as a
                // RuntimeBinderException.
                return (bool)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                throw new System.InvalidOperationException(result__);
            }
        }

        /// <summary>
        /// The contract holds only the source simulationName, optimizationSetName and apiOptions.
        /// No name for the copy is passed from this layer.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CopyOptimizationSet(string simulationName, string optimizationSetName, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: CopyOptimizationSet";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.optimizationSetName = optimizationSetName;
            contract.apiOptions = apiOptions;
            dynamic result__ = null;
            try
            {
                // Result handling matches the other bool methods, so a copy that the helper
                // reports as failed returns false instead of throwing.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().CopyOptimizationSet(contract);
                if (result__ is string)
                {
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(((string)result__));
                    }
                }
                // Only true or false from the helper reaches the caller as a normal return.
                return (bool)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                throw new System.InvalidOperationException(result__);
            }
        }

        /// <summary>
        /// Returns object rather than bool, and the contract carries only simulationName and
        /// apiOptions, because the list is scoped to one simulation.
        /// </summary>
        public async System.Threading.Tasks.Task<object> GetOptimizationSetList(string simulationName, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetOptimizationSetList";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.apiOptions = apiOptions;
            dynamic result__ = null;
            try
            {
                // Whatever the helper yields is passed through without being shaped or copied
                // here.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().GetOptimizationSetList(contract);
                if (result__ is string)
                {
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(((string)result__));
                    }
                }
                // Casting to object cannot fail. A string without either prefix is therefore
                // returned to the caller as an ordinary result rather than raised, unlike in the
                // bool methods.
                return (object)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                throw new System.InvalidOperationException(result__);
            }
        }

        /// <summary>
        /// Looks up one set by simulationName and optimizationSetName. The returned object's shape
        /// is defined entirely by the helper, because it is passed back unconverted.
        /// </summary>
        public async System.Threading.Tasks.Task<object> GetOptimizationSet(string simulationName, string optimizationSetName, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetOptimizationSet";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.optimizationSetName = optimizationSetName;
            contract.apiOptions = apiOptions;
            dynamic result__ = null;
            try
            {
                // A "$TIMEOUT" reply to this lookup still becomes a TimeoutException before the
                // pass-through return.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().GetOptimizationSet(contract);
                if (result__ is string)
                {
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(((string)result__));
                    }
                }
                // A non-prefixed string, null, or any other object is returned as it is.
                return (object)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                throw new System.InvalidOperationException(result__);
            }
        }

        /// <summary>
        /// Sends five string fields plus apiOptions. Description, goal and function are forwarded
        /// as given, and null values included still create their keys, so the helper always sees
        /// all six members.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> UpdateOptimizationSet(string simulationName, string optimizationSetName, string optimizationSetDescription, string optimizationSetGoal, string optimizationSetFunction, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: UpdateOptimizationSet";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.optimizationSetName = optimizationSetName;
            contract.optimizationSetDescription = optimizationSetDescription;
            contract.optimizationSetGoal = optimizationSetGoal;
            contract.optimizationSetFunction = optimizationSetFunction;
            contract.apiOptions = apiOptions;
            dynamic result__ = null;
            try
            {
                // The outcome is a bool, converted under the same rules as the other bool methods.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().UpdateOptimizationSet(contract);
                if (result__ is string)
                {
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(((string)result__));
                    }
                }
                // A plain-text helper reply here ends up as an InvalidOperationException through
                // the catch below.
                return (bool)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                throw new System.InvalidOperationException(result__);
            }
        }

        /// <summary>
        /// Reads the variables of one optimization set. The contract is identical to the one used
        /// by GetOptimizationSet and DeleteOptimizationSet.
        /// </summary>
        public async System.Threading.Tasks.Task<object> GetOptimizerVariables(string simulationName, string optimizationSetName, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetOptimizerVariables";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.optimizationSetName = optimizationSetName;
            contract.apiOptions = apiOptions;
            dynamic result__ = null;
            try
            {
                // The result is returned without conversion, so any structure comes from the
                // helper.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().GetOptimizerVariables(contract);
                if (result__ is string)
                {
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(((string)result__));
                    }
                }
                // Error strings are raised only when they carry one of the two prefixes. Other
                // text is returned as data.
                return (object)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                throw new System.InvalidOperationException(result__);
            }
        }

        /// <summary>
        /// Builds the same contract as GetOptimizerVariables. Only the helper method invoked
        /// differs, and that is the sole thing that distinguishes the two calls.
        /// </summary>
        public async System.Threading.Tasks.Task<object> GetOptimizerVariablesWithReferenceObjectData(string simulationName, string optimizationSetName, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetOptimizerVariablesWithReferenceObjectData";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.optimizationSetName = optimizationSetName;
            contract.apiOptions = apiOptions;
            dynamic result__ = null;
            try
            {
                // The helper method name in this dynamic call is what selects the variant, so it
                // must exist on the helper under exactly this name.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().GetOptimizerVariablesWithReferenceObjectData(contract);
                if (result__ is string)
                {
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(((string)result__));
                    }
                }
                // Passed back as an object with no conversion, like the plain variable query.
                return (object)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                throw new System.InvalidOperationException(result__);
            }
        }

        /// <summary>
        /// Forwards the variable argument as a single string, with no parsing or validation here.
        /// Its format is whatever the helper accepts.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CreateOptimizerVariables(string simulationName, string optimizationSetName, string variable, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: CreateOptimizerVariables";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.optimizationSetName = optimizationSetName;
            // Stored under the key "variable", which is the same key UpdateOptimizerVariableName
            // uses for its new value.
            contract.variable = variable;
            contract.apiOptions = apiOptions;
            dynamic result__ = null;
            try
            {
                // Dynamic dispatch to the helper's CreateOptimizerVariables, with results checked
                // by prefix.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().CreateOptimizerVariables(contract);
                if (result__ is string)
                {
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(((string)result__));
                    }
                }
                // A true from the helper is the only success signal the caller gets.
                return (bool)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                throw new System.InvalidOperationException(result__);
            }
        }

        /// <summary>
        /// Carries both optimizationVariableName and variable as separate keys. This layer neither
        /// compares them nor checks whether the named variable exists.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> UpdateOptimizerVariableName(string simulationName, string optimizationSetName, string optimizationVariableName, string variable, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: UpdateOptimizerVariableName";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.optimizationSetName = optimizationSetName;
            contract.optimizationVariableName = optimizationVariableName;
            contract.variable = variable;
            contract.apiOptions = apiOptions;
            dynamic result__ = null;
            try
            {
                // Dispatched dynamically like the other calls, so the helper must expose
                // UpdateOptimizerVariableName.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().UpdateOptimizerVariableName(contract);
                if (result__ is string)
                {
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(((string)result__));
                    }
                }
                // Converted to bool. Any unprefixed text from the helper is raised as its message.
                return (bool)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                throw new System.InvalidOperationException(result__);
            }
        }

        /// <summary>
        /// Toggles one variable through the isActive flag. The bool is boxed into the Expando
        /// member, and the helper receives it under "isActive".
        /// </summary>
        public async System.Threading.Tasks.Task<bool> UpdateOptimizerVariableActiveState(string simulationName, string optimizationSetName, string optimizationVariableName, bool isActive, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: UpdateOptimizerVariableActiveState";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.optimizationSetName = optimizationSetName;
            contract.optimizationVariableName = optimizationVariableName;
            // The flag is sent whether it is true or false, so the helper always receives an
            // explicit state.
            contract.isActive = isActive;
            contract.apiOptions = apiOptions;
            dynamic result__ = null;
            try
            {
                // The result flows through the same prefix checks before the bool conversion.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().UpdateOptimizerVariableActiveState(contract);
                if (result__ is string)
                {
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(((string)result__));
                    }
                }
                // The returned bool is the helper's own answer, which may be false even when no
                // exception occurred.
                return (bool)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                throw new System.InvalidOperationException(result__);
            }
        }

        /// <summary>
        /// lowerBound and upperBound are typed object and forwarded untouched. No numeric
        /// conversion, null check or lower-not-above-upper check happens in this layer.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> UpdateOptimizerVariableBounds(string simulationName, string optimizationSetName, string optimizationVariableName, object lowerBound, object upperBound, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: UpdateOptimizerVariableBounds";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.optimizationSetName = optimizationSetName;
            contract.optimizationVariableName = optimizationVariableName;
            contract.lowerBound = lowerBound;
            // Both bounds are always written, so null leaves a bound key present with a null
            // value.
            contract.upperBound = upperBound;
            contract.apiOptions = apiOptions;
            dynamic result__ = null;
            try
            {
                // Bound validation, if any, is left to the helper, and its rejection arrives as
                // false or as a prefixed string.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().UpdateOptimizerVariableBounds(contract);
                if (result__ is string)
                {
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(((string)result__));
                    }
                }
                // Same conversion as the other bool methods.
                return (bool)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                throw new System.InvalidOperationException(result__);
            }
        }

        /// <summary>
        /// Identifies the variable to delete by simulationName, optimizationSetName and
        /// optimizationVariableName, plus apiOptions.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> DeleteOptimizerVariable(string simulationName, string optimizationSetName, string optimizationVariableName, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: DeleteOptimizerVariable";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.optimizationSetName = optimizationSetName;
            contract.optimizationVariableName = optimizationVariableName;
            contract.apiOptions = apiOptions;
            dynamic result__ = null;
            try
            {
                // Sent to the helper's DeleteOptimizerVariable with no existence check here.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().DeleteOptimizerVariable(contract);
                if (result__ is string)
                {
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(((string)result__));
                    }
                }
                // Returns the helper's bool. A missing variable shows up only as the helper
                // chooses to report it.
                return (bool)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                throw new System.InvalidOperationException(result__);
            }
        }

        /// <summary>
        /// Starts an optimization for one set and completes when the awaited helper result arrives.
        /// A "$TIMEOUT" reply surfaces as a TimeoutException rather than a false return.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> RunOptimization(string simulationName, string optimizationSetName, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: RunOptimization";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.optimizationSetName = optimizationSetName;
            contract.apiOptions = apiOptions;
            dynamic result__ = null;
            try
            {
                // The await is the only waiting done in this class, and no timeout of its own is
                // applied here.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().RunOptimization(contract);
                if (result__ is string)
                {
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(((string)result__));
                    }
                }
                // True or false from the helper is returned directly.
                return (bool)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                throw new System.InvalidOperationException(result__);
            }
        }

        /// <summary>
        /// Takes the same contract as RunOptimization, so both address a run by the same simulation
        /// and set names.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> StopOptimization(string simulationName, string optimizationSetName, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: StopOptimization";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic contract = new System.Dynamic.ExpandoObject();
            contract.simulationName = simulationName;
            contract.optimizationSetName = optimizationSetName;
            contract.apiOptions = apiOptions;
            dynamic result__ = null;
            try
            {
                // Any prefixed error or timeout text from the helper is raised before the bool
                // conversion.
                result__ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().StopOptimization(contract);
                if (result__ is string)
                {
                    if (((string)result__).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(((string)result__));
                    }
                    else if (((string)result__).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(((string)result__));
                    }
                }
                // A non-string, non-bool result fails this conversion with a
                // RuntimeBinderException that the filter does not catch.
                return (bool)result__;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result__ is string)
            {
                // Raised only for string results that are neither prefixed nor convertible, with
                // the helper's text as the message.
                throw new System.InvalidOperationException(result__);
            }
        }

    }
}
#pragma warning restore
