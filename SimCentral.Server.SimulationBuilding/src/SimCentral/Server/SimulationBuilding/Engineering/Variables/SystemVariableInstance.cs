using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables {
    /// <summary>
    /// A systemic variable instance i.e. a system variable.
    /// </summary>
    public class SystemVariableInstance : VariableInstance, ISystemVariable {

        /// <summary>
        /// Whether or not the system variable is hidden in view (e.g. The_Flowsheet_Solvers) or not
        /// </summary>
        public bool IsHidden { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="name"></param>
        /// <param name="variableType"></param>
        public SystemVariableInstance(IFlowsheet owner, string name, string variableType)
            : base(owner, name, variableType) {
        }
        public SystemVariableInstance(IFlowsheet owner, string name, string variableType, bool isHidden)
            : base(owner, name, variableType) {
            IsHidden = isHidden;
        }

        public static string ParseNameFromVariableInstance(IVariableInstance variableInstance) {

            // Get the declaration
            var declaration = variableInstance.Declaration;

            // Starting with the parent of the variable, create the namespace parts
            var parent = variableInstance.Owner;
            var namespacePart = string.Empty;
            NameKey declarationKey = null;
            // Walks up the owners until the flowsheet is reached, prefixing each model's type name
            // so the outermost model comes first, e.g. "Outer.Inner".
            while (!(parent is IFlowsheet)) {

                // End the loop if we can go no further
                var model = parent as IModelInstance;
                if (model == null) {
                    break;
                }

                // Add the namespace part of this level
                declarationKey = model.ModelTypePrimaryKey;
                // Names in the simulation namespace keep their type name at level 2 and others at
                // level 1.
                namespacePart = (declarationKey.InSimulationNamespace ? declarationKey.OriginalLevels[2] : declarationKey.OriginalLevels[1]) +
                    (namespacePart.Length > 0 ? "." + namespacePart : namespacePart);
                parent = model.Owner;
            }
            // A trailing dot is added only when there is a namespace, so a variable owned directly
            // by the flowsheet yields "Σ" followed by its name.
            namespacePart = namespacePart.Length > 0 ? namespacePart + "." : namespacePart;

            // Assign the package part if we know it (only external objects work with this)
            var packagePart =
                declarationKey == null ? string.Empty :
                declarationKey.InSimulationNamespace ? string.Empty : declarationKey.OriginalLevels[0];

            // Return the variable instance name as unique name
            return (string.IsNullOrEmpty(packagePart) ?
                   "Σ" + namespacePart + variableInstance.Name :
                   "Σ" + packagePart + ":" + namespacePart + variableInstance.Name).Replace(' ', '_');
        }

        /// <summary>
        /// Gets or sets the description for the variable instance
        /// </summary>
        public override string Description { get; set; }

        public override PrimaryKey PrimaryKey {
            get {
                // The key is built once from the owner's owner, the owner and the name and then
                // cached, so a rename leaves it stale until the cache is cleared.
                return primaryKeyCache ?? (primaryKeyCache = new PrimaryKey(new[] { Owner.Owner.Name, Owner.Name, Name }));
            }
        }

        void IVariableInstance.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired) {
            base.SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        T IVariableInstance.GetDescendent<T>(string path) {
            return base.GetDescendent<T>(path);
        }

        void IVariableInstance.ClearPrimaryKeyCache() {
            base.ClearPrimaryKeyCache();
        }

        void IVariableInstance.AddErrorMessage(string message) {
            base.AddErrorMessage(message);
        }

        bool IVariableInstance.StopIntegratingTopObject() {
            return base.StopIntegratingTopObject();
        }

        string IVariableInstance.ErrorHistory {
            get { return base.ErrorHistory; }
        }
    }
}
