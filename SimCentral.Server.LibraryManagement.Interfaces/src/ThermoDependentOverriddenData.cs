using System.Linq;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Base class for OverriddenModel and OverriddenMixture for the following scenario.
    /// Even in the Override configuration screens we should prevent the user from overriding an object
    /// once referenced by one of the dependencies, otherwise they spend more time configuring only to discard the 
    /// changes at the end when they try to save.
    /// </summary>
    public abstract class ThermoDependentOverriddenData
    {
        /// <summary>
        /// Gets or sets the component name.
        /// </summary>
        public string CompName { get; set; }
        /// <summary>
        /// Readiness of the overridden data.
        /// </summary>
        public abstract bool IsReady { get; }

        /// <summary>
        /// Base constructor
        /// </summary>
        protected ThermoDependentOverriddenData(string compName)
        {
            // The component name is checked before it is stored, so a derived object never starts
            // out with a null CompName, although the public setter can still assign one later.
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(compName, "compName");
            CompName = compName;
        }
    }
}
