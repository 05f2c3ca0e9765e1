/*
 * Base for keyword grid view models. It fans preference changes out to the rows returned by
 * GetCollection. On a selection change, it cleans up the current state and then initializes again,
 * but only when the selected object resolves to an existing, non-deleted simulation.
 */
using System.Collections.Generic;

using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;
using Ixvoto.Utilities.ViewModel;

namespace SimCentral.Client.ViewModel.KeywordView
{
	public abstract class KeywordViewModelBase : IxvotoViewModelBase, IKeywordViewItem, IPreferenceProcessor
	{
		protected internal abstract IReadOnlyCollection<IPreferenceProcessor> GetCollection();

		protected internal abstract void Initialize(object simObject);

		public void ProcessPreferenceChanged(PreferencesChangedEventArguments args)
		{
			// A null collection means there are no rows to notify; otherwise each row handles the
			// change itself.
			var collection = this.GetCollection();
			if (collection == null)
			{
				return;
			}

			foreach (var keywordViewModelBase in collection)
			{
				keywordViewModelBase.ProcessPreferenceChanged(args);
			}
		}

		public void SimManagerItemSelectChangeEventHandler(object simObject)
		{
			// A null selection keeps the current view as it is.
			if (simObject != null)
			{
				// CleanUp runs before the simulation is checked. An object that is neither
				// ISimObject nor IElement, or one whose simulation is missing or deleted,
				// therefore leaves the view emptied without being initialized again.
				this.CleanUp();

				ISimulation sim = null;
				if (simObject is ISimObject simO)
				{
					sim = simO.Sim;
				}
				else if (simObject is IElement element)
				{
					sim = element.Sim;
				}

				if (sim != null && !sim.IsDeleted)
				{
					this.Initialize(simObject);
				}
			}
		}
	}
}
