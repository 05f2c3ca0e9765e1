/*
 * Sets parameter properties during loading: units, values, min/max ranges for real and integer
 * parameters, enum values, fluid and curve types, and the set-by-user flag. There are two families
 * of overloads. One works on IInternalParameterInstance, with an array index name, the simulation
 * and a model. The other works on IParameterState.
 */
using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IParameterPropertySetter
    {
        /// <summary>
        /// Parameter is a settable current instance. SetParameterType and UpdateBadgeColor take no
        /// parameter argument, so they rely on state held by the implementation, such as this
        /// property.
        /// </summary>
        IInternalParameterInstance Parameter { get; set; }

        void SetUnit(IInternalParameterInstance parameter, string unit);
        void SetValue(IInternalParameterInstance parameter, string value, string arrayIndexName, ISimulationInternal sim, IModelInstance? model);
        /// <summary>
        /// Value, max and min are nullable, so any of them may be absent. The model argument is
        /// non-nullable here but nullable in SetValue and in the integer overload.
        /// </summary>
        void LoadRealMinMaxValue(IInternalParameterInstance parameter, double? doubleValue, double? maxValue, double? minValue, string arrayIndexName, ISimulationInternal sim, IModelInstance model);
        void LoadIntegerMinMaxValue(IInternalParameterInstance parameter, int? intValue, int? maxValue, int? minValue, string arrayIndexName, ISimulationInternal sim, IModelInstance? model);

        void SetParameterType(string userType);
        void SetUnit(IParameterState pState, string unit);

        void LoadEnumValues(IParameterState pState, string value,
            IEnumerable<string> enums);

        void LoadValue(IParameterState pState, string value);
        void LoadFluidType(IParameterState pState, string value);
        void LoadCurveType(IParameterState pState, string value);
        void LoadRealMinMaxValue(IParameterState pState, double? value, double? max, double? min);
        void LoadIntegerMinMaxValue(IParameterState pState, int? value, int? max, int? min);

        void UpdateBadgeColor();
        void LoadIsSetByUser(IParameterState pState, bool value);
    }
}
