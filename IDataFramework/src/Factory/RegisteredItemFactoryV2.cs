using IDataFramework.Implementation;
using IDataFramework.Interfaces;

namespace IDataFramework.Factory
{
    /// <summary>
    /// Factory Class used to produce Instances of the RegisteredItem Class
    /// </summary>
    public class RegisteredItemFactoryV2 : IRegisteredItemFactoryV2
    {
        /// <summary>
        /// Creates a regular item that isn't system driven
        /// </summary>
        /// <returns>Returns <see cref="IRegisteredItemV2"/></returns>
        public IRegisteredItemV2 CreateRegisteredItem(string name)
        {
            // Passing false explicitly matches the constructor default, keeping both factory
            // methods symmetric.
            return new RegisteredItemV2(name, false);
        }

        /// <summary>
        /// Creates an item that is system driven
        /// </summary>
        /// <returns>Returns <see cref="IRegisteredItemV2"/></returns>
        public IRegisteredItemV2 CreateRegisteredSystemItem(string name)
        {
            // Items made here start with IsSystemItem true, but the flag stays settable afterwards
            // through the property.
            return new RegisteredItemV2(name, true);
        }
    }
}
