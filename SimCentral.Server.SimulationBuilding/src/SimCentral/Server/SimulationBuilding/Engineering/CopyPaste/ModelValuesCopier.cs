using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.CopyPaste
{
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Helper class for copying model values from source to target.
    /// </summary>
    public static class ModelValuesCopier
    {
        /// <summary>
        /// Copies model values from source to target.
        /// </summary>
        /// <param name="sourceModel">The source model.</param>
        /// <param name="targetModel">The target model.</param>
        public static void CopyModelValues(ModelBase sourceModel, ModelBase targetModel)
        {
            // Direct variables are copied first, then matching submodels are walked recursively.
            CopyCalculatedVariableValues(sourceModel, targetModel);
            CopySubmodelValues(sourceModel, targetModel);
        }

        /// <summary>
        /// Only target variables that are not specified and that have a source variable of the same
        /// name take its value; the target's specified inputs stay as they are.
        /// </summary>
        private static void CopyCalculatedVariableValues(ModelBase sourceModel, ModelBase targetModel)
        {
            // For variables, set only the calculated variable instances
            foreach (IVariableInstance calculatedVariable in targetModel.VariableDictionary)
            {
                if (!calculatedVariable.IsSpecified && sourceModel.VariableDictionary.TryGetSimObject(calculatedVariable.Name, out IVariableInstance? sourceCalculatedVariable))
                {
                    calculatedVariable.CopyValueFrom(sourceCalculatedVariable);
                }
            }
        }

        /// <summary>
        /// Submodels are matched by name; a target submodel with no source counterpart keeps its
        /// values.
        /// </summary>
        private static void CopySubmodelValues(ModelBase sourceModel, ModelBase targetModel)
        {
            // Recurse inside the calculated submodels
            foreach (ModelBase calculatedSubmodel in targetModel.ModelInstanceDictionary)
            {
                if (sourceModel.ModelInstanceDictionary.TryGetSimObject(calculatedSubmodel.Name, out ModelBase? sourceCalculatedSubmodel))
                {
                    CopyModelValues(sourceCalculatedSubmodel, calculatedSubmodel);
                }
            }
        }
    }
}
