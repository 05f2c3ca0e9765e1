/*
 * Presents one named conditional icon of a graphical object for editing. Setters for SequenceId,
 * ConditionName and Description send the new value to the server under a key of the form
 * "Property.name" and leave the local field alone. The local fields change only when the graphical
 * object raises a matching PropertyChanged, which ProcessConditionalIconTokenizedProperty turns
 * back into this view model's own notification. Renaming works through a map keyed by this
 * instance's generated id, and CleanUp must be called to detach the event handler.
 */
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Interfaces;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;

namespace SimCentral.Client.ViewModel.ModelEditor
{
    public class ModelEditorIconViewModel : ModelEditorBaseViewModel
    {
        #region Private Members

        /// <summary>
        /// A fresh GUID for each instance, used as the key into
        /// GraphicalObject.UniqueIdToIconsNameMap so a server-side rename can find this icon.
        /// </summary>
        private readonly string uniqueId;
        private string name;
        private string conditionName;
        private string description;
        private string icon;
        private bool isDefault;
        private int sequenceId;

        private readonly IEditorIcons iconEditor;

        #endregion

        #region Constructors

        /// <summary>
        /// Subscribes to GraphicalObject.PropertyChanged; the subscription stays until CleanUp. The
        /// base is built from graphicalObject.Owner, so a null graphicalObject throws before any
        /// field is set.
        /// </summary>
        public ModelEditorIconViewModel(string name, string conditionName, string description, int sequenceId, GraphicalObject graphicalObject, IEditorIcons iconEditor, IClientDataModel clientDataModel)
            : base(graphicalObject.Owner, clientDataModel)
        {
            this.name = name;
            this.conditionName = conditionName;
            this.description = description;
            this.sequenceId = sequenceId;
            GraphicalObject = graphicalObject;
            this.iconEditor = iconEditor;
            uniqueId = Guid.NewGuid().ToString();
            GraphicalObject.PropertyChanged += GraphicalObjectPropertyChanged;
            InitializeCommands();
        }

        #endregion

        #region Commands

        public ICommand UpdateDefaultIconCommand { get; set; }

        #endregion

        #region Properties

        public override ISimObject RelatedSimObject
        {
            get { return GraphicalObject; }
        }

        public string Name
        {
            get { return name; }
            set
            {
                // This is checked against the old name before it is overwritten, so an editor
                // whose IconKey pointed at this icon keeps pointing at it after the rename.
                if (iconEditor.IconKey == name)
                {
                    iconEditor.IconKey = value;
                }
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public override int SequenceId
        {
            get { return sequenceId; }
            set
            {
                // Only a real change is sent. The key uses the current name, e.g.
                // "SequenceId.Condition1".
                if (sequenceId != value)
                {
                    sequenceId = value;
                    GraphicalObject.UpdateValueOnServer(string.Format(CultureInfo.InvariantCulture,
                        "{0}.{1}", "SequenceId", name), value);
                }
            }
        }

        public string ConditionName
        {
            get { return conditionName; }
            set
            {
                // The conditionName field is not set here. It is refreshed when the server echoes
                // "Condition.<name>" back through ProcessConditionalIconTokenizedProperty.
                GraphicalObject.UpdateValueOnServer(string.Format(CultureInfo.InvariantCulture,
                    "{0}.{1}", "Condition", name), value);
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                GraphicalObject.UpdateValueOnServer(string.Format(CultureInfo.InvariantCulture,
                    "{0}.{1}", "Description", name), value);
            }
        }

        public string Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                isDefault = value;
                OnPropertyChanged("IsDefault");
            }
        }

        public string UniqueId
        {
            get { return uniqueId; }
        }

        public GraphicalObject GraphicalObject { get; private set; }

        #endregion

        private void InitializeCommands()
        {
            UpdateDefaultIconCommand = new DelegateCommand(UpdateDefaultIcon);
        }

        private void UpdateDefaultIcon(object parameter)
        {
            // A parameter that is not a string becomes null, and that null is what gets sent as
            // DefaultIcon.
            var iconName = parameter as string;
            GraphicalObject.UpdateValueOnServer("DefaultIcon", iconName);
        }

        private void GraphicalObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string property = e.PropertyName;
            switch (property)
            {
                case "DefaultIcon":
                    // Recomputed for every icon view model on the object, so at most the one whose
                    // name matches the new default reads true.
                    IsDefault = name == GraphicalObject.DefaultIcon;
                    break;
                case "UniqueIdMap":
                    string existingName = string.Empty;
                    // The entry is removed once applied, so a later "UniqueIdMap" notification
                    // does not rename this icon again. Setting Name also moves the editor's
                    // IconKey when needed.
                    if (GraphicalObject.UniqueIdToIconsNameMap.TryGetValue(uniqueId, out existingName))
                    {
                        Name = existingName;
                        GraphicalObject.UniqueIdToIconsNameMap.Remove(uniqueId);
                    }
                    break;
            }
            // Runs for every property, including the two above. Names without a dot split into one
            // part and are ignored there.
            ProcessConditionalIconTokenizedProperty(property);
        }

        /// <summary>
        /// These Conditional Icon related properties (icon, sequenceId, etc) are
        /// Dictionaries with "name" being the key. They are reported as a tokenized
        /// property "Icon.Condition1", "SequenceId.Condition1", 
        /// "Condition.Condition1".
        /// </summary>
        /// <param name="property">
        /// Specifies the tokenized property, like: Icon.Condition1
        /// </param>
        private void ProcessConditionalIconTokenizedProperty(string property)
        {
            // Example: "Condition.Condition1" with name "Condition1" splits into ["Condition",
            // "Condition1"]. It reads Conditions["Condition1"] and raises "ConditionName". A name
            // with two dots gives three parts and is ignored.
            string[] split = property.Split('.');
            if (split.Length == 2 && split[1] == name)
            {
                string append = string.Empty;
                switch (split[0])
                {
                    case "Icon":
                        Icon = GraphicalObject.Icons[name];
                        break;
                    case "SequenceId":
                        sequenceId = GraphicalObject.SequenceIds[name];
                        break;
                    case "Condition":
                        conditionName = GraphicalObject.Conditions[name];
                        append = "Name";
                        break;
                    case "Description":
                        description = GraphicalObject.Descriptions[name];
                        break;
                }
                // The notification reuses the token, so "SequenceId" and "Description" match their
                // properties, while "Condition" needs the appended "Name".
                string newPropertyName = split[0];
                if (!string.IsNullOrEmpty(append))
                {
                    newPropertyName = split[0] + append;
                }
                OnPropertyChanged(newPropertyName);
            }
        }

        #region Clean Up

        public override void CleanUp()
        {
            GraphicalObject.PropertyChanged -= GraphicalObjectPropertyChanged;
            base.CleanUp();
        }

        #endregion
    }
}
