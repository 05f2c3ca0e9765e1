using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SimCentral.Client.ViewModel.Factory;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.Utilities;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Utilities;
using Ixvoto.Utilities;
using System.Windows.Media;
using SimCentral.Client.Shared.Controls;
// Syncfusion
using Syncfusion.Windows.Diagram;
using Ixvoto.Utilities.View.Syncfusion;
using SimCentral.Client.DataServices.DataModel;
using System.Linq;
using System.Net.Http.Headers;

namespace SimCentral.Client.ViewModel.ModelLibrary
{
   /// <summary>
   /// Various utility methods
   /// </summary>
   public static class LibraryViewUtilities
   {
      public static SymbolPalette CreateLibraryViewSymbolPalette()
      {
         // Syncfusion: It is important to note that the version of
         // the Diagram control installed with SimCentral
         // expects a very specific type model for which controls support symbol palettes,
         // symbol palette groups, and symbol palette items. Symbol palette
         // functionality is initialized based to how these controls -- SymbolPalette, ** SymbolPaletteGroup **,
         // and SymbolPaletteItem ** -- are declared within XAML (using certain types internally), and has not
         // been modified. It may perhaps be possible to change in the future to a more
         // flexible type model to allow either control to support methods that
         // support symbol palettes.
         SymbolPalette symbolPalette = new SymbolPalette();

         // create a filter for the shapes palette items
         symbolPalette.SymbolFilters.Clear();

         // only one symbol palette group
         symbolPalette.SymbolGroups.Clear();
         SymbolPaletteGroup symbolPaletteGroup = new SymbolPaletteGroup();

         // This links the group to filter index 0, which is the single filter added below. Each
         // palette here has exactly one filter and one group, so the two must stay in step.
         SymbolPalette.SetFilterIndexes(symbolPaletteGroup, new Int32Collection(new[] { 0, 0 }));
         symbolPalette.SymbolGroups.Add(symbolPaletteGroup);
         symbolPaletteGroup.AllowDrop = true;

         // Set drop indicator mode for symbol palette group
         SymbolPaletteDragDropHelper.SetIsDragDropEnabled(symbolPalette, true);
         // This brush colours the insert indicator shown while items are reordered inside the
         // group.
         SymbolPaletteDragDropHelper.SetInsertIndicatorBrush(symbolPaletteGroup, new SolidColorBrush(Color.FromRgb(195, 214, 3)));

         // AllowDrop must be set on the palette itself, and not only on the group, for the
         // DragEnter, DragOver and Drop handlers below to receive events.
         symbolPalette.AllowDrop = true;
         symbolPalette.DragEnter += new DragEventHandler(SymbolPaletteDragEnter);
         symbolPalette.DragOver += new DragEventHandler(SymbolPaletteDragOver);
         symbolPalette.Drop += new DragEventHandler(SymbolPaletteDrop);

         SymbolPaletteFilter filter = new SymbolPaletteFilter() { Label = "LibraryView" };
         symbolPalette.SymbolFilters.Add(filter);

         return symbolPalette;
      }

      public static SymbolPalette CreateSymbolPaletteForShapesLibraryView(IResourceManager resourceManager)
      {


         // Syncfusion: It is important to note that the version of
         // the Diagram control installed with SimCentral
         // expects a very specific type model for which controls support symbol palettes,
         // symbol palette groups, and symbol palette items. Symbol palette
         // functionality is initialized based to how these controls -- SymbolPalette, ** SymbolPaletteGroup **,
         // and SymbolPaletteItem ** -- are declared within XAML (using certain types internally), and has not
         // been modified. It may perhaps be possible to change in the future to a more
         // flexible type model to allow either control to support methods that
         // support symbol palettes.
         SymbolPalette symbolPalette = new SymbolPalette();

         // create a filter for the library palette items
         symbolPalette.SymbolFilters.Clear();


         // only one symbol palette group
         symbolPalette.SymbolGroups.Clear();
         SymbolPaletteGroup symbolPaletteGroup = new SymbolPaletteGroup();

         // Same pairing as the library palette: the group uses filter index 0, and "Shapes" is the
         // only filter added.
         SymbolPalette.SetFilterIndexes(symbolPaletteGroup, new Int32Collection(new[] { 0, 0 }));
         symbolPalette.SymbolGroups.Add(symbolPaletteGroup);

         SymbolPaletteFilter filter = new SymbolPaletteFilter() { Label = "Shapes" };
         symbolPalette.SymbolFilters.Add(filter);

         // initialize palette items for circle, square, text box
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreateCirclePaletteItem(resourceManager));
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreateSquarePaletteItem(resourceManager));
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreateTextBoxPaletteItem(resourceManager));

         return symbolPalette;
      }

      public static SymbolPalette CreateSymbolPaletteForReferencesLibraryView(IResourceManager resourceManager)
      {
         // Syncfusion: It is important to note that the version of
         // the Diagram control installed with SimCentral
         // expects a very specific type model for which controls support symbol palettes,
         // symbol palette groups, and symbol palette items. Symbol palette
         // functionality is initialized based to how these controls -- SymbolPalette, ** SymbolPaletteGroup **,
         // and SymbolPaletteItem ** -- are declared within XAML (using certain types internally), and has not
         // been modified. It may perhaps be possible to change in the future to a more
         // flexible type model to allow either control to support methods that
         // support symbol palettes.
         SymbolPalette symbolPalette = new SymbolPalette();

         // create a filter for the reference-oriented palette items
         symbolPalette.SymbolFilters.Clear();
         symbolPalette.SymbolGroups.Clear();

         // create a filter for the reference-oriented palette items
         SymbolPaletteFilter filter = new SymbolPaletteFilter() { Label = "Tools" };
         symbolPalette.SymbolFilters.Add(filter);

         SymbolPaletteGroup symbolPaletteGroup = new SymbolPaletteGroup();
         // The group uses filter index 0, and "Tools" is the only filter. The group is added to
         // the palette only after all tool items have been created.
         SymbolPalette.SetFilterIndexes(symbolPaletteGroup, new Int32Collection(new[] { 0, 0 }));

         // Create UI objects for all tools displayed in the library
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreateSubFlowSheetPaletteItem(resourceManager));
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreateTablePaletteItem(resourceManager));
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreateHeatCurvePaletteItem(resourceManager));
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreatePhaseEnvelopePaletteItem(resourceManager));
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreateBvlePaletteItem(resourceManager));
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreateTernaryPhaseDiagramPaletteItem(resourceManager));
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreateProfilePaletteItem(resourceManager));
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreateTrendPaletteItem(resourceManager));
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreateParameterPaletteItem(resourceManager));
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreateVariablePaletteItem(resourceManager));
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreateEquationPaletteItem(resourceManager));
         symbolPaletteGroup.AddSymbolPaletteItem(PaletteItemUtilities.CreateVariableReferencePaletteItem(resourceManager));

         symbolPalette.SymbolGroups.Add(symbolPaletteGroup);

         return symbolPalette;
      }

      public static void DeleteLibraryItem(SymbolPalette symbolPalette, ISimObject source, LibraryViewModel viewModel)
      {
         SymbolPaletteGroup symbolPaletteGroup = GetSymbolPaletteGroup(symbolPalette);

         foreach (object o in symbolPaletteGroup.Items)
         {
            // Every item in the group is expected to be a LibraryPaletteItem. The cast on the next
            // line relies on this.
            AssertUtilities.IsKindOf(o, typeof(LibraryPaletteItem));
            LibraryPaletteItem libraryPaletteItem = (LibraryPaletteItem)o;

            // Items are matched by name, not by reference. Only the first item whose ItemName
            // equals source.Name is removed, and any later duplicates stay in the palette.
            if (libraryPaletteItem.ItemName == source.Name)
            {
               // The index is read before removal so it still points at the removed item's old
               // slot. After removal, index - 1 is the item that was directly above it.
               int index = symbolPaletteGroup.Items.IndexOf(libraryPaletteItem);

               // Removing from Items while inside the foreach is allowed only because the loop
               // breaks right after. Continuing to enumerate would fail once the collection has
               // changed.
               symbolPaletteGroup.Items.Remove(libraryPaletteItem);
               viewModel.RemoveModelHandlers(libraryPaletteItem);

               //Select a different item if there is one for focus to keep control visible
               if (index > 0 && symbolPaletteGroup.Items[index - 1] is LibraryPaletteItem libraryPaletteItemToSelect)
               {
                  libraryPaletteItemToSelect.Focus();
               }
               break;
            }
         }
      }

      public static SymbolPaletteGroup GetSymbolPaletteGroup(SymbolPalette symbolPalette)
      {
         AssertUtilities.IsNotNull(symbolPalette);
         // Callers must pass a palette that already holds a group. Every palette built in this
         // class adds exactly one.
         AssertUtilities.IsTrue(HaveSymbolPaletteGroup(symbolPalette));

         // Only the first group is ever used. The assertion above means this is not expected to
         // return null.
         return symbolPalette.SymbolGroups.FirstOrDefault();
      }

      /// <summary>
      /// Determines whether this class has the symbol palette group as
      /// a child. 
      /// </summary>
      /// <returns>true if there is a defined symbol palette group in the palette</returns>
      public static Boolean HaveSymbolPaletteGroup(SymbolPalette symbolPalette)
      {
         AssertUtilities.IsNotNull(symbolPalette);
         // This only checks that a group exists, so an empty palette returns false rather than
         // throwing.
         return symbolPalette.SymbolGroups.Count > 0;
      }

      //Needed for callbacks in this class
      private static LibraryViewModel GetLibraryViewModel(Object sender)
      {
         // The drop handlers receive only the sender. They find the view model by requiring the
         // palette's direct Parent to be an ILibraryView whose DataContext is a LibraryViewModel.
         // Re-parenting the palette breaks this lookup.
         AssertUtilities.IsKindOf(sender, typeof(SymbolPalette));
         SymbolPalette symbolPalette = (SymbolPalette)sender;
         AssertUtilities.IsKindOf(symbolPalette.Parent, typeof(ILibraryView));
         ILibraryView iLibraryView = (ILibraryView)symbolPalette.Parent;
         AssertUtilities.IsKindOf(iLibraryView.DataContext, typeof(LibraryViewModel));
         return (LibraryViewModel)iLibraryView.DataContext;
      }

      private static void SymbolPaletteDragEnter(object sender, DragEventArgs e)
      {
         UpdateSymbolPaletteDragDropEffects(e);
      }

      private static void SymbolPaletteDragOver(object sender, DragEventArgs e)
      {
         UpdateSymbolPaletteDragDropEffects(e);
      }

      private static void UpdateSymbolPaletteDragDropEffects(DragEventArgs e)
      {
         ISimObject simObject = DomainDependentSymbolPaletteItemUtilities.GetSimObject(e);
         // The effect depends on both whether the dragged object can be copied and the selected
         // role's CanEditLibrary flag. Both handlers recompute it on every enter and move, so the
         // cursor follows the current drag data.
         e.Effects = !CanCopy(simObject) || !DependencyContainer.ServiceProvider.GetService<IClientDataModel>(DependencyContainer.ServiceProvider.Instance).SelectedRole.CanEditLibrary ? DragDropEffects.None : DragDropEffects.Move;
      }

      private static void SymbolPaletteDrop(object sender, DragEventArgs e)
      {
         //Shapes and references on left side don't have DragObject data, need to return out
         if (e.Data.GetData(typeof(DragObject)) == null || DependencyContainer.ServiceProvider.GetService<IClientDataModel>(DependencyContainer.ServiceProvider.Instance).SelectedRole.CanEditLibrary == false)
         {
            e.Effects = DragDropEffects.None;
            return;
         }

         LibraryViewModel viewModel = GetLibraryViewModel(sender);

         ISimObject simObject = DomainDependentSymbolPaletteItemUtilities.GetSimObject(e);
         // file drag & drop
         if (CanCopy(simObject))
         {
            // Copying goes through the view model's paste path, so a dropped item is added the
            // same way as a pasted one.
            viewModel.PasteModel(simObject);
         }
      }

      public static Boolean CanCopy(this ISimObject source)
      {
         // These are the only kinds of object that drag-over and drop accept for copying into the
         // library.
         return source is IModel || source is IFluidType || source is ICurveType;
      }

      public static void UpdateSequenceId(object draggedItem, ItemsControl sourceItemsControl, int insertionIndex)
      {
         // A direct cast, so a dragged object of any other type throws here before the null
         // assertion is reached.
         var sourceLibraryPaletteItem = (LibraryPaletteItem)draggedItem;
         AssertUtilities.IsNotNull(sourceLibraryPaletteItem);

         // Update Sequence Id for the LibraryPaletteItem which has been dragged.
         LibraryViewModelPopulator.UpdateModelSequenceId(sourceLibraryPaletteItem.Tag, insertionIndex + 1);
      }
   }
}
