/*
 * Chooses and builds the overview grid controller for a method name. After checking its arguments,
 * it lower-cases the name and matches it against fixed names. A match sets the grid's DataContext
 * to a new GridViewModel built from the tab's fluid type and the matching GridType, then
 * constructs the controller on that grid. "henry" gets a HenryLawOverviewGridController, and every
 * other listed name gets a LACTOverviewGridController. A name with no match returns null and
 * leaves the grid untouched.
 */
using System.Collections;
using System.Windows.Controls;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;
using SimCentral.Client.ViewModel.Grid;

namespace SimCentral.Client.ViewModel.FluidEditor.MethodDataOverview
{
    using Grid = System.Windows.Controls.Grid;

    /// <summary>
    /// Overview grid controller factory
    /// </summary>
    public static class OverviewGridControllerFactory
    {
        /// <summary>
        /// Creates the overview grid controller.
        /// </summary>
        /// <param name="overviewGrid">The overview grid.</param>
        /// <param name="methodDataTabViewModel">The method data tab view model.</param>
        /// <param name="resources">The resources.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <returns>The overview grid controller</returns>
        public static IMethodDataOverviewGridController CreateOverviewGridController(Grid overviewGrid, IMethodDataTabViewModel methodDataTabViewModel, IDictionary resources, string methodName)
        {
            // All four arguments are checked before anything is changed, so a null argument, or a
            // null or empty method name, throws before the grid's DataContext is replaced.
            overviewGrid.ThrowIfNullArgument(nameof(overviewGrid), string.Empty);
            methodDataTabViewModel.ThrowIfNullArgument(nameof(methodDataTabViewModel), string.Empty);
            resources.ThrowIfNullArgument(nameof(resources), string.Empty);
            methodName.ThrowIfStringNullOrEmptyArgument(nameof(methodName), string.Empty);

            // Stays null when no case matches, and that null is what the caller receives.
            MethodDataOverviewGridController methodDataOverviewGridController = null;

            // Lower-casing makes the match case-insensitive: "PSRK" and "Psrk" both reach the
            // "psrk" case. Matching is exact, not by prefix, so "SRKM" reaches "srkm" and never
            // "srk".
            switch (methodName.ToLowerInvariant())
            {
                case "psrk":
                    // In each case the grid gets its new GridViewModel first, so the controller's
                    // constructor runs on a grid whose DataContext is already the new view model.
                    overviewGrid.DataContext = new GridViewModel(methodDataTabViewModel.FluidType, GridType.PSRK);
                    methodDataOverviewGridController = new LACTOverviewGridController(overviewGrid, methodDataTabViewModel, resources);
                    break;
                case "nrtl":
                    overviewGrid.DataContext = new GridViewModel(methodDataTabViewModel.FluidType, GridType.NRTL);
                    methodDataOverviewGridController = new LACTOverviewGridController(overviewGrid, methodDataTabViewModel, resources);
                    break;
                // This is the only case that builds a different controller type. Its GridViewModel
                // uses GridType.Henry in the same way as the other cases.
                case "henry":
                    overviewGrid.DataContext = new GridViewModel(methodDataTabViewModel.FluidType, GridType.Henry);
                    methodDataOverviewGridController = new HenryLawOverviewGridController(overviewGrid, methodDataTabViewModel, resources);
                    break;
                case "uniquac":
                    overviewGrid.DataContext = new GridViewModel(methodDataTabViewModel.FluidType, GridType.UNIQUAC);
                    methodDataOverviewGridController = new LACTOverviewGridController(overviewGrid, methodDataTabViewModel, resources);
                    break;
                case "wilson":
                    overviewGrid.DataContext = new GridViewModel(methodDataTabViewModel.FluidType, GridType.Wilson);
                    methodDataOverviewGridController = new LACTOverviewGridController(overviewGrid, methodDataTabViewModel, resources);
                    break;
                case "srk":
                    overviewGrid.DataContext = new GridViewModel(methodDataTabViewModel.FluidType, GridType.SRK);
                    methodDataOverviewGridController = new LACTOverviewGridController(overviewGrid, methodDataTabViewModel, resources);
                    break;
                case "pr":
                    overviewGrid.DataContext = new GridViewModel(methodDataTabViewModel.FluidType, GridType.PR);
                    methodDataOverviewGridController = new LACTOverviewGridController(overviewGrid, methodDataTabViewModel, resources);
                    break;
                case "enrtl":
                    overviewGrid.DataContext = new GridViewModel(methodDataTabViewModel.FluidType, GridType.eNRTL);
                    methodDataOverviewGridController = new LACTOverviewGridController(overviewGrid, methodDataTabViewModel, resources);
                    break;
                case "srkm":
                    overviewGrid.DataContext = new GridViewModel(methodDataTabViewModel.FluidType, GridType.SRKM);
                    methodDataOverviewGridController = new LACTOverviewGridController(overviewGrid, methodDataTabViewModel, resources);
                    break;
                case "prm":
                    overviewGrid.DataContext = new GridViewModel(methodDataTabViewModel.FluidType, GridType.PRM);
                    methodDataOverviewGridController = new LACTOverviewGridController(overviewGrid, methodDataTabViewModel, resources);
                    break;
                case "hocv":
                    overviewGrid.DataContext = new GridViewModel(methodDataTabViewModel.FluidType, GridType.HOCV);
                    methodDataOverviewGridController = new LACTOverviewGridController(overviewGrid, methodDataTabViewModel, resources);
                    break;
                case "srkh":
                    overviewGrid.DataContext = new GridViewModel(methodDataTabViewModel.FluidType, GridType.SRKH);
                    methodDataOverviewGridController = new LACTOverviewGridController(overviewGrid, methodDataTabViewModel, resources);
                    break;
                case "vlqmr":
                    overviewGrid.DataContext = new GridViewModel(methodDataTabViewModel.FluidType, GridType.VLQMR);
                    methodDataOverviewGridController = new LACTOverviewGridController(overviewGrid, methodDataTabViewModel, resources);
                    break;
                case "viscqmr":
                    overviewGrid.DataContext = new GridViewModel(methodDataTabViewModel.FluidType, GridType.VISCQMR);
                    methodDataOverviewGridController = new LACTOverviewGridController(overviewGrid, methodDataTabViewModel, resources);
                    break;
            }
            // Callers must handle a null result for any unlisted method name, because the switch
            // has no default case.
            return methodDataOverviewGridController;
        }
    }
}
