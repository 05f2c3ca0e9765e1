/*
 * Forms the base for one row in the transfer list: a file from a previous data folder that may be
 * imported. It keeps Exists current by watching a live collection: the constructor hooks
 * PropertyChanged on every item already present, CollectionChanged hooks added items and unhooks
 * removed ones, and any collection change or Name change raises Exists. Subclasses supply Import
 * and set Imported, whose setter also raises Exists.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.Transfer
{
   public abstract class PreviousTypeViewModel<T> : NotificationObject where T : ISimObject
    {
        private readonly ObservableCollection<T> items;
        private bool imported;
        protected readonly string FilePath;

        protected PreviousTypeViewModel(string filePath, ObservableCollection<T> items)
        {
            Extensions.ThrowIfNullArgument(filePath, "filePath", "");
            FilePath = filePath;
            this.items = items;
            // For "C:\Data\Sims\Pump.simx" Name is "Pump", which is the value Exists compares
            // against each item's Name.
            Name = Path.GetFileNameWithoutExtension(filePath);
            this.items.CollectionChanged += CollectionChanged;
            foreach (var item in items)
            {
                item.PropertyChanged += NameChanged;
            }
        }

        public void CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (args.NewItems != null)
            {
                foreach (var item in args.NewItems)
                {
                    ((ISimObject)item).PropertyChanged += NameChanged;
                }
            }
            if (args.OldItems != null)
            {
                foreach (var item in args.OldItems)
                {
                    ((ISimObject)item).PropertyChanged -= NameChanged;
                }
            }
            OnPropertyChanged("Exists");
        }

        private void NameChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "Name")
            {
                OnPropertyChanged("Exists");
            }
        }

        public abstract void Import();
        
        public string Name { get; private set; }
        public bool ToImport { get; set; }
        /// <summary>
        /// After an import Exists is false even when a same-named item is now in the collection,
        /// such as the one just imported.
        /// </summary>
        public bool Exists => !Imported && items.Any(a => a.Name == Name);

        public bool Imported
        {
            get { return imported; }
            set
            {
                imported = value;
                OnPropertyChanged("Imported");
                OnPropertyChanged("Exists");
            }
        }
    }
}
