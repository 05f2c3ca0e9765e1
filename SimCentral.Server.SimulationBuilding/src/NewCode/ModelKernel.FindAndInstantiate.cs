/*
 * Resolves dotted, possibly array-indexed names against a tree of model kernels, and builds a
 * kernel's conditions, equations, parameters and variables from its library model type. Each Find
 * lookup starts from a one-item ancestor list that holds this kernel. FindParentModel or
 * FindParentModelForEquation then walks each separator-delimited segment, replacing that list with
 * the matching submodel or port array elements (or connector kernels), and the last segment is
 * matched case-insensitively in each resolved model. When a connection kernel and type are
 * supplied, the walk also registers connection references on the submodels and ports it passes
 * through. Instantiation depends on order: conditions must exist first, because equations and
 * variables are filtered by EvaluationCondition, which indexes Conditions by each condition's
 * position in the type's ConditionDictionary.
 */
using Ixvoto.Utilities.DependencyContainer;
using MoreLinq;
using Newtonsoft.Json;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using IConnection = SimCentral.Server.LibraryManagement.Interfaces.IConnection;
namespace NewCode
{
    public partial class ModelKernel : SimCentral.Server.SimulationBuilding.Engineering.Models.IIntModelBase
    {

        /// <summary>
        /// Appends a connector and keeps ConnectorCount equal to the list length. In a kernel whose
        /// owner is neither a simulation nor a flowsheet, a connector with the same name (exact,
        /// case-sensitive ==) is removed first, so the name appears once. At simulation or
        /// flowsheet level, connectors with the same name are all kept.
        /// </summary>
        public void AddConnector(Simulation sim, Connector c)
        {
            if (Connectors == null)
            {
                Connectors = new List<Connector>();
            }
            if (!((this.Owner is ISimulation) || (this.Owner is IFlowsheet)))
            {
                Connector existing = Connectors.FirstOrDefault(conn => conn.Name == c.Name);
                if (existing != null)
                {
                    // The replaced connector is removed from the simulation's primary key
                    // dictionary as well as from this list, so neither one still refers to it.
                    sim.PrimaryKeyDictionary.RemoveItem(existing);
                    this.Connectors.Remove(existing);
                    ConnectorCount--;
                }
            }
            this.Connectors.Add(c);
            ConnectorCount++;
        }
        /// <summary>
        /// Builds one condition instance per template, in ConditionDictionary order.
        /// EvaluationCondition and FindConditionInstance rely on that order and read Conditions[i]
        /// for the template at index i. With no source type, Conditions is left empty.
        /// </summary>
        public void InstantiateConditionFromType(Simulation sim)
        {
            Conditions = new List<IConditionInstance>(SourceModelType?.ConditionDictionary.Count ?? 0);
            if (SourceModelType != null)
            {
                foreach (IAbstractCondition condition in SourceModelType.ConditionDictionary)
                {
                    Conditions.Add(new Condition((IConditionTemplate)condition));
                }
                // Evaluation starts only after every instance has been added, so each
                // EvaluateCondition call sees this kernel's complete Conditions list.
                foreach (IConditionInstance condition in Conditions)
                {
                    condition.EvaluateCondition(this, sim);
                }
            }
        }

        /// <summary>
        /// Finds the immediate parent model that contains the variable name.
        /// The name is truncated with only the variable name.
        /// </summary>
        /// <param name="preParsedPos">The pre parsed position.</param>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="ancestor">The ancestor.</param>
        /// <returns></returns>
        private static (string, bool) FindParentModelForEquation(List<int> preParsedPos, string variableName, ref List<ModelXHandle> ancestor)
        {
            // preParsedPos holds the separator positions in variableName. Each segment before a
            // separator is resolved in every model of the current ancestor set, first as a
            // submodel and then as a port, and the matches become the next set. Example:
            // 'Tank.Valve.Flow' with positions [4,10] resolves 'Tank', then 'Valve', and returns
            // 'Flow'.
            int idx = 0;
            bool isBoundedArr = false;
            foreach (int i in preParsedPos)
            {
                var childIndex = new List<ModelXHandle>();
                // idx is one past the previous separator, so Substring(idx, i - idx) is exactly
                // the text between two separators.
                string mName = variableName.Substring(idx, i - idx);
                idx = i + 1;
                foreach (var m in ancestor)
                {
                    var model = m.Model;
                    var success = false;
                    (success, isBoundedArr) = FindSubmodelPathByName(childIndex, mName, model, null, null);
                    if (!success)
                    {
                        success = FindPortPathByName(childIndex, mName, model, null, null) != -1;
                    }
                    if (!success)
                    {
                        // If any model in the current set cannot resolve the segment, the whole
                        // lookup stops, and callers treat the null name as not found.
                        return (null, isBoundedArr);
                    }
                }
                // The next segment is searched in the children just collected. There can be
                // several of them when a submodel or port is an array.
                ancestor = childIndex;
            }
            // Returns the text after the last separator, or the whole name when preParsedPos is
            // empty.
            return (variableName.Substring(idx, variableName.Length - idx), isBoundedArr);
        }

        /// <summary>
        /// Finds the immediate parent model of the parameter name.
        /// The name is truncated with only the parameter name.
        /// </summary>
        /// <param name="preParsedPos">The pre parsed position.</param>
        /// <param name="paramName">Name of the parameter.</param>
        /// <param name="ancestor">The ancestor.</param>
        /// <returns></returns>
        private static string FindParentModel(List<int> preParsedPos, string paramName, ref List<ModelXHandle> ancestor, ModelKernel connectionParentModelKernel = null, IConnection connectionType = null)
        {
            // Performs the same segment walk as FindParentModelForEquation. The connection kernel
            // and type are passed down so that the submodels and ports crossed register a
            // connection reference. There is also a third fallback: a connector of that name
            // contributes the model kernel behind it.
            int idx = 0;
            foreach (int i in preParsedPos)
            {
                var childIndex = new List<ModelXHandle>();
                string mName = paramName.Substring(idx, i - idx);
                idx = i + 1;
                foreach (var m in ancestor)
                {
                    var model = m.Model;
                    var success = false;
                    success = FindSubmodelPathByName(childIndex, mName, model, connectionParentModelKernel, connectionType).Item1;
                    if (!success)
                    {
                        success = FindPortPathByName(childIndex, mName, model, connectionParentModelKernel, connectionType) != -1;
                        if (!success)
                        {
                            // Connectors are tried only after neither a submodel nor a port of
                            // that name was found.
                            var port = model.FindConnectorByName(mName);
                            if (port != null)
                            {
                                childIndex.Add(ModelXHandle.Create(((Connector)port).GetModelKernel()));
                                success = true;
                            }
                        }
                    }
                    if (!success)
                    {
                        // An unresolved segment returns null, which every caller turns into an
                        // empty or null result.
                        return null;
                    }
                }
                ancestor = childIndex;
            }

            return paramName.Substring(idx, paramName.Length - idx);
        }

        /// <summary>
        /// Looks for a port named parentModelName in m, appends the resolved kernels to ancestor,
        /// and returns the port's index, or -1 if nothing matches. A plain name matches the port
        /// name and adds every element of its array. A name with '[' is compared with each
        /// element's own name, and the one matching element replaces whatever ancestor held.
        /// </summary>
        private static int FindPortPathByName(List<ModelXHandle> ancestor, string parentModelName, ModelKernel m, ModelKernel connectionParentModelKernel, IConnection connectionType)
        {
            // A '[' means the segment names a single element, such as 'P[2]', rather than a whole
            // port.
            bool isBoundedArr = parentModelName.IndexOf('[') > -1;
            for (int j = 0; j < m.PortCount; j++)
            {
                Port sm = m.Ports[j];
                if (!isBoundedArr)
                {
                    if (sm.Name.Equals(parentModelName, StringComparison.OrdinalIgnoreCase))
                    {
                        if (connectionParentModelKernel != null)
                        {
                            sm.AddConnectionReferenceToUpdate(connectionParentModelKernel, connectionType);
                        }

                        // Every element of the port's array becomes an ancestor, so the rest of
                        // the path is searched in all of them.
                        var arraySize = ArraySupportSvc<ModelKernel>.Size(ref sm.Arr);
                        for (int i = 0; i < arraySize; i++)
                        {
                            m = sm.Arr.Element[i];
                            ancestor.Add(ModelXHandle.Create(m));
                        }
                        return j;
                    }
                }
                else if (sm.Arr.Element != null)
                {
                    int size = ArraySupportSvc<ModelKernel>.Size(ref sm.Arr);
                    for (int i = 0; i < size; i++)
                    {
                        ModelKernel arrElement = sm.Arr.Element[i];
                        if (arrElement.Name.Equals(parentModelName, StringComparison.OrdinalIgnoreCase))
                        {
                            if (connectionParentModelKernel != null)
                            {
                                sm.AddConnectionReferenceToUpdate(connectionParentModelKernel, connectionType);
                            }
                            // Clearing leaves only the chosen element, so the rest of the path
                            // continues from that single kernel.
                            ancestor.Clear();
                            ancestor.Add(ModelXHandle.Create(arrElement));
                            return j;
                        }
                    }
                }
            }
            return -1;

        }

        /// <summary>
        /// Returns (found, isArray). Inside a flowsheet the name is looked up directly in its
        /// Submodels dictionary; the '[' rule is not applied there, and isArray is always false.
        /// Elsewhere the submodels of m are scanned as ports are: a plain name adds all array
        /// elements and reports whether the submodel type declares a Dimension, while an element
        /// name such as 'V[1]' keeps only that element.
        /// </summary>
        private static (bool, bool) FindSubmodelPathByName(List<ModelXHandle> ancestor, string parentModelName, ModelKernel m, ModelKernel connectionParentModelKernel, IConnection connectionType)
        {
            if (m.container is IInternalFlowsheet flowsheet)
            {
                if (flowsheet.Submodels.TryGetValue(parentModelName, out IIntModelBase found))
                {
                    AddAncestors(ancestor, connectionParentModelKernel, connectionType, (Submodel)found);
                    return (true, false);
                }
                return (false, false);
            }

            bool isBoundedArr = parentModelName.IndexOf('[') > -1;
            for (int j = 0; j < m.SubmodelCount; j++)
            {
                Submodel sm = m.Models[j];
                if (!isBoundedArr)
                {
                    if (sm.Name.Equals(parentModelName, StringComparison.OrdinalIgnoreCase))
                    {
                        // isArray follows the submodel type's Dimension, not the number of
                        // elements actually added.
                        var isArrayVar = !string.IsNullOrEmpty(sm.Type.Dimension);
                        AddAncestors(ancestor, connectionParentModelKernel, connectionType, sm);
                        return (true, isArrayVar);
                    }
                }
                else if (m.Models[j].Arr.Element != null)
                {
                    foreach (ModelKernel arrElement in sm.Arr.Element)
                    {
                        // Null slots in the element array are skipped.
                        if (arrElement != null && arrElement.Name.Equals(parentModelName, StringComparison.OrdinalIgnoreCase))
                        {
                            if (connectionParentModelKernel != null)
                            {
                                sm.AddConnectionReferenceToUpdate(connectionParentModelKernel, connectionType);
                            }
                            // As with ports, a matched element replaces the whole ancestor list.
                            ancestor.Clear();
                            ancestor.Add(ModelXHandle.Create(arrElement));
                            return (true, false);
                        }
                    }
                }
            }

            return (false, false);
        }
        

        /// <summary>
        /// Returns the first parameter of this kernel whose name matches, ignoring case. Returns
        /// null when none matches or when Parameters is null.
        /// </summary>
        public IInternalParameterInstance FindParameter(string parameterName)
        {
            return (IInternalParameterInstance)(Parameters?.FirstOrDefault(a => a.Name.Equals(parameterName, StringComparison.OrdinalIgnoreCase)));
        }

        public List<AbstractParameterXHandle> FindParametersFromAncestors(string paramName,
            List<int> preParsedPos = null, ModelKernel connectionParentModelKernel = null, IConnection connectionType = null)
        {
            // Walks outward from the owner of connectionParentModelKernel, which must not be null,
            // through each owner that is a ModelKernel, and returns the first non-empty
            // FindParameters result. Each step passes that owner as its own connection kernel. The
            // walk ends with an empty list at the first owner that is not a ModelKernel.
            var od = connectionParentModelKernel.Owner;
            while (od is ModelKernel mKernel)
            {
                var pValues = mKernel.FindParameters(paramName, preParsedPos, mKernel, connectionType);
                if (pValues.Count > 0)
                {
                    return pValues;
                }
                od = mKernel.Owner;
            }

            return new List<AbstractParameterXHandle>();
        }
/// <summary>
/// Returns a List of Tuple {ParameterArray, ParameterIndex} which are being caller.
/// This is used by Assign statement when a custom block is connectd to a different size than its default value.
/// Example, Block is instatiated A[2], but actual number of instance is A[10]. 
/// </summary>
/// <param name="paramName">Parameter name</param>
/// <param name="preParsedPos">Path position</param>
/// <param name="connectionParentModelKernel"></param>
/// <param name="connectionType"></param>
/// <returns></returns>
        public List<AbstractParameterXHandle> FindParameters(string paramName,
            List<int> preParsedPos = null, ModelKernel connectionParentModelKernel = null, IConnection connectionType = null)
        {
            // Yields at most one handle per resolved model: the first parameter whose GetName(m)
            // matches the final segment, ignoring case.
            var res = new List<AbstractParameterXHandle>();
            var m = this;
            var ancestor = new List<ModelXHandle>();

            // The name goes through TruncateArrayVariableParameterElementIndexName before the path
            // is walked, so both the path and the final segment come from the truncated text.
            string truncatedParamName = paramName.TruncateArrayVariableParameterElementIndexName();

            ancestor.Add(ModelXHandle.Create(m));
            if (preParsedPos != null)
            {
                // A path that cannot be resolved yields an empty list, never null.
                truncatedParamName = FindParentModel(preParsedPos, truncatedParamName, ref ancestor, connectionParentModelKernel, connectionType);
                if (truncatedParamName == null)
                {
                    return res;
                }
            }
            foreach (var m2 in ancestor)
            {
                m = m2.Model;
                // For a null model, m?.ParameterCount is null, so the comparison is false and that
                // entry is skipped.
                for (int i = 0; i < m?.ParameterCount; i++)
                {
                    var p = (AbstractParameter)m.Parameters[i];
                    if (p.GetName(m).Equals(truncatedParamName, StringComparison.OrdinalIgnoreCase))
                    {
                        res.Add(AbstractParameterXHandle.Create(m, p));
                        break;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Returns (ObjectId, element index) of the first variable whose name matches, ignoring
        /// case. Without a subscript the index is 0. Returns (-1, -1) when the name is empty, the
        /// subscript is empty, or no variable matches.
        /// </summary>
        internal (long uniqueId, int variableIndex) FindVariableData(string variableDataName)
        {
            if (string.IsNullOrEmpty(variableDataName))
            {
                return (-1, -1);
            }

            int idxStart = variableDataName.IndexOf('[');
            string arraySubscriptInnerText = string.Empty;
            string truncatedName = variableDataName;

            if (idxStart != -1)
            {
                truncatedName = variableDataName.Substring(0, idxStart);

                int startPosition = idxStart + 1;
                // The subscript is taken as the text between '[' and the last character. For
                // 'T[3]': idxStart is 1, startPosition is 2, length is 4 - 2 - 1 = 1, and the
                // subscript is '3'. For 'T[]' the length is 0, so the lookup fails.
                int length = variableDataName.Length - startPosition - 1;

                if (length <= 0)
                    return (-1, -1);

                arraySubscriptInnerText = variableDataName.Substring(startPosition, length);
            }

            for (int i = 0; i < VariableCount; i++)
            {
                ref Variable variable = ref Variables.A[i];

                if (variable.Name.Equals(truncatedName, StringComparison.OrdinalIgnoreCase))
                {
                    if (!string.IsNullOrEmpty(arraySubscriptInnerText))
                    {
                        // The subscript is a display name, which the variable itself maps to an
                        // array index.
                        int varIdx = variable.GetArrayIndexBasedOnDisplayIndexName(arraySubscriptInnerText);
                        return (variable.ObjectId, varIdx);
                    }
                    return (variable.ObjectId, 0);
                }
            }
            return (-1, -1);
        }

        public (List<VariableXHandle> Variables, bool IsSubmodelIterator) FindVariablesForEquation(string variableName, List<int> preParsedPos)
        {
            // Unlike FindVariables, this does not truncate the name and registers no connection.
            // The returned flag comes from FindParentModelForEquation and tells whether the path
            // ended in a dimensioned submodel. When the path cannot be resolved, the list is
            // empty.
            List<VariableXHandle> res = new List<VariableXHandle>();
            ModelKernel m = this;
            var ancestor = new List<ModelXHandle>();

            string vName = variableName;
            ancestor.Add(ModelXHandle.Create(m));
            bool isProtoVar = false;

            if (preParsedPos != null)
            {
                (vName, isProtoVar) = FindParentModelForEquation(preParsedPos, vName, ref ancestor);
                if (vName == null)
                {
                    return (res, isProtoVar);
                }
            }

            AddVariableNames(res, ancestor, vName);

            return (res, isProtoVar);

        }

        public List<VariableXHandle> FindVariablesFromAncestors(string variableName, List<int> preParsedPos = null, ModelKernel connectionParentModelKernel = null, IConnection connectionType = null)
        {
            // Follows the same outward owner walk as FindParametersFromAncestors, so
            // connectionParentModelKernel must not be null. It returns the first non-empty
            // FindVariables result.
            var od = connectionParentModelKernel.Owner;
            while (od is ModelKernel mKernel)
            {
                var vRec = mKernel.FindVariables(variableName, preParsedPos, mKernel, connectionType);
                if (vRec.Count > 0)
                {
                    return vRec;
                }
                od = mKernel.Owner;
            }

            return new List<VariableXHandle>();
        }

        public List<VariableXHandle> FindVariables(string variableName, List<int> preParsedPos = null, ModelKernel connectionParentModelKernel = null, IConnection connectionType = null)
        {
            // Uses the same truncation and path walk as FindParameters; AddVariableNames then
            // matches the final segment in each resolved model.
            List<VariableXHandle> res = new List<VariableXHandle>();
            ModelKernel m = this;
            var ancestor = new List<ModelXHandle>();

            string truncatedVarName = variableName.TruncateArrayVariableParameterElementIndexName();

            ancestor.Add(ModelXHandle.Create(m));
            if (preParsedPos != null)
            {
                truncatedVarName = FindParentModel(preParsedPos, truncatedVarName, ref ancestor, connectionParentModelKernel, connectionType);
                if (truncatedVarName == null)
                {
                    return res;
                }
            }

            AddVariableNames(res, ancestor, truncatedVarName);
            return res;
        }

        /// <summary>
        /// This will check if a variable type exist in this Model.
        /// </summary>
        /// <param name="variableType">The search condition.</param>
        /// <returns></returns>
        public bool DoesVariableExist(IVariable variableType)
        {
            // Compares each variable's LmVariableType with == and skips variables that have none.
            for (int i = 0; i < VariableCount; i++)
            {
                ref Variable variable = ref Variables.A[i];
                if (variable.LmVariableType != null && variable.LmVariableType == variableType)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// For each ancestor model, adds a handle to the first variable whose element name from
        /// VariableSvc.GetElementName matches vName, ignoring case. Models with no match add
        /// nothing, so the result can be shorter than ancestors. The variable's index is stored in
        /// the handle as a short.
        /// </summary>
        private static void AddVariableNames(List<VariableXHandle> res, List<ModelXHandle> ancestors, string vName)
        {
            foreach (var k in ancestors)
            {
                ModelKernel m = k.Model;
                for (int v = 0; v < m?.VariableCount; v++)
                {
                    if (VariableSvc.GetElementName(ref m.Variables.A[v], m).Equals(vName, StringComparison.OrdinalIgnoreCase))
                    {
                        res.Add(VariableXHandle.Create(m, (short)v));
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// This function automatically add 'null' portHandle entry to PortHandle
        /// so that the caller can know if the port was found or not.
        /// </summary>
        /// <param name="portName"></param>
        /// <param name="preParsedPos"></param>
        /// <param name="connectionParentModelKernel"></param>
        /// <param name="connectionType"></param>
        /// <returns></returns>
        private List<PortXHandle> GetPortsAndFillNullIfPortIsNotFound(string portName, List<int> preParsedPos, ModelKernel connectionParentModelKernel, IConnection connectionType)
        {
            // A null name returns an empty list before any path is walked.
            var res = new List<PortXHandle>();
            if (portName == null)
                return res;

            ModelKernel m = this;
            var ancestor = new List<ModelXHandle>();
            string truncatedPortName = portName;

            ancestor.Add(ModelXHandle.Create(m));

            if (preParsedPos != null)
            {
                truncatedPortName = FindParentModel(preParsedPos, truncatedPortName,
                    ref ancestor, connectionParentModelKernel, connectionType);
                if (truncatedPortName == null)
                {
                    return res;
                }
            }

            foreach (var k in ancestor)
            {
                bool portExist = false;
                m = k.Model;
                for (int v = 0; v < m?.PortCount; v++)
                {
                    Port prt = m.Ports[v];
                    if (prt != null && PortSvc.GetElementName(prt).Equals(truncatedPortName, StringComparison.OrdinalIgnoreCase))
                    {
                        res.Add(PortXHandle.Create(m, prt));
                        portExist = true;
                        break;
                    }
                }

                // Submodel does not own the Port, but one of its owner does own it
                if (!portExist && !string.IsNullOrEmpty(connectionType.StartIteratorExpression) && !string.IsNullOrEmpty(connectionType.EndIteratorExpression))
                {
                    res.Add(PortXHandle.Create(m));
                }
            }
            return res;
        }

        public List<PortXHandle> FindPorts(string portName, List<int> preParsedPos = null, ModelKernel connectionParentModelKernel = null, IConnection connectionType = null)
        {
            // Works like GetPortsAndFillNullIfPortIsNotFound but adds no placeholder handles:
            // models without a matching port are simply left out.
            List<PortXHandle> res = new List<PortXHandle>();
            ModelKernel m = this;
            var ancestors = new List<ModelXHandle>();
            string truncatedPortName = portName;
            if (portName == null)
                return res;

            ancestors.Add(ModelXHandle.Create(m));
            if (preParsedPos != null)
            {
                truncatedPortName = FindParentModel(preParsedPos, truncatedPortName, ref ancestors, connectionParentModelKernel, connectionType);
                if (truncatedPortName == null)
                {
                    return res;
                }
            }

            foreach (var k in ancestors)
            {
                m = k.Model;
                for (int v = 0; v < m?.PortCount; v++)
                {
                    Port prt = m.Ports[v];
                    if (prt != null && PortSvc.GetElementName(prt).Equals(truncatedPortName, StringComparison.OrdinalIgnoreCase))
                    {
                        res.Add(PortXHandle.Create(m, prt));
                        break;
                    }
                }
            }
            return res;
        }

        public IModelBase FindModelKernel(string flattenName)
        {
            // Resolves a flattened name to one kernel. A null result from NameSplitterIndex means
            // there is no path, so the whole name is searched in this kernel. The walk registers
            // no connection, and the first match across the resolved models is returned, or null
            // if there is none.
            var nameParseIndices = SimObjectNameParser.NameSplitterIndex(flattenName);
            ModelKernel m = this;
            var ancestor = new List<ModelXHandle>();

            string truncatedModelName = flattenName;

            ancestor.Add(ModelXHandle.Create(m));
            if (nameParseIndices != null)
            {
                truncatedModelName = FindParentModel(nameParseIndices, truncatedModelName, ref ancestor);
                if (truncatedModelName == null)
                {
                    return null;
                }
            }

            // With '[', the final segment must equal an element's own name. Otherwise it is
            // compared with the submodel's base name.
            bool isBoundedArr = truncatedModelName.IndexOf('[') > -1;
            foreach (var k in ancestor)
            {
                m = k.Model;
                for (int i = 0; i < m.SubmodelCount; i++)
                {
                    var sm = m.Models[i];
                    if (isBoundedArr)
                    {
                        if (sm.Arr.Element != null)
                        {
                            foreach (var arr in sm.Arr.Element)
                            {
                                if (arr != null && arr.Name.Equals(truncatedModelName, StringComparison.OrdinalIgnoreCase))
                                {
                                    return arr;
                                }
                            }
                        }
                    }
                    else if (SubmodelSvc.GetBaseName(sm).Equals(truncatedModelName, StringComparison.OrdinalIgnoreCase))
                    {
                        // A base-name match returns the submodel's first element, even when its
                        // array holds several.
                        return sm.Arr.Element[0];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Lookup model with the given preParsedPositions, i.e. Tank.[1].Valve
        /// </summary>
        /// <param name="smName">Non truncated model name with array index, i.e. Tank.[1].Valve</param>
        /// <param name="preParsedPos">List of preparsed positions containing indices of all the '.' i.e. [5,11]</param>
        /// <returns></returns>
        public List<ModelXHandle> FindSubmodels(string smName, List<int> preParsedPos = null)
        {
            // Returns one (parent, submodel) handle per resolved model whose submodel base name
            // matches, at most one per model. Unlike FindModelKernel, there is no element-name
            // branch for names with '['.
            List<ModelXHandle> res = new List<ModelXHandle>();
            ModelKernel m = this;
            var ancestor = new List<ModelXHandle>();
            string truncatedSubModelName = smName;

            ancestor.Add(ModelXHandle.Create(m));
            if (preParsedPos != null)
            {
                truncatedSubModelName = FindParentModel(preParsedPos, truncatedSubModelName, ref ancestor);
                if (truncatedSubModelName == null)
                {
                    return res;
                }
            }

            foreach (var k in ancestor)
            {
                m = k.Model;
                for (int i = 0; i < m?.SubmodelCount; i++)
                {
                    var sm = m.Models[i];
                    if (SubmodelSvc.GetBaseName(sm).Equals(truncatedSubModelName, StringComparison.OrdinalIgnoreCase))
                    {
                        res.Add(ModelXHandle.Create(m, sm));
                        break;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Compares connector names ignoring case, while AddConnector replaces a connector only on
        /// an exact-case match.
        /// </summary>
        public List<ConnectorXHandle> FindConnectors(string connectorName, List<int> preParsedPos = null)
        {
            List<ConnectorXHandle> res = new List<ConnectorXHandle>();
            var m = this;
            var ancestor = new List<ModelXHandle>();

            string truncatedConnectorName = connectorName;

            ancestor.Add(ModelXHandle.Create(m));
            if (preParsedPos != null)
            {
                truncatedConnectorName = FindParentModel(preParsedPos, truncatedConnectorName, ref ancestor);
                if (truncatedConnectorName == null)
                {
                    return res;
                }
            }

            foreach (var k in ancestor)
            {
                m = k.Model;
                // Iterates up to ConnectorCount, which AddConnector keeps in step with the list.
                for (int i = 0; i < m?.ConnectorCount; i++)
                {
                    var c = m.Connectors[i];
                    if (c.Name.Equals(truncatedConnectorName, StringComparison.OrdinalIgnoreCase))
                    {
                        res.Add(ConnectorXHandle.Create(m, c));
                        break;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Empties the child collections and zeroes their counts. Variables keeps its storage and
        /// only its Count is reset. Equations, TotalVariableCount and TotalParameterCount are left
        /// unchanged.
        /// </summary>
        public void ClearAllChildren()
        {
            Variables.Count = 0;
            Parameters = new List<IInternalParameterInstance>();
            ParameterCount = 0;
            Models = new List<Submodel>();
            SubmodelCount = 0;
            Ports = new List<Port>();
            PortCount = 0;
            Conditions = new List<IConditionInstance>();
            Connectors = new List<Connector>();
            this.ConnectorCount = 0;
        }

        /// <summary>
        /// Creates one equation per library equation whose condition currently holds, so
        /// InstantiateConditionFromType must have run first. With no source type the list is empty.
        /// </summary>
        public void InstantiateEquationsFromType(Simulation sim)
        {
            if (SourceModelType == null)
            {
                Equations = new List<IEquation>();
                return;
            }

            Equations = new List<IEquation>(SourceModelType.EquationDictionary.Count);
            foreach (ILmEquation equation in SourceModelType.EquationDictionary)
            {
                if (EvaluationCondition(equation.ConditionName, sim))
                {
                    // An equation becomes a TotalizedEquation only when both its SolnEquation and
                    // that equation's TotalizedVariableNames are present; otherwise a plain
                    // Equation is created.
                    Equation eqn = equation.SolnEquation is null || equation.SolnEquation.TotalizedVariableNames is null ? (Equation)new Equation(sim) : new TotalizedEquation(sim);

                    eqn.SetType(equation, this, sim);
                    Equations.Add(eqn);
                }
            }
        }

        /// <summary>
        /// Rebuilds Parameters from the type's ParameterDictionary in dictionary order, and each
        /// instance increments ParameterCount and TotalParameterCount.
        /// </summary>
        public void InstantiateParametersFromType(Simulation sim)
        {
            TotalParameterCount = 0;
            ParameterCount = 0;
            if (SourceModelType == null)
            {
                Parameters = new List<IInternalParameterInstance>();
                return;
            }
            Parameters = new List<IInternalParameterInstance>(SourceModelType.ParameterDictionary.Count);
            foreach (IParameter parameter in SourceModelType.ParameterDictionary)
            {
                InstantiateParameterFromType(sim, parameter);
            }

            // Types are set and parameters registered globally only after every instance has been
            // created, so SetType runs against the full Parameters list.
            SetParameterArrayAndHandle(sim);
        }

        /// <summary>
        /// Registers the connection on the submodel unless the connecting kernel's container is a
        /// flowsheet, then adds every element of the submodel's array. A null element array adds
        /// nothing.
        /// </summary>
        private static void AddAncestors(List<ModelXHandle> ancestor, ModelKernel connectionParentModelKernel, IConnection connectionType, Submodel sm)
        {
            if (connectionParentModelKernel != null && !(connectionParentModelKernel.container is IFlowsheet))
            {
                sm.AddConnectionReferenceToUpdate(connectionParentModelKernel, connectionType);
            }
            if (sm.Arr.Element != null)
            {
                foreach (ModelKernel arrElement in sm.Arr.Element)
                {
                    ancestor.Add(ModelXHandle.Create(arrElement));
                }
            }
        }

        /// <summary>
        /// Sets each parameter's type for this kernel and then adds it to the simulation's globals
        /// container, in list order.
        /// </summary>
        private void SetParameterArrayAndHandle(Simulation sim)
        {
            foreach (IInternalParameterInstance prm in Parameters)
            {
                ((AbstractParameter)prm).SetType(sim, this);
                sim.GlobalsContainer.AddGlobalParameter(prm);
            }
        }

        /// <summary>
        /// Creates the parameter class that matches the library data type. It appends the instance,
        /// or inserts it at index when index is not -1, and increments both parameter counters. An
        /// unknown data type throws ArgumentOutOfRangeException before anything is added. SetType
        /// and global registration are not done here; InstantiateParametersFromType does them for
        /// the whole list.
        /// </summary>
        public IInternalParameterInstance InstantiateParameterFromType(Simulation sim, IParameter parameterType, int index = -1)
        {
            IInternalParameterInstance parameterInstance;
            switch (parameterType.ParameterDataType)
            {
                case LmParameterDataType.RealParameter:
                    parameterInstance = new RealParameter(sim, this, parameterType);
                    break;
                case LmParameterDataType.EnumParameter:
                    parameterInstance = new EnumParameter(sim, this,
                        parameterType);
                    break;
                case LmParameterDataType.FluidTypeParameter:
                    parameterInstance = new FluidTypeParameter(sim, this,
                        parameterType);
                    break;
                case LmParameterDataType.IntegerParameter:
                    parameterInstance = new IntegerParameter(sim, this,
                        parameterType);
                    break;
                case LmParameterDataType.StringParameter:
                    parameterInstance = new NewCode.Parameters.StringParameter(sim, this, parameterType);
                    break;
                case LmParameterDataType.CurveTypeParameter:
                    parameterInstance = new NewCode.Parameters.CurveTypeParameter(sim, this, parameterType);
                    break;
                case LmParameterDataType.ModelTypeParameter:
                    parameterInstance = new NewCode.Parameters.ModelTypeParameter(sim, this, parameterType);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(parameterType.ParameterDataType.ToString(), $"Unexpected Parameter type: {parameterType.ParameterDataType}");
            }

            if (this.Parameters == null)
            {
                // The list is created on first use, sized by the source type's parameter count.
                this.Parameters = new List<IInternalParameterInstance>(SourceModelType.ParameterDictionary.Count);
            }

            if (index == -1)
            {
                this.Parameters.Add(parameterInstance);
            }
            else
            {
                this.Parameters.Insert(index, parameterInstance);
            }
            this.ParameterCount++;
            this.TotalParameterCount++;
            return parameterInstance;
        }

        /// <summary>
        /// Returns the last evaluated value of the named condition. An empty name, or a name that
        /// is not in the type's ConditionDictionary, counts as true, so declarations without a
        /// condition are always included.
        /// </summary>
        public bool EvaluationCondition(string c, ISimulation sim)
        {
            if (string.IsNullOrEmpty(c))
            {
                return true;
            }

            if (!SourceModelType.ConditionDictionary.TryGetSimObject(c, out IAbstractCondition condition))
            {
                return true;
            }
            // The dictionary index is also the index into Conditions, which
            // InstantiateConditionFromType built in the same order.
            int idx = (int)SourceModelType.ConditionDictionary.IndexOf(condition);
            return Conditions[idx].LastEvaluatedValue(this, sim);
        }

        /// <summary>
        /// Uses the same lookup as EvaluationCondition but returns the instance itself, or null for
        /// an empty or unknown name.
        /// </summary>
        public IConditionInstance FindConditionInstance(string conditionName)
        {
            if (string.IsNullOrEmpty(conditionName))
            {
                return null;
            }
            if (SourceModelType.ConditionDictionary.TryGetSimObject(conditionName, out IAbstractCondition condition))
            {
                int idx = (int)SourceModelType.ConditionDictionary.IndexOf(condition);
                return Conditions[idx];
            }
            return null;
        }

        /// <summary>
        /// Instantiates the variables of the library model type: for each name, the first of its
        /// declarations whose condition holds (one without a condition always does).
        /// </summary>
        public void InstantiateVariablesFromType(Simulation sim)
        {
            // The counter and the variable array are reset even when there is no source type.
            TotalVariableCount = 0;
            Variables = new RArray<Variable>(0);
            if (SourceModelType == null)
            {
                return;
            }

            var declarations = ((LmModelBase)SourceModelType).VariableDictionary.GetListEnumerator();
            while (declarations.MoveNext())
            {
                // Each enumerated item is a list of declarations. Only the first whose condition
                // holds is added, and a list in which none holds adds no variable.
                var varType = declarations.Current.FirstOrDefault(v => EvaluationCondition(v.ConditionName, sim));
                if (varType != null)
                {
                    AddVariableToArray(varType, ref Variables, VariableCount, sim);
                }
            }
        }

        /// <summary>
        /// Appends one variable and increments sim.Revision. It does nothing when
        /// IgnoreConditionProcessing is true.
        /// </summary>
        public void AddVariable(Simulation sim, IVariable varType)
        {
            if (this.IgnoreConditionProcessing == true)
            {
                return;
            }
            AddVariableToArray(varType, ref Variables, VariableCount, sim);
            sim.Revision++;
        }

        public long DeleteVariable(Simulation sim, IVariable variableType)
        {
            // result starts at -1 and is filled by RemoveFromVariableArray. sim.Revision is
            // incremented only when that call reports a removal.
            long result = -1;
            int cnt = VariableCount;
            if (RemoveFromVariableArray(sim, this, ref Variables, cnt, variableType, ref result))
            {
                sim.Revision++;
            }
            return result;
        }
    }
}
