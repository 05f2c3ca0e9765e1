/*
 * Builds port-to-port connectors for a connection definition applied to this ModelKernel and keeps
 * them in step with the port elements. ProcessPortConnection resolves the from and to port lists
 * and reads iterator bounds and index expressions from the connection state. It then either walks
 * an iterator range through ProcessPortConnectionInnerWithIterator or pairs element ranges through
 * ProcessPortConnectionInner, falling back to one-sided or port-less connectors when a range is
 * empty. For each side, BuildFromPortHandle and BuildToPortHandle pick, find or add the port
 * element and fetch any connector whose id is stored on it from sim.PrimaryKeyDictionary. Existing
 * connectors are then reused, renamed or removed before CreatePortConnector and
 * PerformAllParametersAndVariablesConnection link the pair, and RemovePortConnection removes links
 * between first elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Resources;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Exceptions;
using System.Linq.Expressions;
using SimCentral.Server.IConfig.NuGet;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Concurrent;
using SimCentral.Server.HistorianProvider.Interfaces;
using MoreLinq;
using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;

namespace NewCode
{
    public partial class ModelKernel : IIntModelBase, IModelBase, IModelInstance, ISimObject, IDataExtension, IGraphicalContainer, IPortInstance, IErrorReport, IErrorState
    {
        /// <summary>
        /// Processes the connection between ports and returns the number of connections made
        /// </summary>
        public int ProcessPortConnection(IConnection c, Simulation sim, string usingModelTypeName = null, Connector portConnector = null, ModelKernel portElementModelKernel = null, int paramIndex = -1, bool toPortFlag = true, string paramIndexName = null)
        {
            int numConnectionsMade = 0;

            List < PortXHandle > toPort = GetPortsAndFillNullIfPortIsNotFound(c.ConnectionTo?.RelativePath, c.ConnectionToSplitPos, this, c);
            List < PortXHandle > fromPort = GetPortsAndFillNullIfPortIsNotFound(c.ConnectionFrom?.RelativePath, c.ConnectionFromSplitPos, this, c);

            // Determine index iterator start and end (what should be the NumberOfElements for each iterator-property
            int startIteratorValue = 0;
            // These four defaults later become the from range (startIteratorValue to
            // endIteratorValue) and the to range (pFromStart to pFromEnd). With no index
            // expressions, each range spans every resolved port.
            int endIteratorValue = fromPort.Count;
            int pFromStart = 0;
            int pFromEnd = toPort.Count;

            IntegerParameter iteratorParameter = null;
            // -1 marks a missing iterator bound; ProcessPortStartEndExpression overwrites each
            // bound only when the connection has the matching start or end expression.
            int pToStart = -1;
            int pToEnd = -1;
            VariableXHandle fromVariableHandle;
            Tuple<System.Linq.Expressions.Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> fromLambdaExp, toLambdaExp;
            fromVariableHandle = ProcessPortStartEndExpression(c, sim, ref iteratorParameter, ref pToStart, ref pToEnd, out fromLambdaExp, out toLambdaExp);
            //if there is an iterator range associated with the connection, process the connection through the iterator
            if (pToStart != -1 && pToEnd != -1)
            {
                // With both bounds present, the iterator path handles the whole connection and its
                // count is returned directly, skipping the range logic and the fallbacks below.
                return ProcessPortConnectionInnerWithIterator(c, sim, portConnector, portElementModelKernel, pToStart, pToEnd, iteratorParameter, fromLambdaExp, fromPort, numConnectionsMade, fromVariableHandle, toLambdaExp, toPort, toPortFlag);
            }
            // Arguments are positional: pToStart and pToEnd feed the lambdas as start and end
            // values. Afterwards startIteratorValue holds the from start (the return value),
            // endIteratorValue the from end, pFromStart the to start and pFromEnd the to end, and
            // ProcessPortConnectionInner and the fallbacks read them with those meanings.
            startIteratorValue = ProcessPortFromToExpression(c, sim, fromLambdaExp, iteratorParameter, pToStart, startIteratorValue, pToEnd, fromPort, toLambdaExp, toPort, ref endIteratorValue, ref pFromStart, ref pFromEnd, paramIndex, paramIndexName);
            // A true result means a side's element could not be resolved. processPortConnection is
            // then the value BuildFromPortHandle left, which that method sets to 0, and it is
            // returned instead of numConnectionsMade.
            if (ProcessPortConnectionInner(c, sim, ref portConnector, portElementModelKernel, startIteratorValue, endIteratorValue, fromPort, fromVariableHandle, pFromStart, pFromEnd, toPort, ref numConnectionsMade, out int processPortConnection, paramIndex, toPortFlag, paramIndexName, usingModelTypeName))
            {
                return processPortConnection;
            }

            string cName;
            //	If nether the from or the to port was an array
            if (endIteratorValue == 0 && pFromEnd == 0)
            {
                // Both ranges empty (for example both port lists empty, or both index expressions
                // gave a start below 1): a connector is still created, with no port elements
                // attached.
                cName = c.Name;
                CreatePortConnector(c, sim, usingModelTypeName, portConnector, null, null, cName);
                numConnectionsMade++;
            }
            //	if to the from port was not an array
            else if (pFromEnd == 0)
            {
                // To range empty: only the from side is attached. A single port uses its element
                // 0; an array port uses its last element, and only when the connection belongs to
                // the simulation's flowsheet type.
                cName = c.Name;
                if (!fromPort[0].Port.IsMultiple)
                {
                    CreatePortConnector(c, sim, usingModelTypeName, portConnector, fromPort[0].Port.Arr.Element[0], null, cName);
                    numConnectionsMade++;
                }
                else if (Equals(c.Owner, sim.Flowsheet.Type))
                {
                    ModelKernel addedElement = fromPort[0].Port.Arr.Element.Last();
                    CreatePortConnector(c, sim, usingModelTypeName, portConnector, addedElement, null, cName);
                    numConnectionsMade++;
                }
            }
            else if (endIteratorValue == 0)
            {
                // From range empty: only the to side is attached. A single port uses element 0; a
                // flowsheet-owned array port gets a fresh element instead of reusing one.
                cName = c.Name;
                if (!toPort[0].Port.IsMultiple)
                {
                    CreatePortConnector(c, sim, usingModelTypeName, portConnector, null, toPort[0].Port.Arr.Element[0], cName);
                    numConnectionsMade++;
                }
                else if (Equals(c.Owner, sim.Flowsheet.Type))
                {
                    // The new element is named after the passed-in connector's stream when there
                    // is one, else after the connection.
                    string streamName = portConnector != null ? portConnector.StreamName : cName;
                    ModelKernel addedElement = PortSvc.AddPortElement(toPort[0].Port, sim, toPort[0].Model, streamName, false);
                    CreatePortConnector(c, sim, usingModelTypeName, portConnector, null, addedElement, cName);
                    numConnectionsMade++;
                }
            }
            // Only the fallback branches above and ProcessPortConnectionInner (through its ref
            // count) change this value.
            return numConnectionsMade;
        }
        /// <summary>
        /// Turns the from and to index expressions into half-open, zero-based element ranges. Each
        /// lambda is evaluated at the start value and its result minus 1 becomes the range start.
        /// If that start is 0 or more, the lambda at the end value becomes the exclusive end,
        /// clamped to the list size. Example: a lambda returning 3 at the start and 9 at the end
        /// with 5 ports gives [2, 5). A start below 0 collapses the range to [0, 0). A side without
        /// a lambda keeps the values passed in.
        /// </summary>
        private int ProcessPortFromToExpression(IConnection c, Simulation sim, Tuple<System.Linq.Expressions.Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> fromLambdaExp, IntegerParameter iteratorParameter, int startIteratorValue, int pFromStart, int endIteratorValue, List<PortXHandle> pFroms, Tuple<System.Linq.Expressions.Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> toLambdaExp, List<PortXHandle> pTos, ref int pFromEnd, ref int pToStart, ref int pToEnd, int paramIndex, string paramIndexName)
        {
            if (fromLambdaExp != null)
            {
                // One dictionary, built from the connection's from-argument list at the start
                // value, serves both the start and the end evaluation.
                ParameterDictionary currentParameterDictionaryForFromExpArguments = CreateParameterDictionaryForPortConnection(sim, this, c.State.FromArgumentList, ref iteratorParameter, startIteratorValue, paramIndex, paramIndexName);
                pFromStart = fromLambdaExp.Item2.Invoke(currentParameterDictionaryForFromExpArguments, startIteratorValue) - 1;
                if (pFromStart >= 0)
                {
                    pFromEnd = fromLambdaExp.Item2.Invoke(currentParameterDictionaryForFromExpArguments, endIteratorValue);
                    if (pFromEnd > pFroms.Count)
                    {
                        pFromEnd = pFroms.Count;
                    }
                }
                else
                {
                    pFromStart = pFromEnd = 0;
                }
            }
            if (toLambdaExp != null)
            {
                // The to side is computed the same way from the to-argument list, independently of
                // the from result.
                ParameterDictionary currentParameterDictionaryForToExpArguments = CreateParameterDictionaryForPortConnection(sim, this, c.State.ToArgumentList, ref iteratorParameter, startIteratorValue, paramIndex, paramIndexName);
                pToStart = toLambdaExp.Item2.Invoke(currentParameterDictionaryForToExpArguments, startIteratorValue) - 1;
                if (pToStart >= 0)
                {
                    pToEnd = toLambdaExp.Item2.Invoke(currentParameterDictionaryForToExpArguments, endIteratorValue);
                    if (pToEnd > pTos.Count)
                    {
                        pToEnd = pTos.Count;
                    }
                }
                else
                {
                    pToStart = pToEnd = 0;
                }
            }
            // Only the from start is returned; the to range and the from end come back through the
            // ref parameters.
            return pFromStart;
        }
        /// <summary>
        /// Evaluates the optional iterator start and end expressions, each with its own argument
        /// dictionary built at iterator value 0, and writes the results to the ref bounds. A
        /// missing expression leaves its bound as passed in (-1 from ProcessPortConnection). Also
        /// returns the from and to index-token lambdas from the connection state and a new, empty
        /// VariableXHandle for the from side.
        /// </summary>
        private VariableXHandle ProcessPortStartEndExpression(IConnection c, Simulation sim, ref IntegerParameter iteratorParameter, ref int startIteratorValue, ref int endIteratorValue, out Tuple<System.Linq.Expressions.Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> fromLambdaExp, out Tuple<System.Linq.Expressions.Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> toLambdaExp)
        {
            var from = c.State.StartIteratorLambdaExpression;
            if (from != null)
            {
                ParameterDictionary currentParameterDictionaryForIterExpArguments = CreateParameterDictionaryForPortConnection(sim, this, c.State.StartArgumentList, ref iteratorParameter, 0);
                startIteratorValue = from.Item2.Invoke(currentParameterDictionaryForIterExpArguments);
            }

            var to = c.State.EndIteratorLambdaExpression;
            if (to != null)
            {
                ParameterDictionary currentParameterDictionaryForIterExpArguments = CreateParameterDictionaryForPortConnection(sim, this, c.State.EndArgumentList, ref iteratorParameter, 0);
                endIteratorValue = to.Item2.Invoke(currentParameterDictionaryForIterExpArguments);
            }
            VariableXHandle fromVariableHandle = new VariableXHandle();

            fromLambdaExp = c.State.ConnectionFromIteratorTokenLambdaExpression;
            toLambdaExp = c.State.ConnectionToIteratorTokenLambdaExpression;
            return fromVariableHandle;
        }
        /// <summary>
        /// Connects every from element in [pFromStart, pFromEnd) with every to element in
        /// [pToStart, pToEnd), reconciling connectors already stored on the elements. For each pair
        /// it either reuses a matching connector or removes the old connection and element, then
        /// links parameters and variables, creates the connector and adds to count. Returns true
        /// with processPortConnection1 set when a side's element cannot be resolved; otherwise
        /// returns false with 0, so the caller goes on to its fallbacks.
        /// </summary>
        private bool ProcessPortConnectionInner(IConnection c, Simulation sim, ref Connector portConnector, ModelKernel portElementModelKernel, int pFromStart, int pFromEnd, List<PortXHandle> pFroms, VariableXHandle fromVariableHandle, int pToStart, int pToEnd, List<PortXHandle> pTos, ref int count, out int processPortConnection1, int paramIndex = -1, bool toPortFlag = true, string paramIndexName = null,string usingModelTypeName=null)
        {
            string cName = c.Name;
            // The stream name defaults to the connection name unless a connector was passed in;
            // the builders below may replace both names per element.
            string streamName = portConnector != null ? portConnector.StreamName : cName;
            VariableXHandle toVariableHandle;
            Connector connector = null;
            // An empty or inverted from range whose end is above 0 (for example [3, 2)), paired
            // with a non-empty to range: the loop below never runs. Only the first to element is
            // resolved, and a connector already recorded on a multiple to element is deleted.
            if (pFromEnd > 0 && pFromStart >= pFromEnd && pToEnd > pToStart)
            {
                toVariableHandle = BuildToPortHandle(sim, pTos, pToStart, ref streamName, ref cName, ref connector, c, portElementModelKernel, paramIndex, paramIndexName, toPortFlag, fromVariableHandle.model);
                if (connector != null && toVariableHandle.model!=null && toVariableHandle.model.IsMultiple)
                    DeleteConnector(sim, connector);
            }
            // The index is bounded by the list size as well as by the range end.
            for (int i = pFromStart; i < pFromEnd && i < pFroms.Count; i++)
            {
                int processPortConnection;
                // connector comes back as the one recorded on the chosen from element, if any. It
                // is then passed into BuildToPortHandle, which looks up the to element's connector
                // only when this is null.
                BuildFromPortHandle(c, sim, portElementModelKernel, pFroms, i, ref cName, ref streamName, ref fromVariableHandle, out processPortConnection, out connector, paramIndex, toPortFlag, paramIndexName);
                // Mirror of the check above: an empty or inverted to range with an end above 0
                // gives no pairs for this from element, so a connector on a multiple from element
                // is deleted.
                if (pToEnd > 0 && pToStart >= pToEnd && connector != null && fromVariableHandle.model!=null && fromVariableHandle.model.IsMultiple)
                    DeleteConnector(sim, connector);
                for (int j = pToStart; j < pToEnd; j++)
                {
                    toVariableHandle = BuildToPortHandle(sim, pTos, j, ref streamName, ref cName, ref connector, c, portElementModelKernel, paramIndex, paramIndexName, toPortFlag, fromVariableHandle.model);
                    // A null model means a builder registered the port for later update, found no
                    // element, or found the same element on both sides. Processing stops here, and
                    // pairs already created stay.
                    if (toVariableHandle.model == null || fromVariableHandle.model == null)
                    {
                        processPortConnection1 = processPortConnection;
                        return true;
                    }
                    // For an array from element, the stream name is stored in the array's index
                    // info at the element's index and references to it are updated before any
                    // connector bookkeeping.
                    if (fromVariableHandle.model.IsMultiple)
                    {
                        var arrayPort = (Port)fromVariableHandle.model.container;
                        arrayPort.Arr.IndexInfo.E3[fromVariableHandle.model.Index] = streamName;
                        arrayPort.UpdateReferenceForStreamName(sim, fromVariableHandle.model.Index, streamName);
                    }
                    if (connector != null)
                    {
                        // A connector with this connection's current name belongs to this
                        // connection and is checked for reuse. A different name means it belongs
                        // elsewhere, and only its port connection is removed (else branch).
                        if (connector.StreamName == cName)
                        {
                            //Check if there is connection remove
                            if (connector.FromPortModel != null)
                            {
                                // Identical pair: the connector is kept as it is; parameters and
                                // variables are linked again, and no new connector is created or
                                // counted.
                                if (fromVariableHandle.model == connector.FromPortModel && connector.ToPortModel == toVariableHandle.model)
                                {
                                    PerformAllParametersAndVariablesConnection(sim, fromVariableHandle, toVariableHandle, ref count);
                                    continue;
                                }
                                else
                                {
                                    // The connector points at a different pair, so its port
                                    // connection is removed first.
                                    RemovePortConnectionInner(sim, (ModelKernel)connector.FromPortModel, (ModelKernel)connector.ToPortModel);
                                    // If the old from element was an array element other than the
                                    // current one, that element is removed from its port. The
                                    // current port size is read before the removal, dimension
                                    // references are refreshed, and the connection count is raised
                                    // only while it is below that earlier size.
                                    if (fromVariableHandle.model != connector.FromPortModel && ((ModelKernel)connector.FromPortModel).IsMultiple)
                                    {
                                        int actualPortSize = fromVariableHandle.model.container.ArraySize();
                                        PortSvc.RemovePortElement((Port)((ModelKernel)connector.FromPortModel).container, sim, ((ModelKernel)connector.FromPortModel).Index);
                                        if (fromVariableHandle.model != null && fromVariableHandle.model.IsMultiple)
                                        {
                                            ((Port)fromVariableHandle.model.container).UpdateReferenceForDimension(sim, (ModelKernel)fromVariableHandle.model.Owner);
                                        }
                                        if (fromVariableHandle.model!=null && fromVariableHandle.model.ConnectionCount < actualPortSize)
                                        {
                                            ((Port)fromVariableHandle.model.container).IncrementConnectionCount(sim, fromVariableHandle.model.Name);
                                        }
                                    }
                                    // A connector whose from element is single is kept as
                                    // portConnector, so CreatePortConnector below can reuse it.
                                    if (!((ModelKernel)connector.FromPortModel).IsMultiple)
                                    {
                                        portConnector=connector;
                                    }
                                }
                            }
                            // If the old to element was a different array element, it is removed
                            // with its connection. An element is then added to the current to
                            // element's port with the current stream name, and that port's
                            // connection count is raised.
                            if (connector.ToPortModel != toVariableHandle.model && connector.ToPortModel!=null && ((ModelKernel)connector.ToPortModel).IsMultiple)
                            {
                                PortSvc.RemovePortElement((Port)((ModelKernel)connector.ToPortModel).container, sim, ((ModelKernel)connector.ToPortModel).Index);
                                RemovePortConnectionInner(sim, (ModelKernel)connector.FromPortModel, (ModelKernel)connector.ToPortModel);
                                if (toVariableHandle.model!=null) {
                                    PortSvc.AddPortElement((Port)toVariableHandle.model.container, sim, toVariableHandle.model, streamName, false);
                                    ((Port)toVariableHandle.model.container).IncrementConnectionCount(sim, toVariableHandle.model.Name);
                                }
                            }
                            // Same reuse rule for a single to element.
                            if(connector.ToPortModel != null && !((ModelKernel)connector.ToPortModel).IsMultiple){
                                portConnector=connector;
                            }
                        }
                        else
                        {
                            RemovePortConnectionInner(sim, (ModelKernel)connector.FromPortModel, (ModelKernel)connector.ToPortModel);
                        }
                    }
                    // Parameters and variables are linked here only when portConnector is null or
                    // not a ConnectorModel and no model type name was supplied; otherwise only the
                    // connector is created.
                    if (portConnector as ConnectorModel==null && usingModelTypeName==null)
                    {
                        PerformAllParametersAndVariablesConnection(sim, fromVariableHandle, toVariableHandle, ref count);
                    }
                    // Every pair reaching this point creates or updates a connector named cName
                    // and adds one to count.
                    CreatePortConnector(c, sim, usingModelTypeName, portConnector, fromVariableHandle.model, toVariableHandle.model, cName);
                    count++;
                }
            }
            // The loops finished without a stop, so no early result is reported and
            // ProcessPortConnection runs its fallbacks.
            processPortConnection1 = 0;
            return false;
        }
        /// <summary>
        /// Walks the iterator from startIteratorValue to endIteratorValue inclusive (one-based on
        /// entry), evaluating the from and to index lambdas at each step to pick one element pair.
        /// Each pair gets a connector named c.Name[n], where n is the one-based step. A connector
        /// that already links that pair is kept and renamed; others have their connection removed.
        /// Connectors named after this connection that no step reused are deleted at the end.
        /// Returns count, or the builder's result when an element cannot be resolved.
        /// </summary>
        private int ProcessPortConnectionInnerWithIterator(IConnection c, Simulation sim, Connector portConnector, ModelKernel portElementModelKernel, int startIteratorValue, int endIteratorValue, IntegerParameter iteratorParameter, Tuple<System.Linq.Expressions.Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> fromLambdaExp, List<PortXHandle> pFroms, int count, VariableXHandle fromVariableHandle, Tuple<System.Linq.Expressions.Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> toLambdaExp, List<PortXHandle> pTos, bool toPortFlag)
        {
            VariableXHandle toVariableHandle;
            //this loop set port names to every element based on ITERATOR start end range. 
            //first toName is set to the name of the port and then in iterator loop we set every port name as unique
            string toName = c.Name;
            string streamName = c.Name;
            // The bounds become zero-based and inclusive: bounds 1 and 3 give iterator values 0, 1
            // and 2.
            startIteratorValue--;
            endIteratorValue--;
            // Both dictionaries are built once; per step only the iterator parameter's element and
            // the iterator argument passed to each lambda change.
            ParameterDictionary currentParameterDictionaryForFromExpArguments = CreateParameterDictionaryForPortConnection(sim, this, c.State.FromArgumentList, ref iteratorParameter, startIteratorValue);
            ParameterDictionary currentParameterDictionaryForToExpArguments = CreateParameterDictionaryForPortConnection(sim, this, c.State.ToArgumentList, ref iteratorParameter, startIteratorValue);

            //connectors already created for this connection; those not used again in the loop are deleted afterwards
            string matchString = c.Name + "[";
            // Snapshot of connectors whose name starts with c.Name followed by '['
            // (case-insensitive), such as S1[1] and S1[2] for connection S1. Entries reused below
            // are taken out and the rest are deleted after the loop. The snapshot is null when
            // there is no Connectors collection.
            HashSet<Connector> existingConnectors = Connectors == null ? null : new HashSet<Connector>(Connectors.Where(conn => conn.Name.StartsWith(matchString, StringComparison.OrdinalIgnoreCase)));

            for (int iterator = startIteratorValue; iterator <= endIteratorValue; iterator++)
            {
                //The iteratorParameter is used to provide the iteratorToken parameter as a ParameterXHandle parameter
                iteratorParameter.Arr.Element[0].Item1 = iterator;
                // Without a lambda the index stays 0, so that side uses its first port on every
                // step.
                int fromNumber = 0;
                if (fromLambdaExp != null)
                {
                    fromNumber = fromLambdaExp.Item2.Invoke(currentParameterDictionaryForFromExpArguments, iterator);// evaluate iteratorProperties.index from expression (eval(exists((if(:x=5)1), 1)))
                }
                int toNumber = 0;
                if (toLambdaExp != null)
                {
                    toNumber = toLambdaExp.Item2.Invoke(currentParameterDictionaryForToExpArguments, iterator);
                }
                // An index past either list ends the whole walk; returning here skips the
                // stale-connector deletion after the loop.
                if (fromNumber >= pFroms.Count || toNumber >= pTos.Count)//is fromNumber exceed the from range
                    return count;   //we reach the range and finish this

                // A step where either resolved port is null is skipped without creating a
                // connector.
                if (pFroms[fromNumber].Port != null && pTos[toNumber].Port != null)
                {
                   //the from port is either an array that we continue the iteration, if not then we connect and do not iterate this port
                    if (!IsFromPortSingle(c))
                    {
                        //the name of the reference port
                        streamName = c.Name + "[" + Enumerable.Range(1 + iterator, 1).First() + "]";
                    }
                    // For an array from port, the stream name set just above is
                    // c.Name[iterator+1], for example S1[1] at iterator 0; a single from port
                    // keeps the previous name. A true result from BuildFromPortHandle (no element,
                    // or the same element on both sides) ends the walk.
                    if (BuildFromPortHandle(c, sim, portElementModelKernel, pFroms, fromNumber, ref toName, ref streamName, ref fromVariableHandle, out int processPortConnection, out Connector connector, -1, toPortFlag))
                    {
                        return processPortConnection;
                    }
                    //in the to expression the iteratorToken is used to select the specific port element index, and same as from expression if not an array we connect and do not go over the iterator loop
                    //if from is array and to side is not isn't , just continue with port 0
                    if (!IsToPortSingle(c))
                    {
                        // The to side gets the same per-step name when its port is an array,
                        // overriding whatever BuildFromPortHandle set, such as the from element's
                        // component name.
                        streamName = c.Name + "[" + Enumerable.Range(1 + iterator, 1).First() + "]";
                    }
                    // The from side's connector is passed in, and it is looked up on the to
                    // element only when null; -1 and null turn off index selection.
                    toVariableHandle = BuildToPortHandle(sim, pTos, toNumber, ref streamName, ref toName, ref connector, c, portElementModelKernel, -1, null, toPortFlag, fromVariableHandle.model);
                    if (toVariableHandle.model == null)
                    {
                        return processPortConnection;
                    }
                    // toName is reset each step to the one-based connector name, discarding any
                    // change the builders made through the ref.
                    toName = c.Name + "[" + Enumerable.Range(1 + iterator, 1).First() + "]";
                    if (connector != null)
                    {
                        // The connector already links exactly this pair: keep it, drop it from the
                        // stale set, give it this step's name, and move on without relinking or
                        // counting.
                        if (connector.FromPortModel != null && fromVariableHandle.model == connector.FromPortModel && connector.ToPortModel == toVariableHandle.model)
                        {
                            existingConnectors?.Remove(connector);
                            connector.Name = toName;
                            continue;
                        }
                        else
                        {
                            // Otherwise its port connection is removed. It is reused only if it
                            // already carries this step's name; otherwise portConnector keeps its
                            // previous value.
                            RemovePortConnectionInner(sim, (ModelKernel)connector.FromPortModel, (ModelKernel)connector.ToPortModel);
                            if (connector.Name == toName)
                                portConnector = connector;
                        }
                    }
                   
                    // Unlike the non-iterator path, parameters and variables are linked after the
                    // connector is created. count changes only through the ref argument of that
                    // call.
                    CreatePortConnector(c, sim, null, portConnector, fromVariableHandle.model, toVariableHandle.model, toName);
                    PerformAllParametersAndVariablesConnection(sim, fromVariableHandle, toVariableHandle, ref count);
                    // The reused connector, if any, is excluded from the stale-connector deletion.
                    existingConnectors?.Remove(portConnector);
                }
            }
            // Remaining entries were not matched by any step and are deleted.
            if (existingConnectors != null)
            {
                foreach (Connector staleConnector in existingConnectors)
                {
                    DeleteConnector(sim, staleConnector);
                }
            }
            return count;
        }

        /// <summary>
        /// A relative path without a '.' names the port directly on this model rather than through
        /// a member path; the endpoint must be non-null.
        /// </summary>
        private static bool IsBoundaryToPort(IConnection connection)
        {
            return !connection.ConnectionTo.RelativePath.Contains('.');
        }

        private static bool IsBoundaryFromPort(IConnection connection)
        {
            return !connection.ConnectionFrom.RelativePath.Contains('.');
        }
        
        /// <summary>
        /// Casts the endpoint's SimObject to IPortType; true when its IsMultiple is false.
        /// </summary>
        private static bool IsFromPortSingle(IConnection connection)
        {
            return !((IPortType)connection.ConnectionFrom.SimObject).IsMultiple;
        }

        private static bool IsToPortSingle(IConnection connection)
        {
            return !((IPortType)connection.ConnectionTo.SimObject).IsMultiple;
        }

     
        /// <summary>
        /// Chooses the to element at pTos[j] and returns it in a handle. It also supplies the
        /// connector recorded on that element and, for directly referenced array ports, the
        /// element's bracketed connection name. A handle with a null model tells the caller to
        /// stop: this happens when the port is only registered for later update, or when the found
        /// element equals portElementModelKernel. sName and cName are rewritten when an element is
        /// picked by paramIndex or paramIndexName.
        /// </summary>
        private VariableXHandle BuildToPortHandle(Simulation sim, List < PortXHandle > pTos, int j, ref string sName, ref string cName, ref Connector connector, IConnection c, ModelKernel portElementModelKernel, int paramIndex, string paramIndexName, bool toPortFlag, ModelKernel fromVariableModelKernel)
        {
            VariableXHandle relevantVariableHandle = new VariableXHandle();
            PortXHandle portHandle = pTos[j];
            
            ModelKernel relevantParameterInstance;
            // Single ports always use element 0 and skip all selection rules.
            if (PortSvc.IsSinglePort(portHandle.Port))
            {
                relevantParameterInstance = portHandle.Port.Arr.Element[0];
                relevantVariableHandle.model = relevantParameterInstance;
            }
            else
            {
                if(portElementModelKernel!=null)
                {
                    // With toPortFlag set, the supplied element is itself the to element;
                    // otherwise it is matched by sName among this port's elements, and a new
                    // element is added when none matches.
                    if (toPortFlag)
                    {
                        relevantParameterInstance = portElementModelKernel;

                    }
                    else
                    {
                        //A to port is being process which already has an element
                        //We need to therefore search if this to port matches any element
                        var index = ArraySupportSvc<ModelKernel>.GetArrayIndexBasedOnDisplayIndexName(ref portHandle.Port.Arr, sName);
                        if (index == -1)
                        {
                            //Add new port since no element was matched
                            relevantParameterInstance = PortSvc.AddPortElement(portHandle.Port, sim, portHandle.Model, sName, false);
                        } else
                        {
                            relevantParameterInstance = portHandle.Port.Arr.Element[index];

                            // We are trying to connect same port element. It will create quasi loop. 
                            if (portElementModelKernel == relevantParameterInstance)
                            {
                                // The same element on both sides returns a null-model handle, so
                                // no self-connection is made.
                                return relevantVariableHandle;
                            }
                        }
                        
                    }
                }
                else if (c.ConnectionToType==null || (!c.ConnectionError && !IsBoundaryToPort(c) && (IsFromPortSingle(c) || !IsBoundaryFromPort(c)) || ((fromVariableModelKernel!=null) && IsBoundaryFromPort(c) && !IsFromPortSingle(c))))
                {
                    //->only if the to port is not array port ( and the from port is array if it is just add elements)
                    relevantParameterInstance = PortSvc.AddPortElement(portHandle.Port, sim, portHandle.Model, sName, false);
                }  else if (paramIndex != -1 || paramIndexName != null ) {
                    // This branch runs only when the add-element condition above fails. That
                    // condition adds an element when there is no connection-to type; or when there
                    // is no connection error, the to path has a '.', and the from port is single
                    // or its path has a '.'; or when a from element exists and the from side is a
                    // directly referenced array port. A paramIndex within the element array picks
                    // that element, and both names follow its component name: for component name
                    // A, cName becomes S1[A].
                    if(portHandle.Port.Arr.Element != null && paramIndex != -1 && paramIndex < portHandle.Port.Arr.Element.Length) {
                        relevantParameterInstance = portHandle.Port.Arr.Element[paramIndex];
                        //Therefore also update sName and cName
                        sName = ArraySupportSvc<ModelKernel>.GetElementComponentNameOfArrSupp(portHandle.Port.Arr, relevantParameterInstance.Index, false);
                        cName = c.Name + "[" + sName + "]";
                    } else if(portHandle.Port.Arr.Element != null && paramIndexName != null) {
                        // By name: a matching element is used and both names follow
                        // paramIndexName; no match adds a new element named sName.
                        paramIndex = ArraySupportSvc<ModelKernel>.GetArrayIndexBasedOnDisplayIndexName(ref portHandle.Port.Arr,paramIndexName);
                        if(paramIndex != -1){
                            relevantParameterInstance = portHandle.Port.Arr.Element[paramIndex];
                            sName = paramIndexName;
                            //Therefore also update sName and cName
                            cName = c.Name + "[" + sName + "]";
                        } else {
                            relevantParameterInstance = PortSvc.AddPortElement(portHandle.Port, sim, portHandle.Model, sName, false);
                        }
                    } else {
                        // Elements are null, or the index is out of range and no name was given,
                        // so a new element is added.
                        relevantParameterInstance = PortSvc.AddPortElement(portHandle.Port, sim, portHandle.Model, sName, false);
                    }
                } else {
                    // No rule applied: the port records this connection for a later update, and a
                    // null-model handle is returned.
                    portHandle.Port.AddConnectionReferenceToUpdate(this, c);
                    return relevantVariableHandle;
                }
                relevantVariableHandle.model = relevantParameterInstance;
            }

            if (connector == null)
            {
                // With no connector carried in, the to element's own connector id is used:
                // WallPortConnectorId for an Output port, ConnectorId otherwise.
                // BuildFromPortHandle uses the reverse mapping, and -1 means none.
                var value = portHandle.Port.Direction==DirectionType.Output? relevantVariableHandle.model.WallPortConnectorId : relevantVariableHandle.model.ConnectorId;
                if (value != -1 && sim.PrimaryKeyDictionary.TryGetValueFromHandle(value, out ISimObject valueSc))
                    connector = (Connector)valueSc;
            }

            //we need to set the cName to the port Element if the to was an array
            if (relevantParameterInstance.IsMultiple && IsBoundaryToPort(c))
            {
                //since each element has the displayIndex this method will use the array information to find the displayIndex of the element in case of both from and to are arrays
                var portElementComponentName = ArraySupportSvc<ModelKernel>.GetElementComponentNameOfArrSupp(portHandle.Port.Arr, relevantParameterInstance.Index, false);
                // For an array element of a directly referenced to port, the connection name
                // becomes c.Name[component name], for example S1[A].
                cName = c.Name + "[" + portElementComponentName + "]";
            }
            return relevantVariableHandle;
        }
        /// <summary>
        /// Chooses the from element at pFroms[i] and stores it in fromVariableHandle.model. It
        /// returns the connector recorded on that element and updates streamName, plus cName for
        /// directly referenced array ports outside the flowsheet type. Returns true to stop the
        /// caller when the found element equals portElementModelKernel, or when the port is only
        /// registered for update and has no element. processPortConnection is set to 0 and not
        /// changed afterwards.
        /// </summary>
        private bool BuildFromPortHandle(IConnection c, Simulation sim, ModelKernel portElementModelKernel, List < PortXHandle > pFroms, int i, ref string cName, ref string streamName, ref VariableXHandle fromVariableHandle, out int processPortConnection, out Connector portConnector, int paramIndex = -1, bool toPortFlag = true, string paramIndexName =null)
        {
            ModelKernel relevantParameterInstance;
            PortXHandle portHandle = pFroms[i];
            processPortConnection = 0;
            portConnector = null;
            // Single ports use element 0.
            if (PortSvc.IsSinglePort(portHandle.Port))
            {
                relevantParameterInstance = portHandle.Port.Arr.Element[0];
                fromVariableHandle.model = relevantParameterInstance;
            }
            else
            {
                if(portElementModelKernel!=null)
                {
                    // The flag is the reverse of BuildToPortHandle. Without toPortFlag the
                    // supplied element is the from element; with it, that element's component name
                    // in its own port is looked up in this from port.
                    if(!toPortFlag)
                    {
                        relevantParameterInstance =  portElementModelKernel;
                    } else {
                        streamName = ArraySupportSvc<ModelKernel>.GetElementComponentNameOfArrSupp(((Port)portElementModelKernel.container).Arr, portElementModelKernel.Index, false);
                        //A to port is being process which already has an element
                        //We need to therefore search if this to port matches any element
                        var index = ArraySupportSvc<ModelKernel>.GetArrayIndexBasedOnDisplayIndexName(ref portHandle.Port.Arr, streamName);
                        // No element with that name, so a new one is added. The from side passes
                        // true to AddPortElement where the to side passes false.
                        if (index == -1)
                        {
                            //Add new port since no element was matched
                            relevantParameterInstance = PortSvc.AddPortElement(portHandle.Port, sim, portHandle.Model, streamName, true);
                        }
                        else
                        {
                            //Match element was found
                            relevantParameterInstance = portHandle.Port.Arr.Element[index];

                            // We are trying to connect same port element. It will create quasi loop. 
                            if (portElementModelKernel == relevantParameterInstance)
                            {
                                // The same element on both sides: stop without connecting.
                                return true;
                            }
                        }
                        
                    }
                }
                else if (c.ConnectionFromType==null || (!c.ConnectionError && !IsBoundaryFromPort(c) && (IsToPortSingle(c) || !IsBoundaryToPort(c))))
                {
                    // An element is added when there is no connection-from type, or when there is
                    // no connection error, the from path has a '.', and the to port is single or
                    // the to path has a '.'.
                    relevantParameterInstance = PortSvc.AddPortElement(portHandle.Port, sim, portHandle.Model, streamName, true);
                }  else if (paramIndex != -1 || paramIndexName != null) {
                    // Unlike the to side, paramIndex is honoured only if the port's
                    // ConnectionSources include this connection, and names are not rewritten here.
                    if(portHandle.Port.Arr.Element != null && paramIndex != -1 && paramIndex < portHandle.Port.Arr.Element.Length && portHandle.Port.ConnectionSources!=null && portHandle.Port.ConnectionSources.Any(cs=> cs.connectionType==c)) {
                        relevantParameterInstance = portHandle.Port.Arr.Element[paramIndex];
                    } else if(portHandle.Port.Arr.Element != null && paramIndexName != null) {
                        paramIndex = ArraySupportSvc<ModelKernel>.GetArrayIndexBasedOnDisplayIndexName(ref portHandle.Port.Arr,paramIndexName);
                        if(paramIndex != -1){
                            relevantParameterInstance = portHandle.Port.Arr.Element[paramIndex];
                        } else {
                            relevantParameterInstance = PortSvc.AddPortElement(portHandle.Port, sim, portHandle.Model, streamName, true);
                        }
                    } else {
                        relevantParameterInstance = PortSvc.AddPortElement(portHandle.Port, sim, portHandle.Model, streamName, true);
                    }
                } else {
                    // No rule applied: the connection is registered for a later update and the
                    // first existing element is used; with no element, the caller is told to stop.
                    portHandle.Port.AddConnectionReferenceToUpdate(this, c);
                    relevantParameterInstance = portHandle.Port.Arr.Element?.FirstOrDefault();
                    if(relevantParameterInstance == null)
                        return true;
                }
                fromVariableHandle.model = relevantParameterInstance;
            }
            // Input ports read WallPortConnectorId, others ConnectorId; -1 means no connector is
            // recorded on the element.
            var value=portHandle.Port.Direction==DirectionType.Input?fromVariableHandle.model.WallPortConnectorId : fromVariableHandle.model.ConnectorId;
            if (value != -1 && sim.PrimaryKeyDictionary.TryGetValueFromHandle(value, out ISimObject valueSc))
            {

                portConnector = (Connector)valueSc;
                // A found connector's stream name replaces streamName, but an array element's
                // component name overrides it just below.
                streamName = portConnector.StreamName;
            }

            //we need to set the cName to the port Element if the from was an array
            if (relevantParameterInstance.IsMultiple)
            {
                streamName = ArraySupportSvc<ModelKernel>.GetElementComponentNameOfArrSupp(portHandle.Port.Arr, relevantParameterInstance.Index, false);

                // Only directly referenced from ports outside the flowsheet type rename the
                // connection, for example to S1[A].
                if(IsBoundaryFromPort(c) && !Equals(c.Owner, sim.Flowsheet.Type))
                    cName = c.Name + "[" + streamName+ "]";
            }
            return false;
        }

        /// <summary>
        /// Removes the port connection between the first element of every resolved from port and
        /// the first element of every resolved to port. From ports without an element array are
        /// skipped, and other elements of array ports are not visited.
        /// </summary>
        public void RemovePortConnection(IConnection c, Simulation simulation)
        {
            List<PortXHandle> toPorts = FindPorts(c.ConnectionTo?.RelativePath, c.ConnectionToSplitPos, this, c);

            foreach (var fromPort in FindPorts(c.ConnectionFrom?.RelativePath, c.ConnectionFromSplitPos, this, c))
            {
                if (fromPort.Port.Arr.Element != null)
                {
                    ModelKernel fromElementFrom = fromPort.Port.Arr.Element[0];
                    foreach (var portX in toPorts)
                    {
                        ModelKernel fromElementTo = portX.Port.Arr.Element[0];
                        RemovePortConnectionInner(simulation, fromElementFrom, fromElementTo);
                    }
                }
            }
        }
    }
}
