using Syncfusion.UI.Xaml.Diagram.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Defines the structured responsible for the creation of MenuItem's, and SubMenuItems
    /// </summary>
    public interface IMenuItem
    {
        /// <summary>
        /// The content to display for the MenuItem
        /// </summary>
        object Content { get; set; }

        /// <summary>
        /// The command to invoke when the menu item is clicked.
        /// </summary>
        ICommand Command { get; set; }

        /// <summary>
        /// Gets or sets the parameter to pass to the System.Windows.Input.ICommand specified
        /// </summary>
        object CommandParameter { get; set; }

        /// <summary>
        /// Gets the System.Windows.Controls.ItemCollection that is used to generate the content of the Item control.
        /// </summary>
        ObservableCollection<DiagramMenuItem> Items { get; }

        /// <summary>
        /// Indicates whether a Item Control is checked
        /// </summary>
        bool IsChecked { get; set; }

        /// <summary>
        /// A Flag determining of the MenuItem is hidden
        /// </summary>
        bool IsShadow { get;  set; }

        /// <summary>
        /// Mechanism to add a IMenuItem to the list of MenuItems
        /// </summary>
        /// <param name="menuItem">The <see cref="IMenuItem"/> to add</param>
        void AddMenuItem(IMenuItem menuItem);
        
        /// <summary>
        /// Mechanism to add a IMenuItem to the list of MenuItems
        /// </summary>
        /// <param name="menuItem">The <see cref="IMenuItem"/> to add</param>
        void AppendMenuItem(IMenuItem menuItem);

        /// <summary>
        /// Mechanism to add a collection of IMenuItems to the existing list of MenuItems
        /// </summary>
        /// <param name="menuItems">The collection of <see cref="IMenuItem"/> to add</param>
        void AddMenuItems(IList<IMenuItem> menuItems);
    }
}
