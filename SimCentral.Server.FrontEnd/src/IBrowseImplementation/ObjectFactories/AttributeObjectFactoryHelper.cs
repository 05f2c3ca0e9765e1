/*
 * Builds the anonymous attribute objects, icon strings and trimmed graphics maps that the browse
 * front end serializes for ports and other model objects. GetPortAttributes merges identity fields
 * from the ISimObject with data from the port instance, and calls the other three helpers for the
 * icon, the graphics map and the connection count. ExtractIconForGraphicalObject follows a
 * model-reference submodel to its first element before reading any icon. GetGraphicalObjects
 * copies every graphical object except the "Icons" entry, which reaches the caller separately as
 * PortIcon.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using NewCode;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    internal static class AttributeObjectFactoryHelper
    {
        /// <summary>
        /// The key comes from the caller rather than from simObject, IsCompatible is always true
        /// and ModelImplementationType is fixed to Port, so every port record carries these three
        /// values whatever the object is.
        /// </summary>
        internal static object GetPortAttributes(ISimObject simObject, IPortInstance portInstance, long objectKey) =>
            new
            {
                simObject.ItemTypeString,
                objectKey,
                simObject.Name,
                simObject.Revision,
                simObject.SequenceId,
                IsCompatible = true,
                Direction = portInstance.Direction.ToDeclaredName(),
                Orientation = portInstance.Orientation.ToString(),
                PortIcon = ExtractIconForGraphicalObject(portInstance),
                portInstance.ModelTypePrimaryKey?.FullName,
                OwnerId = portInstance.Owner.ObjectId,
                GraphicalObjects = GetGraphicalObjects(portInstance.GraphicalObjectsDictionary),
                portInstance.Description,
                portInstance.HasFluidInTemplate,
                ConnectionCount = GetConnectionCount(portInstance),
                portInstance.IsMultiple,
                portInstance.IsPortElement,
                ModelImplementationType = ModelImplementationType.Port
            };

        /// <summary>
        /// A multiple port's connection count; a single port counts 1 when it has a connector, else 0.
        /// </summary>
        internal static int GetConnectionCount(IPortInstance portInstance) => portInstance.IsMultiple
                    ? portInstance.ConnectionCount
                    : (((ModelKernel)portInstance).ConnectorId == -1 ? 0 : 1);

        internal static string ExtractIconForGraphicalObject(this IModelBase modelBase)
        {
            // A submodel that is a model reference takes its icon from element 0 of its Arr,
            // recursing so that a chain of references resolves to the first non-reference model.
            if (modelBase is Submodel submodel)
            {
                if (submodel.IsModelReference())
                {
                    return ExtractIconForGraphicalObject(submodel.Arr.Element[0]);
                }
            }

            // Icon resolution order: the "Default" entry of the "Icons" graphical object if that
            // entry exists, otherwise the model's own default icon; a null dictionary or a missing
            // "Icons" key both fall through to GetDefaultIcon.
            if (modelBase.GraphicalObjectsDictionary != null)
            {
                modelBase.GraphicalObjectsDictionary.TryGetValue("Icons", out var icons);
                if (icons != null)
                {
                    return icons.GetSValue("Default");
                }
            }

            return modelBase.GetDefaultIcon();
        }

        internal static object GetGraphicalObjects(this Dictionary<string, ICanvasGraphicalObject> graphicalObjectsDictionary)
        {
            // A null input gives null rather than an empty map, so the GraphicalObjects attribute
            // of a port without graphics is null.
            if (graphicalObjectsDictionary == null) return null;
            var trimmedDict = new Dictionary<string, object>();
            // "Icons" is skipped because the icon is already reported through
            // ExtractIconForGraphicalObject.
            foreach (
                var goPair in
                    graphicalObjectsDictionary.Where(goPair => goPair.Key != "Icons"))
            {
                // Each remaining graphical object is stored as the result of its Trim call, not as
                // the original instance.
                trimmedDict.Add(goPair.Key, goPair.Value.Trim(double.NaN, double.NaN));
            }

            return trimmedDict;
        }


    }
}
