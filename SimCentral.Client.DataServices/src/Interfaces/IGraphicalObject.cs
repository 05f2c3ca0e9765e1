/*
 * Base contract for an object drawn on the canvas. It combines server update operations, styling,
 * flipping, text and object info with size, rotation, offsets and default size. Values are read
 * and written by string key through typed getters and setters for strings, doubles and ints; only
 * doubles are also exposed as a whole dictionary.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IGraphicalObject : IGraphicalOperations, ISimObject, IGraphicalStyle, IFlippable, ITextProperties, IGraphicalObjectInfo
    {
        double Width { get; set; }
        double Height { get; set; }
        double RotateAngle { get; set; }

        void SetSValue(string key, string value);

        void SetDValue(string key, double value);

        void SetIValue(string key, int value);

        Dictionary<string, double> Doubles { get; }

        double GetDValue(string key);

        string GetSValue(string key);
        int GetIValue(string key);

        void PreDelete();

        double OffsetX { get; set; }

        double OffsetY { get; set; }

        double DefaultWidth { get; set; }

        double DefaultHeight { get; set; }

        /// <summary>
        /// 是否障碍物
        /// </summary>
        bool IsObstacle { get; }

        /// <summary>
        /// 所在流程图的 ID
        /// </summary>
        string OwnerFlowsheetId { get; set; }

        /// <summary>
        /// Asynchronous update that takes read-only string, int and double dictionaries in one
        /// call.
        /// </summary>
        Task UpdateGraphicalObject(IReadOnlyDictionary<string, string> stringData, IReadOnlyDictionary<string, int> intData, IReadOnlyDictionary<string, double> doubleData);
    }
}
