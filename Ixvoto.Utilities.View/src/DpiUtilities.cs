using System.Windows;
using System.Windows.Media;

namespace Ixvoto.Utilities.View
{
    /// <summary>
    /// Converts points between the screen's device pixels and WPF's device-independent units.
    /// </summary>
    public static class DpiUtilities
    {
        /// <summary>
        /// The device-pixel point in device-independent units of the visual's screen (unchanged
        /// while the visual is not shown).
        /// </summary>
        public static Point GetDpiPoint(Visual visual, Point devicePoint)
        {
            var target = PresentationSource.FromVisual(visual)?.CompositionTarget;
            return target == null ? devicePoint : target.TransformFromDevice.Transform(devicePoint);
        }
    }
}
