/*
 * Extension helpers that pull the domain object off the SymbolPaletteItem found in a drag event.
 * The public DragEventArgs overloads find the item through SymbolPaletteItemUtilities and pass it
 * to private versions. These assert that the item and its Tag are non-null and of the expected
 * kind before casting.
 */
using Ixvoto.Utilities;
using Syncfusion.Windows.Diagram;

namespace SimCentral.Client.Shared.Utilities
{
    using Ixvoto.Utilities.View;
    using Ixvoto.Utilities.View.Syncfusion;

    using SimCentral.Client.DataServices.Interfaces;

    public static class DomainDependentSymbolPaletteItemUtilities
    {
        /// <summary>
        /// Runs the ISimObject checks first through GetSimObject, then also asserts that the Tag is
        /// an IModel.
        /// </summary>
        private static IModel GetModel(SymbolPaletteItem symbolPaletteItem)
        {
            AssertUtilities.IsKindOf(GetSimObject(symbolPaletteItem), typeof(IModel));
            return (IModel)symbolPaletteItem.Tag;
        }

        private static ISimObject GetSimObject(SymbolPaletteItem symbolPaletteItem)
        {
            AssertUtilities.IsNotNull(symbolPaletteItem);
            AssertUtilities.IsNotNull(symbolPaletteItem.Tag);
            AssertUtilities.IsKindOf(symbolPaletteItem.Tag, typeof(ISimObject));
            return (ISimObject)symbolPaletteItem.Tag;
        }

        public static ISimObject GetSimObject(this System.Windows.DragEventArgs e)
        {
            return GetSimObject(SymbolPaletteItemUtilities.GetSymbolPaletteItem(e));
        }

        public static IModel GetModel(System.Windows.DragEventArgs e)
        {
            return GetModel(SymbolPaletteItemUtilities.GetSymbolPaletteItem(e));
        }
    }
}
