using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    /// <summary>
    /// Keeps a parameter element's out-of-range flag in step with its value and bounds.
    /// </summary>
    internal class ParameterOutOfRangeErrorHandler : IParameterEventHandler
    {
        public void OnValueChanged(IParameterInstance parameterInstance, int arrayIndex)
        {
            var parameter = (AbstractParameter)parameterInstance;
            parameter.ParameterErrorState.SetInputOutOfRangeError(arrayIndex, !parameter.IsUserSpecifiedValueInRange(arrayIndex));
        }

        public void OnArrayElementRemoved(IParameterInstance parameterInstance, int arrayIndex)
        {
            ((AbstractParameter)parameterInstance).ParameterErrorState.SetInputOutOfRangeError(arrayIndex, false);
        }
    }
}
