using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using NextGenServices.Contract.ISimSessionService.Messages;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// Provides extension methods to Model for checking equations.
    /// </summary>
    public static class ModelEquationMethods
    {
        /// <summary>
        /// Checks equations to make sure that equation lines are consistent with Variable and Parameter Model instances.
        /// </summary>
        /// <param name="equations">List of equations</param>
        private static void CheckEquations(IEnumerable<Equation> equations)
        {
            // Throws on a null sequence, but an empty one is accepted and checks nothing.
            equations.ThrowIfNullArgument(nameof(equations));

            // Every item is cast to EquationInstance, so any other Equation type in the sequence
            // throws InvalidCastException.
            foreach (var equation in equations)
            {
                ((EquationInstance)equation).CheckEquationInModelInstance();
            }
        }
        
        /// <summary>
        /// Checks equations from a unit of work.
        /// </summary>
        /// <param name="model">The model instance.</param>
        /// <param name="work">The unit of work.</param>
        public static void CheckEquationsFromUnitOfWork(ModelBase model, UnitOfWorkMsg work)
        {
            // Order matters: a rename, delete or type change can break any equation, so these win
            // over the cheaper added-items path. A work unit that both renames and adds items
            // takes the full check.
            if (
                // If variable or parameter names were changed...
                HasRenamedVariablesOrParameters(work) ||
                // Or variables or parameters were deleted...
                HasDeletedVariablesOrParameters(work) ||
                // Or model were renamed...
                HasRenamedSubmodels(work) ||
                // Or model type were changed
                HasChangedModelType(work)
                )
            {
                // ... check ALL equations.
                CheckEquations(model.EquationDictionary);
            }
            else if (
                // If variables or parameters were added...
                HasNewVariablesOrParameters(work)                
                )
            {
                // ... only check equations that have a problem.
                CheckEquations(model.EquationDictionary.Where(e => e.EquationError));
            }
            // Else, there is no need to call CheckEquationEntryField. If the equation has error, such error is detected when the equation is edited in the GUI; else, such error is detected when the model is saved, or when the equaiton is calculated.
        }

        /// <summary>
        /// Checks whether or not an unit-of-work contains Variable or Parameter instances that were deleted.
        /// </summary>
        /// <param name="work">The unit-of-work.</param>
        /// <returns>true if variables or parameters were deleted within unit-of-work; false otherwise.</returns>
        private static bool HasDeletedVariablesOrParameters(UnitOfWorkMsg work)
        {
            // A null work unit or a null list counts as "nothing removed".
            if (work?.RemovedItems != null)
            {
                // Only the item type is tested here; a removed Model does not by itself trigger a
                // recheck.
                return work.RemovedItems.Any(wi =>
                    wi.ItemType == "Variable" || wi.ItemType == "Parameter");
            }

            return false;
        }

        /// <summary>
        /// Checks whether or not an unit-of-work contains Variable or Parameter instances that were added.
        /// </summary>
        /// <param name="work">The unit-of-work.</param>
        /// <returns>true if variables or parameters were added within unit-of-work; false otherwise.</returns>
        private static bool HasNewVariablesOrParameters(UnitOfWorkMsg work)
        {
            // A null work unit or a null list counts as "nothing added".
            if (work?.NewItems != null)
            {
                // Additions can only fix equations that named a missing variable or parameter,
                // which is why the caller rechecks only the ones already in error.
                return work.NewItems.Any(wi =>
                    wi.ItemType == "Variable" || wi.ItemType == "Parameter");
            }
            
            return false;
        }

        /// <summary>
        /// Checks whether or not an unit-of-work contains Variable or Parameter instances that were renamed.
        /// </summary>
        /// <param name="work">The unit-of-work.</param>
        /// <returns>true if variables or parameters were renamed within unit-of-work; false otherwise.</returns>
        public static bool HasRenamedVariablesOrParameters(UnitOfWorkMsg work)
        {
            // Dirty items count only when they carry a "Rename" string. Other edits to a variable
            // or parameter leave the equations alone.
            if (work?.DirtyItems != null)
            {
                // The key only has to be present; its value is never read.
                return work.DirtyItems.Any(wi =>
                    (wi.ItemType == "Variable" || wi.ItemType == "Parameter") && wi.Strings != null && wi.Strings.ContainsKey("Rename"));
            }
            
            return false;
        }

        /// <summary>
        /// Checks whether or not an unit-of-work contains Model instances whose submodel name was changed.
        /// </summary>
        /// <param name="work">The unit-of-work.</param>
        /// <returns>true if submodels were renamed within unit-of-work; false otherwise.</returns>
        private static bool HasRenamedSubmodels(UnitOfWorkMsg work)
        {
            if (work?.DirtyItems != null)
            {
                // Here a dirty Model counts only when the "SubmodelName" key is present; its value
                // is never read.
                return work.DirtyItems.Any(wi =>
                    wi.ItemType == "Model" && wi.Strings != null && wi.Strings.ContainsKey("SubmodelName"));
            }

            return false;
        }

        /// <summary>
        /// Checks whether or not an unit-of-work contains Model instances whose model type was changed.
        /// </summary>
        /// <param name="work">The unit-of-work.</param>
        /// <returns>true if model types were changed within unit-of-work; false otherwise.</returns>
        private static bool HasChangedModelType(UnitOfWorkMsg work)
        {
            if (work?.DirtyItems != null)
            {
                // Here a dirty Model counts only when the "ModelType" key is present; its value is
                // never read.
                return work.DirtyItems.Any(wi =>
                    wi.ItemType == "Model" && wi.Strings != null && wi.Strings.ContainsKey("ModelType"));
            }

            return false;
        }
    }
}
