/*
 * Context-menu and record-manager plugin that resets the selected grid rows to their defaults.
 * Initialize receives the grid parser and builds the command. The command's can-execute check and
 * its action both run the same filter, CollectSelectedSimObjectItems, over the selected records:
 * it sorts them by view-model type and keeps only rows not tracking their default or whose badge
 * is neither Green nor Purple. The action turns the kept rows into full names, expanding
 * non-scalar variables and parameters into their qualifying elements and array-submodel headers
 * into their elevated references. It then passes those names to the flowsheet captured at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.View.CopyPaste;
using SimCentral.Client.View.Resources;
using SimCentral.Client.ViewModel.ElevatedReference;
using SimCentral.Client.ViewModel.Parameters;
using SimCentral.Client.ViewModel.Variables;

namespace SimCentral.Client.View.ResetToDefaultManager
{
    /// <summary>
    /// Class responsible for resetting variable() and parameter() values to default
    /// </summary>
    [Export(typeof(IContextMenuPlugin))]
    [Export(typeof(ISimRecordManagerPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ResetValuesToDefaultManager : ISimRecordManagerPlugin, IContextMenuPlugin
    {
        #region Private Data
        /// <summary>
        /// Assigned only in Initialize; both command delegates read the current selection through
        /// it.
        /// </summary>
        private IXamRecordsParser gridRecordsParser;
        private IFlowsheet flowsheet;
        #endregion

        #region IContextMenuPlugin Members
        public double MenuOrder
        {
            get
            {
                return 201;
            }
        }

        /// <summary>
        /// Create a Menu item for Context Menu.
        /// </summary>
        /// <returns>an instance of ContextMenuItem</returns>
        public IContextMenuItem GetMenuItem()
        {
            return new ContextMenuItem(StringResources.ResetValuesToDefaultHeader,
                                        StringResources.ResetValuesToDefaultTooltip,
                                        this.ResetValuesToDefaultCommand, null);
        }
        #endregion

        #region ISimRecordManagerPlugin Members
        /// <summary>
        /// Stays null until Initialize runs, so a menu item built by GetMenuItem before that
        /// carries no command.
        /// </summary>
        public ICommand ResetValuesToDefaultCommand { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Called when the plugin is created
        /// </summary>
        [ImportingConstructor]
        public ResetValuesToDefaultManager(IClientDataModel dataModel)
        {
            // check for NULL parameter
            dataModel.ThrowIfNullArgument("dataModel");

            // The main flowsheet is read once here and kept, so every later reset goes to this
            // same flowsheet instance.
            this.flowsheet = dataModel.ActiveSimulation.MainFlowsheet;
        }
        #endregion

        #region Public Methods        
        /// <summary>
        /// Intializes the plugin
        /// </summary>
        /// <param name="gridParser"></param>
        public void Initialize(IXamRecordsParser gridParser)
        {
            // check for null parameter
            gridParser.ThrowIfNullArgument("gridParser");

            this.gridRecordsParser = gridParser;
            // The command is built after the parser is stored, so the delegates created here find
            // the parser already set.
            this.ResetValuesToDefaultCommand = new DelegateCommand(this.ResetVariablesToDefaultValues, this.CanExecuteResetValuesToDefaultCommand);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Command action: it fetches the selection again at execution time instead of reusing the
        /// can-execute result, so the names match the rows selected when the command runs.
        /// </summary>
        private void ResetVariablesToDefaultValues(object obj)
        {
            var selectedRecordsCollection = this.gridRecordsParser.GetSelectedRecords();

            // A null or empty selection leaves the flowsheet untouched.
            if (selectedRecordsCollection == null || selectedRecordsCollection.Count == 0)
            {
                return;
            }

            var fullNamesForReset = CollectAllFullNamesForReset(selectedRecordsCollection);

            // The names form a deferred LINQ sequence; the filters run only when the flowsheet
            // enumerates it.
            this.flowsheet.ResetValuesToDefaultForVarAndParams(fullNamesForReset);
        }

        private bool CanExecuteResetValuesToDefaultCommand(object parameter)
        {
            // Returns before the records are fetched when the parser reports that no data record
            // is selected.
            if (!this.gridRecordsParser.IsAnyDataRecordSelected())
            {
                return false;
            }

            var selectedRecordsCollection = this.gridRecordsParser.GetSelectedRecords();

            if (selectedRecordsCollection != null && selectedRecordsCollection.Any())
            {
                // The command can execute only when at least one selected row passes the same
                // filters the action uses, so it reports false when nothing would be reset.
                CollectSelectedSimObjectItems(
                    selectedRecordsCollection,
                    out IEnumerable<VariableViewModel> variableViewModels,
                    out IEnumerable<ViewModel.Variables.VariableElementViewModel> variableElementViewModels,
                    out IEnumerable<ParameterViewModel> parameterViewModels,
                    out IEnumerable<ViewModel.Parameters.ParameterElementViewModel> parameterElementViewModels,
                    out IEnumerable<ElevatedArraySubmodelHeaderViewModel> elevatedArraySubmodelHeaderViewModels,
                    out IEnumerable<ElevatedReferenceViewModel> elevatedReferenceViewModels);

                if (variableViewModels.Any() || variableElementViewModels.Any() || parameterViewModels.Any() ||
                    parameterElementViewModels.Any() || elevatedArraySubmodelHeaderViewModels.Any() || elevatedReferenceViewModels.Any())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sorts the selection by view-model type and keeps the rows worth resetting. The outputs
        /// are lazy queries over the list, so each Any() or enumeration runs the filter again
        /// against the current state of the rows.
        /// </summary>
        private static void CollectSelectedSimObjectItems(
            IList<IGridDataItem> selectedRecordsCollection,
            out IEnumerable<VariableViewModel> variableViewModels,
            out IEnumerable<ViewModel.Variables.VariableElementViewModel> variableElementViewModels,
            out IEnumerable<ParameterViewModel> parameterViewModels,
            out IEnumerable<ViewModel.Parameters.ParameterElementViewModel> parameterElementViewModels,
            out IEnumerable<ElevatedArraySubmodelHeaderViewModel> elevatedArraySubmodelHeaderViewModels,
            out IEnumerable<ElevatedReferenceViewModel> elevatedReferenceViewModels)
        {
            // Variables and variable elements qualify only while they are not tracking their
            // default.
            variableViewModels = selectedRecordsCollection.OfType<VariableViewModel>().Where(c => !c.IsTrackingDefault);
            variableElementViewModels = selectedRecordsCollection.OfType<ViewModel.Variables.VariableElementViewModel>().Where(c => !c.IsTrackingDefault);
            // Parameters go through ShouldResetParameterToDefault, which also looks inside
            // non-scalar parameters at their elements.
            parameterViewModels = selectedRecordsCollection.OfType<ParameterViewModel>().Where(ShouldResetParameterToDefault);
            // Parameter elements and elevated references are excluded when their badge is Green or
            // Purple; any other badge value qualifies.
            parameterElementViewModels = selectedRecordsCollection.OfType<ViewModel.Parameters.ParameterElementViewModel>().Where(c => c.BadgeColor != BadgeColor.Green &&
                                                                                                                                       c.BadgeColor != BadgeColor.Purple);
            elevatedArraySubmodelHeaderViewModels = selectedRecordsCollection.OfType<ElevatedArraySubmodelHeaderViewModel>().Where(ShouldResetElevatedArraySubmodelHeaderViewModelToDefault);
            elevatedReferenceViewModels = selectedRecordsCollection.OfType<ElevatedReferenceViewModel>().Where(c => c.BadgeColor != BadgeColor.Green &&
                                                                                                                    c.BadgeColor != BadgeColor.Purple);
        }

        /// <summary>
        /// A scalar parameter is kept unless its own badge is Green or Purple. A non-scalar one is
        /// kept when any element has another badge. For example, two elements, one Green and one
        /// with a different badge, give true, while all Green or Purple give false. The non-scalar
        /// parameter's own badge is not consulted.
        /// </summary>
        private static bool ShouldResetParameterToDefault(ParameterViewModel parameterViewModel)
        {
            if (parameterViewModel.IsScalar && (parameterViewModel.BadgeColor == BadgeColor.Green || parameterViewModel.BadgeColor == BadgeColor.Purple))
            {
                return false;
            }

            if (!parameterViewModel.IsScalar)
            {
                return parameterViewModel.ParameterElements.Any(c => c.BadgeColor != BadgeColor.Green && c.BadgeColor != BadgeColor.Purple);
            }

            return true;
        }
        private static bool ShouldResetElevatedArraySubmodelHeaderViewModelToDefault(ElevatedArraySubmodelHeaderViewModel elevatedArraySubmodelHeaderViewModel)
        {
            return GetElevatedReferencesWhichShouldBeReset(elevatedArraySubmodelHeaderViewModel).Any();
        }

        /// <summary>
        /// Finds the elevated references in the header's owner collection whose
        /// ArraySubmodelGroupName equals the header's FullName exactly (ordinal, case-sensitive)
        /// and whose badge is neither Green nor Purple. Both the header's eligibility and its
        /// expansion into names use this one rule.
        /// </summary>
        private static IEnumerable<IElevatedReference> GetElevatedReferencesWhichShouldBeReset(ElevatedArraySubmodelHeaderViewModel elevatedArraySubmodelHeaderViewModel)
        {
            var headerFullName = elevatedArraySubmodelHeaderViewModel.FullName;
            var headerNameOwnerCollection = elevatedArraySubmodelHeaderViewModel.AssociatedModelElement.OwnerCollection;
            var elevatedRefs = headerNameOwnerCollection.OfType<IElevatedReference>().Where(c => String.Equals(c.ArraySubmodelGroupName, headerFullName, StringComparison.Ordinal) &&
                                                                                                 c.BadgeColor != BadgeColor.Green && c.BadgeColor != BadgeColor.Purple);
            return elevatedRefs;
        }

        /// <summary>
        /// Builds the final name list from the same filtered groups that the can-execute check
        /// tested.
        /// </summary>
        private IEnumerable<string> CollectAllFullNamesForReset(IList<IGridDataItem> selectedRecords)
        {
            CollectSelectedSimObjectItems(selectedRecords, out var variableViewModels, out var variableElementViewModels,
                out var parameterViewModels, out var parameterElementViewModels, out var elevatedArraySubmodelHeaderViewModels,
                out var elevatedReferenceViewModels);

            var itemNames = GetValidItemNames(variableViewModels, variableElementViewModels, parameterViewModels, parameterElementViewModels, elevatedReferenceViewModels);
            var elevatedReferenceNames = GetElevatedReferenceNames(elevatedArraySubmodelHeaderViewModels);

            // Names from array-submodel headers are appended after the names of all other row
            // types; within each group the list order of the selection is kept.
            return itemNames.Concat(elevatedReferenceNames);
        }

        /// <summary>
        /// Scalar variables and parameters contribute their own FullName. Non-scalar ones are
        /// replaced by their qualifying elements: variable elements not tracking their default, and
        /// parameter elements badged neither Green nor Purple.
        /// </summary>
        private IEnumerable<string> GetValidItemNames(IEnumerable<VariableViewModel> variableViewModels, IEnumerable<ViewModel.Variables.VariableElementViewModel> variableElementViewModels,
                                                      IEnumerable<ParameterViewModel> parameterViewModels, IEnumerable<ViewModel.Parameters.ParameterElementViewModel> parameterElementViewModels,
                                                      IEnumerable<ElevatedReferenceViewModel> elevatedReferenceViewModels)
        {
            var validItemNamesCollection = Enumerable.Empty<IGridDataItem>()
                                                  .Concat(variableViewModels.Where(c => c.IsScalar).Cast<IGridDataItem>())
                                                  .Concat(variableViewModels.Where(c => !c.IsScalar).SelectMany(c => c.VariableElement.Where(d => !d.IsTrackingDefault)))
                                                  .Concat(variableElementViewModels)
                                                  .Concat(parameterViewModels.Where(c => c.IsScalar).Cast<IGridDataItem>())
                                                  .Concat(parameterViewModels.Where(c => !c.IsScalar).SelectMany(c => c.ParameterElements.Where(element => element.BadgeColor != BadgeColor.Green && element.BadgeColor != BadgeColor.Purple)))
                                                  .Concat(parameterElementViewModels).Concat(elevatedReferenceViewModels);

            return validItemNamesCollection.Select(item => item.FullName);
        }

        private IEnumerable<string> GetElevatedReferenceNames(IEnumerable<ElevatedArraySubmodelHeaderViewModel> elevatedArrayHeaders)
        {
            return elevatedArrayHeaders.SelectMany(GetFullNamesOfElevatedReferencesInArraySubmodelHeaderViewModel);
        }

        /// <summary>
        /// Composes one dotted name per qualifying reference from the first two entries of
        /// PrimaryKeyInfo.OriginalLevels plus ReferencedObjectPrimaryKey. For example, levels "A"
        /// and "B" with key "C" give "A.B.C".
        /// </summary>
        private IEnumerable<string> GetFullNamesOfElevatedReferencesInArraySubmodelHeaderViewModel(ElevatedArraySubmodelHeaderViewModel elevatedArraySubmodelHeaderViewModel)
        {
            var elevatedReferenceFullNames = Enumerable.Empty<string>();
            var elevatedReferencesWhichShouldBeReset = GetElevatedReferencesWhichShouldBeReset(elevatedArraySubmodelHeaderViewModel);
            foreach (var elevatedReference in elevatedReferencesWhichShouldBeReset)
            {
                // OriginalLevels must hold at least two entries here; any entries beyond the
                // second are not used.
                var firstOriginalLevel = elevatedReference.PrimaryKeyInfo.OriginalLevels[0];
                var secondOriginalLevel = elevatedReference.PrimaryKeyInfo.OriginalLevels[1];
                var secondLevel = elevatedReference.ReferencedObjectPrimaryKey;
                var elevatedReferenceFullName = string.Join(".", firstOriginalLevel, secondOriginalLevel, secondLevel);
                // Each name is appended by chaining Concat, which builds a lazy sequence over the
                // strings already composed in this loop.
                elevatedReferenceFullNames = elevatedReferenceFullNames.Concat(new[] { elevatedReferenceFullName });
            }
            return elevatedReferenceFullNames;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dipose method
        /// </summary>
        public void Dispose()
        {
            // Releases the command, flowsheet and parser references held by this plugin.
            this.ResetValuesToDefaultCommand = null;
            this.flowsheet = null;
            this.gridRecordsParser = null;
        }

        #endregion
    }
}
