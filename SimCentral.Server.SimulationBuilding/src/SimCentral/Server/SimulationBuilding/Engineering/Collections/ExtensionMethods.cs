using System.Linq;

using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Engineering.Collections
{
    public static class ExtensionMethods
    {
        public static void SetSequenceInCollection(this ISimObject @this, System.Collections.Generic.IEnumerable<ISimObject> collection)
        {
            collection.ThrowIfNullArgument("simObject");

            // Special rule for empty list
            //
            int max = collection.Select(item => item.SequenceId).DefaultIfEmpty(0).Max();

            // Don't overwrite existing sequence id !  For e.g.:
            // When ComObjectCondition is created by a ProcessMachine, 
            // the ComObjectCondition will get the SequenceId from the original template 
            // If there is anything reassigned here, it is wrong.
            //
            if (@this.SequenceId == 0)
                @this.SequenceId = max + 1;
        }
    }
}
