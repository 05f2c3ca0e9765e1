using System.Threading.Tasks;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using System.Linq;
namespace SimCentral.Client.DataServices.Interfaces
{
    using Helpers;

    /// <summary>
    /// A variable of a model or equation.
    /// </summary>
    public interface IVariable : IModelElement
    {
        bool IsCompList { get; }

        bool IsConnectorVariable { get; }

        /// <summary>The specification state (fixed or free) the lock keeps in the current mode.</summary>
        bool SpecificationFromTypeInCurrentMode { get; }

        CommonConstants.SpecificationLockOptions SpecificationLockInCurrentMode { get; set; }

        string VarTypeAttribute { get; }

        ObservableRangeCollection<VariableElement> VariableElements { get; }

        int ArraySize { get; set; }

        string CompList { get; set; }

        System.Collections.Generic.List<string> GetComponents { get; }

        string GuiVarType { get; }

        string InternalUnit { get; set; }

        bool IsScalar { get; set; }

        bool IsTrackingGlobal { get; set; }

        void PreDelete();

        void ProcessEntity(SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel.EntityParser entityParser);

        Task<bool> VariableElementGuiSetValue(double value, string elementName, bool isSetByUser);

        Task<bool> VariableElementGuiSetValue(double value, int index, bool isSetByUser);

        string ServerVarType { get; }

        double DefaultValue { get; }

        double GuiValue { get; }

        string GuiDisplayUnits { get; set; }

        string ServerDisplayUnits { get; }

        string DefaultUnit { get; }

        double MinValue { get; }

        double MaxValue { get; }

        bool IsInvariant { get; }

        bool IsChangeRequired { get; }

        bool IsTrackingGlobalOff { get; }

        bool IsFlowsheetVariable { get; }

        string ServerVarTooltip { get; }
    }
}
