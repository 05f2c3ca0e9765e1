using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.ViewModel
{
	/// <summary>
	/// This is the ViewModel class that encapsulates storage and behavior needed to decouple the manipulation of
	/// window manager visual components from the visual representation of the windows themselves
	/// </summary>
	[Export]
	[Export(typeof(IPaneManagerServices))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class PaneManagerViewModel : IxvotoViewModelBase, IPaneManagerServices
	{
		#region Class members

		public ObservableCollection<IKeywordView> KeywordViews { get; } = new ObservableCollection<IKeywordView>();

		/// <summary>
		/// Reference to the helpview content pane in the shell
		/// </summary>
		private ContentPane helpViewPane;

		/// <summary>
		/// Reference to the Model Editor content pane in the shell
		/// </summary>
		private ContentPane modelEditorPane;

		/// <summary>
		/// Reference to the Library Properties content pane in the shell
		/// </summary>
		private ContentPane libraryPropertiesPane;

		/// <summary>
		/// Reference to the Sim Manager content pane in the shell
		/// </summary>
		private ContentPane simulationManagerPane;

		/// <summary>
		/// Lazy defers creating the keyword view model until the first keyword view is initialized.
		/// </summary>
		private readonly Lazy<KeywordViewModel> keywordViewModel;

		#region Constructor and initialization

		[ImportingConstructor]
		public PaneManagerViewModel(Lazy<KeywordViewModel> keywordViewModel)
		{
			this.keywordViewModel = keywordViewModel;
		}

		#endregion Constructor and initialization

		#endregion Class members

		#region Class Properties

		/// <summary>
		/// Gets or sets HelpViewPane
		/// </summary>
		public ContentPane HelpViewPane
		{
			get { return helpViewPane; }
			set { SetProperty(ref helpViewPane, value, "HelpViewPane"); }
		}

		/// <summary>
		/// Gets or sets ModelEditorPane
		/// </summary>
		public ContentPane ModelEditorPane
		{
			get { return modelEditorPane; }
			set { SetProperty(ref modelEditorPane, value, "ModelEditorPane"); }
		}

		/// <summary>
		/// Gets or sets Library Properties Pane
		/// </summary>
		public ContentPane LibraryPropertiesPane
		{
			get { return libraryPropertiesPane; }
			set { SetProperty(ref libraryPropertiesPane, value, "LibraryPropertiesPane"); }
		}

		/// <summary>
		/// Gets or sets Simulation Manager Pane
		/// </summary>
		public ContentPane SimulationManagerPane
		{
			get { return simulationManagerPane; }
			set { SetProperty(ref simulationManagerPane, value, "SimulationManagerPane"); }
		}

		#endregion Class Properties

		#region Methods

		public void KeywordInitialized(object sender, EventArgs e)
		{
			// The direct cast throws if sender is not an IKeywordView; only a null sender gets
			// past it, and that null is still added to the list.
			var keywordView = (IKeywordView)sender;
			KeywordViews.Add(keywordView);

			if (keywordView != null)
			{
				keywordView.DataContext = keywordViewModel.Value;
			}
		}

		public virtual void ClearKeywordDisplay()
		{
			// Only the first registered view is cleared; since the keyword view model is shared,
			// that clears every view using it.
			if (KeywordViews.Count > 0)
			{
				var viewModel = KeywordViews[0].DataContext as KeywordViewModel;
				viewModel?.ClearView();
			}
		}

		#endregion Methods
	}

	public static class PaneManagerViewModelSingleton
	{
		private static PaneManagerViewModel WinManager;

		static PaneManagerViewModelSingleton()
		{
			// The static constructor resolves the shared instance on first use of this class, so
			// the container must already be set up by then.
			WinManager = Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<PaneManagerViewModel>(Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance);
		}

		internal static void InitializeForUnitTest(DataServices.Interfaces.IClientDataModel clientDataModel, IFilterService filterService)
		{
			// The test instance's Lazy yields null, so keyword views are given a null DataContext
			// and ClearKeywordDisplay does nothing.
			WinManager = new PaneManagerViewModel(new Lazy<KeywordViewModel>(() => null));
		}

		internal static void CleanupForUnitTest()
		{
			WinManager = null;
		}

		public static PaneManagerViewModel Instance => WinManager;
	}
}
