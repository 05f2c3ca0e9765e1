namespace NewCode.Parameters {
    using System.Collections.Generic;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.SimulationBuilding;

    /// <summary>
    /// StringParameter is designed for use by all string parameters.
    /// </summary>
    public class StringParameter : BaseParameter<string> {
        /// <summary>
        /// Initializes a new instance of the StringParameter class.
        /// </summary>
        /// <param name="s">the simulation which becomes the parameter's owner.</param>
        /// <param name="m">the model which becomes the parameter's owner.</param>
        /// <param name="parameterType">the type of parameter to create a new instance of.</param>
        public StringParameter(Simulation s, ModelKernel m, IParameter parameterType) : base(s, m, parameterType) { }

        /// <summary>
        /// Null is stored as empty, so readers see either text or an empty string, never null.
        /// </summary>
        public override void SetValue(Simulation simulation, ModelKernel modelKernel, string v, int arrayIndex = 0, bool isSetByUser = true, IList<object>? parameterRequiringSolve = null) {
            if (v == null) {
                v = string.Empty;
            }
            base.SetValue(simulation, modelKernel, v, arrayIndex, isSetByUser, parameterRequiringSolve);
        }

        /// <summary>
        /// Empty values are treated as unset and never reported as a difference.
        /// </summary>
        public override bool CompareArrayElementValue(AbstractParameter p, int i) {
            return !string.IsNullOrEmpty(((StringParameter)p).Arr.Element[i].Item1) &&
                   !string.IsNullOrEmpty(this.Arr.Element[i].Item1) &&
                   ((StringParameter)p).Arr.Element[i].Item1 != this.Arr.Element[i].Item1;
        }

        public override bool TestNotEqual(string expression, string obj) {
            return !this.GetValue(0).Equals(obj, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Comparison ignores case, and the expression argument is not used.
        /// </summary>
        public override bool TestEqual(string expression, string obj) {
            return this.GetValue(0).Equals(obj, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
