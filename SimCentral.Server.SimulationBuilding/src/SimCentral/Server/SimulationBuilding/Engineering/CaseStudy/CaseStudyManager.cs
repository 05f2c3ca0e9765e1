/*
 * Keeps the case studies of one simulation and applies edits that arrive as property collections
 * addressed by object id. When a lookup by id misses, the add, delete or update does nothing; the
 * case-study Update also logs the miss. Most edits end by bumping Revision on the object that
 * changed. Edits to a case study's setup call UpdateConfigurationChangedState or ResetToNeverRun,
 * while plot-only edits call GeneratePlotData instead. A Run request waits on the run task before
 * it returns, and a Stop request is passed on only while the study is Running.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Tasks;
using IConfig = SimCentral.Server.IConfig.NuGet;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using static SimCentral.Server.Shared.SimObject;

namespace SimCentral.Server.SimulationBuilding.Engineering.CaseStudy
{
    /// <summary>
    /// This class manages calling the solver to solve the <see cref="CaseStudy"/>.
    /// </summary>
    public class CaseStudyManager : SimObject, ICaseStudyManager
    {
        /// <summary>
        /// Backing list behind CaseStudies; names made by Add are checked against it for
        /// uniqueness, and lookups, deletes and rename checks all use it.
        /// </summary>
        private readonly Collection<ICaseStudy> caseStudies = new Collection<ICaseStudy>();

        /// <summary>
        /// The same object is passed to the base class as owner; it is kept typed as ISimulation
        /// for logging, rename checks and key lookups.
        /// </summary>
        private readonly ISimulation simulation;

        public CaseStudyManager(ISimulation owner, ICaseSamplingFactory caseSamplingFactory)
            : base(owner, "CaseStudyManager", ItemTypes.CaseStudyManager)
        {
            SamplingFactory = caseSamplingFactory;
            simulation = owner;
        }

        public Collection<ICaseStudy> CaseStudies => this.caseStudies;

        public ICaseSamplingFactory SamplingFactory { get; }

        public ICaseStudy LastRunCaseStudy { get; private set; }

        /// <summary>
        /// Copying this manager is not supported, so any call throws.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            throw new NotSupportedException();
        }

        public void Add()
        {
            // The name starts from CaseStudy and is made unique against the names already in
            // caseStudies.
            var caseStudy = new SimCentral.Server.SimulationBuilding.Engineering.CaseStudy.CaseStudy(this, this.GetUniqueNameBasedOnName(this.caseStudies, "CaseStudy"));
            SimManager.LogUserCommand(this.simulation, "add case study " + caseStudy.Name);
            // Revision is bumped on the manager, since the set of case studies changed.
            this.Revision++;
        }

        public void AddCaseStudyVariableParameterData(long caseStudyId, string primaryKey)
        {
            var caseStudy = this.CaseStudies.FirstOrDefault(s => s.ObjectId == caseStudyId);
            if (caseStudy == null)
            {
                return;
            }
            caseStudy.AddVariableParameterData(primaryKey);
            // This runs after the parameter is added, so the configuration state is worked out
            // with the new parameter included.
            caseStudy.UpdateConfigurationChangedState();
            caseStudy.Revision++;
        }

        public void Delete(long Id)
        {
            var caseStudy = this.CaseStudies.FirstOrDefault(s => s.ObjectId == Id);
            if(caseStudy != null)
            {
                SimManager.LogUserCommand(this.simulation, "delete case study " + caseStudy.Name);
                this.CaseStudies.Remove(caseStudy);
                this.Revision++;
            }
        }

        public void DeleteCaseStudyVariableParameterData(long caseStudyId, long variableParameterDataId)
        {
            var caseStudy = this.CaseStudies.FirstOrDefault(s => s.ObjectId == caseStudyId);
            if (caseStudy == null)
            {
                return;
            }

            var caseStudyVariableParameterData = caseStudy.VariableParameters.FirstOrDefault(c => c.ObjectId == variableParameterDataId);
            if (caseStudyVariableParameterData == null)
            {
                return;
            }
            caseStudy.RemoveVariableParameterData(caseStudyVariableParameterData);
            // ParseCaseStudies runs ValidateAndSetDataError on the parameters of every case study,
            // not only the one that lost a parameter.
            ParseCaseStudies();
            caseStudy.Revision++;
        }

        /// <summary>
        /// UpdateCaseStudy applies properties one at a time in collection order and ignores names
        /// it does not know. An exception partway through leaves the earlier properties applied and
        /// skips the Revision bump.
        /// </summary>
        public void Update(long caseStudyId, IConfig.NuGet.ASB.Entities.V1.Data.PropertyCollection propertyCollection)
        {
            var caseStudy = this.caseStudies.FirstOrDefault(s => s.ObjectId == caseStudyId);
            if(caseStudy == null)
            {
                LogUtilities.LogInfo("case study not found with id = {0}", caseStudyId);
                return;
            }
            UpdateCaseStudy(propertyCollection, caseStudy);
            caseStudy.Revision++;
        }
        private void UpdateCaseStudy(IConfig.NuGet.ASB.Entities.V1.Data.PropertyCollection propertyCollection, ICaseStudy caseStudy)
        {
            foreach (var property in propertyCollection)
            {
                switch (property.Name)
                {
                    case "Name":
                        UpdateCaseStudyName(caseStudy, property);
                        break;
                    case "Description":
                        caseStudy.Description = property.Value.GetString();
                        break;
                    case "Snapshot":
                        caseStudy.Snapshot = property.Value.GetString();
                        break;
                    case "RunState":
                        UpdateCaseStudyRunState(caseStudy, property);
                        break;
                    case "ChartTitle":
                        caseStudy.ChartTitle = property.Value.GetString();
                        break;
                    case "AxisScalingMode":
                        caseStudy.AxisScalingMode = property.Value.GetString();
                        // Only the plot data is rebuilt here; as with Description, Snapshot and
                        // ChartTitle, no configuration change is recorded.
                        caseStudy.GeneratePlotData();
                        break;
                }
            }
        }

        private void UpdateCaseStudyRunState(ICaseStudy caseStudy, IConfig.NuGet.ASB.Entities.V1.Data.Property property)
        {
            // Enum.Parse is case-sensitive and throws on a name that is not a CaseStudyRunState
            // member; parsed states other than Run and Stopped fall through the switch and do
            // nothing.
            var runState = (CaseStudyRunState)Enum.Parse(typeof(CaseStudyRunState), property.Value.GetString());
            switch (runState)
            {
                case CaseStudyRunState.Run:

                    // This is set before the run starts, so LastRunCaseStudy points at this study
                    // even if the run later fails.
                    this.LastRunCaseStudy = caseStudy;
                    SimManager.LogUserCommand(this.simulation, "run case study " + caseStudy.Name);

                    // make sure we wait until the case study run finishes before continuing
                    TaskHelper.WaitMax(caseStudy.Run(), -2, 600000);
                    break;
                case CaseStudyRunState.Stopped:
                    // A stop on a study that is not Running only logs a warning and does not call
                    // RequestStop.
                    if (caseStudy.RunState == CaseStudyRunState.Running)
                    {
                        SimManager.LogUserCommand(this.simulation, "stop case study " + caseStudy.Name);
                        caseStudy.RequestStop();
                    }
                    else
                    {
                        LogUtilities.LogWarning("Stop was requested for {0} but it is not running", caseStudy.Name);
                    }
                    break;
            }
        }

        private void UpdateCaseStudyName(ICaseStudy caseStudy, IConfig.NuGet.ASB.Entities.V1.Data.Property property)
        {
            // Validation runs before the name changes, so the log entry and the assignment happen
            // only if it returns normally.
            this.simulation.RenameValidation(this.caseStudies, caseStudy.Name, property.Value.GetString());
            SimManager.LogUserCommand(this.simulation, "rename case study from" + caseStudy.Name + " to " + property.Value.GetString());
            caseStudy.Name = property.Value.GetString();
        }


        /// <summary>
        /// VariablePrimaryKey, IsManipulated, Steps, Minimum, Maximum and Units mark the
        /// configuration as changed, while AxisType and CanBePlotted only regenerate plot data.
        /// </summary>
        public void Update(long caseStudyId, long variableParameterDataId, IConfig.NuGet.ASB.Entities.V1.Data.PropertyCollection propertyCollection)
        {
            var caseStudy = this.CaseStudies.FirstOrDefault(s => s.ObjectId == caseStudyId);
            if (caseStudy == null)
            {
                return;
            }
            var variableParameterData = caseStudy.VariableParameters.FirstOrDefault(c => c.ObjectId == variableParameterDataId);
            if (variableParameterData == null)
            {
                return;
            }
            UpdateVariableParameterData(propertyCollection, variableParameterData, caseStudy);
            // Any parameter edit other than a plot setting wipes earlier results, because they
            // no longer match the configuration.
            if (propertyCollection.Any(p => p.Name != "AxisType" && p.Name != "CanBePlotted"))
            {
                // For example, a collection holding AxisType and Minimum resets the results, and
                // one holding only CanBePlotted does not; an unknown name such as Foo also counts
                // and resets them.
                caseStudy.ResetToNeverRun();
            }
            // Revision is bumped on the parameter, not on the case study, even when the results
            // were reset.
            variableParameterData.Revision++;
        }

        public void UpdateCaseStudiesOnModelRename(string oldName, string newName)
        {
            // A null or empty old name has nothing to match, so no case study is touched.
            if (string.IsNullOrEmpty(oldName)) return;
            foreach (var caseStudy in this.caseStudies)
                caseStudy.UpdateOnModelRename(oldName, newName);
        }
        public void UpdateOnSimRename()
        {
            foreach (var caseStudy in CaseStudies)
                caseStudy.UpdateOnSimRename();
        }

        public void ParseCaseStudies()
        {
            foreach (var caseStudy in this.caseStudies)
            {
                foreach (var variableParameterData in caseStudy.VariableParameters)
                {
                    variableParameterData.ValidateAndSetDataError();
                }
            }
        }

        private void UpdateVariableParameterData(IEnumerable<IConfig.NuGet.ASB.Entities.V1.Data.Property> propertyCollection, ICaseStudyVariableParameterData caseStudyVariableParameterData, ICaseStudy caseStudy)
        {
            foreach (var property in propertyCollection)
            {
                switch (property.Name)
                {
                    case "VariablePrimaryKey":
                        var newPrimaryKeyValue = property.Value.GetString();
                        // Rejects a key already held by another parameter in the same study,
                        // compared case-insensitively; the parameter's own entry is excluded, so
                        // setting its current key again still goes through. For example,
                        // tank1.level is skipped when another parameter holds TANK1.Level, and
                        // nothing is reported.
                        if (caseStudy.VariableParameters.Any(v => v.ObjectId != caseStudyVariableParameterData.ObjectId && string.Equals(v.CachedReferenceName, newPrimaryKeyValue, StringComparison.OrdinalIgnoreCase)))
                        {
                            break;
                        }

                        caseStudyVariableParameterData.CacheReferencedObjectId(this.simulation, newPrimaryKeyValue);
                        caseStudy.UpdateConfigurationChangedState();
                        break;
                    case "IsManipulated":
                        caseStudyVariableParameterData.IsManipulated = property.Value.GetBoolean();
                        caseStudy.UpdateConfigurationChangedState();
                        break;
                    case "Steps":
                        // A null property value clears Steps, and any other value is read as an
                        // int; Minimum and Maximum below follow the same rule with doubles.
                        caseStudyVariableParameterData.Steps = property.Value.Item != null ? property.Value.GetInt() : (int?)null;
                        caseStudy.UpdateConfigurationChangedState();
                        break;
                    case "Minimum":
                        caseStudyVariableParameterData.Minimum = property.Value.Item != null ? property.Value.GetDouble() : (double?)null;
                        caseStudy.UpdateConfigurationChangedState();
                        break;
                    case "Maximum":
                        caseStudyVariableParameterData.Maximum = property.Value.Item != null ? property.Value.GetDouble() : (double?)null;
                        caseStudy.UpdateConfigurationChangedState();
                        break;
                    case "AxisType":
                        caseStudyVariableParameterData.AxisType = property.Value.Item != null ? property.Value.GetString() : null;
                        caseStudy.GeneratePlotData();
                        break;
                    case "CanBePlotted":
                        caseStudyVariableParameterData.CanBePlotted = property.Value.GetBoolean();
                        caseStudy.GeneratePlotData();
                        break;
                    case "Units":
                        // Units are not stored on the parameter here; a Units property only marks
                        // the configuration as changed.
                        caseStudy.UpdateConfigurationChangedState();
                        break;
                }
            }
        }

        /// <summary>
        /// True when at least one case study is Running; an empty list gives false.
        /// </summary>
        public bool IsAnyCaseStudyRunning()
        {
            return this.caseStudies.Any(a => a.RunState == CaseStudyRunState.Running);
        }
    }
}
