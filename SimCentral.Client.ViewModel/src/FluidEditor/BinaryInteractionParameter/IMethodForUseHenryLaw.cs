using System.Collections.Generic;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.ViewModel.FluidEditor.BinaryInteractionParameter
{
    /// <summary>
    /// Defines the functionality for wrapper class on which thermal method
    /// controlling the unusable rows on unchecking use henry law radio button
    /// </summary>
    public interface IMethodForUseHenryLaw
    {
        /// <summary>
        /// Gets the invalid rows for the methods
        /// </summary>
        /// <param name="bipRowFluidComponentNamesCombination">BI Parameters row combination of fluid names</param>
        /// <param name="fluidComponents">Fluid components</param>
        /// <returns>BIP row combination of list to be removed</returns>
        IList<string> GetInvalidBipRows(IList<string> bipRowFluidComponentNamesCombination, SimObjectCollection<IFluidComponent> fluidComponents);
    }
}
