/*
 * Runs a write cycle on any builder (connect, create items, register, write) and keeps the handle
 * WriteItems returns, which is 0 when nothing was written.
 */
namespace SimCentral.ExcelAddIn.SharedData.ObjectBuilders
{
    internal class SetObjectDirector<T> where T: IRegistryItem
    {
        public uint WriteHandle
        {
            get;
            set;
        }

        public void Construct(ObjectBuilder<T> objectBuilder)
        {
            objectBuilder.Connect();
            objectBuilder.CreateObjects();
            objectBuilder.RegisterItems();
            WriteHandle = objectBuilder.WriteItems();
        }
    }
}
