/*
 * Adds a Help command to the diagram editor. When exactly one item is selected, help is launched
 * for that item's simulation object. Otherwise help is launched with an empty string. The plugin
 * reports Order 1.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.SimEditor.ViewModel
{
	[Export(typeof(ISimEditorPlugin))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ShowHelpPlugin : ISimEditorPlugin, ISimEditorPluginOrder
	{
		private ISimulationEditorDiagramViewModel attachedViewModel;

		[ApplicationCommand("Help")]
		public ICommand HelpCommand { get; }

		public int Order { get { return 1;} }

		[ImportingConstructor]
		public ShowHelpPlugin(IHelpService helpService)
		{
			// The handler reads attachedViewModel when it runs, so it works only between
			// Initialize and Dispose.
			HelpCommand = new DelegateCommand( _ =>
			{
				var selectedItems = attachedViewModel.GetSelectedItems().ToArray();
				if (selectedItems.Length == 1)
				{
					helpService.LaunchHelp(selectedItems[0].SimObject);
				}
				else
				{
					helpService.LaunchHelp(string.Empty);
				}
			});
		}

		public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
		{
			attachedViewModel = viewModel;
		}

		public void Dispose()
		{
			attachedViewModel = null;
		}
	}
}
