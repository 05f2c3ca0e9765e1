/*
 * Generates a simulation report on request from a unit of work. SimulationReportUOWProvider claims
 * item type "Simulation.GenerateSpecReport" and parses the first dirty item into a
 * SimulationReportConfiguration, which reads optional flags by key. SimulationReportRunner is
 * exported for that configuration type. It turns the flags into ModelInstanceReportOptions, builds
 * the report text from the main flowsheet and writes it to the "Simulation Report" log. It then
 * appends a recipe and the flattened layout when those flags ask for them.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using Ixvoto.Utilities.Telemetry;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Entities.SimulationReport
{
    /// <summary>
    /// Wraps a dirty ItemMsg, and each property reads one named value from it.
    /// </summary>
    public class SimulationReportConfiguration : ItemMsgBasedSimulationData
    {
        public SimulationReportConfiguration(ItemMsg msg)
            : base(msg)
        {
        }

        public string LongOperationId
        {
            get
            {
                return GetString("LongOperationId");
            }
        }

        /// <summary>
        /// The report flags are nullable booleans read from the message.
        /// </summary>
        public Boolean? ErrorTooltip
        {
            get
            {
                return GetBool("ErrorTooltip");
            }
        }

        public Boolean? EquationTooltip
        {
            get
            {
                return GetBool("EquationTooltip");
            }
        }

        public Boolean? Values
        {
            get
            {
                return GetBool("Values");
            }
        }

        public Boolean? ConnectionsInstances
        {
            get
            {
                return GetBool("ConnectionsInstances");
            }
        }

        public Boolean? VariableMinMax
        {
            get
            {
                return GetBool("VariableMinMax");
            }
        }

        public Boolean? Verbose
        {
            get
            {
                return GetBool("Verbose");
            }
        }

        public Boolean? Recipe
        {
            get
            {
                return GetBool("Recipe");
            }
        }

        public Boolean? FlattenedLayout
        {
            get
            {
                return GetBool("FlattenedLayout");
            }
        }

        public Boolean? ErrorSummary
        {
            get
            {
                return GetBool("ErrorSummary");
            }
        }
    }

    [ExportUOWPayloadRunner(typeof(SimulationReportConfiguration))]
    public class SimulationReportRunner : UOWPayloadRunner<SimulationReportConfiguration>
    {
        #region Fields
        /// <summary>
        /// The service may be null, because the constructor import allows a default, so every use
        /// goes through a null-conditional call.
        /// </summary>
        readonly ITelemetryService telemetryService;

        #endregion
        [ImportingConstructor]
        public SimulationReportRunner([Import(AllowDefault = true)] ITelemetryService telemetryService)
        {
            this.telemetryService = telemetryService;
        }

        /// <summary>
        /// The report is built synchronously, and the already completed result is returned as a
        /// task.
        /// </summary>
        protected override Task<Saved> ProcessUnitOfWork(UnitOfWorkMsg work, int sessionId,
            ISimulationManager simulationManager, SimulationReportConfiguration parseData, bool canTrackUndoRedo = false)
        {
            ISimulation simulation = simulationManager.FindSimulation(parseData.SimulationName);
            
            ModelInstanceReportOptions options = ModelInstanceReportOptions.None;

            // Only an explicit true turns an option on; both null and false leave it off.
            if (parseData.ErrorTooltip == true)
                options |= ModelInstanceReportOptions.ErrorTooltip;
            if (parseData.EquationTooltip == true)
                options |= ModelInstanceReportOptions.EquationTooltip;
            if (parseData.Values == true)
                options |= ModelInstanceReportOptions.Values;
            if (parseData.ConnectionsInstances == true)
                options |= ModelInstanceReportOptions.ConnectionsInstances;
            if (parseData.VariableMinMax == true)
                options |= ModelInstanceReportOptions.VariableMinMax;
            if (parseData.Verbose == true)
                options |= ModelInstanceReportOptions.Verbose;
            // VariableValues is implied by either Values or VariableMinMax; for example, only
            // VariableMinMax set gives VariableMinMax | VariableValues.
            if ((parseData.Values == true) || (parseData.VariableMinMax == true))
                options |= ModelInstanceReportOptions.VariableValues;
            if (parseData.ErrorSummary == true)
                options |= ModelInstanceReportOptions.ErrorSummary;

            // With no main flowsheet, no report is written, but the method still returns
            // Succeeded.
            if(simulation.MainFlowsheet != null)
            {
                telemetryService?.TrackView("ReportType.SimulationReport");
                string report = simulation.MainFlowsheet.ModelInstanceReportWithOptions((ISimulationInternal)simulation,
                        new ModelInstanceReportStructureOptions(options, "G3"), "Nothing");
                
                // output
                SimulationExtension.GetLogManager(simulation).SetLog("Simulation Report", report);

                // The report has just replaced the log content through SetLog, so the recipe and
                // layout that follow are appended to it. A null analyzer result appends an empty
                // string.
                if (parseData.Recipe == true)
                {
                    SimulationExtension.GetLogManager(simulation).AppendToLog("Simulation Report", simulation.SolnSimulation.AnalyzerResults?.ToStringRecipe() ?? string.Empty);
                }

                if (parseData.FlattenedLayout == true)
                {
                    // The hard cast throws if Analyzable is some other non-null type, while a null
                    // Analyzable gives null, which is then appended as an empty string.
                    string flattenedLayoutString = ((FlattenedModel)simulation.SolnSimulation.Analyzable)?.GetFlattenedLayout(simulation, "Flattened Model Layout");
                    SimulationExtension.GetLogManager(simulation).AppendToLog("Simulation Report", flattenedLayoutString ?? string.Empty);
                }
            }
            return Task.FromResult(Saved.Succeeded);
        }
    }

    [Export(typeof(IUOWProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimulationReportUOWProvider : IUOWProvider
    {
        #region Implementation of IUOWProvider
        /// <summary>
        /// This item type links unit-of-work messages to this provider, and through the
        /// configuration type to SimulationReportRunner.
        /// </summary>
        public string ItemType => "Simulation.GenerateSpecReport";
        
        public IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
        {
            // Only the first dirty item is read, and its Name is taken as the simulation name; an
            // empty DirtyItems array throws.
            return new SimulationReportConfiguration(work.DirtyItems[0])
                {SimulationName = work.DirtyItems[0].Name};
        }

        public IBaseSimulationData ParseNewItem(UnitOfWorkMsg work)
        {
            // Report requests come only as dirty items, so the new-item and removed-item parsers
            // return null.
            return null;
        }

        public IBaseSimulationData ParseRemovedItem(UnitOfWorkMsg work)
        {
            return null;
        }
        #endregion
    }
}
