/*
 * Holds copy-and-paste positioning state: source point, paste count, relative X and Y change,
 * start, end and paste points, and the copied reference model, plus paste position reset and set
 * methods.
 */
using System.Windows;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.Shared.Helpers
{
    public interface ICopyPasteHelper
    {
        Point SourceCopyPoint { get; set; }
        int PasteOperationCount { get; set; }
        double RelativeChangeX { get; set; }
        double RelativeChangeY { get; set; }
        Point StartPoint { get; set; }
        Point EndPoint { get; set; }
        Point PastePosition { get; set; }
        IGraphicalObject CopiedReferenceModel { get; set; }
        void ResetPastePosition();
        void SetPastePosition(Point point);
    }
}
