using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Windows.Editors;
using Ixvoto.Utilities.View.Converters;
using SimCentral.Client.SimEditor.Table.ValueProviders;
using SimCentral.Client.ViewModel.Grid;
using SimCentral.Client.SimEditor.Table.Interfaces;

namespace SimCentral.Client.SimEditor.Table.Cells
{
    /// <summary>
    /// View for header view model cell
    /// </summary>
    public class TableHeaderCellView : HeaderCellView
    {
        private readonly IHeaderViewModel headerViewModel;
        private readonly ModelValueProvider valueProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableHeaderCellView"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="valueProvider">The valueProvider that will be used in tooltip</param>
        public TableHeaderCellView(IHeaderViewModel viewModel, ModelValueProvider valueProvider)
            : base(viewModel)
        {
            this.DataContext = viewModel;
            this.headerViewModel = viewModel;
            this.valueProvider = valueProvider;
            // Header names can be edited in the grid; whether an edit is allowed is still decided
            // by CanEdit.
            this.IsReadOnly = false;
            // Explicit trigger means a typed name reaches the Name setter, and so the server, only
            // when the edit is committed.
            this.SetBinding(ValueEditor.ValueProperty, new Binding("Name") { UpdateSourceTrigger = UpdateSourceTrigger.Explicit });

            // Without a value provider, no tooltip is bound and the header does not listen for
            // renames.
            if (valueProvider != null)
            {
                viewModel.PropertyChanged += this.ViewModelPropertyChanged;
                this.UpdateTooltip();
            }

            this.ContextMenuOpening += this.HeaderCellViewContextMenuOpening;
        }

        /// <summary>
        /// Contexts the menu opening handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ContextMenuEventArgs" /> instance containing the event data.</param>
        private void HeaderCellViewContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Items are added every time the menu opens and are never cleared here, so each
            // opening adds another set.
            this.AddDeleteContextMenu();
        }

        /// <summary>
        /// Adds the delete context menu.
        /// </summary>
        internal void AddDeleteContextMenu()
        {
            if (this.headerViewModel.CanShowMenu)
            {
                // Add comes before Delete, so the menu keeps that order.
                this.AppendAddContextMenu();
                this.AppendDeleteContextMenu();
            }
        }

        /// <summary>
        /// Appends the delete context menu.
        /// </summary>
        private void AppendDeleteContextMenu()
        {
            if (this.headerViewModel.CanDelete)
            {
                var deleteMenu = new MenuItem()
                {
                    Header = TableResources.Delete,
                    Command = this.headerViewModel.DeleteCommand,
                    CommandParameter = this.headerViewModel.Name
                };

                this.ContextMenu.Items.Add(deleteMenu);
            }
        }

        /// <summary>
        /// Appends the add context menu.
        /// </summary>
        private void AppendAddContextMenu()
        {
            if (this.headerViewModel.CanAdd)
            {
                var addMenu = new MenuItem()
                {
                    Header = TableResources.Add,
                    Command = this.headerViewModel.AddCommand
                };

                this.ContextMenu.Items.Add(addMenu);
            }
        }

        /// <summary>
        /// Determines if cell can be edited
        /// </summary>
        /// <returns>true or false</returns>
        protected override bool CanEdit()
        {
            return this.headerViewModel.CanEdit;
        }

        /// <summary>
        /// Clean up the event handling
        /// </summary>
        protected override void CleanUp()
        {
            // A null DataContext is taken to mean cleanup already ran, so it is not repeated.
            if (this.DataContext != null)
            {
                this.ContextMenuOpening -= this.HeaderCellViewContextMenuOpening;
                BindingOperations.ClearBinding(this, ToolTipProperty);
                this.headerViewModel.PropertyChanged -= this.ViewModelPropertyChanged;
                // The view owns its header view model and disposes it together with itself.
                this.headerViewModel.Dispose();

                if (this.ContextMenu != null)
                {
                    this.ContextMenu.Items.Clear();
                }

                this.ContextMenu = null;
                base.CleanUp();
            }
        }

        /// <summary>
        /// Called when view model property has changed.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Property argument</param>
        private void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                this.UpdateTooltip();
            }
        }

        /// <summary>
        /// Updates the tooltip.
        /// </summary>
        private void UpdateTooltip()
        {
            // The tooltip paths use the name, so they are rebuilt whenever Name changes.
            var viewModel = (IHeaderViewModel)this.DataContext;
            this.SetBinding(
                ToolTipProperty,
                new MultiBinding
                {
                    Bindings =
                    {
                        new Binding
                        {
                            Path = new PropertyPath(viewModel.GetModelPropertyPath("FullModelType")),
                            Source = this.valueProvider,
                            FallbackValue = TableResources.InvalidInstanceTooltip
                        },
                        new Binding
                        {
                            Path = new PropertyPath(viewModel.GetModelPropertyPath("Description")),
                            Source = this.valueProvider,
                            FallbackValue = string.Empty
                        }
                    },
                    Converter = new StringJoinMultiBindingConverter(),
                    ConverterParameter = "\n"
                });
        }
    }
}
