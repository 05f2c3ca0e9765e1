using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    /// <summary>
    /// Flags a parameter element as needing input while its type requires a change and the user
    /// has not set it.
    /// </summary>
    internal class ParameterInputErrorHandler : IParameterEventHandler
    {
        public void OnValueChanged(IParameterInstance parameterInstance, int arrayIndex)
        {
            var parameter = (AbstractParameter)parameterInstance;
            parameter.ParameterErrorState.SetInputError(arrayIndex, parameter.IsChangeRequired && !parameter.GetElementIsSetByUser(arrayIndex));
        }

        public void OnArrayElementRemoved(IParameterInstance parameterInstance, int arrayIndex)
        {
            ((AbstractParameter)parameterInstance).ParameterErrorState.SetInputError(arrayIndex, false);
        }
    }
}
