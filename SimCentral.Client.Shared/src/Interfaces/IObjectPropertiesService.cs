using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Shared.Interfaces
{
    /// <summary>
    /// The properties popup of a variable or parameter, opened on hover or on demand.
    /// </summary>
    public interface IObjectPropertiesService
    {
        /// <summary>
        /// Set when a variable or parameter is dropped on the canvas, so its popup opens as soon
        /// as its reference is monitored.
        /// </summary>
        bool IsForceShowPopUp { get; set; }

        void OpenPopupByVariableReference(IVariableReference variableReference);

        void OpenPopupOnClick(object sender);
    }
}
