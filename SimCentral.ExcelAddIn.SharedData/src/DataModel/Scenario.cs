using System;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.ExcelAddIn.SharedData.DataModel
{
    /// <summary>
    /// A scenario of the default simulation as its IBrowse entity reports it (name, run state,
    /// error flags), and the run requests the ribbon sends for it.
    /// </summary>
    public class Scenario : SimObject
    {
        private readonly ISimulationDataContext dataContext;
        private ScenarioRunState runState;
        private bool isParserError;
        private bool isSolverError;
        private bool isInputError;
        private bool isStaleError;

        /// <summary>
        /// The run states the add-in shows. The server reports a scenario that never ran as
        /// NeverRun and a requested run as RunRequested.
        /// </summary>
        public enum ScenarioRunState
        {
            NotRun,
            Pending,
            Running,
            Refreshing,
            Ran,
            Clean,

            NeverRun = NotRun,
            RunRequested = Pending
        }

        public Scenario(Simulation simulation, string name, ISimulationDataContext dataContext)
        {
            Sim = simulation;
            Name = name;
            this.dataContext = dataContext;
        }

        public ScenarioRunState RunState
        {
            get { return runState; }
            set { SetField(ref runState, value); }
        }

        public bool IsParserError
        {
            get { return isParserError; }
            set { SetField(ref isParserError, value); }
        }

        public bool IsSolverError
        {
            get { return isSolverError; }
            set { SetField(ref isSolverError, value); }
        }

        public bool IsInputError
        {
            get { return isInputError; }
            set { SetField(ref isInputError, value); }
        }

        public bool IsStaleError
        {
            get { return isStaleError; }
            set { SetField(ref isStaleError, value); }
        }

        public bool IsChildRun { get; set; }

        public string LicenseError { get; set; }

        /// <summary>
        /// Takes the properties the entity carries; those it leaves out keep their values.
        /// </summary>
        public void ProcessEntity(EntityParser entityParser)
        {
            if (entityParser.TryGetPropertyValue("Name", out string name) && !string.IsNullOrEmpty(name))
            {
                Name = name;
            }

            if (entityParser.TryGetPropertyValue("IsChildRun", out bool isChildRun))
            {
                IsChildRun = isChildRun;
            }

            if (entityParser.TryGetPropertyValue("IsParserError", out bool parserError))
            {
                IsParserError = parserError;
            }

            if (entityParser.TryGetPropertyValue("IsSolverError", out bool solverError))
            {
                IsSolverError = solverError;
            }

            if (entityParser.TryGetPropertyValue("IsInputError", out bool inputError))
            {
                IsInputError = inputError;
            }

            if (entityParser.TryGetPropertyValue("IsStaleError", out bool staleError))
            {
                IsStaleError = staleError;
            }

            // RunState goes last: its handlers read the error flags of the same update.
            if (entityParser.TryGetPropertyValue("RunState", out string runStateName)
                && Enum.TryParse(runStateName, out ScenarioRunState newRunState))
            {
                RunState = newRunState;
            }
        }

        /// <summary>
        /// Sends one changed property of the scenario to the session as a unit of work and gives
        /// the command's final status.
        /// </summary>
        public Task<StatusMsg> UpdateAsync(string propertyName, object value)
        {
            var item = new ItemMsg { ObjectId = ObjectId, ItemType = "Scenario", Name = Name };
            item.InitializeDictionaries();
            item.AddString(propertyName, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));

            var work = new UnitOfWorkMsg
            {
                Namespace = SimName,
                TopObjectId = Sim.ObjectId,
                ObjectId = ObjectId,
                ItemType = "Scenario"
            };
            work.AddDirtyItem(item);

            var handle = dataContext.SimSessionService.UpdateUnitOfWork(work);
            return dataContext.GetCommandResultAsync(handle);
        }

        private void SetField<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(propertyName);
        }
    }
}
