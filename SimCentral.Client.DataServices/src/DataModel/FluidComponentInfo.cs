/*
 * A bindable record of one component's name, its value and whether the user set it, with each
 * change announced through SetProperty under the property's own name.
 */
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.Interfaces;
namespace SimCentral.Client.DataServices.DataModel
{
    public class FluidComponentInfo : NotificationObject, IFluidComponentInfo
    {

        private double composition;
        private bool isSetByUser;
        private string componentName;


        public string ComponentName
        {
            get { return componentName; }
            set { SetProperty(ref componentName, value, nameof(ComponentName)); }
        }
        /// <summary>
        /// Reads and writes the field named composition, so ComponentValue and that composition are
        /// the same value.
        /// </summary>
        public double ComponentValue
        {
            get { return composition; }
            set { SetProperty(ref composition, value, nameof(ComponentValue)); }
        }

        public bool IsSetByUser
        {
            get { return isSetByUser; }
            set { SetProperty(ref isSetByUser, value, nameof(IsSetByUser)); }
        }

    }
}
