/*
 * Client-side state for one simulation session: loaded and open simulations, slates, roles,
 * filters, variable types, libraries and view toggles, most of them raising property-change
 * notifications through SetProperty. Incoming unit-of-work messages enter through
 * ProcessUnitOfWork and are routed by their Namespace to the long-operation handler of the data
 * access object, to library handling, or to one of three processors that the constructor builds
 * with a reference back to this model. Setting ActiveSimulation recomputes which libraries count
 * as associated, and setting SimulationMode or ModeVisible recomputes the three mode visibility
 * flags. Subscription parameters are read from application settings on first use and then cached,
 * with class constants as fallbacks.
 */
#region Using directives

using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.UowProcessor;
using SimCentral.Client.DataServices.Filters;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using CommonConstants = SimCentral.Client.DataServices.Helpers.CommonConstants;

#endregion

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// Implements IClientDataModel over a single IClientDataAccess. The collections are created
    /// once and exposed as get-only, so callers change their contents instead of replacing them,
    /// and bindings made to them stay attached.
    /// </summary>
    class ClientDataModel : NotificationObject, IClientDataModel
    {
        #region OpenUomSlate

        private IUomSlate currentSlate;

        public IUomSlate OpenUomSlate
        {
            get
            {
                return currentSlate;
            }
            set
            {
                // DeleteOpenSlate compares slates against this one by name and owner, and sets it
                // back to null when this slate is the one deleted.
                SetProperty(ref currentSlate, value, () => this.OpenUomSlate);
            }
        }

        #endregion OpenUomSlate

        #region Role

        private Role selectedRole;

        public Role SelectedRole
        {
            get { return selectedRole; }
            set { SetProperty(ref selectedRole, value, () => this.SelectedRole); }
        }

        #endregion Role

        #region EnableCanvasLabel.

        private bool enableCanvasLabel;

        public bool EnableCanvasLabel
        {
            get { return enableCanvasLabel; }
            set { SetProperty(ref enableCanvasLabel, value, () => this.EnableCanvasLabel); }
        }

        #endregion EnableCanvasLabel.

        #region SimulationTemplates

        /// <summary>
        /// Gets the simulation missed libraries.
        /// </summary>
        /// <value>
        /// ObservableCollection of SimulationMissedLibrary.
        /// </value>
        public ObservableCollection<SimulationMissedLibrary> SimulationMissedLibrarys { get; } = new ObservableCollection<SimulationMissedLibrary>();

        #endregion SimulationTemplates

        #region SimulationTemplates

        /// <summary>
        /// Gets the simulation templates.
        /// </summary>
        /// <value>
        /// ObservableCollection of SimulationTemplate.
        /// </value>
        public SimulationTemplates SimulationTemplates { get; } = new SimulationTemplates();

        #endregion SimulationTemplates

        #region DefaultSimulationTemplate.

        private SimulationTemplate defaultSimulationTemplate;

        public SimulationTemplate DefaultSimulationTemplate
        {
            get { return defaultSimulationTemplate; }
            set { SetProperty(ref defaultSimulationTemplate, value, () => this.DefaultSimulationTemplate); }
        }

        #endregion DefaultSimulationTemplate.

        #region KeyWordType

        private string keyWordType;

        public string KeywordType
        {
            get { return keyWordType; }
            set { SetProperty(ref keyWordType, value, () => KeywordType); }
        }

        #endregion KeyWordType

        #region SimManagerFilters

        /// <summary>
        /// Gets the Manager Filters.
        /// </summary>
        /// <value>
        /// ObservableCollection of string.
        /// </value>
        public ObservableCollection<string> SimManagerFilters { get; } = new ObservableCollection<string>();

        #endregion SimManagerFilters

        #region AllSims

        /// <summary>
        /// Gets the loaded simulations list.
        /// </summary>
        /// <value>
        /// ObservableCollection of ISimulation.
        /// </value>
        public ObservableCollection<ISimulation> AllSims { get; } = new ObservableCollection<ISimulation>();

        #endregion AllSims

        #region OpenSims

        /// <summary>
        /// Gets the open simulations list.
        /// </summary>
        /// <value>
        /// The open simulations list.
        /// </value>
        public ObservableCollection<ISimulation> OpenSims { get; } = new ObservableCollection<ISimulation>();

        #endregion OpenSims

        #region Roles

        /// <summary>
        /// Gets the Roles list.
        /// </summary>
        /// <value>
        /// ObservableCollection of Role.
        /// </value>
        public ObservableCollection<Role> Roles { get; } = new ObservableCollection<Role>();

        #endregion Roles

        #region AllFilters

        /// <summary>
        /// Gets the Filter list.
        /// </summary>
        /// <value>
        /// ObservableCollection of Filter.
        /// </value>
        public ObservableCollection<Filter> AllFilters { get; } = new ObservableCollection<Filter>();

        #endregion AllFilters

        #region SlatesList

        /// <summary>
        /// Gets the Slates list.
        /// </summary>
        /// <value>
        /// ObservableCollection of IUomSlate.
        /// </value>
        public ObservableCollection<IUomSlate> SlatesList { get; } = new ObservableCollection<IUomSlate>();

        #endregion SlatesList

        #region Browser

        /// <summary>
        /// Gets or sets the repository monitor.
        /// </summary>
        /// <value>
        /// IMonitor.
        /// </value>
        public IMonitor RepositoryMonitor { get; set; }

        #endregion Browser

        #region AllVariableTypes

        /// <summary>
        /// GetVariableType and GetUnits search this collection, so while it is empty both return
        /// null for any name.
        /// </summary>
        public ObservableCollection<IVariableType> AllVariableTypes { get; } = new ObservableCollection<IVariableType>();

        #endregion AllVariableTypes

        #region IsSimulationHasValidLibraries

        /// <summary>
        /// Gets or sets a value indicating whether the simulation is has valid libraries.
        /// true:has valid library
        /// false.doesnt have valid library
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is simulation has valid libraries; otherwise, <c>false</c>.
        /// </value>
        public bool IsSimulationHasValidLibraries { get; set; }

        #endregion IsSimulationHasValidLibraries

        #region IsAllLibraryAvailable

        /// <summary>
        /// Gets or sets a value indicating whether this instance is all library available.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is all library available; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllLibraryAvailable { get; set; } = true;

        #endregion IsAllLibraryAvailable

        #region IsPasteEnable

        /// <summary>
        /// When we copy simulation we have to check whether we should enable disable paste in flowsheet.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is paste enable; otherwise, <c>false</c>.
        /// </value>
        public bool IsPasteEnable { get; set; }

        #endregion IsPasteEnable

        #region SelectedLibraryName

        public string SelectedLibraryName { get; set; }

        #endregion SelectedLibraryName

        #region IReadOnlyCollection<string>

        /// <summary>
        /// Gets the tag if bad quality list type.
        /// </summary>
        /// <value>
        /// The tag if bad quality list type.
        /// </value>
        public IReadOnlyCollection<string> TagIfBadQualityListType { get; } = new List<string>
                                                                             {
                                                                                 "Do Nothing",
                                                                                 "Use Last Good Value",
                                                                                 "Report Error"
                                                                             };

        #endregion IReadOnlyCollection<string>

        #region ClientDataModel

        /// <summary>
        /// The data access object is kept for the life of the model and also backs the
        /// LibraryManager built here.
        /// </summary>
        public ClientDataModel(IClientDataAccess clientDataAccess)
        {
            AssertUtilities.IsNotNull(clientDataAccess);
            ClientDataAccess = clientDataAccess;
            LibraryManager = new LibraryManager(clientDataAccess);
            // The processors receive this model, so they are created last, after ClientDataAccess
            // and LibraryManager are assigned. They are readonly and serve every "Sim:", "Filter:"
            // and "Role:" message for the model's lifetime.
            filterUowProcessor    = new FilterUowProcessor(this);
            roleUowProcessor      = new RoleUowProcessor(this);
            simulationUowProcessor = new SimulationUowProcessor(this);
        }

        #endregion ClientDataModel

        #region LibraryManager

        public ILibraryManager LibraryManager { get; }

        #endregion LibraryManager

        #region IUowProcessor

        private readonly IUowProcessor filterUowProcessor;
        private readonly IUowProcessor roleUowProcessor;
        private readonly IUowProcessor simulationUowProcessor;

        #endregion IUowProcessor

        #region ProcessUnitOfWork

        /// <summary>
        /// A null message is ignored. Otherwise exactly one handler is chosen from the message's
        /// Namespace, and the message is passed to it whole.
        /// </summary>
        public void ProcessUnitOfWork(Messages.UnitOfWorkMsg work)
        {
            if (work == null)
            {
                return;
            }
            // The match is an exact, case-sensitive string comparison that includes the trailing
            // colon. A namespace of "Sim" without the colon falls to the default branch.
            switch (work.Namespace)
            {
                case "LongOperation:":
                    ProcessLongOperation(work); break;
                case "Lib:":
                    ProcessUnitOfWorkOnLib(work); break;
                case "Sim:":
                    simulationUowProcessor.ProcessUnitOfWork(work); break;
                case "Filter:":
                    filterUowProcessor.ProcessUnitOfWork(work); break;
                case "Role:":
                    roleUowProcessor.ProcessUnitOfWork(work); break;
                // Messages with any other namespace are dropped without error.
                default:
                    return;
            }
        }

        #endregion ProcessUnitOfWork

        #region SubscriptionParameters

        public SubscriptionParameters SubscriptionParameters
        {
            get
            {
                if (subscriptionParameters == null)
                {
                    // The six settings are read only while the cached value is null. A missing or
                    // empty setting falls back to the matching constant declared at the bottom of
                    // the class.
                    var transmissionBufferSizeSettings = ConfigurationManager.AppSettings["TransmissionBufferSize"];
                    var sampleIntervalSettings         = ConfigurationManager.AppSettings["SampleInterval"];
                    var pollingPeriodSettings          = ConfigurationManager.AppSettings["PollingPeriod"];

                    var trendTransmissionBufferSizeSettings = ConfigurationManager.AppSettings["TrendTransmissionBufferSize"];
                    var trendSampleIntervalSettings         = ConfigurationManager.AppSettings["TrendSampleInterval"];
                    var trendPollingPeriodSettings          = ConfigurationManager.AppSettings["TrendPollingPeriod"];

                    // The values are parsed with the invariant culture, so a PollingPeriod setting
                    // of "200.5" gives 200.5 on any machine locale, and a missing
                    // TransmissionBufferSize gives QueueSize, 100. A non-numeric value makes Parse
                    // throw before the field is assigned, so the next read tries the settings
                    // again.
                    subscriptionParameters = new SubscriptionParameters
                                             {
                                                 TransmissionBufferSize = !String.IsNullOrEmpty(transmissionBufferSizeSettings)
                                                     ? Int32.Parse(transmissionBufferSizeSettings, CultureInfo.InvariantCulture)
                                                     : QueueSize,

                                                 SampleInterval = !String.IsNullOrEmpty(sampleIntervalSettings)
                                                     ? UInt64.Parse(sampleIntervalSettings, CultureInfo.InvariantCulture)
                                                     : SampleInterval,

                                                 PollingPeriod = !String.IsNullOrEmpty(pollingPeriodSettings)
                                                     ? Double.Parse(pollingPeriodSettings, CultureInfo.InvariantCulture)
                                                     : PollingPeriod,

                                                 TrendTransmissionBufferSize = !String.IsNullOrEmpty(trendTransmissionBufferSizeSettings)
                                                     ? Int32.Parse(trendTransmissionBufferSizeSettings, CultureInfo.InvariantCulture)
                                                     : TrendQueueSize,

                                                 TrendSampleInterval = !String.IsNullOrEmpty(trendSampleIntervalSettings)
                                                     ? UInt64.Parse(trendSampleIntervalSettings, CultureInfo.InvariantCulture)
                                                     : TrendSampleInterval,

                                                 TrendPollingPeriod = !String.IsNullOrEmpty(trendPollingPeriodSettings)
                                                     ? Double.Parse(trendPollingPeriodSettings, CultureInfo.InvariantCulture)
                                                     : TrendPollingPeriod
                                             };
                }

                // Later reads return the same instance, so settings changed after the first read
                // have no effect here.
                return subscriptionParameters;
            }
        }

        #endregion SubscriptionParameters

        #region StringFilterUow

        /// <summary>
        /// Processes the unit of work on library.
        /// </summary>
        /// <param name="work">The work.</param>
        private void ProcessUnitOfWorkOnLib(Messages.UnitOfWorkMsg work)
        {
            // The key splits the message's name so that FirstName can be used below as the library
            // name.
            var objectName = new PrimaryKey(work.Namespace, work.NameKey);
            // An empty NameKey marks work that concerns the libraries as a whole, which
            // LibraryManager handles.
            if (String.IsNullOrEmpty(work.NameKey))
            {
                // Lazy defers collecting every loaded simulation's CustomLib into an array until
                // the manager actually reads the list. The snapshot is taken at that moment, not
                // when the call is made.
                LibraryManager.ProcessUnitOfWorkOnLibraries(work,
                    new Lazy<IReadOnlyList<ILibrary>>(() => AllSims.Select(a => a.CustomLib).ToArray()));
            }
            else
            {
                // We should always have a library object at this point, as either it already exists, or it gets added by
                // the create statement processing of the library namespace
                var library = LibraryManager.FindLibrary(objectName.FirstName);
                if (library != null)
                {
                    // An object id below 1 is treated as not yet assigned and is adopted from the
                    // message. For example, ObjectId 0 with TopObjectId 42 becomes 42, while a
                    // library already holding 7 keeps 7.
                    if (library.ObjectId < 1 && work.TopObjectId > 0)
                    {
                        library.ObjectId = work.TopObjectId;
                    }
                    // Work for a library name that LibraryManager does not know is skipped without
                    // notice.
                    library.ProcessUnitOfWork(work);
                }
            }
        }

        /// <summary>
        /// Processes the long operation.
        /// </summary>
        /// <param name="work">The work.</param>
        private void ProcessLongOperation(Messages.UnitOfWorkMsg work)
        {
            // The message id is the key under which the long-operation handler matches this
            // message.
            ClientDataAccess.UOWLongOperation.ProcessLongOperation(work.MessageId, work);
        }

        #endregion StringFilterUow

        #region SimList

        /// <summary>
        /// Delete the OpenSlate()
        /// </summary>
        public void DeleteOpenSlate(string slateName)
        {
            // This branch runs only when the name given is the open slate's. The slate must then
            // also be present in SlatesList with the same name and owner, or First throws
            // InvalidOperationException.
            if (OpenUomSlate != null && slateName == OpenUomSlate.Name)
            {
                IUomSlate deletedSlate = SlatesList.First(x => x.Name == OpenUomSlate.Name && x.Owner == OpenUomSlate.Owner);
                SlatesList.Remove(deletedSlate);
                // The open slate is cleared before the other simulations are switched, so
                // listeners on OpenUomSlate see it gone first.
                OpenUomSlate = null;
                UpdateSlatesInOtherSimulations(deletedSlate);
                // The deleted slate's monitor is disposed and its reference dropped only after the
                // slate has left the list and every simulation.
                if (deletedSlate.Monitor != null)
                {
                    deletedSlate.Monitor.Dispose();
                    deletedSlate.Monitor = null;
                }
            }
            else
            {
                // When the slate is not the open one, only a slate owned by "Repository" with that
                // name is removed. If none matches, FirstOrDefault yields null and the list stays
                // unchanged.
                IUomSlate deletedSlate = SlatesList.FirstOrDefault(x => x.Name == slateName && x.Owner == "Repository");
                SlatesList.Remove(deletedSlate);
            }
        }

        /// <summary>
        /// Update Slate to Other Simulations
        /// </summary>
        private void UpdateSlatesInOtherSimulations(IUomSlate deletedSlate)
        {
            // Every open simulation showing the deleted slate by name is moved to "No Slate"
            // through its internal interface and then told of the change with "SetSlate".
            foreach (ISimulation initializingSim in OpenSims)
            {
                if (deletedSlate != null && initializingSim.CurrentSlateName == deletedSlate.Name)
                {
                    ((IInternalSimulation)initializingSim).ChangeSlate("Uom:", "No Slate");

                    // Simulations are matched to the active one by name, and CurrentSlateName
                    // mirrors only the active simulation's new slate.
                    if (ActiveSimulation != null && initializingSim.Name == ActiveSimulation.Name)
                    {
                        CurrentSlateName = initializingSim.CurrentSlateName;
                    }
                    // The name passed is read back after ChangeSlate, so it is whatever the
                    // simulation holds now, not the deleted name.
                    initializingSim.UpdateSlate("SetSlate", initializingSim.CurrentSlateName);
                }
            }
        }

        #endregion SimList

        #region SetModeVisibility

        /// <summary>
        /// Set all the boolean values for mode visibility
        /// </summary>
        public void SetModeVisibility()
        {
            // At most one flag becomes true, the one equal to SimulationMode. A mode matching none
            // of the three sets all of them false.
            IsProcessVisible  = SimulationMode == CommonConstants.SimulationMode.Process;
            IsFluidFlowVisible = SimulationMode == CommonConstants.SimulationMode.FluidFlow;
            IsDynamicsVisible  = SimulationMode == CommonConstants.SimulationMode.Dynamics;
        }

        /// <summary>
        /// Reset all the boolean values for mode visibility
        /// </summary>
        public void ResetSimulationModes()
        {
            // All three flags are cleared regardless of SimulationMode, and they stay cleared
            // until SetModeVisibility runs again.
            IsProcessVisible  = false;
            IsFluidFlowVisible = false;
            IsDynamicsVisible  = false;
        }

        #endregion SetModeVisibility

        #region Filters

        /// <summary>
        /// Gets the slates collection filtered by specified owner.
        /// </summary>
        /// <param name="owner">The name of the owner to filter by.</param>
        /// <returns>Returns a filtered collection of slates by specified owner.</returns>
        public List<IUomSlate> GetSlatesByOwner(string owner)
        {
            // Owner matching is exact and case-sensitive. The result is a new list, so adding to
            // it or removing from it leaves SlatesList unchanged.
            return (from s in SlatesList.Where(s => s.Owner == owner) select s).ToList();
        }
        #endregion Filters

        #region VariableTypes

        /// <summary>
        /// Gets the units of the specified variable type.
        /// </summary>
        /// <param name="varType">The variable type.</param>
        /// <returns>The units, or null when the variable type is unknown.</returns>
        public ObservableCollection<string> GetUnits(string varType)
        {
            var variableType = GetVariableType(varType);
            if (variableType == null)
            {
                return null;
            }

            // A new collection is built from the units, so a caller editing the result does not
            // change the variable type's own list.
            return new ObservableCollection<string>(variableType.Units);
        }

        /// <summary>
        /// Gets the tag if bad quality list.
        /// </summary>
        /// <returns>The tag if bad quality list.</returns>
        public IReadOnlyCollection<string> GetTagIfBadQualityList()
        {
            return TagIfBadQualityListType;
        }

        /// <summary>
        /// Gets the variable type with the specified name.
        /// </summary>
        /// <param name="varType">The variable type.</param>
        /// <returns>The variable type, or null when not found.</returns>
        public IVariableType GetVariableType(string varType)
        {
            // Names are compared exactly and case-sensitively. When names are duplicated, the
            // first one in AllVariableTypes wins.
            return AllVariableTypes.FirstOrDefault(variableType => variableType.VarType == varType);
        }

        #endregion VariableTypes

        #region ClearUnitOfWorkResults

        /// <summary>
        /// The handle is passed unchanged to the data access object, which owns the stored results.
        /// </summary>
        public void ClearUnitOfWorkResults(int handle)
        {
            ClientDataAccess.ClearUnitOfWorkResults(handle);
        }

        #endregion ClearUnitOfWorkResults

        #region LocalClientId

        private string localClientId;

        /// <summary>
        /// Gets the local client id.
        /// </summary>
        /// <value>
        /// The local client id.
        /// </value>
        public string LocalClientId
        {
            get
            {
                // A fresh GUID is created on the first read, and again only if the field is blank.
                // Later reads on this instance then return the same id.
                if (string.IsNullOrWhiteSpace(localClientId))
                {
                    localClientId = Guid.NewGuid().ToString();
                }

                return localClientId;
            }
        }

        #endregion LocalClientId

        #region SelectedSimulation

        private ISimulation activeSimulation;

        /// <summary>
        /// Gets or sets the active simulation.
        /// </summary>
        /// <value>
        /// ISimulation.
        /// </value>
        public ISimulation ActiveSimulation
        {
            get
            {
                return activeSimulation;
            }
            set
            {
                // SetProperty returns true only when the value actually changed, so setting the
                // same simulation again skips the recalculation.
                if (SetProperty(ref activeSimulation, value, () => ActiveSimulation))
                {
                    // The associations are refreshed silently here, and no "LibraryAssociation"
                    // notification is raised for a change of simulation.
                    UpdateAssociatedLibraries(raiseAssociationChange: false);
                }
            }
        }

        #endregion SelectedSimulation

        #region SimulationMode

        private CommonConstants.SimulationMode simulationMode;

        public CommonConstants.SimulationMode SimulationMode
        {
            get { return simulationMode; }
            set
            {
                // The visibility flags are recomputed only when the mode changes, so they always
                // follow the latest SimulationMode.
                if (SetProperty(ref simulationMode, value, () => SimulationMode))
                {
                    SetModeVisibility();
                }
            }
        }

        #endregion SimulationMode

        #region ModeVisible

        private bool modeVisible;

        public bool ModeVisible
        {
            get { return modeVisible; }
            set
            {
                // A change here also recomputes the flags, but from SimulationMode alone, so the
                // three flags come out the same whichever value ModeVisible takes.
                if (SetProperty(ref modeVisible, value, () => ModeVisible))
                {
                    SetModeVisibility();
                }
            }
        }

        #endregion ModeVisible

        #region Enum Mode

        private bool isProcessVisible;

        public bool IsProcessVisible
        {
            get { return isProcessVisible; }
            set { SetProperty(ref isProcessVisible, value, () => IsProcessVisible); }
        }

        private bool isFluidFlowVisible;
        public bool IsFluidFlowVisible
        {
            get { return isFluidFlowVisible; }
            set { SetProperty(ref isFluidFlowVisible, value, () => IsFluidFlowVisible); }
        }

        private bool isTogglePanEnabled;
        public bool IsTogglePanEnabled
        {
            get { return isTogglePanEnabled; }
            set { SetProperty(ref isTogglePanEnabled, value, () => IsTogglePanEnabled); }
        }

        #endregion Enum Mode

        #region LibraryRename.

        private Tuple<string, string> libraryRenameInfo;

        public Tuple<string, string> LibraryRenameInfo
        {
            get
            {
                return libraryRenameInfo;
            }
            set
            {
                SetProperty(ref libraryRenameInfo, value, () => this.LibraryRenameInfo);
            }
        }

        #endregion LibraryRename.

        #region AvailableLibraries

        /// <summary>
        /// Names compare case-insensitively, so "Lib" and "LIB" occupy a single entry.
        /// </summary>
        private readonly ISet<string> availableLibraries = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public ISet<string> AvailableLibraries
        {
            get
            {
                // While IsAllLibraryAvailable is false, the set is returned without adding the
                // manager's libraries.
                if (!IsAllLibraryAvailable)
                {
                    return availableLibraries;
                }

                // Each read adds the name of every library the manager currently holds. Names
                // added on earlier reads remain, since nothing in this class removes them.
                foreach (var lib in LibraryManager.Libraries)
                {
                    availableLibraries.Add(lib.Name);
                }

                return availableLibraries;
            }
        }

        /// <summary>
        /// Updates the associated libraries.
        /// </summary>
        /// <param name="raiseAssociationChange">if set to <c>true</c> [raise association change].</param>
        public void UpdateAssociatedLibraries(bool raiseAssociationChange)
        {
            // With no active simulation, the model-wide set stands in, and reading it may first
            // fill it from LibraryManager.
            var simLibraries = ActiveSimulation == null ? AvailableLibraries : ActiveSimulation.AvailableLibraries;

            foreach (var library in LibraryManager.Libraries)
            {
                SetLibraryAssociation(library, simLibraries);
            }

            // The notification carries the name "LibraryAssociation", which matches no property of
            // this class, so listeners must subscribe to that exact string.
            if (raiseAssociationChange)
            {
                OnPropertyChanged("LibraryAssociation");
            }
        }

        /// <summary>
        /// Sets the library association.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <param name="libraries">The libraries.</param>
        private static void SetLibraryAssociation(ILibrary library, ICollection<string> libraries)
        {
            // Null entries are skipped. When the model's own set is passed, Contains uses its
            // case-insensitive comparer, so a library named "lib" counts as associated if "LIB" is
            // listed.
            if (library != null)
            {
                library.IsAssociatedLibrary = libraries.Contains(library.Name);
            }
        }

        #endregion AvailableLibraries

        #region DataModelDelta

        public int DataModelDelta { get; set; }

        #endregion DataModelDelta

        #region UserPreferences

        /// <summary>
        /// A default UserPreferences object is in place from construction, so Preferences is not
        /// null unless a null is set.
        /// </summary>
        private IUserPreferences preferences = new UserPreferences();

        public IUserPreferences Preferences
        {
            get { return preferences; }
            set { SetProperty(ref preferences, value, () => Preferences); }
        }

        #endregion UserPreferences

        #region ClientDataAccess

        public IClientDataAccess ClientDataAccess { get; }

        #endregion ClientDataAccess

        #region CurrentSlateName

        private string currentSlateName;

        public string CurrentSlateName
        {
            get { return currentSlateName; }
            set
            {
                SetProperty(ref currentSlateName, value, () => CurrentSlateName);
            }
        }

        #endregion CurrentSlateName

        #region CurrentSlateOwner.

        private string currentSlateOwner;

        public string CurrentSlateOwner
        {
            get
            {
                return currentSlateOwner;
            }
            set
            {
                SetProperty(ref currentSlateOwner, value, () => this.CurrentSlateOwner);
            }
        }

        #endregion CurrentSlateOwner.

        #region IsDynamicsVisible

        private bool isDynamicsVisible;
        public bool IsDynamicsVisible
        {
            get { return isDynamicsVisible; }
            set { SetProperty(ref isDynamicsVisible, value, () => IsDynamicsVisible); }
        }

        #endregion IsDynamicsVisible

        #region IsRulersEnabled

        private bool isRulersEnabled;

        public bool IsRulersEnabled
        {
            get { return isRulersEnabled; }
            set { SetProperty(ref isRulersEnabled, value, () => IsRulersEnabled); }
        }

        #endregion IsRulersEnabled

        #region IsGridLinesEnabled

        private bool isGridLinesEnabled;

        public bool IsGridLinesEnabled
        {
            get { return isGridLinesEnabled; }
            set { SetProperty(ref isGridLinesEnabled, value, () => IsGridLinesEnabled); }
        }

        #endregion IsGridLinesEnabled

        #region IsGuidelinesEnabled

        private bool isGuideLinesEnabled;

        public bool IsGuidelinesEnabled
        {
            get { return isGuideLinesEnabled; }
            set { SetProperty(ref isGuideLinesEnabled, value, () => IsGuidelinesEnabled); }
        }

        #endregion IsGuidelinesEnabled

        #region IsSnapToGridEnabled

        private bool isSnapToGridEnabled;

        public bool IsSnapToGridEnabled
        {
            get { return isSnapToGridEnabled; }
            set { SetProperty(ref isSnapToGridEnabled, value, () => IsSnapToGridEnabled); }
        }

        #endregion IsSnapToGridEnabled

        #region ClientDataModel

        private SubscriptionParameters subscriptionParameters;
        /// <summary>
        /// These are the fallback values SubscriptionParameters uses when the matching application
        /// setting is missing or empty.
        /// </summary>
        private const int QueueSize = 100;
        private const ulong SampleInterval = 100;
        private const double PollingPeriod = 200d;
        private const int TrendQueueSize = 100;
        private const ulong TrendSampleInterval = 100;
        private const double TrendPollingPeriod = 200d;

        private bool activateSimulationTemplate;
        public bool ActivateSimulationTemplate
        {
            get { return activateSimulationTemplate; }
            set
            {
                SetProperty(ref activateSimulationTemplate, value, () => this.ActivateSimulationTemplate);
            }
        }

        #endregion ClientDataModel
    }
}
