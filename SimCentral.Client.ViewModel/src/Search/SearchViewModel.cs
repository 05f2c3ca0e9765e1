/*
 * Keeps a list of view models that mirrors the elevated references in the main flowsheet's
 * container, and turns edits to five search criteria into an extension request sent through the
 * client data access. The constructor subscribes to the container's CollectionChanged either at
 * once or, if MainFlowsheet is still null, when the simulation reports that property changed.
 * Added references are wrapped and appended, and removed ones drop their matching wrapper. Each
 * criterion setter sends all five criteria together. The shown code never reads the request's
 * result, so Results changes only through container events.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.ElevatedReference;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace SimCentral.Client.ViewModel.Search
{
    public class SearchViewModel : IxvotoViewModelBase
    {
        private readonly IClientDataModel clientDataModel;
        private readonly ISimulation simulation;

        public SearchViewModel(IClientDataModel clientDataModel,
                                   ISimulation simulation)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            simulation.ThrowIfNullArgument(nameof(simulation));

            this.clientDataModel = clientDataModel;
            this.simulation = simulation;

            this.Results = new ObservableRangeCollection<ElevatedReferenceViewModel>();

            // Only Spec starts as an empty string; the other four criteria stay null until set, so
            // early requests send null for them.
            this.spec = string.Empty;

            if (simulation.MainFlowsheet is null)
            {
                // The handler stays attached, so each later MainFlowsheet change notification also
                // attaches to the container of the flowsheet current at that moment.
                simulation.PropertyChanged += (_, args) =>
                {
                    if (args.PropertyName == nameof(simulation.MainFlowsheet))
                    {
                        simulation.MainFlowsheet.GetElevatedReferenceContainer().CollectionChanged += this.OnCollectionChanged;
                    }
                };
            }
            else
            {
                simulation.MainFlowsheet.GetElevatedReferenceContainer().CollectionChanged += this.OnCollectionChanged;
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; Reset, Replace and Move leave Results unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // OfType skips any new item that is not an IElevatedReference, and AddRange
                    // appends the rest in one batch.
                    this.Results.AddRange(e.NewItems.OfType<IElevatedReference>().Select(a => new ElevatedReferenceViewModel(a, this.clientDataModel)));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IElevatedReference reference in e.OldItems)
                    {
                        // Matching compares interface references, so this is identity and not
                        // value equality; if two wrappers hold the same reference, one removal
                        // drops only the first.
                        var r = this.Results.FirstOrDefault(a => a.ElevatedReference == reference);

                        if (r != null)
                        {
                            this.Results.Remove(r);
                        }
                    }
                    break;
            }
        }
        private string name;
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.UpdateRequest();
            }
        }

        private string model;
        public string Model
        {
            get { return this.model; }
            set
            {
                this.model = value;
                this.UpdateRequest();
            }
        }

        private string modelType;
        public string ModelType
        {
            get { return this.modelType; }
            set
            {
                this.modelType = value;
                this.UpdateRequest();
            }
        }

        private string type;
        public string Type
        {
            get { return this.type; }
            set
            {
                this.type = value;
                this.UpdateRequest();
            }
        }

        private string spec;
        public string Spec
        {
            get { return this.spec; }
            set
            {
                this.spec = value;
                this.UpdateRequest();
            }
        }

        /// <summary>
        /// Sends the criteria as a string dictionary keyed by match name, e.g. setting Name to "F1"
        /// with nothing else set gives NameMatch "F1", SpecMatch "" and null for the rest.
        /// </summary>
        private void UpdateRequest()
        {
            this.clientDataModel.ClientDataAccess.SendExtensionUoW(
                "Simulation.SearchExtension",
                this.simulation,
                new Dictionary<string, string>()
                {
                    {"NameMatch", this.Name },
                    {"ModelMatch", this.Model },
                    {"ModelTypeMatch", this.ModelType },
                    {"TypeMatch", this.Type },
                    {"SpecMatch", this.Spec},
                },
                null,
                null,
                null);
        }

        public ObservableRangeCollection<ElevatedReferenceViewModel> Results { get; }
    }
}
