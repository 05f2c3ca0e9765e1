/*
 * Exposes library operations to callers as exported methods that take a dynamic input object:
 * import, delete, list, error report and model load. Each async method reads its fields from the
 * input, then runs its work through Waiter.ExecuteTask with the caller's timeout. Libraries are
 * always matched by name, ignoring case, against clientDataModel.LibraryManager.Libraries. The
 * import and delete paths call Waiter.WaitForResult on the client data access before reading that
 * list again to decide their boolean result.
 */
using JetBrains.Annotations;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("Library", "")]
    public partial class LibraryManager : IHelper
    {
        #region Private Fields

        private readonly IClientDataModel clientDataModel;
        private readonly ILibraryComponentBankRepository repository;
        private readonly IBlockableClientCallbacks clientCallBacks;

        #endregion Private Fields

        #region Public Constructors

        [ImportingConstructor]
        internal LibraryManager([NotNull] IClientDataModel clientDataModel, ILibraryComponentBankRepository repository)
        {
            if (clientDataModel == null) throw new ArgumentNullException(nameof(clientDataModel));

            this.clientDataModel = clientDataModel;
            this.repository = repository;
            // The cast throws InvalidCastException at construction if the model's ClientCallbacks
            // does not implement IBlockableClientCallbacks, so ImportLib can rely on Block being
            // available.
            this.clientCallBacks = (IBlockableClientCallbacks)this.clientDataModel.ClientDataAccess.ClientCallbacks;
        }

        #endregion Public Constructors

        #region Library API

        [ExportMethod("Import library")]
        [MethodParameter("libPath: string", "library path")]
        [MethodParameter("libName: string", "library name")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "if the library was imported or not")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> ImportLib(dynamic input)
        {
            string libPath = (string)input.libPath;
            string libName = (string)input.libName;
            // The casts on the dynamic input are bound at run time, so a missing or wrongly typed
            // field fails here, before any work starts.
            int timeout = (int)input.timeOut;

            return await Waiter.ExecuteTask(() =>
            {
                // A relative path is resolved against the process's current directory.
                libPath = Path.GetFullPath(libPath);

                if (!File.Exists(libPath))
                {
                    throw new ArgumentException("library file doesn't exists", nameof(libPath));
                }

                // Rejects a name already in use, so a true result at the end cannot come from a
                // library that existed before the call.
                if (clientDataModel.LibraryManager.Libraries.Any(d => string.Equals(d.Name, libName, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new ArgumentException("library with such name already exists");
                }

                // The lambda reports success as ImportLibrary returning a non-null value; that
                // value is not used further here.
                clientCallBacks.Block(() =>
                {
                    return clientDataModel.LibraryManager.ImportLibrary(libPath, false) != null;
                }, timeout, 00);

                Waiter.WaitForResult(clientDataModel.ClientDataAccess);

                // The result checks libName, not the file, so it is false when the imported file
                // produces a library under a different name.
                return clientDataModel.LibraryManager.Libraries.Any(l => string.Equals(l.Name, libName, StringComparison.OrdinalIgnoreCase));

            }, timeout);
        }


        [ExportMethod("Delete Lib")]
        [MethodParameter("libName: string", " library name")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "if the library was delete or not")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> DeleteLib(dynamic input)
        {
            string libName = (string)input.libName;
            int timeout = (int)input.timeOut;

            return await Waiter.ExecuteTask((() =>
            {
                var task = clientDataModel.LibraryManager.DeleteLibrary(libName);
                // The delete task is awaited synchronously inside the ExecuteTask work; a false
                // result skips polling and returns false.
                task.Wait();
                if (task.Result)
                {
                    //wait until libName doesn't existss
                    bool result = false;
                    // Polls at most 10 rounds, each waiting first and then checking that no
                    // library has the name. If it disappears on round 3, the loop breaks with
                    // true; if it is still listed after round 10, the result stays false.
                    for (int count = 10; count > 0; --count)
                    {
                        Waiter.WaitForResult(clientDataModel.ClientDataAccess);
                        result = clientDataModel.LibraryManager.Libraries.All(l => !string.Equals(l.Name, libName, StringComparison.OrdinalIgnoreCase));
                        if (result) break;
                    }

                    return result;
                }
                else
                {
                    return false;
                }
            }), timeout, "Is the library existing ?").ConfigureAwait(false);
        }


        /// <summary>
        /// The Select is deferred, so the name/description pairs are built when the caller
        /// enumerates them and reflect the library list at that moment.
        /// </summary>
        [ExportMethod("Get list of libraries")]
        [MethodReturn("{name:string, description:string}[]", "return an array of library name and description")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public Task<object> GetLibraries(dynamic input) =>
            Task.FromResult((object)this.clientDataModel.LibraryManager.Libraries.Select(d => new ExternalType.NameDescription { name = d.Name, description = d.Description }));

        [ExportMethod("Get Library error")]
        [MethodParameter("libName: string", " library name or simulation name for the simulation related library")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("string[]", "return an array of model, curve type and fluid type names containing errors")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetLibraryError(dynamic input)
        {
            string libName = (string)input.libName;
            int timeout = (int)input.timeOut;

            return await Waiter.ExecuteTask((() =>
            {
                // Loaded libraries are searched first; only then is an open simulation with that
                // name tried, taking its first library. An unmatched simulation, or one with no
                // libraries, ends in the ArgumentException.
                ILibrary lib = clientDataModel.LibraryManager.Libraries.FirstOrDefault(l => string.Equals(l.Name, libName, StringComparison.OrdinalIgnoreCase));
                if (lib == null)
                {
                    lib = clientDataModel.OpenSims.FirstOrDefault(d => string.Equals(d.Name, libName, StringComparison.OrdinalIgnoreCase))?.Libraries
                            .FirstOrDefault();

                    if (lib == null)
                    {
                        throw new ArgumentException("Library " + libName + " doesn't exists", nameof(libName));
                    }
                }

                // Names are ordered models, then fluid types, then curve types. For example, one
                // faulty model "M" and one faulty curve type "C" give ["M", "C"]; with no errors
                // the array is empty.
                var result = lib.Models.Where(d => d.Error).Select(d => d.Name)
                    .Concat(lib.FluidTypes.Where(d => d.IsError).Select(d => d.Name))
                    .Concat(lib.CurveTypes.Where(d => d.IsError).Select(d => d.Name))
                    .ToArray();

                return result;
            }), timeout, "Is the library existing ?");

        }

        [ExportMethod("load model from a library")]
        [MethodParameter("libName: string", " library name")]
        [MethodParameter("modelName: string", " model name")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "if the model type was changed or not")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> LoadModel(dynamic input)
        {
            string libName = (string)input.libName;
            string modelName = (string)input.modelName;
            int timeOut = (int)input.timeOut;

            return await Waiter.ExecuteTask(() =>
            {
                // Unlike GetLibraryError, there is no fallback to open simulations here.
                ILibrary library = clientDataModel.LibraryManager.Libraries.FirstOrDefault(l => string.Equals(l.Name, libName, StringComparison.OrdinalIgnoreCase));
                if (library == null)
                {
                    throw new ArgumentException("Library " + libName + " doesn't exists", nameof(libName));
                }

                // Called on the library before its Models are searched, and again on the matched
                // model only.
                LoadLibSpaceObject(library);

                bool found = false;
                IModel model = library.Models.FirstOrDefault(m => string.Equals(m.Name, modelName, StringComparison.OrdinalIgnoreCase));
                if (model != null)
                {
                    LoadLibSpaceObject(model);
                    found = true;
                }

                // A missing model returns false rather than throwing, unlike a missing library;
                // the message passed to ExecuteTask is formatted with the invariant culture.
                return found;
            }, timeOut, string.Format(global::System.Globalization.CultureInfo.InvariantCulture, "could not load model {0} from {1}", modelName, libName));
        }

        #endregion Library API

    }
}
