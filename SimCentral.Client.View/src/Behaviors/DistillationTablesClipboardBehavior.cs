/*
 * Attaches plugins exported under the "Assay" contract to a XamDataGrid for as long as the grid is
 * loaded. On Loaded it gets the CompositionContainer from the shared service provider, creates
 * every export and passes their values to the grid's InitializeFrom. On Unloaded it releases the
 * exports back to the container and disposes each plugin. The plugins field links the two steps
 * and is null whenever nothing is held.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.View.CopyPaste;
using SimCentral.Client.View.Extensions;
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.View.Behaviors
{
    public class DistillationTablesClipboardBehavior : Behavior<XamDataGrid>
    {
        /// <summary>
        /// Kept as the Lazy wrappers returned by GetExports, because ReleaseExports takes those
        /// same export objects.
        /// </summary>
        private IList<Lazy<ISimRecordManagerPlugin>> plugins;

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Loaded += this.AssociatedObjectLoaded;
            this.AssociatedObject.Unloaded += this.AssociatedObjectUnloaded;
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.Loaded -= this.AssociatedObjectLoaded;
            this.AssociatedObject.Unloaded -= this.AssociatedObjectUnloaded;
            base.OnDetaching();
        }

        private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            this.ReleasePlugins();
        }

        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            var gridControl = (XamDataGrid)sender;
            this.InitializePlugins(gridControl);
        }

        /// <summary>
        /// Every Lazy is forced here through Select and ToList, so the Value reads made during
        /// release return these same instances.
        /// </summary>
        private void InitializePlugins(XamDataGrid grid)
        {
            var serviceProvider = ServiceProvider.Instance;
            var container = serviceProvider.GetService<CompositionContainer>();
            this.plugins = container.GetExports<ISimRecordManagerPlugin>("Assay").ToList();
            grid.InitializeFrom(this.plugins.Select(plugin => plugin.Value).ToList());
        }

        /// <summary>
        /// The null check makes an Unloaded with no prior Loaded, or a second Unloaded, do nothing;
        /// clearing the field afterwards keeps the plugins from being disposed twice.
        /// </summary>
        private void ReleasePlugins()
        {
            if (this.plugins != null)
            {
                var container = Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance.GetService<CompositionContainer>();
                container.ReleaseExports(this.plugins);

                foreach (var plugin in this.plugins)
                {
                    plugin.Value.Dispose();
                }

                this.plugins = null;
            }
        }
    }
}
