/*
 * Contract for an equation that is graphical and carries text properties and data points. It holds
 * a formula, iterator start and end expressions, a condition name, error state with an error list,
 * and its equation elements and variables.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IEquation : IGraphicalObject, ITextProperties, IDataPointsEntity
    {
        string Formula { get; set; }

        bool IsError { get; }

        string ErrorType { get; }

        string ToolTip { get; }

        bool Error { get; }

        bool IsCompList { get; }

        string CompList { get; }

        IErrorInfoCollection ErrorList { get; }

        /// <summary>
        /// ObservableCollection lets bound views track added or removed equation elements.
        /// </summary>
        ObservableCollection<IEquationElement> EquationElements { get; }

        bool GuiReadOnlyObjectName { get;  }

        string StartIteratorExpression { get; set; }

        string EndIteratorExpression { get; set; }

        string ConditionName { get; set; }

        ObservableCollection<IVariable> Variables { get; }

        string[] VariableNames { get; }
    }
}
