/*
 * Floating pane that collects WPF binding errors and appends each one as a timestamped paragraph
 * to its flow document. A BindingErrorListener is created the first time the control loads and is
 * kept by the view afterwards.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.IUIServices.UILayout;
using WpfBindingErrors;

namespace SimCentral.Client.Shell.WPFDebugger
{
    [ExportSimplePane(
        name: "WPFPane",
        initialPaneLocation: InitialPaneLocation.DockableFloating)]
    [SuppressMessage(
        "Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling",
        Justification = " Component Rule ")]
    [SimCentralFeature("WPFDebugger")]
    [ExcludeFromCodeCoverage]
    public partial class WPFPaneView : UserControl
    {
        /// <summary>
        /// Created lazily on the first Loaded event and kept, so later Loaded events do not add a
        /// second listener or duplicate paragraphs.
        /// </summary>
        private BindingErrorListener listener;

        #region Constructor

        [ImportingConstructor]
        public WPFPaneView()
        {
            this.InitializeComponent();

            this.Loaded += (sender,e) =>
                {
                    if (listener == null)
                    {
                        listener = new BindingErrorListener();
                        listener.ErrorCatched += (msg) =>
                        {
                            this.FlowDocument.Blocks.Add(CreateParagraph(msg));
                        };
                    }
                };
        }

        #endregion

        /// <summary>
        /// Strips a leading "System.Windows.Data" prefix, matched ordinally, so a message
        /// "System.Windows.Data Error: 40" becomes " Error: 40" with its leading space. The local
        /// time is shown in bold blue, followed by a space and the message text.
        /// </summary>
        private static Paragraph CreateParagraph(string text)
        {
            if (text.StartsWith("System.Windows.Data", StringComparison.Ordinal))
            {
                text = text.Substring("System.Windows.Data".Length);
            }
            var time = DateTime.Now.ToLongTimeString();
            var p = new Paragraph()
                       {
                           Inlines =
                               {
                                   new Bold { Inlines = { time }, Foreground = Brushes.Blue },
                                   new Run(" "),
                                   text
                               }
                       };
            return p;
        }
    }
}
