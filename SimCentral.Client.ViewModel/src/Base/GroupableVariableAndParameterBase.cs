namespace SimCentral.Client.ViewModel.Base
{
    using System.ComponentModel;
    using Ixvoto.Utilities.NotificationObjects;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// A variable or parameter row that the grids group by its model group: the group's name, place,
    /// description and whether it starts expanded, read from the group the row belongs to.
    /// </summary>
    public abstract class GroupableVariableAndParameterBase : VariableAndParameterBase, IGroupable
    {
        protected GroupableVariableAndParameterBase(IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
        }

        /// <summary>The name of the row's group.</summary>
        public abstract string Group { get; }

        /// <summary>Place of the group among the model's groups; rows without a group go last.</summary>
        [DependsOn("GroupObject")]
        public virtual int ModelGroupSequenceId => this.GroupObject?.SequenceId ?? int.MaxValue;

        [DependsOn("GroupObject")]
        public virtual string ModelGroupDescription => this.GroupObject?.Description ?? string.Empty;

        [DependsOn("GroupObject")]
        public virtual bool GroupIsExpandedByDefault => this.GroupObject?.IsExpandedByDefault ?? false;

        /// <summary>The group the row belongs to, or null.</summary>
        protected abstract IGroup GroupObject { get; }

        /// <summary>
        /// Handles a change of the row's group (its description, place or expansion): the group
        /// columns are raised again.
        /// </summary>
        protected void GroupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(nameof(this.ModelGroupSequenceId));
            this.OnPropertyChanged(nameof(this.ModelGroupDescription));
            this.OnPropertyChanged(nameof(this.GroupIsExpandedByDefault));
        }
    }
}
