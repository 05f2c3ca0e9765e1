/*
 * Finds the library model a simulation model came from by parsing its full type into a primary key
 * and searching the matching library by name. A null model, an empty type or an unknown library
 * gives null.
 */
using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    public static class UsefullExtension
    {
        public static ISimObject GetSourceModelFromLibrary(this IClientDataModel clientDataModel, IModel model)
        {
            if (string.IsNullOrEmpty(model?.FullModelType))
            {
                return null;
            }

            var primaryKey = new PrimaryKey(model.FullModelType);
            // A type in the library namespace names its library in FirstName; any other type is
            // looked up in the first library of the model's simulation.
            ILibrary library = primaryKey.InLibraryNamespace
                ? clientDataModel.LibraryManager.FindLibrary(primaryKey.FirstName)
                : model.Sim.Libraries[0];

            if (library == null)
            {
                return null;
            }

            return library.FindModel(primaryKey.Name);
        }
    }
}
