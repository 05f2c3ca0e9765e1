/*
 * A distillation point carrying a temperature, nullable so a point can exist without one.
 */
using System.Xml.Serialization;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface IDistillationTemperature: IDistillation
    {
        /// <summary>
        /// Distillation Temperature 
        /// </summary>
        double? Temperature { get; set; }
    }
}
