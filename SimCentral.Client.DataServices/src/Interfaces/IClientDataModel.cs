/*
 * The client's shared data model. It holds the simulations (all, open and active), filters,
 * variable types, unit-of-measure slates, roles, libraries and simulation templates, along with
 * canvas display settings and the simulation mode, and it raises change notifications through
 * INotificationObject. Units of work from the server are handed to ProcessUnitOfWork, and results
 * kept per handle are dropped through ClearUnitOfWorkResults.
 */
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.UowProcessor;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Filters;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System;
using Ixvoto.Utilities.NotificationObjects;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IClientDataModel : INotificationObject
    {

        ISimulation ActiveSimulation { get; set; }

        ObservableCollection<Filter> AllFilters { get; }

        ObservableCollection<ISimulation> AllSims { get; }

        ObservableCollection<IVariableType> AllVariableTypes { get; }

        /// <summary>The variable type of that name (its VarType), or null.</summary>
        IVariableType GetVariableType(string varType);

        /// <summary>
        /// An ISet, so each library name appears in it at most once.
        /// </summary>
        ISet<string> AvailableLibraries { get; }

        void ClearUnitOfWorkResults(int handle);

        IClientDataAccess ClientDataAccess { get; }

        string CurrentSlateName { get; set; }

        int DataModelDelta { get; set; }

        SimulationTemplate DefaultSimulationTemplate { get; set; }

        /// <summary>
        /// The slate to delete is named by its string, not passed as an IUomSlate object.
        /// </summary>
        void DeleteOpenSlate(string slateName);

        bool EnableCanvasLabel { get; set; }

        bool IsGridLinesEnabled { get; set; }

        bool IsGuidelinesEnabled { get; set; }

        bool IsPasteEnable { get; set; }

        bool IsRulersEnabled { get; set; }

        bool IsSnapToGridEnabled { get; set; }

        bool IsSimulationHasValidLibraries { get; set; }

        bool IsTogglePanEnabled { get; set; }

        ILibraryManager LibraryManager { get; }

        Tuple<string, string> LibraryRenameInfo { get; set; }

        string LocalClientId { get; }

        bool ModeVisible { get; set; }

        ObservableCollection<ISimulation> OpenSims { get; }

        IUomSlate OpenUomSlate { get; set; }

        IUserPreferences Preferences { get; set; }

        void ProcessUnitOfWork(Messages.UnitOfWorkMsg work);

        IMonitor RepositoryMonitor { get; set; }

        ObservableCollection<Role> Roles { get; }

        Role SelectedRole { get; set; }

        ObservableCollection<SimulationMissedLibrary> SimulationMissedLibrarys { get; }

        SimulationTemplates SimulationTemplates { get; }

        ObservableCollection<IUomSlate> SlatesList { get; }

        SubscriptionParameters SubscriptionParameters { get; }

        /// <summary>
        /// The flag chooses whether the update also raises an association change.
        /// </summary>
        void UpdateAssociatedLibraries(bool raiseAssociationChange);

        /// <summary>
        /// Typed as the client's enum. A server SimulationMode converts to it by member name
        /// through ServerEnumConversions.ToClient, which falls back to Process when no name
        /// matches.
        /// </summary>
        CommonConstants.SimulationMode SimulationMode { get; set; }

        string KeywordType { get; set; }

        bool ActivateSimulationTemplate { get; set; }

        List<IUomSlate> GetSlatesByOwner(string owner);

        /// <summary>
        /// Units are looked up by the variable type's name, the same kind of string GetVariableType
        /// takes.
        /// </summary>
        ObservableCollection<string> GetUnits(string varType);

        /// <summary>What a tag mapping can do with a bad-quality tag value (the mapping editor's choices).</summary>
        IReadOnlyCollection<string> GetTagIfBadQualityList();

        bool IsAllLibraryAvailable { get; set; }

        void ResetSimulationModes();

        string SelectedLibraryName { get; set; }

        void SetModeVisibility();
    }
}
