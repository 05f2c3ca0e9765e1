/*
 * Tab for a method's equations and data grids, filled lazily. The first time a tab with a given
 * header is selected, IsSelectedChanged renders that header's formulas and fills the overview grid
 * (skipped for eNRTL and for names in AlphaParameterMethods.MethodList). It also fills the binary
 * component pair grid and records the header, so later selections do none of this again.
 * LoadFormulas also runs again whenever the view model reports a change to EquationFormulas.
 * CreateFormula builds each FormulaControl, whose Formula value comes through LatexThemeConverter
 * from the preferences' SelectedTheme.
 */
using Ixvoto.Utilities;
using static Ixvoto.Utilities.Constants;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.View.Converters;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using WpfMath.Controls;

namespace SimCentral.Client.View.FluidEditor
{
   /// <summary>
   /// Interaction logic for MethodDataTabView.xaml
   /// </summary>
   public partial class MethodDataTabView : Infragistics.Windows.Controls.TabItemEx, ViewModel.FluidEditor.IMethodDataTabView
   {
      private readonly IMethodDataTabViewModel methodDataTabViewModel;
      /// <summary>
      /// This field is static and every constructor overwrites it. The static CreateFormula, which
      /// ThermoDataTabView also calls, uses it as its binding source, so a MethodDataTabView must
      /// have been constructed first.
      /// </summary>
      private static IUserPreferences userPreferences;
      /// <summary>
      /// Headers whose grids and formulas are already filled. This keeps the costly population to
      /// the first selection of each header.
      /// </summary>
      private readonly HashSet<string> methodDataTabs = new HashSet<string>();

      public MethodDataTabView(string header, IMethodDataTabViewModel methodDataTabViewModel)
      {
         Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(header, nameof(header), string.Empty);
         Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(methodDataTabViewModel, nameof(methodDataTabViewModel), string.Empty);

         userPreferences = DependencyContainer.ServiceProvider.GetService<IClientDataModel>(DependencyContainer.ServiceProvider.Instance).Preferences;
         this.methodDataTabViewModel = methodDataTabViewModel;
         InitializeComponent();

         Header = header;
         DataContext = methodDataTabViewModel;

         // Changes to IsSelected are watched through a DependencyPropertyDescriptor. Loaded
         // removes the handler before adding it, so a tab that loads again does not get a second
         // handler. Unloaded removes it, which drops the descriptor's reference to this tab.
         var dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(IsSelectedProperty, typeof(MethodDataTabView));
         Loaded += (_, __) =>
         {
            dependencyPropertyDescriptor.RemoveValueChanged(this, IsSelectedChanged);
            dependencyPropertyDescriptor.AddValueChanged(this, IsSelectedChanged);
         };
         Unloaded += (_, __) => dependencyPropertyDescriptor.RemoveValueChanged(this, IsSelectedChanged);
         // Subscribes through the weak PropertyChangedEventManager, filtered to
         // "EquationFormulas". Formulas are rebuilt on that change whether or not the tab is
         // selected.
         PropertyChangedEventManager.AddHandler(methodDataTabViewModel, (_, __) => { LoadFormulas(); }, "EquationFormulas");
      }

      private void IsSelectedChanged(object sender, EventArgs e)
      {
         // A null Header would make ToString fail. IsLoaded stops work from running for selection
         // changes before the tab is in the visual tree.
         if (IsLoaded && IsSelected && Header != null)
         {
            var header = Header.ToString();
            if (!methodDataTabs.Contains(header))
            {
               LoadFormulas();

               // Example: a header of "ENRTL", or any MethodList entry in any casing, skips the
               // overview grid but still gets the binary pair grid.
               if (!header.Equals("eNRTL", StringComparison.OrdinalIgnoreCase) &&
                   !AlphaParameterMethods.MethodList.Contains(header, StringComparer.OrdinalIgnoreCase))
               {
                  methodDataTabViewModel.PopulateOverviewGrid(MethodOverviewDataGrid, Resources);
               }

               methodDataTabViewModel.PopulateBipComponentsGrid(BinaryComponentPairGrid, Resources);
               // The header is recorded only after both populate calls return, so an exception
               // leaves it unrecorded and the next selection tries again.
               methodDataTabs.Add(header);
            }
         }
      }

      private void LoadFormulas()
      {
         //Clear the section before adding new formula
         FormulaSection.Children.Clear();

         // A header with no entry hides the equation border. Hidden keeps its layout space, unlike
         // Collapsed.
         if (methodDataTabViewModel.EquationFormulas.TryGetValue(Header.ToString(), out var formulae))
         {
            EquationBorder.Visibility = Visibility.Visible;
            foreach (var eachValue in formulae)
            {
               var formula = CreateFormula(eachValue);
               FormulaSection.Children.Add(formula);
            }
         }
         else
         {
            EquationBorder.Visibility = Visibility.Hidden;
         }
      }

      public static FormulaControl CreateFormula(string formula)
      {
         // Every formula gets the same ClearType, fixed-hinting display text style, a Scale of 13
         // and Arial.
         var formulaControl = new FormulaControl
         {
            Style = new Style(typeof(FormulaControl))
            {
               Setters =
               {
                  new Setter(TextOptions.TextRenderingModeProperty, TextRenderingMode.ClearType),
                  new Setter(TextOptions.TextHintingModeProperty, TextHintingMode.Fixed),
                  new Setter(TextOptions.TextFormattingModeProperty, TextFormattingMode.Display)
               }
            },
            Scale = 13,
            Margin = new Thickness(2),
            FontFamily = new System.Windows.Media.FontFamily("Arial"),
         };
         // Formula is bound to the theme, not set directly. The converter holds the formula string
         // and produces the bound value from SelectedTheme.
         formulaControl.SetBinding(FormulaControl.FormulaProperty,
                                   new Binding
                                   {
                                      Path = new PropertyPath("SelectedTheme"),
                                      Source = userPreferences,
                                      Converter = new LatexThemeConverter(formula)
                                   });
         return formulaControl;
      }

      object ViewModel.FluidEditor.IMethodDataTabView.Header => Header;
      object ViewModel.FluidEditor.IMethodDataTabView.DataContext { get => DataContext; set => DataContext = value; }
      bool ViewModel.FluidEditor.IMethodDataTabView.IsSelected { get => IsSelected; set => IsSelected = value; }
   }
}
