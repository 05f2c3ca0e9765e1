/*
 * Declares a factory that turns data-service objects, such as models, plots, connectors,
 * parameters, variables, equations and their elements, into the matching simulation manager view
 * models.
 */
namespace SimCentral.Client.ViewModel.SimManager
{
    using System;
    using System.Collections;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SimCentral.Client.DataServices.Interfaces;

    public interface ISimManagerViewModelFactory
    {

        SimManagerModelViewModel GetFromModel(IModel model);

        PlotViewModel GetFromPlot(IPlot newItem);

        ConnectorModelViewModel GetFromConnector(IConnectorInstance connector);

        ParameterViewModel GetFromParameter(IParameter parameter);

        /// <summary>
        /// Takes the concrete Variable class rather than an interface, unlike most methods here.
        /// </summary>
        VariableViewModel GetFromVariable(DataServices.DataModel.Variable variable);

        VariableElementViewModel GetFromVariableElement(DataServices.DataModel.VariableElement element);

        ParameterElementViewModel GetFromParameterElement(IParameterElement parameterElement);

        EquationViewModel GetFromEquation(IEquation equation);

        EquationElementViewModel GetFromEquationElement(DataServices.DataModel.IEquationElement element);

        /// <summary>
        /// Takes a model, not an equation, and returns the view model for that model's root
        /// equations.
        /// </summary>
        RootEquationsViewModel GetRootEquation(IModel modelM);
    }
}
