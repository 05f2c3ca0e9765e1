/*
 * Presents one parameter in a properties panel: its name, editability, type label, unit and
 * numeric range in display units. Changes raised by the parameter are passed on through a property
 * mapping built once for the type, which is tied to the DependsOn lists. A rename listens for a
 * data-access error reported for the renamed object. CleanUp detaches both handlers and drops the
 * parameter, after which Rename returns at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using static SimCentral.Client.DataServices.DataModel.Simulation;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Helpers;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;

namespace SimCentral.Client.ViewModel.Parameters
{
    public class ParameterPropertiesViewModel : IxvotoViewModelBase, IPropertiesViewModel
    {
        #region Private fields

        /// <summary>
        /// Built once in the static constructor and shared by every instance.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        /// <summary>
        /// Types treated as numbers even when the parameter has no internal unit.
        /// </summary>
        private static readonly IList<string> parameterTypeWithoutUnit = new List<string>(5)
        {
            "Integer",
            "Real",
            "Ratio",
            "Dimensionless",
            "Specific_Gravity"
        };

        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// Filled on first read of UomConverter and kept for the life of the view model.
        /// </summary>
        private IUomConverter uomConverter;
        #endregion

        #region Constructors

        static ParameterPropertiesViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<ParameterPropertiesViewModel>();
        }

        public ParameterPropertiesViewModel(IParameter parameter)
            : this(parameter, ServerFactory.ClientDataModel)
        {           
        }

        public ParameterPropertiesViewModel(IParameter parameter, IClientDataModel clientDataModel)
        {
            Parameter = parameter;
            this.clientDataModel = clientDataModel;
            // The parameter holds a reference to this view model until CleanUp removes the
            // handler.
            Parameter.PropertyChanged += ParameterPropertyChanged;
            ObjectTypesMenu = MenuHelper.ParameterTypesMenu;
            RenameObjectCommand = new DelegateCommand(Rename);
            ChangeObjectTypeCommand = new DelegateCommand(ChangeParameterType);

            // Min and max share a single command that does nothing and can never execute, which
            // matches CanEditMinMax being false.
            ChangeMinCommand = ChangeMaxCommand = new DelegateCommand(() => { }, () => false);
        }
        #endregion

        #region Properties

        public IParameter Parameter { get; private set; }

        public DelegateCommand RenameObjectCommand { get; }

        public DelegateCommand ChangeObjectTypeCommand { get; }

        public DelegateCommand ChangeMinCommand { get; }

        public DelegateCommand ChangeMaxCommand { get; }

        /// <summary>
        /// The first read needs Parameter.Sim to be set.
        /// </summary>
        public IUomConverter UomConverter => uomConverter ?? (uomConverter = Parameter.Sim.UomConverter());

        [DependsOn("Name")]
        public string Name => Parameter.Name;
 
        [DependsOn("Editable")]
        public bool Editable => Parameter.Editable;

        public bool CanEditMinMax => false;

        [DependsOn("InternalUnit", "ServerParameterType")]
        public bool IsNumber => !string.IsNullOrEmpty(Parameter.InternalUnit) || parameterTypeWithoutUnit.Contains(Parameter.ServerParameterType);

        [DependsOn("GuiMaxValue", "GuiDefaultMaxValue", "DisplayUnits", "InternalUnit", "ServerParameterType")]
        public double Max => UomConverter.Convert(Parameter.DisplayUnits, Parameter.InternalUnit, Parameter.ServerParameterType, Convert.ToDouble(Parameter.GuiMaxValue ?? Parameter.GuiDefaultMaxValue));

        [DependsOn("GuiMinValue", "GuiDefaultMinValue", "DisplayUnits","InternalUnit", "ServerParameterType")]
        public double Min => UomConverter.Convert(Parameter.DisplayUnits, Parameter.InternalUnit, Parameter.ServerParameterType, Convert.ToDouble(Parameter.GuiMinValue ?? Parameter.GuiDefaultMinValue));

        [DependsOn("DisplayUnits")]
        public string Unit => Parameter.DisplayUnits;

        [DependsOn("ServerParameterType")]
        public string ObjectType => Parameter.GetParameterType()?.DisplayName ?? Parameter.ServerParameterType;

        public ObservableCollection<MenuItemViewModel> ObjectTypesMenu { get; }
        #endregion

        public void Rename(object newName)
        {
            // A non-string argument throws InvalidCastException here, while null goes through to
            // the name check.
            string strName = (string)newName;

            if (Parameter == null || !IxvotoViewModelBase.NameCanBeChanged(strName, Parameter.Name))
            {
                return;
            }

            // Removing before adding keeps exactly one subscription, however many renames come in.
            clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            clientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
            SimObjectRename(strName, Parameter, "Rename");
        }

        public override void CleanUp()
        {
            Parameter.PropertyChanged -= ParameterPropertyChanged;
            clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;

            RenameObjectCommand?.CleanReferences();
            ChangeObjectTypeCommand?.CleanReferences();
            Parameter = null;
        }

        #region Private methods

        private void ChangeParameterType(object obj)
        {
            var parameterType = (string)obj;
            if (parameterType == null)
            {
                return;
            }

            Parameter.GuiParameterType = parameterType;
        }

        private void DataAccessErrorMessageReceived(string key, string message)
        {
            // The handler detaches on the first error it receives, whether or not the key matches.
            clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            if (RenamedSimObjects.ContainsKey(key) && !string.IsNullOrWhiteSpace(message))
            {
                // Error is set only while Name change notification is raised, so the view shows
                // the message and rereads the unchanged name.
                this.Error = message;
                this.OnPropertyChanged("Name");
                this.Error = null;
                RenamedSimObjects.Remove(key);
            }
        }

        private void ParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps the parameter's property names to this view model's properties and raises
            // change notification for each one listed.
            MappedPropertyChanged(PropertiesMapping, e);
        }
        #endregion
    }
}
