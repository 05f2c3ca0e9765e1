/*
 * A distillation point carrying a molecular weight, nullable so a point can exist without one.
 */
using System.Xml.Serialization;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface IDistillationMolecularWeight : IDistillation
    {
        /// <summary>
        /// MolecularWeight value
        /// </summary>
        double? MolecularWeight { get; set; }
    }
}
