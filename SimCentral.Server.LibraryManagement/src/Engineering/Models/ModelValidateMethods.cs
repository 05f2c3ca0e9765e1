using System;
using System.Linq;

using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    /// <summary>
    /// The model validation methods of the library: submodel and port types, names for new and
    /// renamed children, and connection ends that a model type parameter leaves unresolved.
    /// </summary>
    public static class ModelValidateMethods
    {
        private const string TypeMustBeSpecified = "Type must be specified.";

        /// <summary>
        /// The session's channel to its clients; the session sets it with the other library
        /// helpers' channels.
        /// </summary>
        public static ICommunication SessionService { get; set; }

        /// <summary>
        /// Validates the submodels and port instances of the model against their types.
        /// </summary>
        public static void Validate(ILmModelBase model)
        {
            var lmModel = (LmModelBase)model;
            foreach (var submodel in lmModel.AllSubmodelsDictionary)
            {
                ValidateSubmodel(lmModel, submodel);
            }
        }

        /// <summary>
        /// Checks that the model's fluid, curve and sim object parameters name types of the library.
        /// </summary>
        public static void ValidateChildTypes(ILmModelBase model)
        {
            ModelParameterMethods.ValidateModelChildTypes(model, new WorkInProgress());
        }

        /// <summary>
        /// Whether the name is free among the model's sim objects and graphical objects.
        /// </summary>
        public static bool ValidateNewName(LmModelBase model, string newName)
        {
            return !string.IsNullOrWhiteSpace(newName)
                && !model.HaveSimObject(newName)
                && !model.GraphicalObjectsDictionary.ContainsKey(newName);
        }

        /// <summary>
        /// Whether the name is neither the container's own name nor one of its graphical objects.
        /// </summary>
        public static bool ValidateNewName(GraphicalContainer container, string newName)
        {
            return !string.IsNullOrWhiteSpace(newName)
                && container.Name != newName
                && !container.GraphicalObjectsDictionary.ContainsKey(newName);
        }

        /// <summary>
        /// Checks that a child of the model can be renamed to newName; throws ArgumentException when not.
        /// </summary>
        public static bool ValidateNewNameRename(ILmModelBase model, string newName, string oldName, SimObject.ItemTypes objType)
        {
            ThrowIfBlank(model, newName, oldName, objType.ToString());

            if (model.HaveSimObject(newName) || (model.GetChildBySubmodelName(newName) != null && objType != SimObject.ItemTypes.Models))
            {
                // A change of case only is a rename of the same child.
                if (newName.Equals(oldName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                model.TryGetSimObject(newName, out var existing);
                existing = existing ?? model.GetChildBySubmodelName(newName);
                var existingType = existing is LmModelBase submodel ? submodel.SubmodelType.ToString() : existing?.ItemType.ToString();
                throw new ArgumentException(string.Format("{0}: Cannot change the name of {1} '{2}' to '{3}' because a {4} named '{5}' already exists.", model.Name, objType, oldName, newName, existingType, newName));
            }

            ThrowIfGraphicalName(model, newName, oldName, objType.ToString());
            return true;
        }

        /// <summary>
        /// Checks that a component of the fluid or assay can be renamed to newName; throws ArgumentException when not.
        /// </summary>
        public static bool ValidateNewNameRename(FluidComponentBase component, string newName, string oldName, string objType)
        {
            ThrowIfBlank(component, newName, oldName, objType);

            if (component.HaveSimObject(newName))
            {
                if (newName.Equals(oldName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                throw new ArgumentException(string.Format("{0}: Cannot change the name of '{1}' component to '{2}' because a component named '{3}' already exists.", component.Name, oldName, newName, newName));
            }

            ThrowIfGraphicalName(component, newName, oldName, objType);
            return true;
        }

        /// <summary>
        /// Finds the model type parameter of the owner that a submodel or port along the relative
        /// path takes its type from, when that parameter has no value yet. For a model connection
        /// the last name of the path is a port, for a variable connection a variable.
        /// </summary>
        public static (bool found, IParameter parameter) ResolveNondefaultedModelTypeParam(ISimObject owner, string relativePath, bool isModelConnection)
        {
            var current = owner as ILmModelBase;
            if (current == null || string.IsNullOrEmpty(relativePath))
            {
                return (false, null);
            }

            var names = relativePath.Split(NameKey.PrimaryKeyDelimiterChar);
            var modelLevels = isModelConnection ? names.Length : names.Length - 1;
            for (var i = 0; i < modelLevels; i++)
            {
                if (!current.TryGetChildBySubmodelName(names[i], out var found) || !(found is ILmModelBase child))
                {
                    break;
                }

                var result = ResolveNondefaultedModelTypeParam(current, child, isModelConnection);
                if (result.found)
                {
                    return result;
                }

                current = child;
            }

            return (false, null);
        }

        /// <summary>
        /// Finds the owner's model type parameter the model takes its type from, when that
        /// parameter has no value yet.
        /// </summary>
        public static (bool found, IParameter parameter) ResolveNondefaultedModelTypeParam(ILmModelBase owner, ILmModelBase model, bool isModelConnection)
        {
            if (owner == null || model == null || string.IsNullOrEmpty(model.ModelTypeParameter))
            {
                return (false, null);
            }

            var parameter = owner.ParameterDictionary.FirstOrDefault(p => p.ParameterDataType == LmParameterDataType.ModelType && p.Name.Equals(model.ModelTypeParameter, StringComparison.Ordinal));
            if (parameter != null && string.IsNullOrEmpty(parameter.InstanceValue?.ToString()))
            {
                return (true, parameter);
            }

            return (false, null);
        }

        /// <summary>
        /// Whether a submodel named along the relative path (up to three levels) is missing from
        /// its owner but present in the owner's model type, so the end cannot be checked further.
        /// </summary>
        public static bool TryWithActualSubmodelTypeForThreeLevels(ILmModelBase model, string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
            {
                return false;
            }

            var names = relativePath.Split(NameKey.PrimaryKeyDelimiterChar);
            var current = model;
            for (var i = 0; i < names.Length - 1 && i < 3; i++)
            {
                if (!current.TryGetChildBySubmodelName(names[i], out var found) || !(found is ILmModelBase child))
                {
                    var type = current.ModelTypePrimaryKey == null ? null : current.FindTypeInLibrary<LmModelBase>(current.ModelTypePrimaryKey.FullName);
                    return type != null && type.TryGetChildBySubmodelName(names[i], out _);
                }

                current = child;
            }

            return false;
        }

        private static void ValidateSubmodel(LmModelBase model, LmModelBase submodel)
        {
            if (submodel.ModelTypePrimaryKey == null)
            {
                if (!ResolveNondefaultedModelTypeParam(model, submodel, false).found)
                {
                    submodel.IsValidAsSubmodel = false;
                    submodel.ValidationMsg = TypeMustBeSpecified;
                }

                return;
            }

            var type = model.FindTypeInLibrary<LmModelBase>(submodel.ModelTypePrimaryKey.FullName);
            if (type == null)
            {
                // A deleted type is reported by the compile (ModelTypeDeleted).
                return;
            }

            if (type.IsPort() != submodel.IsPort())
            {
                if (submodel.IsValidAsSubmodel)
                {
                    submodel.IsValidAsSubmodel = false;
                    submodel.ValidationMsg = string.Format("'{0}' Type is a {1} and is not allowed in this section", submodel.Name, type.Implementation);
                }
            }
            else if (!submodel.IsValidAsSubmodel)
            {
                submodel.IsValidAsSubmodel = true;
                submodel.ValidationMsg = string.Empty;
            }
        }

        private static void ThrowIfBlank(ISimObject owner, string newName, string oldName, string objType)
        {
            if (string.IsNullOrWhiteSpace(newName))
            {
                throw new ArgumentException(string.Format("{0}: Cannot change the name of {1} '{2}' to '{3}' because it is an invalid name.", owner.Name, objType, oldName, newName));
            }
        }

        private static void ThrowIfGraphicalName(IGraphicalContainer container, string newName, string oldName, string objType)
        {
            if (container.GraphicalObjectsDictionary.TryGetValue(newName, out var graphicalObject))
            {
                throw new ArgumentException(string.Format("{0}: Cannot change the name of {1} '{2}' to '{3}' because a {4} named '{5}' already exists.", container.Name, objType, oldName, newName, graphicalObject.ItemType, newName));
            }
        }
    }
}
