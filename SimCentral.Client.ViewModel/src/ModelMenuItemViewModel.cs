using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.ViewModel
{
    public class ModelMenuItemViewModel : MenuItemViewModel
    {
        /// <summary>
        /// Empty Constructor
        /// </summary>
        public ModelMenuItemViewModel()
        {
        }


        /// <summary>
        /// Constructor taking the Item Name
        /// </summary>
        public ModelMenuItemViewModel(string name):base(name)
        {
        }

        /// <summary>
        /// Constructor taking the Item Name, CommandParameter, item classification and primary key
        /// </summary>
        public ModelMenuItemViewModel(string name, string commandParameter, string itemClassification, PrimaryKey primaryKeyInfo)
            : base(name, commandParameter)
        {
            // ItemClassification and PrimaryKeyInfo are set only by this constructor; the other
            // constructors leave them null.
            ItemClassification = itemClassification;
            PrimaryKeyInfo = primaryKeyInfo;
        }

        public string ItemClassification { get; set; }

        //Added for Cut,Copy&Paste
        public PrimaryKey PrimaryKeyInfo { get; set; }
    }
}
