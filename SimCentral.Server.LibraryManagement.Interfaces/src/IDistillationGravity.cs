using System.Xml.Serialization;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Gravity value of a distillation row, with a separate value for display.
    /// </summary>
    public interface IDistillationGravity : IDistillation
    {
        /// <summary>
        /// Gravity Value 
        /// </summary>
        double? Gravity { get; set; }
        /// <summary>
        /// Gravity Value for Display
        /// </summary>
        double? DisplayGravity { get; }
    }
}
