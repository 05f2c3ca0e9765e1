using System.Threading.Tasks;

namespace SimCentral.ExcelAddIn.SharedData.ObjectBuilders
{
    /// <summary>
    /// Contract for the steps of a builder. The directors call the steps in a fixed order, and each
    /// step depends on the state left by the one before it.
    /// </summary>
    public abstract class ObjectBuilder<T> where T: IRegistryItem
    {
        /// <summary>
        /// Gets the Objects.
        /// </summary>
        public T[] Objects { get; protected set; }

        /// <summary>
        /// Connects to an iData server.
        /// </summary>
        public abstract void Connect();

        /// <summary>
        /// Create objects from business objects.
        /// </summary>
        public abstract void CreateObjects();

        /// <summary>
        /// Register items on the iData server.
        /// </summary>
        public abstract bool RegisterItems();

        /// <summary>
        /// Read items.
        /// </summary>
        public abstract bool ReadItems();

        /// <summary>
        /// Write items.
        /// </summary>
        public abstract uint WriteItems();

        /// <summary>
        /// Unregister Items if already registered.
        /// </summary>
        public abstract Task UnRegisterItems();
    }
}
