using System.Text;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;


namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    /// Simulation Objects extensions are a set of methods applied to specific extensions
    /// of the SimObject.
    /// </summary>
    public static class SimObjectExtension
    {             
        /// <summary>
        /// Simulations the object.
        /// </summary>
        /// <param name="nameKey">The name key.</param>
        /// <returns></returns>
        public static ISimObject SimObject(this NameKey nameKey)
        {
            if (string.IsNullOrEmpty(nameKey.FirstName) || !nameKey.InLibraryNamespace)
            {
                return null;
            }

            Library library = LibManager.FetchLibrary(nameKey.FirstName);
            if (library == null)
            {
                return null;
            }

            ISimObject simObject;
            if (!library.PrimaryKeyDictionary.TryGetValueFromName(nameKey, out simObject))
            {
                return null;
            }

            return simObject;
        }

        /// <summary>
        /// Returns a HandleKey representing the Library object being referenced.
        /// </summary>
        /// <param name="simObject">The Library object, i.e. the target of the Handle.</param>
        /// <returns> The Handle representing the Library object's location.</returns>
        public static HandleKey HandleKey(this ISimObject simObject)
        {
            return new HandleKey(simObject.KeyNamespace, simObject);
        }

        /// <summary>
        /// Returns the root model of the SimObject at the top of the owning tree.
        /// </summary>
        /// <param name="rootModelSimObject">The root model SimObject.</param>
        /// <returns> The root model of the owning tree of the SimObject.</returns>
        public static LmModelBase RootModel(this ISimObject rootModelSimObject)
        {
            ISimObject topObject = rootModelSimObject;
            while (topObject != null && !(topObject is LmModelBase))
            {
                topObject = topObject.Owner;
            }

            LmModelBase rootModel = topObject as LmModelBase;

            while (rootModel != null)
            {
                LmModelBase parentModel = rootModel.Owner as LmModelBase;
                if (parentModel == null)
                {
                    return rootModel;
                }

                rootModel = parentModel;
            }

            throw new Ixvoto.Utilities.DoesNotExecuteException("topObject.GetType() = " + rootModelSimObject.TopObject.GetType());
        }

        /// <summary>
        /// Flattens the name of the ORS object e.g. Blend.Assay.Model1.Port1.
        /// This is the nested string from outermost to the referenced sim object.
        /// The submodel's Lastname is consistently used, though it
        /// isn't guaranteed to be the same as the item's name in a BaseBlend.
        /// If the sim object to start with is an IORSModel (i.e. a Model),
        /// then that model's original lastname is excluded . In other words, this produces the name that would be seen
        /// in a plug-in model or any fully-defined model being run in the ORS).
        /// </summary>
        /// <param name="callerSimObject">The ISimObject that is calling this method.</param>
        /// <returns></returns>
        public static string FlattenName(this ISimObject callerSimObject)
        {
            ISimObject simObject = callerSimObject;

            PooledStringBuilder theFlattenedNamePooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder theFlattenedName = theFlattenedNamePooledStringBuilder.Builder;
            theFlattenedName.Append(simObject.OriginalSubmodelLastName);

            var parentModel = simObject.Owner as LmModelBase;

            if (parentModel != null)
            {
                simObject = simObject.Owner;
                while (simObject.Owner is LmModelBase)
                {
                    theFlattenedName.Insert(0, '.');
                    theFlattenedName.Insert(0, simObject.OriginalSubmodelLastName);
                    simObject = simObject.Owner;
                }
            }

            return theFlattenedNamePooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Flattens the name using the specified instantiate parent.
        /// This is the string from outermost to the referenced sim object. If the sim object to start with
        /// is an IORSModel (i.e. a Model), then that model's original lastname is excluded . In other words, this produces the name that would be seen
        /// in a plug-in model or any fully-defined model being run in the ORS).
        /// </summary>
        /// <param name="callerSimObject">This sim object is the one that calls this method.</param>
        /// <param name="parent">This parent model may be used based on whether or not the callerSimObject belongs to the specified parent model. </param>
        /// <returns></returns>
        public static string FlattenNameBasedOn(this ISimObject callerSimObject, LmModelBase parent)
        {
            if (parent.SourceModelType != null)
            {
                return parent.FlattenName() + "." + callerSimObject.Name;
            }

            return callerSimObject.FlattenName();
        }


        /// <summary>
        /// Gets the equation tree missing tooltip.
        /// </summary>
        /// <param name="simObject">This sim object is the one that calls this method. It must be an ILmModelBase;
        /// otherwise null is returned.</param>
        /// <param name="conditionName">The of the condition, as a string, for which the tooltip is to be produced.</param>
        /// <returns></returns>
        public static string GetConditionMissingTooltip(this ISimObject simObject, string conditionName)
        {
            ILmModelBase model = simObject as ILmModelBase;
            return model?.GetConditionMissingTooltip(conditionName);
        }

        /// <summary>
        /// Updates the condition referenced by in model.
        /// </summary>
        /// <param name="simObject">This sim object is the one that calls this method. Its owner must be an
        /// ILmModelBase, otherwise nothing is updated.</param>
        /// <param name="conditionName">Name of the condition.</param>
        /// <param name="newConditionName">New name of the condition.</param>
        /// <param name="referenceByType">Type of the reference by.</param>
        public static void UpdateConditionReferencedBy(this ISimObject simObject, string conditionName, string newConditionName, ReferenceByType referenceByType)
        {
            ILmModelBase referenceModel = simObject.Owner as ILmModelBase;
            if (referenceModel == null)
            {
                return;
            }

            IAbstractCondition conditionByName;
            if (!string.IsNullOrEmpty(conditionName) && referenceModel.ConditionDictionary.TryGetSimObject(conditionName, out conditionByName))
            {
                conditionByName.RemoveReferencedBy(simObject.ObjectId);
            }
            if (!string.IsNullOrEmpty(newConditionName) && referenceModel.ConditionDictionary.TryGetSimObject(newConditionName, out conditionByName))
            {
                conditionByName.AddReferencedBy(simObject.ObjectId, referenceByType);
            }
        }

        /// <summary>
        /// The item message that tells the client of the object.
        /// </summary>
        public static NextGenServices.Contract.ISimSessionService.Messages.ItemMsg GenerateItemMsg(this ISimObject simObject)
        {
            return Visitors.GenerateItemMsgVisitor.GenerateItemMsg(simObject);
        }

        /// <summary>
        /// Loads the object from a client's item message; gives how many values were loaded.
        /// </summary>
        public static int LoadFrom(this ISimObject simObject, NextGenServices.Contract.ISimSessionService.Messages.ItemMsg itemMsg)
        {
            return Visitors.LoadFromItemMsgVisitor.LoadFrom(simObject, itemMsg);
        }
    }
}
