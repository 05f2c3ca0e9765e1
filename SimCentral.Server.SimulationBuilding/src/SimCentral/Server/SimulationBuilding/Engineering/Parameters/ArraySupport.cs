/*
 * Keeps the elements of a dimensioned parameter in step with the list it is dimensioned over. For
 * a stream list, SetupDimensionStreamListSupport resolves the port named before ".StreamList",
 * builds one element per port instance and subscribes the parameter to the port's
 * ConnectionsChanged. StreamListChanged then sends add, remove, reset and replace notifications to
 * helpers that edit ArrayElements by connector name. A ParameterStateNull entry is used as the
 * placeholder whenever no real element exists, and CleanupPort removes the subscription. For a
 * component-list dimension, CompListParameterName and SetupCurrentFluidType resolve a fluid type
 * instead.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    using Ixvoto.Utilities.Logging;
    using SimCentral.Server.LibraryManagement.Engineering.Fluids;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    public class ArraySupport
    {
        public const string CompListString = ".CompList";
        /// <summary>
        /// SetupDimensionStreamListSupport takes the text of Dimension before this suffix, matched
        /// case-insensitively, as the port name.
        /// </summary>
        public const string StreamListString = ".StreamList";

        /// <summary>
        /// Assigned on the parameter by SetPortReferenceFromDimensionString; CleanupPort reads it
        /// to unsubscribe.
        /// </summary>
        public PortInstance Port { get; set; }

        /// <summary>
        /// The type of object we're dimensioning on.
        /// Initially this will just be a CompList but later might also be a stream name
        /// </summary>
        public string Dimension { get; set; }

        public SimCentral.Server.LibraryManagement.Engineering.Fluids.FluidType CurrentFluidType { get; set; }

        /// <summary>
        /// Returns the part of Dimension before the first component-set entry it ends with,
        /// comparing case-insensitively. For Dimension "Feed.CompList" and a set entry ".CompList",
        /// the result is "Feed". It is empty when Dimension is empty or ends with none of the
        /// entries.
        /// </summary>
        public string CompListParameterName
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Dimension))
                {
                    foreach (string pseudoDim in DimensionConstants.ComponentSets)
                    {
                        if (this.Dimension.EndsWith(pseudoDim, StringComparison.OrdinalIgnoreCase))
                        {
                            return this.Dimension.Substring(0, this.Dimension.IndexOf(pseudoDim, StringComparison.OrdinalIgnoreCase));
                        }
                    }
                }

                return string.Empty;
            }
        }

        public bool IsScalar
        {
            get { return string.IsNullOrEmpty(this.Dimension); }
        }

        /// <summary>
        /// Finds the child named by CompListParameterName and, if it is a string Parameter, passes
        /// its value to model.FindFluidType and stores the result in CurrentFluidType. It returns
        /// false and leaves CurrentFluidType unchanged when there is no list name, no such child,
        /// or a child that is not a string Parameter.
        /// </summary>
        public bool SetupCurrentFluidType(IModelBase model)
        {
            string compListParamName = this.CompListParameterName;
            if (!string.IsNullOrEmpty(compListParamName))
            {
                if (model.TryGetChildByName(compListParamName, out var p))
                {
                    var param = p as Parameter;
                    // The null-conditional also covers a child that is not a Parameter, because
                    // the as-cast then yields null.
                    if (param?.ParameterDataType == ParameterDataType.String)
                    {
                        var constText = param.InstanceValue as string;
                        this.CurrentFluidType = (SimCentral.Server.LibraryManagement.Engineering.Fluids.FluidType)model.FindFluidType(constText);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Expects parameter.Dimension to contain StreamListString. The port name is the text
        /// before it, so "Inlet.StreamList" gives "Inlet".
        /// </summary>
        internal static void SetupDimensionStreamListSupport(Parameter parameter, ParameterDataType parameterDataType, IParameterState parameterState, ILmParameterState parameterStateTemplate)
        {
            string portName = parameter.Dimension.Substring(
                0, parameter.Dimension.IndexOf(StreamListString, StringComparison.OrdinalIgnoreCase));

            if (SetPortReferenceFromDimensionString(parameter, portName))
            {
                // The elements are built from the current port instances before the handler is
                // attached, so later connection changes adjust a list that already matches the
                // port. StreamListMonitorSetup records the subscription, and CleanupPort clears it
                // again.
                StreamListArrayReset(parameter, parameterDataType, parameterState, parameterStateTemplate);
                parameter.Port.ConnectionsChanged += parameter.StreamListChanged;
                parameter.StreamListMonitorSetup = true;
            }
            else
            {
                // If the port cannot be resolved, the array holds only the placeholder.
                parameter.ArrayElements.Clear();
                
                // Put down a default error state
                parameter.ArrayElements.Add(new ParameterStateNull());
            }
        }

        /// <summary>
        /// If the owner is not a ModelBase or the name is absent, this returns false and leaves
        /// parameter.Port as it was. If the entry exists but is not a PortInstance, Port becomes
        /// null and the result is false.
        /// </summary>
        private static bool SetPortReferenceFromDimensionString(Parameter parameter, string portName)
        {
            bool isSuccess = false;
            if (parameter.Owner is ModelBase modelOfParent && modelOfParent.PortInstanceDictionary.TryGetSimObject(portName, out var portObject))
            {
                parameter.Port = portObject as PortInstance;
                isSuccess = parameter.Port != null;
            }    

            return isSuccess;
        }

        /// <summary>
        /// Does nothing when Port is null, and then StreamListMonitorSetup keeps its current value.
        /// </summary>
        internal void CleanupPort(Parameter p)
        {
            // Cleanup registration
            if (this.Port != null)
            {
                this.Port.ConnectionsChanged -= p.StreamListChanged;
                p.StreamListMonitorSetup = false;
            }
        }

        /// <summary>
        /// Move is ignored, so moving a connection does not reorder the elements. The data type and
        /// state arguments are passed through to ParameterStateFactory for any new elements.
        /// </summary>
        public static void StreamListChanged(Parameter sender, NotifyCollectionChangedEventArgs e, ParameterDataType parameterDataType, IParameterState parameterState, ILmParameterState parameterStateTemplate)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    RealizeArrayElementOnAddition(sender, e, parameterDataType, parameterState, parameterStateTemplate);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    RealizeArrayElementsOnRemoval(sender, e);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    StreamListArrayReset(sender, parameterDataType, parameterState, parameterStateTemplate);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    RealizeArrayElementsOnReplace(sender, e);
                    break;

                case NotifyCollectionChangedAction.Move:
                    break;
            }
        }

        /// <summary>
        /// Handles only the first new item, and only if no element already carries that connector
        /// name. When the parameter's State is the placeholder, the array is cleared first. The new
        /// element is appended last, with Index equal to the count before it was added.
        /// </summary>
        private static void RealizeArrayElementOnAddition(Parameter p, NotifyCollectionChangedEventArgs e, ParameterDataType parameterDataType, IParameterState parameterState, ILmParameterState parameterStateTemplate)
        {
            if (NoElementsAreNewItems(p, e))
            {
                // If we've got nothing but an error state lurking around, 
                // get rid of it as we know have something worthwhile to put in
                if (p.State is ParameterStateNull)
                {
                    p.ArrayElements.Clear();
                }

                // The new item is a connector name, which is used to index the port.
                PortInstance portElement = p.Port[e.NewItems[0] as string];

                IParameterState param = ParameterStateFactory.CreateNewStateInternal(p, parameterDataType, parameterState, parameterStateTemplate);
                FillParam(p, param, portElement);
                // This runs after FillParam, so the solver name is built from the index, connector
                // name and vector type just assigned.
                SetSolverParameter(param);
                // Records the parameter's flattened name in the hinted undo/redo snapshot when one
                // exists.
                AddParameterToSnapshot(p);

                p.ArrayElements.Add(param);
                p.SyncParamType();
            }
        }

        private static void SetSolverParameter(IParameterState param)
        {
            if (param.SolverParameter != null)
            {
                param.SolverParameter.Name = param.FlattenName;
            }
        }

        private static void FillParam(Parameter p, IParameterState param, PortInstance portElement)
        {
            // With two elements already present, the new one gets Index 2. StreamArray makes its
            // name "<owner>[<connector>]".
            var arrayParameter = (ArrayItemSupport)param;
            arrayParameter.Index = p.ArrayElements.Count;
            arrayParameter.ComponentName = portElement.ConnectorName;
            arrayParameter.VectorType = ArraySupportVectorType.StreamArray;
        }

        private static bool NoElementsAreNewItems(Parameter p, NotifyCollectionChangedEventArgs e)
        {
            // Compares each element's ComponentName with the first new item, using ordinal string
            // equality.
            return p.ArrayElements.All(element => ((ArrayItemSupport)element).ComponentName != (string)e.NewItems[0]);
        }

        private static void AddParameterToSnapshot(Parameter p)
        {
            // Requires TopObject to be an ISimulation. Nothing is recorded when it has no
            // undo/redo data or no hinted snapshot.
            var currentDs = ((ISimulation)p.TopObject).SimulationUndoRedo;
            if (currentDs != null && currentDs.HintedSnapshot != null)
            {
                currentDs.HintedSnapshot.RecordChange(p.FlattenName());
            }
        }

        /// <summary>
        /// For a multiple port, the array is rebuilt with one element per instance unless
        /// NoNeedToReset says it already matches. For a single port, the array is just cleared. If
        /// no element was built, the placeholder is added. So a multiple port with 3 instances and
        /// only a placeholder is rebuilt to 3 elements, while a single port always ends with the
        /// placeholder alone.
        /// </summary>
        private static void StreamListArrayReset(Parameter p, ParameterDataType parameterDataType, IParameterState parameterState, ILmParameterState parameterStateTemplate)
        {
            int index = 0;
            if (p.Port.IsMultiple)
            {
                if (NoNeedToReset(p))
                {
                    return;
                }
                
                index = StreamListArrayResetEach(p, parameterDataType, parameterState, parameterStateTemplate);
            }
            else
            {
                p.ArrayElements.Clear();
            }

            if (index == 0)
            {
                // Always add a default error state
                p.ArrayElements.Add(new ParameterStateNull());
            }
        }

        /// <summary>
        /// Clears the array and numbers new elements 0 to n-1 in port-instance order, then returns
        /// n. Unlike the addition path, it records no snapshot change and does not call
        /// SyncParamType.
        /// </summary>
        private static int StreamListArrayResetEach(Parameter p, ParameterDataType parameterDataType, IParameterState parameterState, ILmParameterState parameterStateTemplate)
        {
            int index = 0;
            ArrayElementsClear(p);
            foreach (PortInstance portElementInstance in PortInstances(p))
            {
                IParameterState param = ParameterStateFactory.CreateNewStateInternal(p, parameterDataType, parameterState, parameterStateTemplate);
                SetArrayItem(param, index, portElementInstance);
                SetSolverName(param);
                ArrayElementsAdd(p, param);

                index++;
            }

            return index;
        }

        private static IEnumerable<PortInstance> PortInstances(Parameter p)
        {
            return p.Port.Instances;
        }

        private static void ArrayElementsAdd(Parameter p, IParameterState param)
        {
            p.ArrayElements.Add(param);
        }

        private static void ArrayElementsClear(Parameter p)
        {
            p.ArrayElements.Clear();
        }

        private static void SetSolverName(IParameterState param)
        {
            if (param.SolverParameter != null)
            {
                param.SolverParameter.Name = param.FlattenName;
            }
        }

        private static void SetArrayItem(IParameterState param, int index, PortInstance portElementInstance)
        {
            var arrayParameter = (ArrayItemSupport)param;
            arrayParameter.Index = index;
            arrayParameter.ComponentName = portElementInstance.ConnectorName;
            arrayParameter.VectorType = ArraySupportVectorType.StreamArray;
        }

        /// <summary>
        /// Compares only counts and whether the first element is the placeholder, not connector
        /// names. A same-sized array is therefore kept even if the port's connectors differ.
        /// </summary>
        private static bool NoNeedToReset(Parameter p)
        {
            return p.ArrayElements.Count == p.Port.Instances.Count()
                            && p.ArrayElements.Count > 0
                            && !(p.ArrayElements[0] is ParameterStateNull);
        }

        /// <summary>
        /// Removes the element whose connector name equals the first old item; an unknown name
        /// changes nothing. The remaining elements keep their Index values. When the last element
        /// goes, the placeholder is added so the array is never empty.
        /// </summary>
        private static void RealizeArrayElementsOnRemoval(Parameter p, NotifyCollectionChangedEventArgs e)
        {
            IParameterState targetParam = p.ArrayElements.Find(element => ((ArrayItemSupport)element).ComponentName == (string)e.OldItems[0]);
            if (targetParam != null)
            {
                p.ArrayElements.Remove(targetParam);
            }

            if (p.ArrayElements.Count == 0)
            {
                // Always add a default error state
                p.ArrayElements.Add(new ParameterStateNull());
            }
        }

        /// <summary>
        /// Renames the matching element to the first new item and refreshes its solver name from
        /// the new flattened name. Its Index does not change, and nothing happens if no element
        /// matches.
        /// </summary>
        private static void RealizeArrayElementsOnReplace(Parameter p, NotifyCollectionChangedEventArgs e)
        {
            IParameterState targetParam = p.ArrayElements.Find(element => ((ArrayItemSupport)element).ComponentName == (string)e.OldItems[0]);
            if (targetParam != null)
            {
                var arrayParameter = (ArrayItemSupport)targetParam;
                arrayParameter.ComponentName = (string)e.NewItems[0];

                if (targetParam.SolverParameter != null)
                {
                    targetParam.SolverParameter.Name = targetParam.FlattenName;
                }
            }
        }
    }
}
