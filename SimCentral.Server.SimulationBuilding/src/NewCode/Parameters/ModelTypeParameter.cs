namespace NewCode.Parameters {
    using System.Collections.Generic;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.SimulationBuilding;

    /// <summary>
    /// This parameter is used to record a model type name.
    /// </summary>
    public class ModelTypeParameter : BaseParameter<string> {
        /// <summary>
        /// Create an instance of ModelTypeParameter.
        /// </summary>
        /// <param name="s">the simulation is whom becoming the new parameter's owner.</param>
        /// <param name="m">the model is whom becoming the new parameter's owner.</param>
        /// <param name="parameterType">the type of parameter to create a new instance of.</param>
        public ModelTypeParameter(Simulation s, ModelKernel m, IParameter parameterType) : base(s, m, parameterType) { }

        /// <summary>
        /// Unlike the string and curve kinds, any difference counts, including one side being
        /// empty.
        /// </summary>
        public override bool CompareArrayElementValue(AbstractParameter p, int i) {
            return ((ModelTypeParameter)p).Arr.Element[i].Item1 != this.Arr.Element[i].Item1;
        }

        /// <summary>
        /// Null becomes empty so formatting and storage never receive null.
        /// </summary>
        public override void SetValue(Simulation simulation, ModelKernel modelKernel, string v, int arrayIndex = 0, bool isSetByUser = true, IList<object>? parameterRequiringSolve = null) {
            if (v == null) {
                v = string.Empty;
            }

            base.SetValue(simulation, modelKernel, AbstractParameter.FormatTypeValue(simulation, v), arrayIndex, isSetByUser, parameterRequiringSolve);
        }

        public override string GetElementValueForPersistence(int index) {
            return this.GetRelativeInstanceValueOfElement(index);
        }

        public override bool TestNotEqual(string expression, string obj) {
            // Inequality is the exact opposite of equality, which uses type equivalence.
            return !this.TestEqual(expression, obj);
        }

        public override bool TestEqual(string expression, string obj) {
            return this.TestSimObjectTypeEquivalence(this.GetValue(0), obj);
        }
    }
}
