/*
 * Exposes one parametric variable of a curve set as a bindable name and value. The name comes from
 * the owner's ParametricVariables at the fixed index, and the value is looked up by that name in
 * the curve set's ParameterDictionary. Writing the value sends it to the server instead of
 * changing the dictionary. The constructor subscribes to both collections, and CleanUp must be
 * called to detach those handlers.
 */
using System;
using System.Collections.Specialized;

using Ixvoto.Utilities.NotificationObjects;

using SimCentral.Client.DataServices.DataModel;

// ReSharper disable once CheckNamespace
namespace SimCentral.Client.ViewModel.CurveEditor
{
    public class CurveEditorCurveSetParameterViewModel : NotificationObjectMapper
    {
        private readonly CurveTypeCurveSet curveTypeCurveSet;
        private readonly int parameterIndex;

        public CurveEditorCurveSetParameterViewModel(CurveTypeCurveSet curveTypeCurveSet, int parameterIndex)
        {
            this.curveTypeCurveSet = curveTypeCurveSet;
            this.parameterIndex = parameterIndex;
            // Either collection changing can shift the name at the index or the stored value, so
            // both raise a refresh of Name and Value.
            this.curveTypeCurveSet.ParameterDictionary.CollectionChanged += this.RefreshNameAndValue;
            ((ICurveType)this.curveTypeCurveSet.Owner).ParametricVariables.CollectionChanged += this.RefreshNameAndValue;
        }

        public void RefreshNameAndValue(object sender, NotifyCollectionChangedEventArgs arg)
        {
            this.OnPropertyChanged(nameof(this.Name));
            this.OnPropertyChanged(nameof(this.Value));
        }
        
        public void CleanUp()
        {
            ((ICurveType)this.curveTypeCurveSet.Owner).ParametricVariables.CollectionChanged -= this.RefreshNameAndValue;
            this.curveTypeCurveSet.ParameterDictionary.CollectionChanged -= this.RefreshNameAndValue;
        }

        public string Name => ((ICurveType)this.curveTypeCurveSet.Owner).ParametricVariables[this.parameterIndex].Name;

        public double Value
        {
            get
            {
                // Value is resolved through the current Name, so it follows the variable now at
                // the index.
                if (!this.curveTypeCurveSet.ParameterDictionary.TryGetValue(this.Name, out double val))
                {
                    // NaN marks a variable that has no entry in the dictionary yet.
                    return Double.NaN;
                }
                return val;
            }
            set => this.curveTypeCurveSet.UpdateValueOnServer(this.Name, value);
        }
    }
}
