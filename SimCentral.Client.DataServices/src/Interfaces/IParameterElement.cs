using System.ComponentModel;

using Ixvoto.Utilities.Errors;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// One element of an array parameter, which holds its own value, errors and badge.
    /// </summary>
    public interface IParameterElement : INotifyPropertyChanged, IElement
    {
        string ParameterElementName { get; }
        /// <summary>
        /// Unit for the element's value in the user interface.
        /// </summary>
        string GuiDisplayUnits { get; set; }
        /// <summary>
        /// Server key for the element.
        /// </summary>
        string PrimaryKey { get; }
        IParameter Owner { get; }
        IModelElement AssociatedModelElement { get; }
        /// <summary>
        /// Value in GuiDisplayUnits.
        /// </summary>
        object GuiValue { get; set; }
        string ServerParameterEnumValues { get; set;  }
        /// <summary>
        /// Position of the element in the owner's ParameterElements.
        /// </summary>
        int Index { get; set;  }
        BadgeColor BadgeColor { get; set; }
        /// <summary>
        /// Error flag that the server sets.
        /// </summary>
        bool ServerError { get; set; }
        bool IsSetByUser { get; set;  }
        IErrorInfoCollection ErrorList { get; }
        IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo { get; set; }

        /// <summary>Gets or sets the key of the object.</summary>
        /// <remarks>When updating the existing object, this property is used to set in update collection .</remarks>
        /// <value>The key of the object.</value>
        long ObjectKey { get; set; }

        /// <summary>
        /// Replaces the element's errors with the ones given.
        /// </summary>
        void UpdateErrors(params IErrorInfo<ModelErrorType>[] errors);

        /// <summary>
        /// Removes references to other objects so the element can be released.
        /// </summary>
        void CleanReferences();

        void PreDelete();

        /// <summary>
        /// Sets the value without telling the server.
        /// </summary>
        void SetInternalValue(object value);
        /// <summary>
        /// Sends the value to the server.
        /// </summary>
        void SendValueToServer(string value);
        /// <summary>
        /// Tells the server that the user accepted the value.
        /// </summary>
        void AcceptCurrentValue(string value);

        /// <summary>
        /// The element's position in its parameter (the server's SequenceId; the same as
        /// <see cref="Index"/>).
        /// </summary>
        int SequenceId { get; }
    }
}
