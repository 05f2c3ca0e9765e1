using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json.Linq;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.ViewModel.Grid;

namespace SimCentral.Client.SimEditor.Table.Cells
{
    /// <summary>
    /// View model class used for a cell view models (grid items) comming from table
    /// </summary>
    public class HeaderViewModel : GridHeaderCellViewModel, IHeaderViewModel
    {
        private readonly bool canEdit;
        private readonly bool canDelete;
        private const string EmptyModel = "EmptyModel";
        private const string EmptyVariableParameter = "EmptyVariableParameter";
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        private static readonly Dictionary<string, List<System.Reflection.MethodInfo>> MethodsMapping;
        private ITableViewModel tableViewModel;

        /// <summary>
        /// Initializes static members of the <see cref="HeaderViewModel" /> class
        /// </summary>
        static HeaderViewModel()
        {
            // Built once per type; incoming property names are turned into the dependent
            // notifications and methods declared by DependsOn on this class.
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<HeaderViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<HeaderViewModel>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderViewModel" /> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="tableViewModel">The item type.</param>
        /// <param name="canDelete">Indicator used to know if this view model can be delete</param>
        /// <param name="canEdit">Indicator used to know if this view model can be edit</param>
        public HeaderViewModel(ITableItem item, ITableViewModel tableViewModel, bool canDelete, bool canEdit)
            : base(tableViewModel, item, false, false)
        {
            this.SequenceIdObject = item;
            this.tableViewModel = tableViewModel;
            // Weak event subscriptions, so the item and table view model do not keep this header
            // alive if Dispose is never called.
            System.ComponentModel.PropertyChangedEventManager.AddHandler(this.tableItem, this.TablePropertyChanged, string.Empty);
            System.ComponentModel.PropertyChangedEventManager.AddHandler(this.tableViewModel, this.TablePropertyChanged, string.Empty);
            this.canDelete = canDelete;
            this.canEdit = canEdit;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        [DependsOn(new string[] { "SelectedHeaderModels", "SelectedHeaderVariables" })]
        public override bool IsSelected
        {
            get
            {
                // Selection is owned by the table view model, so this header cannot be selected
                // directly and the setter throws.
                return this.tableViewModel.SelectedItems.Contains(this);
            }

            set
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Gets the row in which this item is placed in
        /// </summary>
        /// <value>
        /// The row.
        /// </value>
        [DependsOn("SequenceId")]
        public override int Row
        { get { return this.tableItem.ItemType.Equals(CommonConstants.TableItemType.TableVarParam) ? this.SequenceId : 0; } }

        /// <summary>
        /// Gets the column in which this item is placed in
        /// </summary>
        /// <value>
        /// The column.
        /// </value>
        [DependsOn("SequenceId")]
        public override int Column
        { get { return this.tableItem.ItemType.Equals(CommonConstants.TableItemType.TableModel) ? this.SequenceId + 1 : 0; } }

        /// <summary>
        /// Gets the name of the table.
        /// </summary>
        /// <value>
        /// The name of the table.
        /// </value>
        [DependsOn("Name")]
        public override string Name
        {
            get { return this.tableItem.Name; }
            set
            {
                var nameValidation = new ReferenceNameValidationRule();
                var result = nameValidation.Validate(value, CultureInfo.CurrentCulture);

                // An empty name is let through on purpose so it reaches the server as a rename to
                // an empty string; any other name that fails validation is dropped without a
                // message.
                if (string.IsNullOrEmpty(value) || result.IsValid)
                {
                    this.UpdateHeaderName(value);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can add.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance can add; otherwise, <c>false</c>.
        /// </value>
        [DependsOn("SelectedHeaderModels", "SelectedHeaderVariables")]
        public bool CanAdd
        {
            // Adding is offered only when exactly one header is selected.
            get { return this.tableViewModel.SelectedItems.Count() == 1; }
        }

        public bool CanShowMenu
        {
            get { return !this.tableViewModel.IsViewMode; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can be edited.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can edit; otherwise, <c>false</c>.
        /// </value>
        public override bool CanEdit
        {
            get
            {
                return this.canEdit && !this.tableViewModel.IsViewMode;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can be deleted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can delete; otherwise, <c>false</c>.
        /// </value>
        public override bool CanDelete
        {
            get
            {
                return this.canDelete;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can be copied.
        /// </summary>
        /// <value> <c>true</c> if this instance can be copied; otherwise, <c>false</c>.</value>
        public override bool CanCopy
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can be pasted.
        /// </summary>
        /// <value> <c>true</c> if this instance can be pasted; otherwise, <c>false</c>. </value>
        public override bool CanPaste
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the add command.
        /// </summary>
        /// <value>
        /// The add command.
        /// </value>
        public ICommand AddCommand
        {
            get { return ((ITableActionViewModel)this.tableViewModel.ActionViewModel).AddCommand; }
        }

        /// <summary>
        /// Gets the delete command.
        /// </summary>
        /// <value>
        /// The delete command.
        /// </value>
        public ICommand DeleteCommand
        {
            get { return ((ITableActionViewModel)this.tableViewModel.ActionViewModel).DeleteCommand; }
        }

        /// <summary>
        /// Updates the name of the header.
        /// </summary>
        /// <param name="changedName">The changed name.</param>
        private void UpdateHeaderName(string changedName)
        {
            // Sending is skipped when the name is unchanged, so clearing an already empty name
            // does not go to the server.
            if (this.Name != changedName)
            {
                if (string.IsNullOrEmpty(changedName))
                {
                    // Turns null into an empty string so the message never carries a null value.
                    changedName = string.Empty;
                }

                Dictionary<string, string> prop = new Dictionary<string, string>()
                {
                    { "RenameTableItem", changedName },
                };

                this.SendUowToServer(prop);
            }
        }

        /// <summary>
        /// Send an unit of work to server asynchronously
        /// </summary>
        /// <param name="items">The strings.</param>
        private void SendUowToServer(Dictionary<string, string> items)
        {
            List<ItemMsg> messages = new List<ItemMsg>();
            ItemMsg api = this.GenerateItemMsgForConfigurationChange(items);
            messages.Add(api);

            // The rename is sent through the table's unit of work; the local name changes only
            // when the server's update comes back.
            var uow = this.tableViewModel.Table.CreateUow(messages);
            this.tableViewModel.Table.RequestServerUpdate(uow);
        }

        /// <summary>
        /// Generates a unit of work message
        /// </summary>
        /// <param name="strings">The strings</param>
        /// <returns>Unit of work Message</returns>
        private ItemMsg GenerateItemMsgForConfigurationChange(IDictionary<string, string> strings)
        {
            ItemMsg api = new ItemMsg()
            {
                ObjectId = this.tableItem.ObjectId,
                ItemType = this.tableItem.ItemType.ToString(),
                Name = this.Name
            };

            if (strings != null)
            {
                // The dictionary is copied so later changes to the caller's one do not alter the
                // message.
                api.Strings = new Dictionary<string, string>(strings);
            }

            return api;
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Table control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void TablePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Handles changes from both the table item and the table view model; names that are
            // not mapped are ignored.
            this.MappedPropertyChanged(PropertiesMapping, e);
            this.MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        /// Cleanup the event handling
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            System.ComponentModel.PropertyChangedEventManager.RemoveHandler(this.tableItem, this.TablePropertyChanged, string.Empty);
            System.ComponentModel.PropertyChangedEventManager.RemoveHandler(this.tableViewModel, this.TablePropertyChanged, string.Empty);
            // Cleared last because the RemoveHandler call above still needs it; any later access
            // to the table view model will throw.
            this.tableViewModel = null;
        }

        /// <summary>
        /// Gets the full name of the model's property path
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// The full path
        /// </returns>
        public string GetModelPropertyPath(string propertyName)
        {
            // For example, "Separator" and "Description" give "Separator.$Description".
            return string.Format(CultureInfo.InvariantCulture, "{0}.${1}", this.Name, propertyName);
        }

        /// <summary>
        /// Used by memory profiling test
        /// </summary>
        [DependsOn("Name")]
        public override string AutomationId
        {
            get
            {
                // Gives unnamed headers a fixed id by type; other types fall back to the empty
                // name.
                if (string.IsNullOrEmpty(this.Name))
                {
                    if (this.tableItem.ItemType.Equals(CommonConstants.TableItemType.TableModel))
                    {
                        return HeaderViewModel.EmptyModel;
                    }
                    else if (this.tableItem.ItemType.Equals(CommonConstants.TableItemType.TableVarParam))
                    {
                        return HeaderViewModel.EmptyVariableParameter;
                    }
                }

                return this.Name;
            }
        }

        /// <summary>
        /// For cell positioning
        /// </summary>
        [DependsOn("SequenceId")]
        public override JObject ItemStatus
        {
            get
            {
                return JObject.FromObject(new { Row = this.Row, Column = this.Column });
            }
        }
    }
}
