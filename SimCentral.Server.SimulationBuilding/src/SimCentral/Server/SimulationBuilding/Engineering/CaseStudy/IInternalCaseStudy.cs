/*
 * Internal case study contract that combines the public case study, sim object and error report
 * interfaces, and adds two registration hooks for newly created data.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.CaseStudy
{
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Repository;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Errors;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public interface IInternalCaseStudy : ICaseStudy, ISimObject, IErrorReport
    {
        /// <summary>
        /// Receives variable or parameter data that was just created for the study.
        /// </summary>
        void AddCreatedVariableParameter(ICaseStudyVariableParameterData newlyCreatedVariable);

        void AddCreatedSampleCase(ICaseStudySampleData SampleData);
    }
}
