/*
 * Keeps an ordered list of item view models for the simulation templates flagged ShowInHomePage,
 * taken from the SimulationTemplates collection of a SimulationTemplateViewModel that this tab
 * creates and owns. The constructor fills the list once, then listens to CollectionChanged so
 * templates added later are picked up. AddSimulationTemplateItem inserts each item so the list
 * stays in ascending DisplayOrder. CleanUp detaches the listener, cleans up the owned view model
 * and every item, then empties the list.
 */
namespace SimCentral.Client.ViewModel.SimulationTemplates
{
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Collections.Specialized;

    using Ixvoto.Utilities.NotificationObjects;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.Base;

    /// <summary>
    /// Represents a view model for simulationTemplates.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimulationTemplatesTabViewModel : DataModelViewModelBase
    {
        private SimulationTemplateViewModel simulationTemplateViewModel;
        /// <summary>
        /// Readonly, so the exposed instance is the same for the whole lifetime; only its contents
        /// change through Add, Insert and Clear.
        /// </summary>
        private readonly ObservableCollection<SimulationTemplateItemViewModel> simulationTemplatesCollection = new ObservableCollection<SimulationTemplateItemViewModel>();
        private bool isSelected;

        /// <summary>
        /// Gets SimulationTemplateViewModel
        /// </summary>
        public SimulationTemplateViewModel SimulationTemplateViewModel { get { return this.simulationTemplateViewModel; } }

        /// <summary>
        /// Gets SimulationTemplatesCollection
        /// </summary>
        public ObservableCollection<SimulationTemplateItemViewModel> SimulationTemplatesCollection { get { return this.simulationTemplatesCollection; } }

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets IsSelected
        /// </summary>
        public bool IsSelected 
        { 
            get
            {
                return this.isSelected;
            }
            
            set
            {
                this.isSelected = value;
                // Raised on every set, even when the value is unchanged.
                this.OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimulationTemplatesTabViewModel" /> class.
        /// </summary>
        [ImportingConstructor]
        public SimulationTemplatesTabViewModel(IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
            this.Name = CommonConstants.SimulationTemplateHeaderName;
            // Owned by this tab: it is cleaned up and released in CleanUp.
            this.simulationTemplateViewModel = new SimulationTemplateViewModel(clientDataModel);
            
            // Initializes the list of SimulationTemplate.
            this.UpdateSimulationTemplatesCollection();

            // Pick up any that are written to the collection after loading all the templates.
           this.SimulationTemplateViewModel.SimulationTemplates.CollectionChanged += this.OnTemplatesCollectionChanged;
        }

        /// <summary>
        /// OnTemplatesCollectionChanged.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The OnTemplatesCollectionChanged changed arguments</param>
        private void OnTemplatesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions change the list; Remove, Replace, Move and Reset events leave it as
            // it is.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // The foreach casts each new item to SimulationTemplate, so a new item of any
                // other type throws InvalidCastException here.
                foreach (SimulationTemplate newSimulationTemplate in e.NewItems)
                {
                    // Only templates marked for the home page are added later, as in the initial
                    // fill.
                    if (newSimulationTemplate.ShowInHomePage)
                    {
                        this.AddSimulationTemplateItem(newSimulationTemplate);
                    }
                }
            }
        }

        /// <summary>
        /// UpdateSimulationTemplatesCollection.
        /// </summary>
        private void UpdateSimulationTemplatesCollection()
        {
            // Input is sorted first, so most items land at the end. For an item whose DisplayOrder
            // equals an existing one, AddSimulationTemplateItem inserts it before that item, so
            // items with equal DisplayOrder end up in reverse of this order.
            foreach (var simulationTemplate in this.SimulationTemplateViewModel.SimulationTemplates.Where(template => template.ShowInHomePage).OrderBy(template => template.DisplayOrder))
            {
                AddSimulationTemplateItem(simulationTemplate);
            }
        }

        /// <summary>
        /// AddSimulationTemplateItem
        /// </summary>
        private void AddSimulationTemplateItem(SimulationTemplate simulationTemplate)
        {
            // Each item subscribes to ClientDataModel events in its constructor, so every item
            // added here must later get CleanUp.
            SimulationTemplateItemViewModel simulationTemplateItem = 
                new SimulationTemplateItemViewModel(simulationTemplate, this.ClientDataModel);

            // Declared outside the loop so its final value is the insertion index.
            int i = 0;
            for (; i < this.simulationTemplatesCollection.Count; i++)
            {
                // Stops at the first item whose DisplayOrder is equal or greater. Example:
                // existing orders 1, 3, 5 and a new 3 stops at index 1, giving 1, 3 (new), 3, 5.
                if (this.simulationTemplatesCollection[i].SimulationTemplate.DisplayOrder >= simulationTemplate.DisplayOrder)
                {
                    break;
                }
            }

            // Reached on an empty list or when every existing DisplayOrder is smaller than the new
            // one.
            if (i == this.simulationTemplatesCollection.Count)
            {
                this.simulationTemplatesCollection.Add(simulationTemplateItem);
            }
            else
            {
                this.simulationTemplatesCollection.Insert(i, simulationTemplateItem);
            }
        }

        /// <summary>
        /// CleanUp
        /// </summary>
        public override void CleanUp()
        {
            // Detached first so no Add event reaches this tab while it tears down. This line reads
            // the view model that is nulled below, so CleanUp can run only once.
            this.SimulationTemplateViewModel.SimulationTemplates.CollectionChanged -= this.OnTemplatesCollectionChanged;

            this.simulationTemplateViewModel.CleanUp();
            this.simulationTemplateViewModel = null;

            foreach (SimulationTemplateItemViewModel simulationTemplateItem in this.simulationTemplatesCollection)
            {
                if (simulationTemplateItem != null)
                {
                    // Lets each item unsubscribe from ClientDataModel events before the list is
                    // emptied.
                    simulationTemplateItem.CleanUp();
                }
            }

            this.simulationTemplatesCollection.Clear();
        }
    }
}
