using System.Collections.Generic;
using Ixvoto.Utilities.Utilities;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    /// <summary>
    /// The dirty item the server reads as a layout change of a graphical object: its position, size
    /// and rotation as the doubles X, Y, Width, Height and Rotation, its flip and pending styles as
    /// strings. A model's (or connector's) own canvas is sent as an item of its owner with the keys
    /// under "GD:&lt;canvas&gt;:"; an object that is an item itself (shape, reference, plot) sends the
    /// keys as they are, a placeable one (reference, equation) with its placeable name as Name.
    /// </summary>
    internal sealed class ItemMsgGeneratorForGraphicalUpdates : IItemMsgGeneratorForGraphicalUpdates
    {
        private static readonly string GraphicalObjectType = ObjectType.GraphicalObject.ToString();

        public ItemMsg GetItemMessages(IGraphicalObject model)
        {
            model.ThrowIfNullArgument(nameof(model));

            var doubles = new Dictionary<string, double>
            {
                { "X", model.OffsetX },
                { "Y", model.OffsetY },
                { "Width", model.Width },
                { "Height", model.Height },
                { "Rotation", model.RotateAngle }
            };

            var strings = new Dictionary<string, string>(model.GraphicStylePair)
            {
                ["FlipX"] = model.FlipX.ToString(),
                ["FlipY"] = model.FlipY.ToString()
            };
            // As a placeable object's configuration change names it: the server's undo names a
            // variable reference's move by it.
            if (model is IPlaceable placeable)
            {
                strings[DataModelConstants.Name] = placeable.PlacableName;
            }

            if (model.EOType != GraphicalObjectType || model.Owner == null)
            {
                return model.GenerateItemMsgForStyleChange(null, doubles, strings);
            }

            var format = "GD:" + model.Name + ":{0}";
            var item = UowUtilities.CreateItemMsg(model.Owner);
            item.Doubles = new Dictionary<string, double>();
            item.Strings = new Dictionary<string, string>();
            doubles.AddWithKeyFormatting(item.Doubles, format);
            strings.AddWithKeyFormatting(item.Strings, format);
            item.Strings.Add("LocalClientId", ServerFactory.ClientDataModel.LocalClientId);
            return item;
        }
    }
}
