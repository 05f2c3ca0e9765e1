/*
 * Reports the stale variable references of an open simulation to a script caller. The manager
 * receives the client data model through its importing constructor. CheckVariableReferences reads
 * a simulation name, a list of names to exclude and a timeout from a dynamic input, then wraps the
 * lookup in a delegate that Waiter.ExecuteTask runs with that timeout. The delegate finds the
 * simulation by name, drops the excluded references, keeps the stale ones and returns them as an
 * array of VariableReferences records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Test.API.Manager
{
    using JetBrains.Annotations;

    [ExportManager("VariableReference", "")]
    public class VariableReferenceManager : IHelper
    {
        /// <summary>
        /// Source of the open simulations searched on each call; it is set once in the constructor
        /// and cannot be null afterwards.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        [ImportingConstructor]
        internal VariableReferenceManager([NotNull] IClientDataModel clientDataModel)
        {
            // A null model is rejected here, so the delegate can use the field without checking it
            // again.
            if (null == clientDataModel)
            {
                throw new ArgumentNullException(nameof(clientDataModel));
            }
                
            this.clientDataModel = clientDataModel;
        }

        [ExportMethod("Check the validity of the existing variable references in a simulation and return a list of the " +
            "invalid variable references.")]
        [MethodParameter("simulation: string", "The simulation name.")]
        [MethodParameter("variableReferences: string[]", "The names of any variable references that you want to exclude " +
            "from the validity check.")]
        [MethodParameter("timeOut: number", " The timeout for the operation to complete.")]
        [MethodReturn("{name:string, isStale:boolean, isError:boolean, serverValue:number}[]", "Returns a list of " +
            "invalid variable references.")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example 1
    simName = ""U7Poly""
    sm.OpenSimulation(simName).Result
    excludeList = [""MTBE_PRODUCT.F"", ""MTBE_PRODUCT.T"", ""MTBE_PRODUCT.z[MTBE]""]
    refList = vrm.CheckVariableReferences(simName, excludeList).Result
    print(""There are "" + str(len(refList)) + "" invalid variable references in the "" + simName + "" simulation."")


    #Example 2
    simName = ""U7Poly""
    sm.OpenSimulation(simName).Result
    excludeList = [""""]
    refList = vrm.CheckVariableReferences(simName, excludeList, 10000).Result
    print(""There are "" + str(len(refList)) + "" invalid variable references in the "" + simName + "" simulation."")
</code>
<code lang=""cs"">
    //Example 1
    var simName = ""U7Poly"";
    await sm.OpenSimulation(simName);
    string[] excludeList = {""MTBE_PRODUCT.F"", ""MTBE_PRODUCT.T"", ""MTBE_PRODUCT.z[MTBE]""};
    var refList = await vrm.CheckVariableReferences(simName, excludeList);
    Console.WriteLine($""There are {refList.Length} invalid variable references in the {simName} simulation."");


    //Example 2
    var simName = ""U7Poly CustomLib"";
    await sm.OpenSimulation(simName);
    string[] excludeList = { """" };
    var refList = await vrm.CheckVariableReferences(simName, excludeList, 10000);
    Console.WriteLine($""There are {refList.Length} invalid variable references in the {simName} simulation."");
</code>
<para>
    Example 1 checks the <i>U7Poly</i> simulation for invalid variable references and then prints the number. It excludes a set of 
    MTBE_PRODUCT variable references from the check.
</para>
<para>
    Example 2 checks the <i>U7Poly CustomLib</i> simulation for invalid variable references and then prints the number. It includes all
    variable references in the check. It also sets the timeout for checking the variable references to 10 seconds instead of using the 
    default timeout.
</para>
        ")]
        public async Task<object> CheckVariableReferences(dynamic input)
        {
            var simName = (string)input.simulation;
            object[] variableReferencesToExclude = (object[])input.variableReferences;
            // timeOut must be present on the input; it goes unchanged to Waiter.ExecuteTask.
            int timeOut = (int)input.timeOut;
            // Filled only inside the delegate, which returns its contents as an array.
            var invalidVariableReferences = new List<object>();

            Func<object> action = () =>
                {
                    // The name match ignores case, so "u7poly" finds "U7Poly"; if several open
                    // simulations share a name, the first one wins.
                    var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simName, StringComparison.OrdinalIgnoreCase));
                    if (null == sim)
                    {
                        throw new ArgumentException("simulation doesn't exists", nameof(simName));
                    }

                    var invalidVariableRefernce = sim.MainFlowsheet.GetVariableReferences();
                    var variableRefernceToNotVerify = new List<IVariableReference>();
                    // Each excluded entry is turned into a string and compared with PlacableName,
                    // ignoring case. An entry that matches no name removes nothing, and one entry
                    // can match several references.
                    foreach (var item in variableReferencesToExclude)
                    {
                        variableRefernceToNotVerify.AddRange(
                            invalidVariableRefernce.Where(d => d.PlacableName.Equals(item.ToString(), StringComparison.OrdinalIgnoreCase)));
                    }

                    // Except compares with default equality and also drops repeats from the
                    // source, so duplicates in the exclusion list do no harm. Only stale
                    // references are reported; IsError and ServerValue are copied into the result
                    // but do not select it. For example, five references with two excluded and one
                    // of the remaining three stale give a one-element array.
                    IEnumerable<IVariableReference> refList = invalidVariableRefernce.Except(variableRefernceToNotVerify)
                        .Where(d => d.IsStale);

                    foreach (var c in refList)
                    {
                        invalidVariableReferences.Add(
                            new ExternalType.VariableReferences
                                {
                                    name = c.PlacableName, 
                                    isStale = c.IsStale, 
                                    isError = c.IsError, 
                                    serverValue = c.ServerValue
                                });
                    }

                    return invalidVariableReferences.ToArray();
                };

            // The lookup runs through Waiter with the caller's timeout and the given message. Its
            // array, or whatever Waiter returns in its place, becomes the method's result.
            object result = await Waiter.ExecuteTask(action, timeOut, "Is anything wrong with the server ?");

            return result;
        }
    }
}
