/*
 * Gives indexed access to an array of submodels. An expression such as Tray[3] on this object
 * finds the submodel with that indexed name under the current model. It returns a
 * ModelValueProvider for that submodel, building it once and then taking it from the inherited
 * cache. The monitoring and unit services passed in are handed to each provider it creates and are
 * dropped on dispose.
 */
using System.Dynamic;
using System.Globalization;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.Table.ValueProviders
{
    public class ArraySubModelProvider : DynamicNotificationObject
    {
        #region fields

        private readonly string subModelName;
        private IMonitoringService monitoringService;        
        private IUomController uomController;

        #endregion

        #region constructors

        public ArraySubModelProvider(IMonitoringService monitoringService, IModel currentModel, string subModelName,IUomController uomController) : base(currentModel)
        {
            this.monitoringService = monitoringService;
            this.subModelName = subModelName;
            this.uomController = uomController;
        }

        #endregion

        #region functions

        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            if (indexes.Length == 1)
            {
                // With subModelName "Tray" and index 3 this yields "Tray[3]", and the invariant
                // culture keeps the index text independent of the user's culture.
                var submodelName = string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", subModelName, indexes[0]);

                // note the index here is part of the submodel name
                var subModel = ((IModel)CurrentSimObject).Submodels.GetSimObject(submodelName);
                if (subModel != null)
                {
                    // The cache is keyed by the found submodel's Name, so repeated lookups of the
                    // same element reuse one provider.
                    var hasValue = GetFromCache(subModel.Name, out result);
                    if (hasValue)
                        return true;

                    result = Cache[subModel.Name] = new ModelValueProvider(monitoringService, subModel, uomController);
                    return true;
                }
            }

            // Several indexes, or no submodel with the built name, fall through to the base class
            // handling.
            return base.TryGetIndex(binder, indexes, out result);
        }

        public override void Dispose()
        {
            base.Dispose();
            monitoringService = null;
            this.uomController = null;
        }

        #endregion
    }
}
