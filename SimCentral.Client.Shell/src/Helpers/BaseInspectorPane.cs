using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Infragistics.Windows.DockManager;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.Shared.Utilities;

namespace SimCentral.Client.Shell.Helpers {
	public abstract class BaseInspectorPane : BasePane {
		protected readonly IMonitoringService MonitoringService;
		protected readonly Lazy < CursorHelper > CursorHelper;
		protected readonly IClientDataModel ClientDataModel;

		[ImportingConstructor]
		protected BaseInspectorPane( IClientDataModel clientDataModel ,  //this class creates "Inspector" windows.
			XamDockManager dockManager , IMonitoringService monitoringService , Lazy < CursorHelper > cursorHelper ,
			string paneName , IPersistenceLayout layout ) : base( dockManager ) {
			ClientDataModel = clientDataModel;
			MonitoringService = monitoringService;
			CursorHelper = cursorHelper;
			DefaultLayout = layout;
			DefaultPaneName = paneName;
		}


		public virtual void ResetBusyCursor( IPaneLayoutView layoutPane ) {
			//set busy cursor back to normal.
			//it was written into UI code, so it must be turned off in the UI thread...
			Dispatcher.CurrentDispatcher.BeginInvoke( new Action( ( ) => {
				// Zeroing the delta runs inside the queued callback, so it happens on the thread
				// whose dispatcher queued it, after pending work there.
				ClientDataModel.DataModelDelta=0;
				CursorHelper.Value.ClearBusyCursorForContentPane( Dispatcher.CurrentDispatcher , layoutPane.ContentPaneView );
			} ) );
		}

		protected void SetBusyCursor( ) {
			CursorHelper.Value.SetMouseCursor( Dispatcher.CurrentDispatcher , Cursors.AppStarting , true );
		}

		
		/// <summary>
		/// Gets the pane displaying the inspector for the specified model.
		/// </summary>
		public override ContentPane GetPane( ISimObject model , bool booleanFlag, IDictionary<string, string> extendedData = null )
		{
			var name = PaneManagerUtilities.GetContentPaneName( LayoutHelper.DefaultPanePrefix , model.PrimaryKey );
			// Panes are matched by the name built from the default prefix and the model's primary
			// key, so the flag and extended data do not affect the result.
			return OpenPanes.FirstOrDefault( pane => pane != null && pane.Name == name );
		}

		public override IReadOnlyCollection < ContentPane > GetPanesForSimObject (ISimObject simObject)    {
			//this search of parents allows addition of custom editors (which create other contentpanes) even if user has this particular one open.
			var simObjPanes = new Collection < ContentPane > ( ); 
			for ( var i = 0 ; i < OpenPanes.Count ; i++ ) {
				var openPane = OpenPanes[ i ];
				// Every open pane's DataContext must be an IBaseInspectorViewModel; any other
				// DataContext throws here, and a null one throws when reading Model.
				ISimObject objdataContext = ( (IBaseInspectorViewModel) openPane.DataContext ).Model;
				// Walks up the Owner chain, so a pane showing a child of simObject is returned
				// too; a null Owner ends the walk.
				while ( objdataContext != null ) {
					if ( object.Equals( objdataContext , simObject ) ) {
						simObjPanes.Add( openPane );
						// Break keeps a pane from being added twice when an ancestor would match
						// again.
						break;
					}

					objdataContext = objdataContext.Owner;
				}
			}

			return simObjPanes;
		}

		public override bool IsSimulationPane => true;

		protected internal override void CleanupDataModel( ContentPane contentPane ) => ClearInspector( contentPane );

		public override ISimObject GetSimObjectFromPane( ContentPane contentPane )  => ( (IBaseInspectorViewModel) contentPane.DataContext )?.Model;

		private static void ClearInspector( ContentControl pane ) {
			// The content must implement ICleanable; other content throws the cast, and null
			// content throws on the next call.
			var inspector = (ICleanable) pane.Content;
			// View model cleanup runs before the view's CleanUp, and both run before the content
			// is detached from the pane.
			inspector.ViewModelCleanup( );
			inspector.CleanUp( );
			pane.Content = null; //don't let WPF get a hold of it, it will get freed now rather than garbage collection time.
			pane.DataContext = null;
			BindingOperations.ClearAllBindings( pane );
		}
	}
}
