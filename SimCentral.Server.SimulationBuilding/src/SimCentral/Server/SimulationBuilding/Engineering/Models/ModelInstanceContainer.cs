/*
 * Holds the indexed submodels of a submodel array and keeps their number in step with the array's
 * dimension. The dimension comes from one of three sources: a multiport's stream list, the
 * components of a fluid component set, or an integer expression evaluated against the owner's
 * integer parameters. The constructor registers the container with its owner and fills the
 * elements unless the dimension is in error. ResizeSubmodelsArray later adds or removes elements
 * and reports them through the inserted and deleted sets. Multiport dimensioning also reacts live
 * to the port's ConnectionsChanged events. Each element is named OriginalSubmodelLastName plus a
 * bracketed index and points back here through SubmodelContainer.
 */
using System.Globalization;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Parser;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Diagnostics;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    [DebuggerDisplay("{Name} ModelInstanceContainer")]
    public class ModelInstanceContainer : ModelInstance
    {
        /// <summary>
        /// The element template. When a model type parameter swapped the type, this holds the
        /// original template and replacedModelType holds the library type.
        /// </summary>
        private readonly ModelType sourceModelType;
        private readonly ModelType replacedModelType;
        /// <summary>
        /// Component names used for the last fill when the array is sized over a component set.
        /// Null means it is not currently sized that way.
        /// </summary>
        private List<string> previousComponents;
        /// <summary>
        /// Shared empty result for AllModelsRecursive, so no list is allocated per call.
        /// </summary>
        private static readonly IReadOnlyList<ModelBase> EmptyModelList = new List<ModelBase>();
        /// <summary>
        /// Keyed by the indexed submodel name, for example "Name[2]".
        /// </summary>
        private readonly SimObjectDictionary<ModelInstance> subModelInstances = new SimObjectDictionary<ModelInstance>();

        public ModelInstanceContainer(ISimObject owner, string name, LmModelBase source, bool instantiate, ILmModelBase originalModelTemplate = null)
            : base(owner, name, source, true, true)
        {
            if (originalModelTemplate != null)
            {
                ConditionName = originalModelTemplate.ConditionName;
                ModelTypeParameter = originalModelTemplate.ModelTypeParameter;
            }

            // A model type parameter on a library-owned source means the element type was swapped.
            // Dimension data still comes from the original template, while new elements are built
            // from the library type through EffectiveModelType.
            if (!string.IsNullOrEmpty(ModelTypeParameter) && source.Owner is ILibrary)
            {
                replacedModelType = (ModelType)source;
                sourceModelType = (ModelType)originalModelTemplate;
            }
            else
            {
                sourceModelType = (ModelType)source;
            }

            ((ModelInstance)owner).SubmodelsArrayContainers.Add(sourceModelType.OriginalSubmodelLastName, this);
            // The owner must be a ModelInstance, or the registration cast throws. Registration
            // happens before Initialize, so the owner lists this container even when the dimension
            // is in error and no elements are created.
            Initialize(instantiate);
        }

        public string DimensionError => sourceModelType.DimensionError;
        public Func<IDictionary<string, ISimObjectInConditionExpressions>, int> DimensionExpressionCompiledCode => sourceModelType.DimensionExpressionCompiledCode;

        public override IEnumerable<ModelBase> Elements => subModelInstances;

        public override IEnumerable<string> ElementsIndexNames
        {
            get
            {
                // Multiport stream names take precedence as index names.
                if (MultiportUsedForDimensioning != null)
                {
                    return MultiportUsedForDimensioning.ElementsIndexNames;
                }
                // Component-set-sized arrays are indexed by component names.
                if (IsComponentSetUsedForDimensioning && previousComponents != null)
                {
                    // A copy is returned so callers cannot change previousComponents.
                    return new List<string>(previousComponents);
                }
                var elements = new List<string>();
                // Integer arrays get 1-based positional names here. For
                // example, a count of 3 gives "1", "2", "3".
                for (var i = 1; i <= subModelInstances.Count; i++)
                {
                    elements.Add(i.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                return elements;
            }
        }

        public PortInstance MultiportUsedForDimensioning { get; private set; }

        public bool IsComponentSetUsedForDimensioning
        {
            get
            {
                // Both the fluid parameter name and the component set name must be set; a null
                // sourceModelType gives false.
                return sourceModelType?.FluidParamDimension.Item1 != null && sourceModelType?.FluidParamDimension.Item2 != null;
            }
        }

        /// <summary>
        /// New elements use the replaced library type when one exists, otherwise the source
        /// template.
        /// </summary>
        internal ModelType EffectiveModelType => replacedModelType ?? sourceModelType;

        public override ILmModelBase SourceModelType => sourceModelType;

        public override bool IsContainer()
        {
            return true;
        }

        public override void Cleanup()
        {
            if (MultiportUsedForDimensioning != null)
            {
                // Unsubscribing stops port events from changing elements after cleanup.
                MultiportUsedForDimensioning.ConnectionsChanged -= PortConnectionsChanged;
            }
        }

        public string Dimension => sourceModelType.Dimension;

        /// <summary>
        /// Models grouped in this container.
        /// </summary>
        public new SimObjectDictionary<ModelInstance> SubModelInstances
        {
            get { return subModelInstances; }
        }

        public List<string> ParameterNames => sourceModelType.ParameterNames;

        public override IReadOnlyList<ModelBase> AllModelsRecursive(List<ModelBase> models = null)
        {
            // Always empty and ignores the models argument, so a recursive walk does not descend
            // into the elements through the container.
            return EmptyModelList;
        }

        /// <summary>
        /// Set by integer-expression resizes and ResetPreviousArraySize;
        /// ModelInstance.CopyValuesForArraySubmodels reads it to find the newly added elements.
        /// </summary>
        public int PreviousArraySize { get; private set; }

        #region ConstructorHelpers

        private void Initialize(bool instantiate)
        {
            // A dimension in error state creates no elements at all.
            if (DimensionInErrorState()) return;
            var owner = (ModelBase)Owner;
            // The multiport is checked first, so it wins over component sets and integer
            // expressions.
            TryDetermineMultiPortInstanceFromDimensionString();
            if (MultiportUsedForDimensioning != null)
            {
                foreach (var index in MultiportUsedForDimensioning.ElementsIndexNames)
                {
                    var submodelName = GetSubmodelNameWithIndex(index);
                    AddEmptySubmodelElement(owner, submodelName, instantiate);
                }
                // The subscription is made after filling, so later stream connects, disconnects,
                // renames and moves keep the elements in step.
                MultiportUsedForDimensioning.ConnectionsChanged += PortConnectionsChanged;
            }
            else if (IsComponentSetUsedForDimensioning)
            {
                IntializeWhenDimensionedOverFluidComponents(instantiate);
            }
            else
            {
                var collection = owner.GetIntegerParameters();
                // Zero or a negative result creates no elements. For example, a result of 3
                // creates "Name[1]", "Name[2]" and "Name[3]".
                var rows = DimensionExpressionCompiledCode(collection);
                if (rows > 0)
                {
                    for (var i = 1; i <= rows; i++)
                    {
                        var submodelName = GetSubmodelNameWithIndex(i);
                        AddEmptySubmodelElement(owner, submodelName, instantiate);
                    }
                }
            }
        }

        private void IntializeWhenDimensionedOverFluidComponents(bool instantiate)
        {
            var fluidComponents = GetFluidComponents();
            // The names are stored so later resizes can diff them against the current component
            // set.
            previousComponents = fluidComponents;
            foreach (var component in fluidComponents)
            {
                var subModelName = GetSubmodelNameWithIndex(component);
                AddEmptySubmodelElement(Owner as ModelBase, subModelName, instantiate);
            }
        }

        /// <summary>
        /// Dimension over fluid component sets
        /// </summary>
        private List<string> GetFluidComponents()
        {
            var fluidComponents = new List<string>();
            var owner = (ModelBase)Owner;
            var (fluidTypeParamName, componentSetName) = sourceModelType.FluidParamDimension;

            // Takes the first Fluid-type parameter of the owner whose name matches, ignoring case.
            IParameterInstance fluidTypeParameter = owner.ParameterDictionary.FirstOrDefault(a => a.ParameterDataType == ParameterDataType.Fluid && a.Name.Equals(fluidTypeParamName, StringComparison.OrdinalIgnoreCase));
           
            // A missing parameter, an empty fluid name or an unknown fluid type each leave the
            // list empty, so no elements are made.
            if (fluidTypeParameter is { })
            {
                if (fluidTypeParameter.InstanceValue is string name && !string.IsNullOrEmpty(name))
                {
                    FluidType fluidType = owner.FindFluidTypeInLibrary(name);
                    if (fluidType is { })
                    {
                        // The set is located by its position in DimensionConstants.ComponentSets,
                        // compared ignoring case; FindIndex gives -1 if the name is absent.
                        fluidComponents = FluidComponentsHelper.GetFluidComponents(Array.FindIndex(DimensionConstants.ComponentSets, a => a.Equals(componentSetName, StringComparison.OrdinalIgnoreCase)), fluidType).Select(a => a.Name).ToList();
                    }
                }
            }

            return fluidComponents;
        }

        #endregion ConstructorHelpers

        public void ResizeSubmodelsArray(HashSet<ISimObject> insertedSubmodels, HashSet<ISimObject> deletedSubModels)
        {
            // An erroring dimension removes every element and reports each one as deleted.
            if (DimensionInErrorState())
            {
                ClearAllSubmodels(deletedSubModels);
                return;
            }

            // The multiport path fully handles its own case and returns true; only otherwise are
            // component sets or integer expressions tried.
            if (ResizeWhenDimensionedOverMultiportStreams(insertedSubmodels, deletedSubModels)) 
                return;

            if (IsComponentSetUsedForDimensioning)
            {
                ResizeWhenDimensionedOverFluidComponents(insertedSubmodels, deletedSubModels);
            }
            else
            {
                ResizeWhenDimensionedOverIntegerExpression(insertedSubmodels, deletedSubModels);
            }
        }

        private void ResetPreviousComponents(HashSet<ISimObject> deletedSubModels)
        {
            // Elements named after components do not fit positional indexing, so switching away
            // from a component set wipes them all.
            if (previousComponents != null)
            {
                previousComponents = null;
                ClearAllSubmodels(deletedSubModels);
            }
        }

        internal void ResizeWhenDimensionedOverFluidComponents(HashSet<ISimObject> insertedSubmodels, HashSet<ISimObject> deletedSubModels)
        {
            var fluidComponents = GetFluidComponents();

            // Null means the last fill was not component-based. The old elements are cleared and
            // every current component then counts as new.
            if (previousComponents == null)
            {
                previousComponents = new List<string>();
                ClearAllSubmodels(deletedSubModels);
            }

            // For example, previous [A, B] and current [B, C] adds "Name[C]", deletes "Name[A]"
            // and keeps "Name[B]".
            var newComponents = fluidComponents.Except(previousComponents).ToList();
            var removedComponents = previousComponents.Except(fluidComponents).ToList();

            foreach (var component in newComponents)
            {
                var subModelName = GetSubmodelNameWithIndex(component);
                // New elements are reported through insertedSubmodels; AddNewSubmodelElement
                // itself does not add them to the owner.
                AddNewSubmodelElement((ModelBase)Owner, subModelName, insertedSubmodels);
            }

            foreach (var component in removedComponents)
            {
                var subModelName = GetSubmodelNameWithIndex(component);
                var deletedSubModel = DeleteSubmodelElement(subModelName);
                if (deletedSubModel != null)
                {
                    deletedSubModels.Add(deletedSubModel);
                }
            }

            // The current list becomes the baseline for the next diff.
            previousComponents = fluidComponents;
        }

        private void ResizeWhenDimensionedOverIntegerExpression(HashSet<ISimObject> insertedSubmodels, HashSet<ISimObject> deletedSubModels)
        {
            // Without a compiled expression the size cannot be evaluated, so every element is
            // removed.
            if (DimensionExpressionCompiledCode is null)
            {
                ClearAllSubmodels(deletedSubModels);
                return;
            }

            var owner = (ModelBase)Owner;
            var parameters = owner.GetIntegerParameters();
            //Evaluate the new array size
            int expectedArraySize = DimensionExpressionCompiledCode(parameters);

            // No longer an Array return list to normal revert
            if (expectedArraySize <= 0)
            {
                previousComponents = null;
                ClearAllSubmodels(deletedSubModels);
                return;
            }

            // Component-named elements are cleared first, so the count below starts from zero and
            // the array is rebuilt positionally.
            ResetPreviousComponents(deletedSubModels);

            var currentArraySize = subModelInstances.Count;
            // For example, going from 3 to 5 sets PreviousArraySize to 3 and adds "Name[4]" and
            // "Name[5]". Going from 5 to 2 removes "Name[5]", "Name[4]" and "Name[3]".
            if (currentArraySize != expectedArraySize)
            {
                //Remember the last size, most coping happens inside PreviousArraySize.
                PreviousArraySize = currentArraySize;
                //See if I need to Lengthen the array size
                if (currentArraySize < expectedArraySize)
                {
                    LengthenSubmodelsArray(insertedSubmodels, currentArraySize, expectedArraySize, owner);
                }
                else if (currentArraySize > expectedArraySize)
                {
                    ShortenSubmodelsArray(deletedSubModels, currentArraySize, expectedArraySize);
                }
            }
        }

        private bool ResizeWhenDimensionedOverMultiportStreams(HashSet<ISimObject> insertedSubmodels, HashSet<ISimObject> deletedSubModels)
        {
            var previousMultiportForDimensioning = MultiportUsedForDimensioning;
            // This call re-reads the dimension string and resets MultiportUsedForDimensioning, so
            // it may become null or point to another port.
            TryDetermineMultiPortInstanceFromDimensionString();
            if (previousMultiportForDimensioning is { })
            {
                // The same port needs no rebuild, because its events already keep the elements in
                // step.
                if (previousMultiportForDimensioning == MultiportUsedForDimensioning)
                {
                    return true;
                }
                // Leaving a port unsubscribes from it and drops its stream-named elements.
                previousMultiportForDimensioning.ConnectionsChanged -= PortConnectionsChanged;
                ClearAllSubmodels(deletedSubModels);
            }
            if (MultiportUsedForDimensioning is { })
            {
                // A newly found port rebuilds the array from scratch using the port's stream
                // names, then subscribes for later changes.
                previousComponents = null;
                ClearAllSubmodels(deletedSubModels);
                foreach (var index in MultiportUsedForDimensioning.ElementsIndexNames)
                {
                    var submodelName = GetSubmodelNameWithIndex(index);
                    AddNewSubmodelElement((ModelBase)Owner, submodelName, insertedSubmodels);
                }
                MultiportUsedForDimensioning.ConnectionsChanged += PortConnectionsChanged;
                return true;
            }

            // False means no multiport now drives the size; elements of any earlier port were
            // already cleared above.
            return false;
        }

        public bool IsValidContainer()
        {
            // A container is valid only when its template has a non-empty dimension string.
            return !string.IsNullOrEmpty(sourceModelType.Dimension);
        }

        public void ResetPreviousArraySize()
        {
            // Only integer-sized arrays track a previous size; for the other two kinds
            // PreviousArraySize is left unchanged.
            if (MultiportUsedForDimensioning is not null || IsComponentSetUsedForDimensioning)
            {
                return;
            }

            PreviousArraySize = subModelInstances.Count;
        }

        private void TryDetermineMultiPortInstanceFromDimensionString()
        {
            // The property is reset first, so it stays null unless a matching port is found.
            MultiportUsedForDimensioning = null;
            var lastIndex = Dimension.IndexOf(".StreamList", StringComparison.OrdinalIgnoreCase);
            // The dimension must end with ".StreamList" and have a non-empty prefix. For example,
            // "Inlet.StreamList" yields the port name "Inlet", while ".StreamList" alone is
            // rejected.
            if (lastIndex <= 0 || !Dimension.EndsWith(".StreamList", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            var nameStr = Dimension.Substring(0, lastIndex);
            if (((ModelBase)Owner).PortInstanceDictionary.TryGetSimObject(nameStr, out ModelBase portInst))
            {
                // A port that exists but is not a multiple port does not dimension the array.
                if (portInst is PortInstance port && port.IsMultiple)
                {
                    MultiportUsedForDimensioning = port;
                }
            }
        }

        private void ClearAllSubmodels(HashSet<ISimObject> deletedSubModels)
        {
            // Every element is reported as deleted before the dictionary is emptied.
            foreach (var subModel in subModelInstances)
            {
                deletedSubModels.Add(subModel);
            }
            subModelInstances.Clear();
        }

        private void LengthenSubmodelsArray(HashSet<ISimObject> insertedSubmodels, int currentArraySize, int expectedArraySize, ModelBase ownerModel)
        {
            // Indexes continue after the current count. For example, going from 2 to 4 adds
            // "Name[3]" and "Name[4]".
            for (int i = currentArraySize + 1; i <= expectedArraySize; i++)
            {
                var subModelName = GetSubmodelNameWithIndex(i);
                AddNewSubmodelElement(ownerModel, subModelName, insertedSubmodels);
            }
        }

        private void ShortenSubmodelsArray(HashSet<ISimObject> deletedSubModels, int currentArraySize, int expectedArraySize)
        {
            // Elements are removed from the highest index downward until the expected count
            // remains.
            for (int i = currentArraySize; i > expectedArraySize; i--)
            {
                var subModelName = GetSubmodelNameWithIndex(i);
                var deletedSubModel = DeleteSubmodelElement(subModelName);
                if (deletedSubModel != null)
                {
                    deletedSubModels.Add(deletedSubModel);
                }
            }
        }

        private bool DimensionInErrorState()
        {
            // Either a dimension error on the template, or an out-of-range input error on any
            // owner parameter named in ParameterNames, blocks dimensioning.
            if (!DimensionError.IsNullOrEmpty()) return true;
            var owner = (ModelBase)Owner;
            if (ParameterNames is { }
            && owner.ParameterDictionary.Any(parameter => ParameterNames.Contains(parameter.Name) && parameter.ParameterErrorState.HasInputOutOfRangeError(0)))
            {
                return true;
            }
            return false;
        }

        private ModelBase AddNewSubmodelElement(ModelBase ownerModel, string subModelNameWithIndex, HashSet<ISimObject> insertedSubmodels = null)
        {
            // Unlike AddEmptySubmodelElement, this does not add the model to the owner; callers
            // that need that do it themselves, as AddSubmodelElementOnStreamConnection does.
            var newModelInstance = ModelFactory.CreateModel(ownerModel, subModelNameWithIndex, EffectiveModelType, ModelImplementationType.Instance, true, null);
            subModelInstances.Add(subModelNameWithIndex, newModelInstance);
            ((ModelInstance)newModelInstance).SubmodelContainer = this;
            if (insertedSubmodels is { })
            {
                insertedSubmodels.Add(newModelInstance);
            }
            return newModelInstance;
        }

        private ModelBase DeleteSubmodelElement(string subModelNameWithIndex)
        {
            ModelBase deletedModelInstance = null;
            // An unknown name returns null, and callers check for that before reporting a
            // deletion.
            if (subModelInstances.TryGetSimObject(subModelNameWithIndex, out ModelInstance model))
            {
                subModelInstances.Remove(subModelNameWithIndex);
                deletedModelInstance = model;
            }
            return deletedModelInstance;
        }

        private void AddEmptySubmodelElement(ModelBase ownerModel, string subModelNameWithIndex, bool instantiate)
        {
            ModelBase newModelInstance;
            // The instantiate flag chooses between a fully created model and an empty model of the
            // effective type.
            if (instantiate)
            {
                newModelInstance = ModelFactory.CreateModel(ownerModel, subModelNameWithIndex, EffectiveModelType, ModelImplementationType.Instance, true, sourceModelType);
            }
            else
            {
                newModelInstance = ModelFactory.CreateEmptyModel(ownerModel, subModelNameWithIndex, EffectiveModelType, ModelImplementationType.Instance, false, true);
            }
            // During initialization each element is also added to the owner model, not just to
            // this container.
            ownerModel.AddSimObject(newModelInstance);
            subModelInstances.Add(subModelNameWithIndex, newModelInstance);
            ((ModelInstance)newModelInstance).SubmodelContainer = this;
        }

        private string GetSubmodelNameWithIndex(int i)
        {
            // Invariant culture keeps the index digits stable; for example, base name "Tray" and
            // index 3 give "Tray[3]".
            return string.Join(string.Empty, new string[] { sourceModelType.OriginalSubmodelLastName, "[", i.ToString(CultureInfo.InvariantCulture), "]" });
        }

        private string GetSubmodelNameWithIndex(string indexName)
        {
            return string.Join(string.Empty, new string[] { sourceModelType.OriginalSubmodelLastName, "[", indexName, "]" });
        }

        private void PortConnectionsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only the first item of each event is handled, so each event is treated as a single
            // stream change.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    AddSubmodelElementOnStreamConnection((string)e.NewItems[0]);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    RemoveSubmodelElementOnStreamDisconnection((string)e.OldItems[0]);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    RenameSubmodelElementOnRenamingStream((string)e.OldItems[0], (string)e.NewItems[0]);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    // A move keeps the element's name; only the matching element is updated if its
                    // parameter values need propagation.
                    var streamName = (string)e.OldItems[0];
                    var submodelName = GetSubmodelNameWithIndex(streamName);
                    if (subModelInstances.TryGetSimObject(submodelName, out ModelInstance multiPortContainer))
                        ModelCompileMethods.UpdateModelIfParameterValuesNeedPropagation(multiPortContainer);
                    break;
                default:
                    break;
            }
        }

        private void AddSubmodelElementOnStreamConnection(string streamName)
        {
            var submodelName = GetSubmodelNameWithIndex(streamName);
            // The new element is added to the owner here, because AddNewSubmodelElement does not
            // do that.
            var newModelInstance = AddNewSubmodelElement((ModelBase)Owner, submodelName);
            ((ModelBase)Owner).AddSimObject(newModelInstance);
        }

        private void RemoveSubmodelElementOnStreamDisconnection(string streamName)
        {
            var submodelName = GetSubmodelNameWithIndex(streamName);
            var deletedModelInstance = DeleteSubmodelElement(submodelName);

            if (deletedModelInstance is { })
            {
                // Removal from the container alone is not enough; the model is then deleted from
                // the owner through ModelCompileMethods.
                ModelCompileMethods.DeleteSimObject((ModelBase)Owner, null, deletedModelInstance);
            }
        }

        private void RenameSubmodelElementOnRenamingStream(string streamName, string newStreamName)
        {
            var submodelName = GetSubmodelNameWithIndex(streamName);

            if (subModelInstances.TryGetSimObject(submodelName, out ModelInstance model))
            {
                var newSubmodelName = GetSubmodelNameWithIndex(newStreamName);

                ((ModelBase)Owner).Kernel.RemoveSimObject(submodelName);
                model.Name = newSubmodelName;
                ((ModelBase)Owner).AddSimObject(model);

                subModelInstances.Remove(submodelName);
                subModelInstances.Add(newSubmodelName, model);

                model.Revision++;
            }
        }
    }
}
