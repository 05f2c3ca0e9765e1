/*
 * Tab for thermo method data. Each Loaded event fills the overview and binary component pair grids
 * again, but formulas are added only once. equationLoadStatus, set to false for the header in the
 * constructor, records whether formulas have been added, so a repeated Loaded does not add
 * duplicate controls to FormulaSection. Formulas come from MethodDataTabView.CreateFormula, so
 * they rely on that class's static preferences having been set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;

namespace SimCentral.Client.View.FluidEditor
{
   /// <summary>
   /// Interaction logic for ThermoDataTabView.xaml
   /// </summary>
   public partial class ThermoDataTabView : Infragistics.Windows.Controls.TabItemEx, ViewModel.FluidEditor.IMethodDataTabView
   {
      private readonly IMethodDataTabViewModel methodDataTabViewModel;

      public ThermoDataTabView(string headerText, IMethodDataTabViewModel methodDataTabViewModel)
      {
         Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(headerText, nameof(headerText), String.Empty);
         Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(methodDataTabViewModel, nameof(methodDataTabViewModel), String.Empty);

         this.methodDataTabViewModel = methodDataTabViewModel;
         InitializeComponent();

         Header = headerText;
         DataContext = methodDataTabViewModel;

         // The dictionary field is initialized before the constructor body runs, even though it is
         // declared below it.
         equationLoadStatus[headerText] = false;
      }

      private readonly IDictionary<string, bool> equationLoadStatus = new Dictionary<string, bool>();

      private void Tab_OnLoaded(object sender, RoutedEventArgs e)
      {
         // Only the constructor's header is set in the dictionary, so the lookup below needs
         // Header to be unchanged since construction.
         var header = Header.ToString();
         methodDataTabViewModel.PopulateOverviewGrid(MethodOverviewDataGrid, Resources);
         methodDataTabViewModel.PopulateBipComponentsGrid(BinaryComponentPairGrid, Resources);

         if (!equationLoadStatus[header])
         {
            LoadFormulas();
            equationLoadStatus[header] = true;
         }
      }

      private void LoadFormulas()
      {
         // The indexer throws KeyNotFoundException when the view model has no formulas for this
         // header.
         List<string> equations = methodDataTabViewModel.EquationFormulas[Header.ToString()];
         foreach (string eachValue in equations)
         {
            var formula = MethodDataTabView.CreateFormula(eachValue);
            FormulaSection.Children.Add(formula);
         }
      }

      object ViewModel.FluidEditor.IMethodDataTabView.Header => Header;
      object ViewModel.FluidEditor.IMethodDataTabView.DataContext { get => DataContext; set => DataContext = value; }
      bool ViewModel.FluidEditor.IMethodDataTabView.IsSelected { get => IsSelected; set => IsSelected = value; }
   }
}
