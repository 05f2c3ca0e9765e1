namespace SimCentral.Client.DataServices.DataModel
{
    using Ixvoto.Utilities.NotificationObjects;

    /// <summary>
    /// The object a reference (an elevated reference, a tag mapping) points to, as the server's
    /// browse describes it.
    /// </summary>
    public class ReferenceObject : NotificationObject, IReferenceObject
    {
        public ReferenceObject(long objectKey, string name)
        {
            this.ObjectKey = objectKey;
            this.Name = name;
        }

        public long ObjectKey { get; }

        public string Name { get; }
    }
}
