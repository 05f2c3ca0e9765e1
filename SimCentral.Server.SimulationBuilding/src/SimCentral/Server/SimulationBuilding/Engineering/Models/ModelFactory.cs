using System;
using System.Xml.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using LmModelFactory = SimCentral.Server.LibraryManagement.Engineering.Models.ModelFactory;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
   /// <summary>
    /// Provides a way to create models in a central location.
    /// </summary>
    [Obsolete("ModelFactory is deprecated in performance code base")]
    public static class ModelFactory
    {
        /// <summary>
        /// Create a new model instance.
        /// </summary>
        /// <param name="owner">The owner</param>
        /// <param name="name">The unique name of the model instance.</param>
        /// <param name="implementation">The type of implementation.</param>
        /// <param name="modelType">
        /// The name of the model that this model instance is instanced from.
        /// </param>
        /// <returns>The new model instance.</returns>
        public static ModelBase CreateModel(
            ISimObject owner,
            string name,
            ModelImplementationType implementation,
            NameKey modelType)
        {
            // Only four kinds are built from a bare type key. ModelInstanceContainer and any other
            // kind fall through to NotSupportedException.
            switch (implementation)
            {
                case ModelImplementationType.Port:
                    // Only ports and model instances carry the type key; connectors and flowsheets
                    // ignore the modelType argument.
                    return new PortInstance(owner, name, modelType);

                case ModelImplementationType.ModelInstance:
                    return new ModelInstance(owner, name, modelType);

                case ModelImplementationType.PortConnector:
                    return new PortConnector(owner, name);

                case ModelImplementationType.Flowsheet:
                    return new Flowsheet(owner, name);
                default:
                    // Formatting the message reads owner.PrimaryKey, so a null owner raises
                    // NullReferenceException here instead of this exception.
                    throw new NotSupportedException(
                        "ModelFactory.CreateModel(SimObject {0}, string {1}, Model.ImplementationType {2}, NameKey {3}) not supported"
                            .FormatWith(owner.PrimaryKey, name, implementation, modelType));
            }
        }

        /// <summary>
        /// Create a new model
        /// </summary>
        /// <param name="owner">The owner</param>
        /// <param name="name">The unique name of the model.</param>
        /// <param name="source">
        /// The model that this model is instanced from.
        /// </param>
        /// <param name="implementation">The type of implementation.  Currently this must match the LibraryModel
        /// type for KeyValuePair Models (Flowsheet, Port, and PortConnector, Model).</param>
        /// <param name="instantiate">
        /// True to instantiate the model children from the source; otherwise, false.
        /// </param>
        /// <param name="lightWeight">Specifies if only copy of source or nothing to do.</param>
        /// <returns>The new model. <c>Make a clone of the Source if instantiate is false.</c></returns>
        public static ModelBase CreateEmptyModel(
           ISimObject owner,
           string name,
           LmModelBase source,
           ModelImplementationType implementation,
           bool instantiate,
           bool lightWeight)
        {
            // The lightWeight flag reaches only ports, model instances and connectors; flowsheets
            // and containers are built without it.
            switch (implementation)
            {
                case ModelImplementationType.Port:
                    // The "as" cast hands null to the constructor when the source is not a
                    // PortType, instead of failing here.
                    return new PortInstance(owner, name, source as PortType, instantiate, lightWeight);

                case ModelImplementationType.ModelInstance:
                    return new ModelInstance(owner, name, source, instantiate, lightWeight);

                case ModelImplementationType.PortConnector:
                    return new PortConnector(owner, name, source, instantiate, lightWeight);

                case ModelImplementationType.Flowsheet:
                    return new Flowsheet(owner, name, source, instantiate);

                case ModelImplementationType.ModelInstanceContainer:
                    return new ModelInstanceContainer(owner, name, source, instantiate);

                default:
                    // Building the message reads source.PrimaryKey, so a null source throws
                    // NullReferenceException before NotSupportedException. The second FormatWith
                    // runs on a string that is already formatted.
                    throw new NotSupportedException(
                        "ModelFactory.CreateModel(SimObject {0}, string {1}, Model {2}, Model.ImplementationType {3}, bool {4}) not supported"
                            .FormatWith(owner.PrimaryKey, name, source.PrimaryKey, implementation, instantiate)
                            .FormatWith(implementation));
            }
        }

        /// <summary>
        /// Create a new model from a library model.
        /// </summary>
        /// <param name="owner">The owner</param>
        /// <param name="name">The unique name of the model.</param>
        /// <param name="source">
        /// The model that this model is instanced from.
        /// </param>
        /// <param name="implementation">The type of implementation.  Currently this must match the LibraryModel
        /// type for KeyValuePair Models (Flowsheet, Port, and PortConnector, Model).</param>
        /// <param name="instantiate">
        /// True to instantiate the model children from the source; otherwise, false.
        /// </param>
        /// <param name="originalModelTemplate">Model to use from build, otherwise LibraryType if null.</param>
        /// <returns>The new model. <c>Make a clone of the Source if instantiate is false.</c></returns>
        public static ModelBase CreateModel(
            ISimObject owner,
            string name,
            LmModelBase source,
            ModelImplementationType implementation,
            bool instantiate,
            ILmModelBase originalModelTemplate = null)
        {
            switch (implementation)
            {
                case ModelImplementationType.Port:
                    // Same "as" cast as in CreateEmptyModel: a non-PortType source reaches the
                    // constructor as null.
                    return new PortInstance(owner, name, source as PortType, instantiate);

                case ModelImplementationType.ModelInstance:
                    // The template reaches only model instances and containers; ports, connectors
                    // and flowsheets never see it.
                    return new ModelInstance(owner, name, source, instantiate, originalModelTemplate);

                case ModelImplementationType.PortConnector:
                    return new PortConnector(owner, name, source, instantiate);

                case ModelImplementationType.Flowsheet:
                    return new Flowsheet(owner, name, source, instantiate);

                case ModelImplementationType.ModelInstanceContainer:
                    return new ModelInstanceContainer(owner, name, source, instantiate, originalModelTemplate);

                default:
                    // As above, a null source or owner fails while the message is built, before
                    // NotSupportedException is raised.
                    throw new NotSupportedException(
                        "ModelFactory.CreateModel(SimObject {0}, string {1}, Model {2}, Model.ImplementationType {3}, bool {4}) not supported"
                            .FormatWith(owner.PrimaryKey, name, source.PrimaryKey, implementation, instantiate)
                            .FormatWith(implementation));
            }
        }

        /// <summary>
        /// Create a new model from another model.
        /// </summary>
        /// <param name="owner">The owner</param>
        /// <param name="name">The unique name of the model.</param>
        /// <param name="source">
        /// The model that this model is instanced from.
        /// </param>
        /// <param name="implementation">The type of implementation.  Currently this must match the LibraryModel
        /// type for KeyValuePair Models (Flowsheet, Port, and PortConnector, Model).</param>
        /// <param name="instantiate">
        /// True to instantiate the model children from the source; otherwise, false.
        /// </param>
        /// <returns>The new model. <c>Make a clone of the Source if instantiate is false.</c></returns>
        public static ModelBase CreateModel(ISimObject owner, string name, ModelBase source, ModelImplementationType implementation, bool instantiate)
        {
            switch (implementation)
            {
                case ModelImplementationType.Port:
                    // These are hard casts, unlike the library overloads, so a source of the wrong
                    // kind throws InvalidCastException.
                    return new PortInstance(owner, name, (PortInstance)source, instantiate);

                case ModelImplementationType.ModelInstance:
                    return new ModelInstance(owner, name, source, instantiate);

                case ModelImplementationType.PortConnector:
                    return new PortConnector(owner, name, (PortConnector)source, instantiate);

                case ModelImplementationType.Flowsheet:
                    return new Flowsheet(owner, name, source, instantiate);

                default:
                    // ModelInstanceContainer is not handled when copying from a ModelBase, so it
                    // ends up here.
                    throw new NotSupportedException(
                        "ModelFactory.CreateModel(SimObject {0}, string {1}, Model {2}, Model.ImplementationType {3}, bool {4}) not supported"
                            .FormatWith(owner.PrimaryKey, name, source.PrimaryKey, implementation, instantiate)
                            .FormatWith(implementation));
            }
        }

        /// <summary>
        /// Creates a model reference for a model
        /// </summary>
        /// <param name="owner">The owner</param>
        /// <param name="sourceModel">The source model.</param>
        /// <param name="targetModel">The target model for reference.</param>
        /// <returns>The model reference.</returns>
        public static ModelBase CreateModelReference(ModelBase owner, ModelBase sourceModel, ModelBase targetModel)
        {
            // Any other implementation returns null and leaves the target model untouched.
            if (sourceModel.Implementation == ModelImplementationType.ModelInstance)
            {
                // The target is deleted before the reference is added. Its name is about to be
                // reused, so the two must not live under the owner together.
                ModelCompileMethods.DeleteSimObject(owner, new WorkInProgress(), targetModel);

                // Create the new model reference..
                var modelReference = new ModelInstance(owner, targetModel.Name, sourceModel);
                // The name and condition are copied from the target so that the reference takes
                // the deleted model's place.
                modelReference.ConditionName = targetModel.ConditionName;

                owner.AddChild(modelReference);

                return modelReference;
            }

            return null;
        }

        /// <summary>
        /// Creates a model from an XML element.
        /// </summary>
        public static LmModelBase CreateFromXml(ISimObject owner, XElement element, string modelType)
        {
            // Child elements are looked up only in this namespace; a "Type" element in any other
            // namespace reads as null.
            var xsNamespace = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            var 
                implementation = LmModelImplementationType.Model;

            var
                name = (string)element.Element(xsNamespace + "Type");

            // The match is case-sensitive and only "Port" changes the kind; every other value
            // builds a plain Model.
            if (modelType == "Port")
            {
                implementation = LmModelImplementationType.Port;
            }

            LmModelBase
                newModel = null;

            if (owner is Library library)
            {
                // Only an owner that is a Library gets a generated name for a missing Type. For
                // any other owner the name stays null or empty.
                if (string.IsNullOrEmpty(name))
                {
                    name = library.UniqueName("Custom");
                }
                else
                {
                    // An existing library child with the same name is reused and reloaded from the
                    // XML instead of being duplicated. If that child is not an LmModelBase, a new
                    // model is created instead.
                    if (library.TryGetChildByName(name, out var thisObject))
                    {
                        newModel = thisObject as LmModelBase;
                    }
                }
            }

            if (newModel == null)
            {
                newModel = LmModelFactory.CreateModel(owner, name, implementation, null);
            }

            // Loading happens on both the reused and the new model, so XML content overwrites what
            // a reused model already held.
            LoadFromXmlVisitor.LoadFrom(newModel, element);

            return newModel;
        }

        /// <summary>
        /// Create a new flowsheet from name.
        /// </summary>
        /// <param name="owner">The owner</param>
        /// <param name="name">The unique name of the Flowsheet.</param>
        /// <returns>The new flowsheet.</returns>
        public static Flowsheet CreateFlowsheet(ISimObject owner, string name)
        {
            return new Flowsheet(owner, name);
        }

        /// <summary>
        /// Create a new model instance.
        /// </summary>
        /// <param name="owner">The owner</param>
        /// <param name="name">The unique name of the model instance.</param>
        /// <param name="nameKey">
        /// The name of the model that this model instance is instanced from.
        /// </param>
        /// <returns>The new model instance.</returns>
        public static ModelInstance CreateEmptyModelInstance(
            IModelBase owner,
            string name,
            NameKey nameKey)
        {
            return new ModelInstance(owner, name, nameKey);
        }

        /// <summary>
        /// Create a new model instance
        /// </summary>
        /// <param name="owner">The owner</param>
        /// <param name="name">The unique name of the model instance.</param>
        /// <returns>The new model instance</returns>
        public static ModelInstance CreateModelInstanceDeprecated(
            ModelBase owner, 
            string name)
        {
            return new ModelInstance(owner, name, "Deprecated");
        }

        /// <summary>
        /// Create a new port Model.
        /// </summary>
        /// <param name="owner">Optional owner</param>
        /// <param name="name">The unique name of the port Model.</param>
        /// <param name="modelTypeKey">The library type that this portModel is instanced from.</param>
        /// <returns>The new port model</returns>
        public static PortInstance CreatePort(
            ISimObject owner,
            string name,
            NameKey modelTypeKey)
        {
            return new PortInstance(owner, name, modelTypeKey);
        }

        /// <summary>
        /// Create a new portConnector model
        /// </summary>
        /// <param name="flowsheet">The flowsheet it will exist in.</param>
        /// <param name="name">The unique name of the port connector.</param>
        /// <returns>The new port connector model</returns>
        public static PortConnector CreatePortConnector(Flowsheet flowsheet, string name)
        {
            return new PortConnector(flowsheet, name);
        }

        /// <summary>
        /// Create a <c>PortModel</c>.
        /// </summary>
        /// <remarks>The new <c>PortModel</c> is initialized to the specified
        /// owner, port type and name.</remarks>
        public static PortInstance CreatePort(
            ModelBase owner,
            string name,
            PortType template)
        {
            // Passing false means the port's children are not instantiated from the template.
            return new PortInstance(owner, name, template, false);
        }
    }
}
