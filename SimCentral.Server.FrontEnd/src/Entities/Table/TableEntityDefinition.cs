/*
 * Describes the Table entity to the serialization layer. MEF exports it as an entity definition, a
 * graphical entity serializer and an entity serializer under the "Entity" contract name, and
 * shares a single instance among all importers. The Get...Properties methods tell the serializer
 * which property names hold each kind of value, and return null for kinds a table has none of.
 * GetJson turns an ITable into an anonymous object with those same properties plus identity,
 * revision, sequence and owner id.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using static SimCentral.Server.Shared.SimObject;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace SimCentral.Server.FrontEnd.Entities.Table
{
    /// <summary>
    /// Three exports and the Shared creation policy mean every import of these contracts receives
    /// this same instance, so the class holds no per-table state.
    /// </summary>
    [Export(typeof(IEntityDefinition))]
    [Export(typeof(IGraphicalEntitySerializer))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TableEntityDefinition : IEntityDefinition, IGraphicalEntitySerializer
    {
        /// <summary>
        /// Default size on the canvas, the size the client gives a new table.
        /// </summary>
        private static readonly (double width, double height) DefaultSize = (49, 52);

        /// <summary>
        /// Returns a read-only reference to the static tuple, so callers can read the 49 by 52
        /// default without changing it.
        /// </summary>
        public ref readonly (double width, double height) GetDefaultSize() => ref DefaultSize;

        /// <summary>
        /// Default size of a new Table in the Graphical Designer.
        /// </summary>
        private static readonly (double, double) defaultSize = (32, 32);

        public string Name => "Table";

        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            // Every name here also appears as a member in GetJson, so the two lists must be
            // changed together.
            return new List<string> { "Name", "Title", "ExcludedVariablesParametersForExcelReport", "TableRemovedRows", "TableDataJsonString" };
        }

        public IReadOnlyCollection<string> GetIntProperties()
        {
            // Null, not an empty list, is the answer when a table has no properties of this kind;
            // the other null-returning getters below follow the same rule.
            return null;
        }

        public IReadOnlyCollection<string> GetBoolProperties()
        {
            return new List<string> { "LayVariablesParametersAsRows" };
        }

        public IReadOnlyCollection<string> GetArrayObjectProperties()
        {
            return new List<string> { "TableVariableParameters", "TableModels" };
        }

        public IReadOnlyCollection<string> GetObjectProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetDoubleProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetLongProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetDictionaryProperties()
        {
            return null;
        }

        public ItemTypes RelatedType => ItemTypes.Table;

        /// <summary>
        /// Throws InvalidCastException if the object is not an ITable, and reads Owner.ObjectId, so
        /// a table with no owner fails here.
        /// </summary>
        public dynamic GetJson(ISimObject simObject)
        {
            var table = (ITable)simObject;
            dynamic json = new
            {
                ItemType = table.ItemTypeString,
                ObjectKey = table.ObjectId,
                revision = table.Revision,
                Name = table.Name,
                Title = table.Title,
                ExcludedVariablesParametersForExcelReport = table.ExcludedVariablesParametersForExcelReport,
                TableRemovedRows = table.TableRemovedRows,
                sequenceId = table.SequenceId,
                LayVariablesParametersAsRows = table.LayVariablesParametersAsRows,
                parentObjectId = table.Owner.ObjectId, // Used to compute Parent Section and Parent Graphical Container
                TableVariableParameters = table.TableVariableParameters,
                TableModels = table.TableModels,
                TableDataJsonString = table.TableDataJsonString
            };

            return json;
        }

        public dynamic GetGraphicalObjects(IGraphicalContainer simObject)
        {
            // Tables cannot be serialized as graphical containers, so any caller that reaches this
            // method gets an exception.
            throw new NotSupportedException("Table is no more GraphicalContainer in performance branch");
        }

        /// <summary>
        /// Marks a table as a plain graphical object rather than a container, which matches
        /// GetGraphicalObjects refusing the container path.
        /// </summary>
        public GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.GraphicalObject;
    }
}
