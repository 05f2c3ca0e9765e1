using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Ixvoto.Utilities.Errors;

using JetBrains.Annotations;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// A model parameter. The Server values come from the server, and the Gui values are the same
    /// data in display units.
    /// </summary>
    public interface IParameter : IModelElement, IDataPointsEntity
    {
        /// <summary>
        /// The value of the variable expressed in the GUI unit.
        /// </summary>
        object Value { get;  set; }

        /// <summary>
        /// Units this parameter can be shown in.
        /// </summary>
        ObservableCollection<string> Units { get; }

        /// <summary>
        /// A default specified by the user. The server doesn't care about this, only the GUI.
        /// </summary>
        object DefaultValue { get; set; }

        /// <summary>
        /// Unit used for the value on the server.
        /// </summary>
        string InternalUnit { get; set; }

        /// <summary>
        /// Server limits and GUI limits are held in pairs; a GUI value is the server value after
        /// unit conversion.
        /// </summary>
        object ServerMinValue { get; set;  }

        object GuiMinValue { get;  set;  }

        object ServerDefaultMinValue { get; set; }

        object GuiDefaultMinValue { get; set; }

        object ServerDefaultMaxValue { get; set; }

        object GuiDefaultMaxValue { get; set; }

        object ServerMaxValue { get; set; }

        /// <summary>
        /// Number of elements when the parameter is an array; use it with IsScalar.
        /// </summary>
        int ArraySize { get; set; }

        /// <summary>
        /// The selected dimension.
        /// </summary>
        string Dimension { get; set; }

        /// <summary>
        /// Holds a component list; IsCompList is true when one is present.
        /// </summary>
        string CompList { get; set; }

        bool IsCompList { get; }

        /// <summary>
        /// Allowed dimensions, held in one string.
        /// </summary>
        string DimensionChoices { get; set; }

        /// <summary>
        /// List of variables that are linked to this parameter
        /// Used by fluid flow parameters
        /// </summary>
        string FluidLinkVariableChoices { get; set; }

        /// <summary>
        /// Components taken from CompList.
        /// </summary>
        List<string> GetComponents { get; }

        /// <summary>
        /// Is Scalar property returns True if variable is a scalar, False for arrays
        /// </summary>
        bool IsScalar { get; set; }

        /// <summary>
        /// Returns True if Parameter belongs to the GlobalFavorite group
        /// These are special parameters with one instance used flowsheet-wide.
        /// </summary>
        bool IsFavorite { get; set; }

        /// <summary>
        /// Returns True if a Parameter is an internal favorite. 
        /// We create a duplicate parameter in the GlobalFavorite group
        /// And link to original in the internal favorites group.
        /// This is so internal favorites can be overridden. 
        /// </summary>
        bool IsFavoriteOverridden { get; set; }

        /// <summary>
        /// If this parameter invariant value is true then the dialog to change the 
        /// parameter value will be displayed in a read only state.
        /// </summary>
        InvariantType InvariantType { get; set; }

        /// <summary>
        /// Returns True if parameter is global - a single instance will propagate to submodels.
        /// For now, with use of externals some variables are treated as globals - All variables
        /// in Equation Set are also treated as globals.
        /// </summary>
        bool IsGlobal { get; set; }

        /// <summary>
        /// Returns True if parameter can propagate from a submodel up to top level.
        /// </summary>
        bool IsTrackingGlobal { get; set; }

        /// <summary>
        /// Returns true if parameter has been explicetly set to connect to the top level
        /// model.
        /// </summary>
        bool IsTrackingGlobalOff { get; set; }

        /// <summary>
        /// Returns True for Favorites Parameters that should be in the external variable list. 
        /// Array variables cannot be favorites.
        /// </summary>
        bool ConnectToTopLevel { get; set; }

        /// <summary>
        /// Highest value allowed in display units.
        /// </summary>
        object GuiMaxValue { get; set; }

        /// <summary>
        /// Unit the value is shown in; to change it and tell the server, use UpdateDisplayUnits.
        /// </summary>
        string DisplayUnits { get; set; }

        /// <summary>
        /// Updates the display units.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <returns> An awaiter for the task </returns>
        Task UpdateDisplayUnits(string unit);

        /// <summary>
        /// Parameter type as the server knows it.
        /// </summary>
        string ServerParameterType { get; set; }

        /// <summary>
        /// True when the parameter name cannot be edited in the user interface.
        /// </summary>
        bool GuiReadOnlyObjectName { get; }

        /// <summary>
        /// This is the data type of the parameter.
        /// </summary>
        string GuiParameterType { get; set; }
        
        /// <summary>
        /// Colour of the status badge that the server sets.
        /// </summary>
        BadgeColor BadgeColor { get; set; }
        
        /// <summary>
        /// True when the user must change the value before going on.
        /// </summary>
        bool IsChangeRequired { get; set; }

        /// <summary>
        /// Set True, when User changes the value in the GUI.
        /// If True, when Server doesn't provide Server Value or Server Value is True,
        /// display parameter value in RED and Italized font
        /// </summary>
        bool IsSetByUser { get; set; }

        /// <summary>
        /// Set True, when User changes the Min value in the GUI.
        /// If True, when Server Min Value has no value or Server Min Value is True,
        /// display parameter Min value in RED and Italized font
        /// </summary>
        bool IsMinSetByUser { get; set; }

        /// <summary>
        /// Set True, when User changes the Max value in the GUI.
        /// If True, when Server Max Value has no value or Server Max Value is True,
        /// display parameter Max value in RED and Italized font
        /// </summary>
        bool IsMaxSetByUser { get; set; }

        /// <summary>
        /// Set True, when User changes the value in the GUI.
        /// If True, when Server doesn't provide Server GUI Value or Server GUI Value is True,
        /// display parameter value in RED and Italized font
        /// </summary>
        bool GuiIsSetByUser { get; set; }

        /// <summary>
        /// Set True, when User changes the Min value in the GUI.
        /// If True, when Server GUI Min Value has no value or Server GUI Min Value is True,
        /// display parameter Min value in RED and Italized font
        /// </summary>
        bool GuiIsMinSetByUser { get; set; }

        /// <summary>
        /// Set True, when User changes the Max value in the GUI.
        /// If True, when Server GUI Max Value has no value or Server GUI Max Value is True,
        /// display parameter Max value in RED and Italized font
        /// </summary>
        bool GuiIsMaxSetByUser { get; set; }
        
        /// <summary>
        /// Acceptable values for the enumerated parameter type.
        /// </summary>
        string ServerParameterEnumValues { get; set; }

        /// <summary>
        /// Acceptable GUI values for the enumerated parameter type.
        /// </summary>
        string GuiParameterEnumValues { get; set; }

        /// <summary>
        /// Allowed data types, held in one string.
        /// </summary>
        string ServerParameterDataTypes { get; set; }
        
        /// <summary>
        /// Set true when UOM is to set as editable.
        /// Used on the GlobalItems view.
        /// </summary>
        bool AllowUomEdit { get; set; }

        /// <summary>
        /// Set to true if Min and Max fields are editable.
        /// Used on the GlobalItems view.
        /// </summary>
        bool AllowMinMaxEdit { get; set; }

        /// <summary>
        /// Returns True if the Parameter is an enumeration type parameter
        /// </summary>
        bool IsParameterEnumerationType { get; set; }
        
        /// <summary>
        /// Returns True if the Parameter is readonly
        /// </summary>
        bool IsParameterReadOnly { get; set; }

        /// <summary>
        /// Returns Server Badge ToolTip provided by server
        /// </summary>
        string ParameterBadgeTooltip { get; set; }

        /// <summary>
        /// Provides error flag from Server
        /// </summary>
        bool HasError { get; set; }

        /// <summary>
        /// Gets or sets properties for Min/Max Validation.
        /// </summary>
        string InvalidMinMaxTooltip { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [is min maximum invalid].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is min maximum invalid]; otherwise, <c>false</c>.
        /// </value>
        bool IsMinMaxInvalid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the error message of this parameter.
        /// </summary>
        /// <value>
        /// The error message of this parameter.
        /// </value>
        string ParameterErrorMessage { get; set; }

        /// <summary>Gets the error list for this parameter.</summary>
        /// <value>The error list for this parameter.</value>
        IErrorInfoCollection ErrorList { get; }

        
        /// <summary>
        /// Gets the Hidden GuiError info for this parameter.
        /// </summary>
        IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo { get; set; }

        /// <summary>
        /// Default value for parameter in the Units portion of a design spec.
        /// </summary>
        string DefaultUnit { get; set;  }

        /// <summary>
        /// Gets or sets the default UOM parameter.
        /// </summary>
        bool IsUomSetByUser { get; set; }

        /// <summary>
        ///     Notifies the server that a user has accepted parameter's value.
        /// </summary>
        /// <param name="value"> the desired value </param>
        Task AcceptCurrentValue(object value);

        /// <summary>
        ///     Only sets the value without notifying the server (if possible.)
        /// </summary>
        /// <param name="value"> the desired value </param>
        void SetValue(object value);
        
        /// <summary>
        /// Takes the given parameter and sets the value for the current variable.
        /// </summary>
        /// <param name="value">
        /// The value to set.
        /// </param>
        /// <param name="fromunit">
        /// The fromunit.
        /// </param>
        Task SetParameterValue(object value, string fromunit = "");

        /// <summary>
        /// Tells the server to change the value of a parameter by its name.
        /// Passes the value and the name of UOM of the value.
        /// Works for both regular and array variables.
        /// </summary>
        /// <param name="serverKey">The server key.</param>
        /// <param name="value">The value.</param>
        /// <returns> An awaiter for the task </returns>
        Task ChangeParameterValue(string serverKey, object value);

        /// <summary>
        /// Removes references before the parameter is deleted.
        /// </summary>
        void PreDelete();

        /// <summary>
        /// Process entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        void ProcessEntity(EntityParser entity);

        /// <summary>
        /// Array elements, one for each index up to ArraySize.
        /// </summary>
        ObservableCollection<IParameterElement> ParameterElements { get; }

        /// <summary>
        /// This is called by the Parameter View Model as a responsibility
        /// delegation. It should be used to update the given ParameterElement's
        /// GUI value. 
        /// </summary>
        /// <param name="value">The value to set it to</param>
        /// <param name="index">The index of the parameter element we're changing</param>
        /// <param name="isSet"> [is set] </param>
        void ParameterElementGuiSetValue(string value, int index, bool isSet);

        /// <summary>
        /// This is called by the Parameter View Model as a responsibility
        /// delegation. It should be used to update the given ParameterElement's
        /// GUI value.
        /// </summary>
        /// <param name="value">The value to set it to</param>
        /// <param name="name">The name of the parameter element we're changing</param>
        /// <param name="isSet"> [is set] </param>
        void ParameterElementGuiSetValue(string value, string name, bool isSet);

        /// <summary>
        /// Name of the group this parameter belongs to.
        /// </summary>
        string Group { get; }

        /// <summary>
        /// Null when the parameter belongs to no group.
        /// </summary>
        [CanBeNull]
        IGroup GroupObject { get; }

        /// <returns>
        /// The <see cref="IVariableType"/>.
        /// </returns>
        IVariableType GetParameterType();
    }
}
