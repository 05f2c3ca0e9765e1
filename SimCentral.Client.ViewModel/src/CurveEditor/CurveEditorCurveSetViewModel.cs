/*
 * Wraps a CurveTypeCurveSet for the curve editor and builds one parameter view model for each
 * entry of its ParameterDictionary. It keeps that list sized to the dictionary as entries are
 * added, removed or reset. Model property changes are forwarded through static mappings computed
 * once per type, so dependent view-model properties refresh. A rename goes through
 * SimObjectRename, and a one-shot error handler restores the previous name if the server reports
 * an error for it. CleanUp detaches both model subscriptions and cleans every parameter view
 * model.
 */
using System.Collections.Generic;
using System.Reflection;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;
using System.ComponentModel;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataAccess;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities;
using System.Collections.Specialized;

namespace SimCentral.Client.ViewModel.CurveEditor
{
    public class CurveEditorCurveSetViewModel : DataModelViewModelBase
    {
        private static readonly Dictionary<string, List<string>> _propertiesMapping;
        private static readonly Dictionary<string, List<MethodInfo>> _methodsMapping;

        /// <summary>
        /// Runs once for the type, so every instance shares these two mappings;
        /// GenericModelPropertyChanged looks up incoming model property names in them.
        /// </summary>
        static CurveEditorCurveSetViewModel()
        {
            _propertiesMapping = NotificationObjectMapper.GetPropertiesMapping<CurveEditorCurveSetViewModel>();
            _methodsMapping = NotificationObjectMapper.GetMethodsMapping<CurveEditorCurveSetViewModel>();
        }

        public CurveEditorCurveSetViewModel(CurveTypeCurveSet curveSet, IClientDataModel clientDataModel) : base(clientDataModel)
        {
            Extensions.ThrowIfNullArgument(curveSet, nameof(curveSet));

            // Each instance gets a fresh GUID, so two view models over the same curve set still
            // have different ids.
            UniqueId = System.Guid.NewGuid().ToString();

            CurveSet = curveSet;

            Parameters = new ObservableRangeCollection<CurveEditorCurveSetParameterViewModel>();
            // Each parameter view model is given its index, so position i in Parameters stands for
            // index i of the dictionary.
            for (var i = 0; i < CurveSet.ParameterDictionary.Count; i++)
            {
                Parameters.Add(new CurveEditorCurveSetParameterViewModel(CurveSet, i));
            }

            InitializePropertyChanged();
        }

        private void InitializePropertyChanged()
        {
            CurveSet.PropertyChanged += GenericModelPropertyChanged;

            CurveSet.ParameterDictionary.CollectionChanged += ParameterDictionary_CollectionChanged;
        }

        private void ParameterDictionary_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Reset cleans up each item and empties the view list.
                case NotifyCollectionChangedAction.Reset:
                    foreach (var parameter in Parameters) parameter.CleanUp();
                    Parameters.Clear();
                    break;
                case NotifyCollectionChangedAction.Add:
                    // New items are always appended with indexes continuing from Parameters.Count,
                    // whatever position the event reports. For example, a dictionary of 5 and a
                    // list of 3 adds view models for indexes 3 and 4.
                    var add = CurveSet.ParameterDictionary.Count - Parameters.Count;
                    while (add-- > 0)
                    {
                        Parameters.Add(new CurveEditorCurveSetParameterViewModel(CurveSet, Parameters.Count));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // The value is zero or negative here. With a dictionary of 2 and a list of 4
                    // it starts at -2, and the loop cleans up and drops the last two items,
                    // trimming from the end.
                    var remove = CurveSet.ParameterDictionary.Count - Parameters.Count;
                    while (remove++ < 0)
                    {
                        var lastIndex = Parameters.Count - 1;
                        Parameters[lastIndex].CleanUp();
                        Parameters.RemoveAt(lastIndex);
                    }
                    break;
            }
        }

        public CurveTypeCurveSet CurveSet { get; }

        [DependsOn(nameof(CurveTypeCurveSet.Name))]
        public string Name
        {
            get { return CurveSet.Name; }
            set
            {
                // Assigning the current name does nothing, so there is no handler subscription and
                // no server call.
                if (value != CurveSet.Name)
                {
                    // Subscribes for one server error; the handler unsubscribes itself on the
                    // first message for a rename this object recorded.
                    ClientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
                    SimObjectRename(value, CurveSet, "Rename");
                }
            }
        }

        public ObservableRangeCollection<CurveEditorCurveSetParameterViewModel> Parameters { get; }

        private void DataAccessErrorMessageReceived(string key, string message)
        {
            // Messages for keys that were not recorded are ignored, and the handler stays
            // subscribed.
            if (!RenamedSimObjects.ContainsKey(key)) return;
            ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;

            // A blank message still unsubscribes the handler, but it keeps the current name and
            // the recorded entry.
            if (string.IsNullOrWhiteSpace(message)) return;
            Error = message;
            // The previous name goes back through the Name setter. If it differs from
            // CurveSet.Name, this subscribes again and sends another rename while Error holds the
            // message.
            Name = RenamedSimObjects[key];
            OnPropertyChanged(nameof(Name));
            Error = null;
            RenamedSimObjects.Remove(key);
        }

        public string UniqueId { get; }

        private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            MappedPropertyChanged(_propertiesMapping, args);
            MappedMethodInvoke(_methodsMapping, args);
        }

        public override void CleanUp()
        {
            // Both model subscriptions are detached before Parameters is cleared, so no dictionary
            // event rebuilds the list during cleanup.
            CurveSet.ParameterDictionary.CollectionChanged -= ParameterDictionary_CollectionChanged;

            CurveSet.PropertyChanged -= GenericModelPropertyChanged;

            foreach (var parameter in Parameters) parameter.CleanUp();
            Parameters.Clear();

            base.CleanUp();
        }
    }
}
