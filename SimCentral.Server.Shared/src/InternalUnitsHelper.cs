#nullable disable

using Ixvoto.Utilities;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// Gets the standard UoM Builtins for the SimCentral Platform
    /// </summary>
    public class InternalUnitsHelper : IInternalUnitsHelper
    {
        /// <summary>
        /// Gets the default units for the specified class of units
        /// </summary>
        /// <param name="uomClass">The unit class.</param>
        /// <returns>
        /// The internal units.
        /// </returns>
        public string GetInternalUnits(string uomClass)
        {
            // Passes the unit class straight through; all lookup and null handling happen in
            // SystemVariableTypes.
            return SystemVariableTypes.GetInternalUnits(uomClass);
        }
    }
}
