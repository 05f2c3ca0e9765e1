using System;
using System.Collections.Generic;
using System.Linq;

using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

using Ixvoto.Utilities;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// The model validation Methods.
    /// </summary>
    public static class ModelValidateMethods
    {
        /// <summary>
        /// Validates the Immediate Submodels and the Port instances of the model.
        /// </summary>
        /// <param name="model">The model with Immediate Submodels.</param>
        public static void Validate(ModelBase model)
        {
            // Immediate submodels and port instances are validated the same way, each against this
            // model's type lookups.
            ValidateSubmodels(model, model.ImmediateSubmodels);

            ValidateSubmodels(model, model.PortInstanceDictionary);
        }

        /// <summary>
        /// Validate the newName is not a duplicate of any existing object in the models ObjectsDictionary and GraphicalObjectsDictionary.
        /// </summary>
        /// <param name="model">The Model.</param>
        /// <param name="newName">The new name.</param>
        /// <returns> Whether the newName is a valid name that can be used for a rename. </returns>
        public static bool ValidateNewName(ModelBase model, string newName)
        {
            // Null, empty and whitespace names are never valid.
            if (string.IsNullOrWhiteSpace(newName))
            {
                return false;
            }

            // The name must be free among both sim objects and graphical objects; either match
            // rejects it.
            if (model.HaveSimObject(newName))
            {
                return false;
            }

            if (model.GraphicalObjectsDictionary.ContainsKey(newName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validate the newName is not the name of the container nor a duplicate of any object in its GraphicalObjectsDictionary.
        /// </summary>
        /// <param name="model">The graphical container.</param>
        /// <param name="newName">The new name.</param>
        /// <returns> Whether the newName is a valid name that can be used for a rename. </returns>
        public static bool ValidateNewName(GraphicalContainer model, string newName)
        {
            if (string.IsNullOrWhiteSpace(newName))
            {
                return false;
            }

            // For a graphical container the name may not equal the container's own name; the
            // comparison is case-sensitive.
            if (model.Name == newName)
            {
                return false;
            }

            if (model.GraphicalObjectsDictionary.ContainsKey(newName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Provides a model rename validation to check if the model already contains/overwrite existing object with the newName.
        /// </summary> 
        /// <param name="model">The Model does the Rename.</param>
        /// <param name="newName">The new name of the item to do rename.</param>
        /// <param name="oldName">The old name of the item to be renamed.</param>
        /// <param name="objType">The object the type that comes to rename.</param>
        /// <returns>
        ///     true if all rename validation is success else throw appropriate exceptions.
        ///     Throws ArguementException when failure occurs.
        /// </returns>
        public static bool ValidateNewNameRename(ModelBase model, string newName, string oldName, SimObject.ItemTypes objType)
        {
            // Throws for a null, empty or whitespace name before any lookup, so the dictionary
            // lookups below never receive a null key.
            ValidateInputNewName(model, newName, oldName, objType);

            // A name taken by a sim object, or by a submodel when the renamed item is not a model,
            // leads to the duplicate checks; a name found in neither falls through to the
            // graphical check.
            if (HaveModel(model, newName) || (HaveSubmodel(model, newName) && objType != SimObject.ItemTypes.Models))
            {
                // Renaming to the same name with only case changes is accepted here and returns
                // early, skipping the graphical dictionary check below.
                if (newName.Equals(oldName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                // This throws unless the existing object is an engineering group or independent
                // model, so a clash with such a submodel falls through to the graphical check.
                CheckForOtherTypesMatchingNewName(model, newName, oldName, objType);
            }

            ValidateInputNewNameWithGraphicalProperties(model, newName, oldName, objType);

            return true;
        }

        /// <summary>
        /// Validates input new name is unique with respect to GraphicalObjectsDictionary.Throws ArgumentException if name already exists.
        /// </summary>
        /// <param name="model">Instance of Model.</param>
        /// <param name="newName">Name of the model/submodel/port/graphical object.</param>
        /// <param name="oldName">Old name of the model/submodel/port/graphical object.</param>
        /// <param name="objType">Item type is considered.</param>
        private static void ValidateInputNewNameWithGraphicalProperties(GraphicalContainer model, string newName, string oldName, SimObject.ItemTypes objType)
        {
            ICanvasGraphicalObject simObj;

            // Graphical names are checked after the sim object checks, so a case-only rename of an
            // existing object never reaches here.
            if (model.GraphicalObjectsDictionary.TryGetValue(newName, out simObj))
            {
                throw new ArgumentException(StringUtilities.FormatWith("{0}: Cannot change the name of {1} '{2}' to '{3}' because a {4} named '{5}' already exists.", model.Name, objType, oldName, newName, simObj.ItemType, newName));
            }
        }

        /// <summary>
        /// Validates the new name of the object to be renamed and throws error if new name is invalid.
        /// </summary>
        /// <param name="model">Instance of Model.</param>
        /// <param name="newName">Name of the model/submodel/port/graphical object.</param>
        /// <param name="oldName">Old name of the model/submodel/port/graphical object.</param>
        /// <param name="objType">Item type is considered.</param>
        private static void ValidateInputNewName(ISimObject model, string newName, string oldName, SimObject.ItemTypes objType)
        {
            // Only the blank-name rule is enforced here; uniqueness is checked by the caller.
            if (string.IsNullOrWhiteSpace(newName))
            {
                throw new ArgumentException(StringUtilities.FormatWith("{0}: Cannot change the name of {1} '{2}' to '{3}' because it is an invalid name.", model.Name, objType, oldName, newName));
            }
        }

        /// <summary>
        /// Provides a fluid rename validation to check if the model already contains/overwrite existing object with the newName.
        /// </summary> 
        /// <param name="fluidType">The Model does the Rename.</param>
        /// <param name="newName">The new name of the item to do rename.</param>
        /// <param name="oldName">The old name of the item to be renamed.</param>
        /// <param name="objType">The object the type that comes to rename.</param>
        /// <returns>
        ///     true if all rename validation is success else throw appropriate exceptions.
        ///     Throws ArguementException when failure occurs.
        /// </returns>
        public static bool ValidateNewNameRename(FluidType fluidType, string newName, string oldName, string objType)
        {
            if (string.IsNullOrWhiteSpace(newName))
            {
                throw new ArgumentException(StringUtilities.FormatWith("{0}: Cannot change the name of '{1}' component to '{2}' because it is an invalid name.", fluidType.Name, oldName, newName));
            }

            if (HaveFluidType(fluidType, newName))
            {
                // A case-only change of the same component name is accepted and skips the
                // graphical object check.
                if (newName.Equals(oldName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                // Always throws; control never returns here normally.
                CheckForOtherFluidTypesMatchingNewName(fluidType, newName, oldName);
            }

            LibraryManagement.Interfaces.IGraphicalObject gObj;

            if (fluidType.GraphicalObjectsDictionary.TryGetValue(newName, out gObj))
            {
                throw new ArgumentException(StringUtilities.FormatWith("{0}: Cannot change the name of {1} '{2}' to '{3}' because a {4} named '{5}' already exists.", fluidType.Name, objType, oldName, newName, gObj.ItemType, newName));
            }

            return true;
        }

        /// <summary>
        /// Checks for other items matching new name of the Model and throws ArgumentException if so.
        /// </summary>
        /// <param name="model">The Model.</param>
        /// <param name="newName">Name of the model/submodel/port/graphical object.</param>
        /// <param name="oldName">Old name of the model/submodel/port/graphical object.</param>
        /// <param name="objType">Item type is considered.</param>
        private static void CheckForOtherTypesMatchingNewName(ModelBase model, string newName, string oldName, SimObject.ItemTypes objType)
        {
            ISimObject simObj;

            // The return value is ignored; when nothing is found simObj stays null and the generic
            // "already exists" message is used.
            model.TryGetSimObject(newName, out simObj);

            // Only a clash with an engineering group or independent model is tolerated here; any
            // other object, or none, throws.
            if (IsSubmodelRename(simObj) == false)
            {
                if (simObj != null)
                {
                    // For a model child the SubmodelType is reported instead of its ItemType, so
                    // the message names the submodel kind.
                    SimObject.ItemTypes childItemType = GetChildItemType(simObj);
                    throw new ArgumentException(StringUtilities.FormatWith("{0}: Cannot change the name of {1} '{2}' to '{3}' because a {4} named '{5}' already exists.", model.Name, objType, oldName, newName, childItemType, newName));
                }

                throw new ArgumentException(StringUtilities.FormatWith("{0}: Cannot change the name of {1} '{2}' to '{3}' because '{4}' already exists.", model.Name, objType, oldName, newName, newName));
            }
        }

        /// <summary>
        /// Checks for other items matching new name of the Fluid and throws ArgumentException if so.
        /// </summary>
        /// <param name="fluidType">The Model.</param>
        /// <param name="newName">Name of the model/submodel/port/graphical object.</param>
        /// <param name="oldName">Old name of the model/submodel/port/graphical object.</param>
        private static void CheckForOtherFluidTypesMatchingNewName(FluidType fluidType, string newName, string oldName)
        {
            ISimObject simObj;

            fluidType.TryGetSimObject(newName, out simObj);

            if (simObj != null)
            {
                throw new ArgumentException(StringUtilities.FormatWith("{0}: Cannot change the name of '{1}' component to '{2}' because a component named '{3}' already exists.", fluidType.Name, oldName, newName, newName));
            }

            // Reached when HaveSimObject found the name but TryGetSimObject returned nothing, so
            // no component type can be named.
            throw new ArgumentException(StringUtilities.FormatWith("{0}: Cannot change the name of '{1}' component to '{2}' because '{3}' already exists.", fluidType.Name, oldName, newName, newName));
        }

        /// <summary>
        /// Find whether the rename operation is of type submodels.
        /// </summary>
        /// <param name="child">The child Item to find whether it is submodel</param>
        /// <returns>boolean value of true indicate rename operation for submodels and not for other children.</returns>
        private static bool IsSubmodelRename(ISimObject child)
        {
            // Anything that is not a ModelBase, including null, counts as not a submodel rename.
            ModelBase childModel = child as ModelBase;

            if (childModel == null)
            {
                return false;
            }

            return childModel.Implementation == ModelImplementationType.EngineeringGroupImplementation
                || childModel.Implementation == ModelImplementationType.IndependentModel;
        }

        /// <summary>
        /// Get's the Item type of the child Item.
        /// </summary>
        /// <param name="child">The child Item to find Item type.</param>
        /// <returns>The Item type of the child item.</returns>
        private static SimObject.ItemTypes GetChildItemType(ISimObject child)
        {
            SimObject.ItemTypes childItemType = child.ItemType;

            ModelBase childSubmodel = child as ModelBase;

            if (childSubmodel != null)
            {
                childItemType = childSubmodel.SubmodelType;
            }

            return childItemType;
        }

        /// <summary>
        /// Method to find whether the newName is an existing model.
        /// </summary>
        /// <param name="model">The method to find model.</param>
        /// <param name="newName">The new name Item for rename.</param>
        /// <returns>True if exists else false.</returns>
        private static bool HaveModel(ModelBase model, string newName)
        {
            return model.HaveSimObject(newName);
        }

        /// <summary>
        /// Method to find whether the newName is an existing submodel.
        /// </summary>
        /// <param name="model">The method to find model.</param>
        /// <param name="newName">The new name Item for rename.</param>
        /// <returns>True if exists else false.</returns>
        private static bool HaveSubmodel(ModelBase model, string newName)
        {
            return model.HaveSubmodel(newName);
        }

        /// <summary>
        /// Method to find whether the newName is an existing fluid type.
        /// </summary>
        /// <param name="fluidType">The method to find submodel.</param>
        /// <param name="newName">The new name Item for rename.</param>
        /// <returns>True if exists else false.</returns>
        private static bool HaveFluidType(FluidType fluidType, string newName)
        {
            return fluidType.HaveSimObject(newName);
        }

        /// <summary>
        /// Validate the list of submodels provided.
        /// </summary>
        /// <param name="model">Instance of model</param>
        /// <param name="submodels">List of models.</param>
        public static void ValidateSubmodels(ISimObject model, IEnumerable<ModelBase> submodels)
        {
            foreach (var submodel in submodels)
            {
                ValidateSubmodel(model, submodel);
            }
        }

        /// <summary>
        /// To validate the ModelBase Object.
        /// Sets the validation message and sets the validity of submodel.
        /// </summary>
        /// <param name="model">Instance of Model.</param>
        /// <param name="submodel">The Submodel.</param>
        public static void ValidateSubmodel(ISimObject model, ModelBase submodel)
        {
            // A submodel with no type key is marked invalid at once and no lookup is attempted.
            if (submodel.ModelTypePrimaryKey == null)
            {
                UpdateSubmodelValidate(submodel);
                return;
            }

            ISimObject simtype;
            ModelBase modelOfProtype;

            // The key is looked up first in the model's own dictionary; only on a miss is a
            // library searched.
            if (!model.PrimaryKeyDictionary.TryGetValueFromSubmodelName(submodel.ModelTypePrimaryKey, out simtype))
            {
                // Try to find simobject in other than the model, e.g. - if the model has library.
                Simulation simulation = (Simulation)model.TopObject;
                LibraryManagement.Engineering.Library library = LibManager.FetchLibrary(submodel.ModelTypePrimaryKey, simulation.Libraries.First());
                // When no library is found, simtype keeps the value left by the failed lookup
                // above and the submodel is then marked invalid.
                library?.PrimaryKeyDictionary.TryGetValueFromSubmodelName(submodel.ModelTypePrimaryKey, out simtype);
            }

            // A type that resolves to something other than a ModelBase is treated the same as an
            // unresolved type.
            modelOfProtype = simtype as ModelBase;

            if (modelOfProtype != null)
            {
                // The submodel must share the implementation of its type; a mismatch marks it
                // invalid with a message naming the type's implementation.
                if (modelOfProtype.Implementation != submodel.Implementation)
                {
                    // The flag and message are only written on a change of state, so an already
                    // invalid submodel keeps its existing message.
                    if (submodel.IsValidAsSubmodel)
                    {
                        submodel.IsValidAsSubmodel = false;
                        submodel.ValidationMsg = StringUtilities.FormatWith("'{0}' Type is a {1} and is not allowed in this section", submodel.Name, modelOfProtype.Implementation);
                    }
                }
                else
                {
                    // Clearing happens only when the submodel was invalid, which also clears a
                    // "Type must be specified." message left by an earlier run.
                    if (!submodel.IsValidAsSubmodel)
                    {
                        submodel.IsValidAsSubmodel = true;
                        submodel.ValidationMsg = string.Empty;
                    }
                }
            }
            else
            {
                UpdateSubmodelValidate(submodel);
            }
        }

        /// <summary>
        /// Updates the Submodel Validation invalid.
        /// </summary>
        /// <param name="submodel">The invalid Submodel being updated.</param>
        private static void UpdateSubmodelValidate(ModelBase submodel)
        {
            // Both the flag and a fixed message are set every time, overwriting any earlier
            // message.
            submodel.IsValidAsSubmodel = false;
            submodel.ValidationMsg = "Type must be specified.";
        }
    }
}
