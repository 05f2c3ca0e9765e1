/*
 * Holds a string parameter's state, seeded from a library parameter state whose resolved string
 * becomes the default. Setting a value marks it user-set unless it is empty, and every set
 * refreshes the badge color.
 */
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    public class ParameterStateString : ParameterStateCommon
    {
        public ParameterStateString(Parameter parent) : base(parent) { }
        public ParameterStateString(Parameter parent, ParameterStateString source) : base(parent, source) { }
        /// <summary>
        /// Starts as not user-set, and the state and badge color manager is set up only after both
        /// values are copied.
        /// </summary>
        public ParameterStateString(Parameter parent, SimCentral.Server.LibraryManagement.Engineering.Parameters.ParameterStateString source)
            : base(parent)
        {
            this.IsSetByUser = false;
            this.defaultValue = source.InstanceStringValue;
            this.instanceValue = source.instanceValue;
            SetupStateAndBadgeColorManager(this);
        }

        public override string ParameterType { get => "String"; set { } }
        public override ParameterDataType ParameterDataType => ParameterDataType.String;
        public override object InstanceValue
        {
            get => InstanceStringValue;
            set
            {
                // An empty string clears the user flag, and the value is then reassigned from
                // InstanceStringValue rather than the empty input.
                IsSetByUser = !value.Equals(string.Empty);
                instanceValue = IsSetByUser ? (string)value : InstanceStringValue;
                UpdateBadgeColor();

            }
        }

        public override void CompileUpdates(ILmParameterState state)
        {
            // The cast throws if the state is not the library string type. Only the default is
            // refreshed, so the instance value stays as it is.
            SimCentral.Server.LibraryManagement.Engineering.Parameters.ParameterStateString parameterStateString = (SimCentral.Server.LibraryManagement.Engineering.Parameters.ParameterStateString)state;
            this.defaultValue = parameterStateString.InstanceStringValue;
        }

        public override string GetLocalValue()
        {
            return this.InstanceStringValue;
        }
    }
}
