/*
 * Holds the case studies and edits them by id: it adds and deletes studies, updates them from a
 * PropertyCollection, and adds or removes variable parameter data within one study. It also
 * applies renames across all studies and reports whether any study is running.
 */
using System.Collections.ObjectModel;

using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface ICaseStudyManager : ISimObject
    {
        Collection<ICaseStudy> CaseStudies { get; }

        void Add();

        void Delete(long Id);

        void Update(long caseStudyId, PropertyCollection propertyCollection);

        void AddCaseStudyVariableParameterData(long caseStudyId, string variableKey);

        void DeleteCaseStudyVariableParameterData(long caseStudyId, long variableParameterDataId);
        ICaseSamplingFactory SamplingFactory { get; }
        /// <summary>
        /// This overload targets one variable parameter inside the study rather than the study
        /// itself.
        /// </summary>
        void Update(long caseStudyId, long variableParameterDataId, PropertyCollection propertyCollection);

        void UpdateCaseStudiesOnModelRename(string oldName, string newName);

        void ParseCaseStudies();

        bool IsAnyCaseStudyRunning();
        void UpdateOnSimRename();
    }
}
