/*
 * Runs a read cycle for formula builders: connect, create items, register and read, unregistering
 * in a finally block even when registration or reading throws.
 */
using System.Threading.Tasks;

namespace SimCentral.ExcelAddIn.SharedData.ObjectBuilders
{
    internal static class ExtensionBuilder
    {
        public static async Task Construct(this ObjectBuilder<ZaldeLinFormula> builder)
        {
            builder.Connect();
            builder.CreateObjects();
            try
            {
                builder.RegisterItems();
                builder.ReadItems();
            }
            finally
            {
                await builder.UnRegisterItems().ConfigureAwait(false);
            }
        }
    }
}
