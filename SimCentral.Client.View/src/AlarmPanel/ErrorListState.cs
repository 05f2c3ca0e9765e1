/*
 * Keeps one live collection of error rows per flowsheet. GetErrorList builds the state on first
 * use and stores it as a flowsheet extension, so later calls share the same instance and its
 * Errors collection. The state fills Errors by running a factory on each submodel and then on the
 * flowsheet itself. After that it tracks the Submodels and Connectors collections, adding rows for
 * added models and removing the rows of removed ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.View.AlarmPanel
{
    public static class ErrorListStateHelper
    {
        public static ErrorListState GetErrorList(this IFlowsheet _this)
        {
            // Returns the cached state when one exists; otherwise the new state is registered, so
            // the next call finds it.
            var errorList = _this.GetExtension<ErrorListState>();
            if (errorList == null)
            {
                errorList = new ErrorListState(_this, ErrorViewModel.GetErrors);
                _this.AddExtension(errorList);
            }

            return errorList;
        }
    }

    public class ErrorListState
    {
        private readonly Func<IModel, IEnumerable<ErrorViewModel>> errorsFactory;
        
        public ErrorListState(IFlowsheet flowsheet, Func<IModel, IEnumerable<ErrorViewModel>> errorsFactory)
        {
            this.errorsFactory = errorsFactory;
            // Rows from all submodels come first, then the flowsheet's own rows; with
            // ErrorViewModel.GetErrors and two plain submodels that is 8 + 8 + 7 = 23 rows.
            this.Errors = flowsheet.Submodels.Aggregate(new ObservableRangeCollection<ErrorViewModel>(), (previous, model) =>
            {
                previous.AddRange(this.errorsFactory.Invoke(model));
                return previous;
            });

            this.Errors.AddRange(this.errorsFactory.Invoke(flowsheet));

            // Connectors share this handler. Only Add and Remove change Errors; other actions
            // leave it as it is.
            flowsheet.Submodels.CollectionChanged += this.SubmodelsOnCollectionChanged;
            flowsheet.Connectors.CollectionChanged += this.SubmodelsOnCollectionChanged;
        }

        public ObservableRangeCollection<ErrorViewModel> Errors { get; private set; }

        private void SubmodelsOnCollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            switch (notifyCollectionChangedEventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    // OfType skips added items that are not IModel, so they get no rows.
                    var added = notifyCollectionChangedEventArgs.NewItems.OfType<IModel>();
                    added.Aggregate(this.Errors, (previous, model) =>
                    {
                        previous.AddRange(this.errorsFactory.Invoke(model));
                        return previous;
                    });
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var removed = notifyCollectionChangedEventArgs.OldItems.OfType<IModel>();
                    // Matching rows are gathered into a separate list first, so Errors is not
                    // altered while the Where query is still reading it.
                    var remove = removed.Aggregate(
                        new List<ErrorViewModel>(),
                        (result, element) =>
                        {
                            result.AddRange(this.Errors.Where(c => c.IsModel(element)));
                            return result;
                        });
                    
                    foreach (var task in remove)
                    {
                        this.Errors.Remove(task);
                    }

                    break;
            }
        }
    }
}
