namespace SimCentral.Client.ViewModel.CutSetEditor
{
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.Base;

    /// <summary>
    /// An editor of one library object that is not a model (the cut-set editor): the object it edits.
    /// </summary>
    public abstract class EditorViewModelExtension : EditorViewModelBase
    {
        protected EditorViewModelExtension(IGraphicalContainer editedObject, IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
            this.EditedObject = editedObject;
        }

        public IGraphicalContainer EditedObject { get; }
    }
}
