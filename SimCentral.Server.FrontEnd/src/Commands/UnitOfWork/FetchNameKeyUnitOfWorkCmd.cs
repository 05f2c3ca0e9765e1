using System;
using System.Collections.Generic;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices;
using SimCentral.Server.ApplicationServices.Filters;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Commands.UnitOfWork
{
    /// <summary>
    /// Class encapsulates retrieving data from the database by item name
    /// </summary>
    public class FetchNameKeyUnitOfWorkCmd : Command
    {
        /// <summary>
        /// Unit op template key that the command is created with
        /// </summary>
        private readonly NameKey nameKey;
        private readonly IUomManager uomManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="FetchNameKeyUnitOfWorkCmd" /> class.
        /// </summary>
        /// <param name="key"> 
        /// The name key for the unit op template.
        /// </param>
        /// <param name="sessionDetail">
        /// Session detail for the command.
        /// </param>
        /// <param name="simulationManager">
        /// Simulation manager for the command to work with.
        /// </param>
        /// <param name="uomManager">
        /// Uom manager for the command to work with.
        /// </param>
        public FetchNameKeyUnitOfWorkCmd(NameKey key, SessionDetail sessionDetail, ISimulationManager simulationManager, IUomManager uomManager) : base(sessionDetail)
        {
            // Validation runs inside the try so that a rejected argument still disposes the partly
            // built command before the exception leaves the constructor.
            try
            {
                // A null key is reported as ArgumentException, not ArgumentNullException, so
                // callers catching the narrower type will not see it.
                if (key == null) throw new ArgumentException(@"Name Key must not be null");
                if (uomManager == null) throw new ArgumentNullException(nameof(uomManager));
            }
            catch (Exception)
            {
                Dispose();
                throw;
            }

            this.nameKey = key;
            this.uomManager = uomManager;
            this.SimulationManager = simulationManager;
        }

        /// <summary>
        /// Gets or sets the Simulation Manager Uow specifies to execute against.
        /// </summary>
        public ISimulationManager SimulationManager { get; set; }

        /// <summary>
        /// Execute the command asynchronously.
        /// </summary>
        /// <param name="response">
        /// Message to the user.
        /// </param>
        protected override void ExecuteTask(out IResponse response)
        {
            response = ExecuteOnName();
        }


        /// <summary>
        /// Fetch simulation data by name.
        /// </summary>
        /// <returns>The message model of fetched data.</returns>
        private UnitOfWorkMsg ExecuteOnName()
        {
            UnitOfWorkMsg work = new UnitOfWorkMsg { Namespace = nameKey.Namespace, NameKey = nameKey.OriginalKey };
            List<ItemMsg> items = new List<ItemMsg>();

            // The namespace checks run in this order and only the first match is used; a key
            // outside all four returns a message with no items.
            if (nameKey.InLibraryNamespace)
            {
                //Library repository fetch
                FfTaskItems.GenericTasks.Add(LibManager.FetchLibrary(nameKey, items, work, SessionDetail.SessionId, SimulationManager.IsTesting));
            }
            else if (nameKey.InSimulationNamespace)
            {
                // Without a first name the whole simulation is fetched; with one, the named object
                // must be found first or nothing is fetched.
                bool simOk = true;
                if (!string.IsNullOrEmpty(nameKey.FirstName))
                {
                    // FindSimulation is dereferenced directly, so the simulation named by the key
                    // has to be loaded before this command runs.
                    simOk = SimulationManager.FindSimulation(nameKey.FirstName).PrimaryKeyDictionary.TryGetValueFromName(nameKey, out ISimObject correctObject);
                    if (simOk)
                    {
                        work.TopObjectId = correctObject.TopObject.ObjectId;
                        work.ObjectId = correctObject.ObjectId;
                    }
                }
                if (simOk)
                {
                    SimulationManager.FetchSimulation(nameKey, items, work);
                }
            }
            else if (nameKey.InUomNamespace)
            {
                ExecuteUomTask(items, work);
            }
            else if (nameKey.InFilterNamespace)
            {
                FilterManager.FetchFilter(nameKey, items, work);
            }

            // CleanItems stays unset when nothing was found, so clients get no array rather than
            // an empty one.
            if (items.Count > 0)
            {
                work.CleanItems = items.ToArray();
            }

            return work;
        }

        private void ExecuteUomTask(List<ItemMsg> cleanItems, UnitOfWorkMsg work)
        {
            // An empty original key asks for the list of all slates; any other key asks for the
            // one slate named by its first name.
            if (string.IsNullOrEmpty(nameKey.OriginalKey))
            {
                AssembleSlates(cleanItems);
                work.ItemType = "UomSlates";
            }
            else
            {
                UomSlate slate = uomManager.FetchSlate(nameKey.FirstName);

                // An unknown slate name adds nothing and is not treated as an error.
                slate?.Assemble(cleanItems);
            }
        }

        internal void AssembleSlates(List<ItemMsg> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items), @"items cannot be null in AssembleSlates");
            }

            var nameSlates = uomManager.SlatesWithVariableTypes;
            // Each entry is a header only, with name and type and a fixed revision of 1; slate
            // contents are fetched by name later.
            items.AddRange(nameSlates.Select(slate =>
            {
                return new ItemMsg
                {
                    Name = slate.Name,
                    ItemType = "UomSlate",
                    ObjectRevision = 1
                };
            }));
        }

        public override void ReportMemoryStatus()
        {
        }
    }
}
