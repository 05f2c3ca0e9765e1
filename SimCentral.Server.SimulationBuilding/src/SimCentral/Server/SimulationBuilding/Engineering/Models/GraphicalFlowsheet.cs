/*
 * Represents a child flowsheet as a canvas-type graphical object drawn on its owning flowsheet. It
 * exposes its graphical double and string properties and keeps its own data-extension store, to
 * which the extension dictionaries and the add and get extension methods delegate. The static
 * factory names a new instance, registers it in the owner's graphical-object dictionary and
 * positions it, rejecting names already in use. Deleting its children matches the
 * "OwnerFlowsheetId" string against this object's id. It removes the matched submodels, graphical
 * objects and connectors first, then the flowsheet's own graphical objects that carry the same
 * owner id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using NewCode;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine;
using base_SimObject_Types = SimCentral.Server.Shared.SimObject.ItemTypes;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// Class to represent a GraphicalFlowsheet
    /// </summary>
    [DebuggerDisplay("{Name} GraphicalFlowsheet")]
    public class GraphicalFlowsheet : GraphicalObject, IGraphicalFlowsheet
    {
        /// <summary>
        /// Created per instance and never replaced, so extensions added through one graphical
        /// flowsheet are visible only from that instance.
        /// </summary>
        private readonly IDataExtension graphicalFlowSheetDataExtension = new DataExtension();

        /// <inheritdoc />
        public IReadOnlyDictionary<Type, object> DataExtensions => this.graphicalFlowSheetDataExtension.DataExtensions;

        /// <inheritdoc />
        public IReadOnlyDictionary<string, object> NamedDataExtensions => this.graphicalFlowSheetDataExtension.NamedDataExtensions;

        // Methods and Functions
        /// <summary>
        /// Creates the graphical flowsheet
        /// </summary>
        /// <param name="owner">the IFlowsheet</param>
        /// <param name="name">the object's name</param>
        public GraphicalFlowsheet(IFlowsheet owner, string name)
            : base(owner, name, base_SimObject_Types.CanvasGraphicalObject)
        {
        }

        /// <inheritdoc />
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // The copy is built only from the parent and the new name; a parent that is not an
            // IFlowsheet makes the cast throw InvalidCastException.
            return new GraphicalFlowsheet((IFlowsheet)parent, newName);
        }

        /// <summary>
        /// Gets the graphical doubles
        /// </summary>
        /// <returns>the doubles dictionary</returns>
        public Dictionary<string, double> GetGraphicalDoubles()
        {
            return this.DoublesDictionary;
        }

        /// <summary>
        /// Sets the graphical style color label
        /// </summary>
        /// <param name="stringProperties">the dictionary containing the strings for color</param>
        public void SetGraphicalStyleColorLabel(Dictionary<string, string> stringProperties)
        {
            // When the object has no string dictionary, nothing is written and the supplied
            // properties are ignored; otherwise stringProperties must be non-null to be
            // enumerated.
            if (this.StringsDictionary != null)
            {
                foreach (var kVPair in stringProperties)
                {
                    this.SetSValue(kVPair.Key, kVPair.Value);
                }
            }
        }

        /// <summary>
        /// Gets the Graphical Strings
        /// </summary>
        /// <returns> the string dictionary</returns>
        public Dictionary<string, string> GetGraphicalStrings()
        {
            return this.StringsDictionary;
        }

        /// <summary>
        /// Deletes all children of the supplied flowsheet
        /// </summary>
        /// <param name="flowsheet">Flowsheet containing children</param>
        public void DeleteFlowsheetChildren(IFlowsheet flowsheet)
        {
            // Delete all child objects before the flowsheet
            var childrenToDelete = new List<SimObjectData>();

            // Casting to the concrete Flowsheet reaches its model, so a flowsheet of any other
            // implementation throws here.
            var subModels = ((NewCode.Flowsheet)flowsheet).Model.Models;
            if (subModels != null)
            {
                foreach (var submodel in subModels)
                {
                    // Ownership is tested by comparing the invariant-culture text of this object's
                    // id with each graphical object's "OwnerFlowsheetId" string, and objects named
                    // "Icons" are left out. The query is lazy, so Count and First enumerate it
                    // again.
                    var graphicalObjectsOfFlowsheet = submodel.GraphicalObjects
                        .Where(go => !go.Name.Equals("Icons", StringComparison.OrdinalIgnoreCase)
                            && go.StringsDictionary.TryGetValue("OwnerFlowsheetId", out var ownerFlowsheetId)
                            && ownerFlowsheetId == this.ObjectId.ToString(CultureInfo.InvariantCulture));

                    // A submodel whose only owned graphical object is "ParentCanvas" is deleted
                    // whole. For example, owned objects "Icons" and "ParentCanvas" leave one match
                    // after the filter, so the submodel itself is listed.
                    if (graphicalObjectsOfFlowsheet.Count() == 1 && graphicalObjectsOfFlowsheet.First().Name.Equals("ParentCanvas", StringComparison.OrdinalIgnoreCase))
                    {
                        childrenToDelete.Add(new SimObjectData(submodel.ObjectId, submodel.Name, submodel.Revision));
                    }
                    else
                    {
                        // Otherwise each owned graphical object is listed under the submodel's id
                        // with its own name and revision. A submodel with no owned objects adds
                        // nothing.
                        childrenToDelete.AddRange(graphicalObjectsOfFlowsheet.Select(graphicalObject => new SimObjectData(submodel.ObjectId, graphicalObject.Name, graphicalObject.Revision)));
                    }
                }
            }

            var connectors = ((NewCode.Flowsheet)flowsheet).Model.Connectors;
            if (connectors != null)
            {
                // A connector is matched by the "OwnerFlowsheetId" on the first canvas object of
                // its graphical container.
                childrenToDelete.AddRange(connectors.Where(connector => connector.GraphicalContainer.FirstCanvasGraphicalObject().StringsDictionary.TryGetValue("OwnerFlowsheetId", out var connectorFlowsheetId) && connectorFlowsheetId == this.ObjectId.ToString(CultureInfo.InvariantCulture))
                                               .Select(connector => new SimObjectData(connector.ObjectId, connector.Name, connector.Revision)));
            }

            // Delete all the models first
            flowsheet.DeleteModelInstance(childrenToDelete);

            // Now delete the graphical objects on the flowshett
            var graphicalObjectsOnFlowsheet = new List<long>();
            // This comparison ignores case, while the submodel and connector matches above compare
            // exactly.
            var flowsheetGraphicalObjects = ((NewCode.Flowsheet)flowsheet).GraphicalObjects.Where(
                t => this.ObjectId.ToString(CultureInfo.InvariantCulture).Equals(
                    t.GetSValue("OwnerFlowsheetId"),
                    StringComparison.OrdinalIgnoreCase));

            foreach (var graphicalObject in flowsheetGraphicalObjects)
            {
                graphicalObjectsOnFlowsheet.Add(graphicalObject.ObjectId);
            }

            flowsheet.DeleteObjects(graphicalObjectsOnFlowsheet);
        }

        /// <summary>
        /// Add the flowsheet graphics
        /// </summary>
        /// <param name="name">the name</param>
        /// <param name="position">the position</param>
        /// <param name="flowsheet">the internal flowsheet</param>
        /// <returns>the graphical flowsheet</returns>
        public static GraphicalFlowsheet AddGraphicalFlowsheet(string name, GraphicalProperties position, IInternalFlowsheet flowsheet)
        {
            if (string.IsNullOrEmpty(name))
            {
                // A missing name is replaced by a unique one generated from the "FS" prefix.
                name = flowsheet.UniqueName("FS");
            }

            var graphicalFlowsheet = new GraphicalFlowsheet(flowsheet, name);

            // The duplicate check runs against the chosen name after construction. On a clash
            // ArgumentException is thrown and the dictionary is left unchanged.
            if (flowsheet.GraphicalObjectsDictionary.ContainsKey(name))
            {
                throw new ArgumentException("Graphical flowsheet with this name already exists", nameof(name));
            }

            // The key is the instance's Name, the same name that was checked above.
            flowsheet.GraphicalObjectsDictionary.Add(graphicalFlowsheet.Name, graphicalFlowsheet);
            // With no position supplied, the object keeps whatever graphical data the constructor
            // gave it.
            if (position != null)
            {
                ////set the position
                SetGraphicalObjectData(position, graphicalFlowsheet, 32d, 32d);
            }

            return graphicalFlowsheet;
        }

        /// <inheritdoc />
        public void AddExtension<T>(T dataExtension) where T : class
        {
            this.graphicalFlowSheetDataExtension.AddExtension<T>(dataExtension);
        }

        /// <inheritdoc />
        public T GetExtension<T>() where T : class
        {
            return this.graphicalFlowSheetDataExtension.GetExtension<T>();
        }
    }
}
