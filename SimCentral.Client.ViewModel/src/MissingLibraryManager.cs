/*
 * Prompts the user about libraries a simulation refers to but cannot find, then either opens the
 * simulation with library remappings or stops. Setup is deferred: the constructor waits for the
 * application-ready message, resolves the data model and message service, and Initialize attaches
 * a handler to the data model's missed-library collection. Each added entry is split into
 * unlicensed and plain missing libraries; unlicensed ones are reported in one message, then each
 * missing library gets its own prompt. Cancelling stops processing; otherwise the collected
 * mappings are sent to OpenSimWithMappedLibraries.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

using IServiceProvider = System.IServiceProvider;

using Ixvoto.Utilities.DependencyContainer;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.Shared;

using static Ixvoto.Utilities.Utilities.Extensions;

namespace SimCentral.Client.ViewModel
{
	/// <summary>
	/// Class that handles setting up missing libaries before opening or importing a simulation.
	/// </summary>
	[OnStartupService]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public sealed class MissingLibraryManager : IDisposable
	{
		#region Class members

		/// <summary>
		/// Both fields stay null until Initialize runs after the application-ready message.
		/// </summary>
		private IClientDataModel clientDataModel;
		private IDisplayMessageService displayMessageService;
		#endregion Class members

		#region Constructor and initialization
		[ImportingConstructor]
		public MissingLibraryManager(IServiceProvider provider, Ixvoto.Utilities.Messaging.IMessageBus messageBus)
		{
			// The services are resolved only once the application reports it is ready, so
			// Initialize is deferred to this handler.
			messageBus.Subscribe<ApplicationReadyEvent>(_ =>
			{
				Initialize(Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<IClientDataModel>(provider),
					Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<IDisplayMessageService>(provider));
			});
		}

		/// <summary>
		/// Initializes the MissingLibraryManager with the specified client data model.
		/// </summary>
		/// <param name="clientDataModel">The client data model.</param>
		/// <param name="displayMessageService">The display message service.</param>
		public void Initialize(IClientDataModel clientDataModel, IDisplayMessageService displayMessageService)
		{
			// Throws on a null argument before any field is set or handler attached.
			clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
			displayMessageService.ThrowIfNullArgument(nameof(displayMessageService));

			this.clientDataModel = clientDataModel;
			this.displayMessageService = displayMessageService;
			this.clientDataModel.SimulationMissedLibrarys.CollectionChanged += SimulationMissedLibrarysCollectionChanged;
		}

		#endregion Constructor and initialization


		#region Event Handlers

		/// <summary>
		/// This method handles the event when the collection 
		/// SimulationMissedLibrarys changes i.e when a user is opening an simulation
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
		private void SimulationMissedLibrarysCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only additions are handled; removals, replacements, moves and resets are ignored.
			if (e.Action != NotifyCollectionChangedAction.Add)
				return;

			foreach (SimulationMissedLibrary missedLibrary in e.NewItems.OfType<SimulationMissedLibrary>())
			{
				// Mappings from an earlier prompt are cleared so each run starts with none.
				missedLibrary.SelectedLibraries.Clear();
				// A true result means the user cancelled; the simulation is deleted when the entry
				// asks for that, and the return also skips any further entries in the same change
				// notification.
				if (ProcessMissedLibrary(missedLibrary))
				{
					if (missedLibrary.ShouldDeleteSimulationOnCancel)
					{
						clientDataModel.ClientDataAccess.DeleteSimulationByName(missedLibrary.SimulationName);
					}
					return;
				}
				UpdateSimulationMissedLibrary(missedLibrary);
			}
		}
		#endregion Event Handlers

		#region Missed library

		private bool ProcessMissedLibrary(SimulationMissedLibrary missedLibrary)
		{
			(IReadOnlyList<string> missedLibraries, IReadOnlyList<(string, string)> missedLicenses) = ParseMissedLibraries(missedLibrary.MissedLibraries);

			// Check for unlicensed libraries
			if (missedLicenses.Count > 0)
			{
				// Both projections come from the same sorted list, so the n-th library pairs with
				// the n-th license.
				if (ProcessUnlicensedLibraries(missedLicenses.Select(item => item.Item1), missedLicenses.Select(item => item.Item2)))
				{
					return true;
				}
			}

			foreach (string library in missedLibraries)
			{
				// Yes keeps the library unmapped, No maps it to the data model's currently
				// selected library, and Cancel abandons the simulation; any other result is
				// treated like Yes.
				MessageBoxResult result = DisplayMissedLibrary(library, missedLibrary.SimulationName);

				if (MessageBoxResult.Yes != result)
				{
					if (MessageBoxResult.Cancel == result)
					{
						return true;
					}
					else if (MessageBoxResult.No == result)
					{
						string selectedLibraryName = clientDataModel.SelectedLibraryName;
						missedLibrary.SelectedLibraries.Add(library, selectedLibraryName);
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Parses the missed libraries into different bins.
		/// </summary>
		/// <param name="missedLibraries">The library messages from SimCentral.</param>
		/// <returns>
		/// Returns a tuple that contains two sequences:
		/// 1. missed libraries
		/// 2. missing licenses for libraries
		/// </returns>
		private (IReadOnlyList<string>, IReadOnlyList<(string, string)>) ParseMissedLibraries(IEnumerable<string> missedLibraries)
		{
			// Each entry is paired with its match against the tab-separated pattern; the pattern
			// is not anchored and the first group is greedy, so "Unlicensed\tA\tB\tC" gives
			// library "A\tB" and license "C". A match taking longer than one second throws
			// RegexMatchTimeoutException.
			var items = missedLibraries.Select(item => (item, Regex.Match(item, @"Unlicensed\t(?<lib>.*)\t(?<lic>.*)", RegexOptions.ExplicitCapture, TimeSpan.FromSeconds(1.0))));

			// Entries without the unlicensed token are returned unchanged as missing library
			// names.
			var unToken = items.Where(item => !item.Item2.Success).Select(item => item.Item1).ToList();
			// Sorted by library name ignoring case, so the message lists the libraries
			// alphabetically.
			var unLicensed = items
				.Where(item => item.Item2.Success)
				.Select(item => (item.Item2.Groups["lib"].Value, item.Item2.Groups["lic"].Value))
				.OrderBy(item => item.Item1, StringComparer.OrdinalIgnoreCase)
				.ToList();

			return (unToken, unLicensed);
		}

		private bool ProcessUnlicensedLibraries(IEnumerable<string> unlicensedLibraries, IEnumerable<string> requiredLicenses)
		{
			var messageBuilder = new StringBuilder();
			messageBuilder.Append(StringResources.UnlicensedLibrariesMessageText + ":" + Environment.NewLine);
			messageBuilder.Append(Environment.NewLine);
			messageBuilder.Append(StringResources.LeadingUnlicensedLibrary);
			messageBuilder.Append(": ");
			messageBuilder.AppendLine(string.Join(", ", unlicensedLibraries));
			messageBuilder.AppendLine();
			messageBuilder.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, StringResources.UnlicensedPostFormat, string.Join(", ", requiredLicenses));
			MessageBoxResult result = displayMessageService.DisplayMessage(messageBuilder.ToString(), "Unlicensed Libraries", MessageBoxButton.OKCancel, MessageBoxImage.Information);
			// Only Cancel aborts; OK or any other result lets the missing-library prompts
			// continue.
			return result == MessageBoxResult.Cancel;
		}
		
		/// <summary>
		/// Displays the missed library.
		/// </summary>
		/// <param name="library">The library.</param>
		/// <param name="simulationName">Name of the simulation.</param>
		private MessageBoxResult DisplayMissedLibrary(string library, string simulationName)
		{
			string missedLibraryMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, StringResources.MissingLibraryMessage, simulationName, library);
			string sCaption = string.Format(System.Globalization.CultureInfo.CurrentCulture,
				StringResources.PointToNewLibraryHeader);

			// Cancel is passed as the default result, and the three button labels are given in
			// Yes, No, Cancel order.
			return displayMessageService.DisplayMessage(missedLibraryMessage, sCaption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Cancel, null, "Continue", "Point to New Library:", "Cancel");
		}

		/// <summary>
		/// Updates the simulation missed library.
		/// </summary>
		/// <param name="missedLibrary">The missed library.</param>
		private void UpdateSimulationMissedLibrary(SimulationMissedLibrary missedLibrary)
		{
			// Example: mappings A to X and B to Y give "A,B" and "X,Y"; the pairing relies on Keys
			// and Values enumerating in the same order.
			string originalLibraryName = string.Join(",", missedLibrary.SelectedLibraries.Keys);
			string selectedLibraryName = string.Join(",", missedLibrary.SelectedLibraries.Values);

			// When nothing was remapped, both arguments become "ContinueAll" instead of empty
			// strings.
			if (string.IsNullOrEmpty(originalLibraryName) || string.IsNullOrEmpty(selectedLibraryName))
			{
				originalLibraryName = "ContinueAll";
				selectedLibraryName = "ContinueAll";
			}

			clientDataModel.ClientDataAccess.OpenSimWithMappedLibraries(missedLibrary.SimulationName, originalLibraryName, selectedLibraryName);
		}
		#endregion Missed library

		#region IDisposable Implementation

		public void Dispose()
		{
		}

		#endregion IDisposable Implementation
	}
}
