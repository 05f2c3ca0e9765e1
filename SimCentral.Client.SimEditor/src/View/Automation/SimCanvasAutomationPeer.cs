/*
 * Automation peer for the simulation canvas that reports the fixed class name and automation id
 * "SimCanvas". When the base peer has no item status, it returns the canvas zoom, horizontal and
 * vertical scroll offsets and current tool as a JSON string, for example
 * {"scrollInfo":{"currentZoom":…,"horizontalOffset":…,"verticalOffset":…},"tool":…}. The owner
 * must be both a UIElement and an ISimCanvas, since the constructor and MyOwner cast to each.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.View.Automation
{
    public class SimCanvasAutomationPeer : UIElementAutomationPeer
    {
        public SimCanvasAutomationPeer(ISimCanvas control) : base((UIElement)control)
        {
        }

        protected override string GetClassNameCore()
        {
            return "SimCanvas";
        }

        protected override string GetItemStatusCore()
        {
            string status = base.GetItemStatusCore();
            // A non-empty base status is returned unchanged, so the canvas JSON is only a
            // fallback.
            if (!string.IsNullOrEmpty(status))
            {
                return status;
            }

            var canvasState = JObject.FromObject(new
            {
                scrollInfo = new
                {
                    currentZoom = MyOwner.ScrollSettings.ScrollInfo.CurrentZoom,
                    horizontalOffset = MyOwner.ScrollSettings.ScrollInfo.HorizontalOffset,
                    verticalOffset = MyOwner.ScrollSettings.ScrollInfo.VerticalOffset
                },
                tool = MyOwner.Tool
            });

            return canvasState.ToString();
        }

        protected override string GetAutomationIdCore()
        {
            return "SimCanvas";
        }


        /// <summary>
        /// Owner cast into the canvas
        /// </summary>
        private ISimCanvas MyOwner => (ISimCanvas)this.Owner;
    }
}
