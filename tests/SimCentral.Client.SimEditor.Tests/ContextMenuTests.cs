/*
 * Checks that ContextMenuUtility hands back the same menu item for a name from one
 * SimEditorCacheMenu, that clearing empties its children in place, and that BuildMenu keeps the
 * items it is given.
 */
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    public class ContextMenuTests
    {
        [Fact]
        public void MenuItemsAreReusedFromTheEditorsCacheAndClearedBeforeRebuilding()
        {
            var cache = new SimEditorCacheMenu();
            var group = ContextMenuUtility.GetMenuItem(cache, "Navigation", null);
            group.AddMenuItem(ContextMenuUtility.GetMenuItem(cache, "Center in View", null));

            // Same cache and same name give back the cached instance, still holding its one child.
            var again = ContextMenuUtility.GetMenuItem(cache, "Navigation", null);
            Assert.Same(group, again);
            Assert.Single(again.Items);

            // ClearMenu acts on the shared instance, so `group`, the same object, is emptied too.
            ContextMenuUtility.ClearMenu(again);
            Assert.Empty(group.Items);

            var menu = ContextMenuUtility.BuildMenu(new[] { group });
            Assert.Same(group, menu.MenuItems[0]);
        }
    }
}
