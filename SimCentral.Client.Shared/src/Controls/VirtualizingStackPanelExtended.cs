/*
 * Makes the protected BringIndexIntoView public, letting callers scroll a child index into view.
 */
using System.Windows.Controls;

namespace SimCentral.Client.Shared.Controls
{
    public class VirtualizingStackPanelExtended : VirtualizingStackPanel
    {
        #region Functions

        public void BringIntoView(int index)
        {
            BringIndexIntoView(index);
        }

        #endregion
    }
}
