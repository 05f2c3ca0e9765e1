/*
 * Declares an equation element that raises property-change notifications and carries data-point
 * support. It holds its owning equation, a formula, variable names as a JSON array, a badge
 * colour, an error flag and error type, a tooltip, an index and an error list.
 */
using Ixvoto.Utilities.Errors;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using System.ComponentModel;

namespace SimCentral.Client.DataServices.DataModel
{
    public interface IEquationElement : INotifyPropertyChanged, IElement, IDataPointsEntity
    {
        enum ExplicitPropertyChangedEvents
        {
            ReferenceCleanUp
        }

        string EquationElementName { get; }

        IEquation Owner { get; }

        BadgeColor BadgeColor { get; set; }

        bool Error { get; set; }

        string Formula { get; set; }

        JArray VariableNames { get; set; }

        string ToolTip { get; set; }

        string ErrorType { get; set; }

        int Index { get; set; }

        IErrorInfoCollection ErrorList { get; }
    }
}
