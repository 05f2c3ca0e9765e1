/*
 * Manages the array of element kernels behind a Port. Extension methods size that array from a
 * dimension string or from the port type, and add or remove named elements. They also keep the
 * owning kernel's connections, equations and dimension-dependent parameters, variables and
 * submodels in step. SetType sets the type, license status and graphical container, then either
 * sizes a single port to one element or marks the port as port-indexed so that its elements arrive
 * later through AddPortElement. Every size change goes through Resize, and the element names in
 * Arr.IndexInfo.E3 stay parallel by position to Arr.Element. RArray is a small growable array
 * struct whose backing array and count are public.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;


namespace NewCode
{
    using LmGraphicalContainer = SimCentral.Server.LibraryManagement.Engineering.Graphical.GraphicalContainer;

    public static class PortSvc
    {
        /// <summary>
        /// GetElementName uses this as the base that element names are built from.
        /// </summary>
        public static string GetBaseName(this Port obj)
        {
            return obj.Type.OriginalSubmodelLastName;
        }

        /// <summary>
        /// Reads the dimension string in one of four forms. An empty string gives a single element
        /// with index type None. A string with no dot is taken as an integer literal or the name of
        /// an integer parameter, and sets both the size and E1. A dotted string that
        /// ParseArrayIndexType recognises is sized by the count of fluid components. A dotted
        /// string containing ".StreamList" becomes port-indexed with no resize. For example, "3"
        /// resizes to three elements and sets E1 to 3. A dot-free name that is neither an integer
        /// nor an IntegerParameter returns with nothing changed.
        /// </summary>
        public static void SetupArrayInfo(this Port d, string dimension, ModelKernel m, Simulation s)
        {
            if (!string.IsNullOrEmpty(dimension))
            {
                var idx = dimension.IndexOf('.');
                if (idx == -1)
                {
                    var n = 0;
                    if (Common.IsInteger(dimension, ref n))
                    {
                        d.Arr.IndexType = ArrayIndexType.Integer;
                        d.Resize(s, m, n);
                        d.Arr.IndexInfo.E1 = n;
                        return;
                    }

                    if (m.FindParameters(dimension)[0].Param is IntegerParameter integerParameter)
                    {
                        d.Arr.IndexType = ArrayIndexType.Integer;
                        n = integerParameter.GetValue();
                        d.Resize(s, m, n);
                        d.Arr.IndexInfo.E1 = n;
                        return;
                    }
                }
                else
                {
                    // The parser also hands back, through param, the parameter name whose
                    // FluidTypeParameter supplies the component list.
                    var arrayIndexType = FluidComponentsHelper.ParseArrayIndexType(dimension, out var param);
                    if (arrayIndexType != ArrayIndexType.None)
                    {
                        var fluidType = (m.FindParameters(param)[0].Param as FluidTypeParameter)?.FluidType;
                        if (fluidType != null)
                        {
                            var n = fluidType.GetFluidComponents(arrayIndexType).Count;
                            d.Resize(s, m, n);
                            d.Arr.IndexType = arrayIndexType;
                            return;
                        }
                    }
                    else
                    {
                        // The search starts at the first dot, so ".StreamList" is only matched at
                        // or after that position.
                        if (dimension.IndexOf(".StreamList", idx, StringComparison.OrdinalIgnoreCase) > 0)
                        {
                            d.Arr.IndexType = ArrayIndexType.Port;
                            return;
                        }

                        // Only dotted strings that are neither a fluid component index nor a
                        // stream list reach this throw.
                        throw new ArgumentException("invalid dimension");
                    }
                }
            }
            else
            {
                d.Resize(s, m, 1);
                d.Arr.IndexType = ArrayIndexType.None;
            }
        }

        public static void SetType(this Port d, IPortType t, ModelKernel m, Simulation s)
        {
            // This lookup decides below whether the port gets a graphical container from the
            // library type or is flagged as having a deleted model type.
            var resultingType = s.FindModelType(t.ModelType);
            d.Type = t;
            // The connected port names are reset here, before the license check and sizing.
            d.InitializeConnectedPortNames();

            // With no session (a thermo diagram's own simulation), -5 is passed as the session id, as for a submodel.
            var (failureReason, canLock, success) = ModelLicenseManager.CheckLicense(d.Type.ModelTypePrimaryKey,
                s.SimManager.SimSession == null ? -5 : s.SimManager.SimSession.SessionId, s.SimManager);
            if (!success)
            {
                // The failure reason is stored as the required license name. The type is still
                // applied even though the check failed.
                d.RequiredLicenseName = failureReason;
            }

            if (resultingType != null)
            {
                d.SetModelTypeSource(s, resultingType);

                // The cast assumes that the port type object is also the library's graphical
                // container.
                d.GraphicalContainer = new GraphicalContainer(d, (LmGraphicalContainer)t);
                d.ModelTypeDeleted = false;
            }
            else
            {
                d.GraphicalContainer = new GraphicalContainer(d, null);
                d.ModelTypeDeleted = true;
            }

            if (d.Type.PortDeclarationConnections == LmModelBase.PortDeclarationConnectionsType.SinglePort)
            {
                // An empty dimension makes SetupArrayInfo resize to one element with index type
                // None.
                var dimension = string.Empty;
                SetupArrayInfo(d, dimension, m, s);
            }
            else
            {
                // Multi-connection ports start with no sizing here. Their elements are created one
                // per connection through AddPortElement.
                d.Arr.IndexType = ArrayIndexType.Port;
            }

            // Redraw Icons
            UpdateIconReference(m);
        }

        public static bool IsSinglePort(this Port d)
        {
            return d.Type.PortDeclarationConnections == LmModelBase.PortDeclarationConnectionsType.SinglePort;
        }

        /// <summary>
        /// Looks up elementName in E3 first. If the name is already present, the existing element
        /// is only re-linked to its connection and returned. Otherwise the array grows by one, and
        /// the name is appended to E3 so that its position matches the new last element. For
        /// example, with names ["a","b"], adding "c" resizes to 3 and returns Element[2].
        /// </summary>
        public static ModelKernel AddPortElement(this Port d, Simulation s, ModelKernel m, string elementName, bool fromPort)
        {
            var size = d.Arr.Size();
            if (size > 0)
            {
                var index = d.Arr.IndexInfo.E3.IndexOf(elementName);
                if (index >= 0)
                {
                    var portModelKernel = d.Arr.Element[index];
                    m.UpdateRelatedConnection(s, d.ConnectionSources, d.Type, portModelKernel, fromPort);
                    return portModelKernel;
                }
            }

            m.IgnorePortConnectionProcessing = true; // We don't need to process port connections for each resize when multiple elements are added.
            var newSize = size + 1;
            d.Resize(s, m, newSize);
            d.Arr.IndexInfo.E3.Add(elementName);
            var element = d.Arr.Element[newSize - 1];
            m.IgnorePortConnectionProcessing = false;

            // The dimension references, the connection and the equations are refreshed only after
            // the flag is cleared, once the new element exists.
            d.UpdateReferenceForDimension(s, m);
            m.UpdateRelatedConnection(s, d.ConnectionSources, d.Type, element, fromPort);
            // The first element, or null when the array is empty, is the kernel that equations
            // take the variable dimension from.
            UpdateRelatedEquation(d, s, d.Arr.Element?.Length > 0 ? d.Arr.Element[0] : null);
            s.Revision++;
            return element;
        }

        /// <summary>
        /// ReferencedByEquation maps a variable key to equation handles. Handles not found in the
        /// simulation's dictionary are skipped.
        /// </summary>
        public static void UpdateRelatedEquation(Port d, Simulation sim, ModelKernel varModelKernel)
        {
            if (d.ReferencedByEquation != null)
            {
                foreach (var eqKeyValue in d.ReferencedByEquation)
                {
                    foreach (var eqHandle in eqKeyValue.Value)
                    {
                        if (sim.PrimaryKeyEquationDictionary.TryGetValue(eqHandle, out var eq))
                        {
                            ((Equation)eq).UpdateVariableDimension(eqKeyValue.Key, varModelKernel);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Removes the element at index and shifts later elements down, renumbering their Index.
        /// For example, removing index 1 of [a,b,c] leaves [a,c], with c now at Index 1. A port
        /// with no name list is left untouched.
        /// </summary>
        public static void RemovePortElement(this Port d, Simulation s, int index)
        {
            if (d.Arr.IndexInfo.E3 == null)
                return;

            var newSize = d.Arr.Size() - 1;
            // The old array is captured before Resize, because the removed element and the ones
            // after it are read from it afterwards.
            var oldElements = d.Arr.Element;
            var owner = (ModelKernel)d.Owner;
            d.Resize(s, owner, newSize);

            if (oldElements != null)
            {
                if (d.Arr.Element?.Length > 0)
                {
                    for (int iElem = index; iElem < newSize; ++iElem)
                    {
                        d.Arr.Element[iElem] = oldElements[iElem + 1];
                        d.Arr.Element[iElem].Index = (short)iElem;
                    }
                }

                var portModelKernel = oldElements[index];
                var elementName = portModelKernel.Name;
                // The removed kernel is pre-deleted and its related ports are dropped before its
                // name leaves E3.
                portModelKernel.PreDelete(s);
                d.RemoveRelatedPorts(s, portModelKernel);
                d.Arr.IndexInfo.E3.RemoveAt(index);


                // Multiple ports decrement their connection count without updating the wall port.
                // Single ports use the full decrement.
                if (d.IsMultiple)
                {
                    d.DecrementConnectionCountWithoutUpdateWallPort(s, elementName);
                }
                else
                {
                    d.DecrementConnectionCount(s, elementName);
                }


                // With elements still present, every remaining element's parameters refresh their
                // connection reference.
                if (newSize > 0)
                {
                    foreach (var pmk in d.Arr.Element)
                    {
                        foreach (var paramInstance in pmk.Parameters)
                        {

                            ((AbstractParameter)paramInstance).UpdateParameterConnectionReference(s, null);
                        }
                    }
                }

                // Each parameter, variable or submodel of the owner that the port type lists as a
                // reference resizes its dimension. It gets the remaining names and the removed
                // index.
                var connectionNames = d.Arr.IndexInfo.E3.ToList();
                foreach (var item in d.Type.ReferencedByList)
                {
                    var referencedKey = item.Key;
                    var type = item.Value;
                    switch (type)
                    {
                        case ReferenceByType.Parameter:
                            owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(referencedKey, out var parameterType);
                            ((AbstractParameter)owner.Parameters.First(param => param.LmParameterType == parameterType))
                                .UpdateDimension(s, owner, connectionNames, index);
                            break;

                        case ReferenceByType.Variable:
                            owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(referencedKey, out var variableType);
                            // This is a linear scan over the RArray of variables up to Count. It
                            // stops at the first variable whose declaration matches.
                            for (int i = 0; i < owner.Variables.Count; i++)
                            {
                                if (variableType.Equals(owner.Variables.A[i].Declaration))
                                {
                                    owner.Variables.A[i].UpdateDimension(s, owner, connectionNames, index);
                                    break;
                                }
                            }

                            break;
                        case ReferenceByType.Submodel:
                            owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(referencedKey, out var submodelType);
                            // A submodel that is not found is skipped.
                            var model = owner.Models.FirstOrDefault(submodel => submodel.Type == submodelType);
                            model?.UpdateDimension(s, owner, connectionNames, index);
                            break;
                    }
                }

                UpdateRelatedEquation(d, s, d.Arr.Element?.Length > 0 ? d.Arr.Element[0] : null);
                s.Revision++;
            }
        }

        /// <summary>
        /// Handles one connector attached to a port element that is being removed. If the other end
        /// is itself a port element, that element is removed from its own port and the connector is
        /// deleted from its owner. Otherwise only the connector's reference to the removed side is
        /// cleared.
        /// </summary>
        public static void RemovePortElementInner(Simulation s, ISimObject innerPortConnector, ModelKernel portElementRemove)
        {
            if (((Connector)innerPortConnector).FromPortModel == portElementRemove)
            {
                var connectedTo = (ModelKernel)((Connector)innerPortConnector).ToPortModel;
                if (connectedTo?.IsPortElement == true)
                {
                    ((Port)connectedTo.container).RemovePortElement(s, connectedTo.Index);
                    ((ModelKernel)innerPortConnector.Owner).DeleteConnector(s, (Connector)innerPortConnector);
                }
                else
                {
                    ((Connector)innerPortConnector).FromPortModel = null;
                }
            }
            else
            {
                var connectedFrom = (ModelKernel)((Connector)innerPortConnector).FromPortModel;
                if (connectedFrom?.IsPortElement == true)
                {
                    ((Port)connectedFrom.container).RemovePortElement(s, connectedFrom.Index);
                    ((ModelKernel)innerPortConnector.Owner).DeleteConnector(s, (Connector)innerPortConnector);
                }
                else
                {
                    ((Connector)innerPortConnector).ToPortModel = null;
                }
            }

            // The connector's revision is bumped in every branch, including when the connector was
            // deleted.
            innerPortConnector.Revision++;
        }

        /// <summary>
        /// ResizeElement reports whether the array changed and returns the old size through
        /// initSize. Only slots from initSize up to newSize get new kernels. TotalPortCount moves
        /// by the difference, so going from 2 to 5 adds 3 and creates elements with Index 2 to 4.
        /// When shrinking, the difference is negative and neither loop runs.
        /// </summary>
        public static void Resize(this Port d, Simulation s, ModelKernel m, int newSize)
        {
            var initSize = 0;
            if (d.Arr.ResizeElement(newSize, ref initSize))

            {
                m.TotalPortCount += newSize - initSize;
                for (int i = initSize; i < newSize; ++i)
                {
                    d.Arr.Element[i] = new ModelKernel(s, d, (short) i);
                }

                // All new kernels are stored before any of them is typed, so every new element is
                // in the array when SetType runs.
                for (int i = initSize; i < newSize; ++i)
                {
                    d.Arr.Element[i].SetType(s, true);
                }
            }
        }

        /// <summary>
        /// An index of -1 is passed through as the default to GetElementNameOfArrSupp.
        /// </summary>
        public static string GetElementName(this Port d, int index = -1)
        {
            return d.Arr.GetElementNameOfArrSupp(d.GetBaseName(), index);
        }

        public static int Size(ref Port d)
        {
            return d.Arr.Size();
        }

        /// <summary>
        /// The icon used is the first condition row whose condition instance on mk is true. If none
        /// is true, the default KeyValuePair has a null key and DefaultIcon is used. Port positions
        /// are then recomputed for that icon.
        /// </summary>
        public static void UpdateIconReference(ModelKernel mk)
        {
            var lmMk = mk.SourceModelType;
            if (lmMk != null)
            {
                var graphicalObject = lmMk.GetGraphicalObject("Icons");
                if (graphicalObject != null)
                {
                    var graphicalConditionRow = graphicalObject.Conditions.FirstOrDefault(c => mk.FindConditionInstance(c.Value)?.Value == true);
                    var currentIcon = graphicalConditionRow.Key ?? graphicalObject.DefaultIcon;
                    mk.UpdatePortPositions(graphicalObject, currentIcon);
                }
            }
        }
    }

    /// <summary>
    /// A growable array whose backing array A can be longer than Count. Being a struct, a copy
    /// shares A but keeps its own Count, so Add on a copy does not change the original's Count.
    /// </summary>
    public struct RArray<T>
    {
        // ReSharper disable InconsistentNaming
        public T[] A;
        /// <summary>
        /// The number of items in use. The indexer checks only A's bounds, not Count.
        /// </summary>
        public int Count;
        // ReSharper restore InconsistentNaming

        /// <summary>The item at i, by reference, so that writes land in the stored struct.</summary>
        public ref T this[int i] => ref A[i];

        public RArray(int capacity)
        {
            // A capacity of zero leaves A null until the first Add allocates two slots.
            A = capacity == 0 ? null : new T[capacity];
            Count = 0;
        }

        public RArray(List<T> source)
        {
            // The backing array is sized exactly to the source. An empty list gives a zero-length
            // array, which the first Add grows to one slot.
            A = new T[source.Count];
            Count = 0;
            if (source.Count > 0)
            {
                for (var i = 0; i < source.Count; i++)
                {
                    Add(source[i]);
                }
            }
        }

        public void RemoveAt(int i)
        {
            if (i >= 0 && i < Count)
            {
                // Shifts the items after i left by one over the removed slot.
                Array.Copy(A, i + 1, A, i, Count - i - 1);
                Count--;
            }
            else
            {
                throw new ArgumentOutOfRangeException("bad index");
            }
        }

        public void Add(in T value)
        {
            // The value is written through the reference returned by the slot-reserving Add.
            Add() = value;
        }
        
        /// <summary>
        /// Reserves one slot, clears it to default and returns it by reference. A full array
        /// doubles, so four items grow to eight. A zero-length array grows to one.
        /// </summary>
        public ref T Add()
        {
            if (A == null)
                A = new T[2];
            if (Count == A.Length)
            {
                Array.Resize(ref A, Count == 0 ? 1 : Count * 2);
            }

            var index = Count;
            A[index] = default;
            ++Count;
            return ref A[index];
        }

    }
}
