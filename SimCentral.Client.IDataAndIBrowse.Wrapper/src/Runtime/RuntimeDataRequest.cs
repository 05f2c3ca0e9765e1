namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    /// <summary>
    /// Used to hold runtime data requests for subscribed IData as part of the queue.
    /// </summary>
    public class RuntimeDataRequest<T>
    {
        /// <summary>
        /// Gets or sets the object key.
        /// </summary>
        /// <value>The object key related to the IData request</value>
        public long ObjectKey { get; set; }

        /// <summary>
        /// Gets or sets the object name.
        /// </summary>
        /// <value>The object name.</value>
        public string ObjectName { get; set; }

        /// <summary>
        /// Gets or sets the object reference.
        /// </summary>
        /// <value>The object reference.</value>
        public IPublishable ObjectReference { get; set; }

        /// <summary>
        /// Gets or sets the element key.
        /// </summary>
        /// <value>The element key.</value>
        public string ElementKey { get; set; }

        /// <summary>
        /// Gets or sets the attribute key.
        /// </summary>
        /// <value>The attribute key.</value>
        public IDataKey AttributeKey { get; set; }

        /// <summary>
        /// Gets or sets the type of the object.
        /// </summary>
        /// <value>The type of the object.</value>
        public EngineeringType ObjectType { get; set; }

        /// <summary>
        /// Gets or sets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        public string DataType { get; set; }

        /// <summary>
        /// Gets or sets the monitor identifier.
        /// </summary>
        /// <value>The monitor identifier.</value>
        public int MonitorId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c> indicating the attribute is not visible.</value>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has reference.
        /// </summary>
        /// <value><c>true</c> if this instance has reference; otherwise, <c>false</c>.</value>
        public bool HasReference { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this attribute is subscribed.
        /// </summary>
        /// <value><c>true</c> if this attribute is subscribed; otherwise, <c>false</c>.</value>
        public bool IsSubscribed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="RuntimeDataRequest{T}"/> is root model.
        /// </summary>
        /// <value><c>true</c> if root model; otherwise, <c>false</c> value indicating this is ObjectAttribute.</value>
        public bool IsRootModel { get; set; }
    }
}
