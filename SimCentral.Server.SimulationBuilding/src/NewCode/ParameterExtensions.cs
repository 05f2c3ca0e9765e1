/*
 * Builds a parameter's dotted full name by prefixing its owner's submodel full name, or a
 * caller-given owner name.
 */
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    public static class ParameterExtensions
    {
        public static string GetFullName(this IParameterInstance paramInstance, string modelReferenceOwnerName = null)
        {
            string fullName = paramInstance.Name;
            if (paramInstance.Owner != null)
            {
                var ownerModelFullName = modelReferenceOwnerName ?? ((ModelKernel)paramInstance.Owner).GetSubmodelFullName();
                // An empty or null owner name keeps the bare name; owner "Pump1" with "Speed"
                // gives "Pump1.Speed".
                if (!string.IsNullOrEmpty(ownerModelFullName))
                    fullName = string.Join(".", new[] { ownerModelFullName, fullName });
            }

            return fullName;
        }
    }
}
