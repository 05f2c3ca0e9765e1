/*
 * Packs the file name, the file text and the target library's primary key into named string
 * parameters. It then sends them through the client data access as an extension unit of work of
 * the IkcMigrationType kind. The task comes from ExtensibilityHelper, and completion or failure is
 * reported through it.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataAccess;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Migration.Interfaces;

namespace SimCentral.Client.Migration.MigrationSource
{
    [Export(typeof(IMigrationUOWSender))]
    public class MigrationUOWSender : IMigrationUOWSender
    {
        /// <summary>
        /// Passed unchanged as the unit-of-work type, so the receiving side must recognise exactly
        /// this string.
        /// </summary>
        public const string IkcMigrationType = "Migration.ikc";
        private readonly IClientDataAccess clientDataAccess;

        [ImportingConstructor]
        public MigrationUOWSender(IClientDataAccess clientDataAccess)
        {
            clientDataAccess.ThrowIfNullArgument(nameof(clientDataAccess));

            this.clientDataAccess = clientDataAccess;
        }

        /// <summary>
        /// Send the file content to server(Migrate through the UOW)
        /// </summary>
        public Task SendMigrationDataToServer(string fluidName, string ppdxData, ILibrary library)
        {
            // Only the library is null-checked; a null name or null data is stored as a null
            // dictionary value.
            library.ThrowIfNullArgument(nameof(library));
            // The keys are the parameter names on the receiving side; renaming any of them changes
            // what the server sees.
            Dictionary<string, string> stringParameters = new Dictionary<string, string>
                {
                    { "FluidName", fluidName},
                    { "PPDXData", ppdxData },
                    { "LibraryPrimaryKey", library.PrimaryKeyInfo.ToString() }
                };

            return ExtensibilityHelper.SendExtensionUoW(this.clientDataAccess, IkcMigrationType, library, stringParameters);
        }
    }
}
