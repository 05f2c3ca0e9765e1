using Newtonsoft.Json.Linq;
using SimCentral.Client.SimEditor.ViewModel;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Contains Plot Properties and Methods.
    /// </summary>
    internal interface ISimPlotViewModel : ISimGraphicalObjectViewModel
    {
        /// <summary>
        /// Adds variable to the plot with new plot line.
        /// </summary>
        /// <param name="variableFullName">Full name of the variable.</param>
        void AddVariable(string variableFullName);

        /// <summary>
        /// Indicates if adding new vector is allowed.
        /// </summary>
        bool CanAddVector { get; }
    }
}
