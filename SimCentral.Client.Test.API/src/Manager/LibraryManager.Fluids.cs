/*
 * Exposes script-callable operations on a library's fluid types. Create, create-empty and rename
 * call the client's library objects, then poll the client data model until the change appears, all
 * inside Waiter.ExecuteTask bounded by TimeOut. Blend and temperature-dependent override calls go
 * by method name through RequestAsync and turn the Response into a success flag or parsed JSON.
 * Libraries and fluids are matched by name ignoring case, and GetLibrary throws ArgumentException
 * when no library matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// The fluid types of a library: created, renamed and listed through the client's library, and
    /// blended or given temperature-dependent overrides by the server's library manager.
    /// </summary>
    public partial class LibraryManager
    {
        /// <summary>
        /// The item type name passed to both GenerateUowForCreate and CreateItemType.
        /// </summary>
        private const string FluidTypeItemType = "FluidType";

        [ExportMethod("Create a fluid type in a library")]
        public async Task<object> CreateFluid(dynamic input)
        {
            string libName = input.libName;
            string fluidName = input.fluidName;
            ILibrary library = this.GetLibrary(libName);
            return await Waiter.ExecuteTask(() =>
            {
                // Named in the item itself: the server names a new library item by its ItemMsg.Name only.
                library.RequestServerUpdate(library.GenerateUowForCreate(FluidTypeItemType, null, null, null, null, fluidName)).Wait();
                // Completion means a fluid with that name, ignoring case, is present in the client
                // model, so a name that already existed ends the wait at once.
                return Waiter.WaitForInprogress(() => FindFluid(library, fluidName) != null, clientDataModel.ClientDataAccess);
            }, (int)TimeOut(input));
        }

        [ExportMethod("Create a fluid type, named by the server, in a library")]
        public async Task<object> CreateEmptyFluid(dynamic input)
        {
            string libName = input.libName;
            ILibrary library = this.GetLibrary(libName);
            return await Waiter.ExecuteTask(() =>
            {
                // The count is taken before the request, so any growth ends the wait: with 3
                // fluids it waits for 4 or more, whoever added the fluid.
                int count = library.FluidTypes.Count;
                library.CreateItemType(FluidTypeItemType).Wait();
                return Waiter.WaitForInprogress(() => library.FluidTypes.Count > count, clientDataModel.ClientDataAccess);
            }, (int)TimeOut(input));
        }

        [ExportMethod("Rename a fluid type of a library")]
        public async Task<object> RenameFluid(dynamic input)
        {
            string libName = input.libName;
            string oldFluidName = input.oldFluidName;
            string newFluidName = input.newFluidName;
            ILibrary library = this.GetLibrary(libName);
            // The lookup runs before the timed task, so a missing old name throws before any
            // request is sent.
            IFluidType fluid = FindFluid(library, oldFluidName) ?? throw new ArgumentException("Fluid " + oldFluidName + " doesn't exists", nameof(oldFluidName));
            return await Waiter.ExecuteTask(() =>
            {
                ((ISimObject)fluid).UpdateValueOnServer("Rename", newFluidName).Wait();
                // If the new name equals the old one ignoring case, this condition already holds
                // and the wait ends immediately.
                return Waiter.WaitForInprogress(() => FindFluid(library, newFluidName) != null, clientDataModel.ClientDataAccess);
            }, (int)TimeOut(input));
        }

        [ExportMethod("The names of the fluid types of a library")]
        public Task<object> GetFluids(dynamic input)
        {
            string libName = input.libName;
            // Reads the client's current list without contacting the server and ignores any
            // timeOut.
            return Task.FromResult<object>(this.GetLibrary(libName).FluidTypes.Select(f => f.Name).ToArray());
        }

        [ExportMethod("Blend a fluid with the library's property template")]
        public async Task<object> ProcessBlend(dynamic input)
        {
            Response response = await this.RequestAsync("ProcessBlend", TimeOut(input), input.libName, input.fluidName, input.blendName);
            return response.State == StatusMsg.State.Success;
        }

        [ExportMethod("Read the temperature-dependent override of a fluid's component property")]
        public async Task<object> ReadTempDependentOverride(dynamic input)
        {
            Response response = await this.RequestAsync("ReadTempDependentOverride", TimeOut(input), input.libName, input.fluidName, input.propertyName, input.componentName, input.attributes);
            if (response.State != StatusMsg.State.Success)
            {
                // A failure is returned as a string with this prefix and the server's message
                // instead of being thrown, so callers must check for the prefix.
                return "$EXCEPTION " + response.Value;
            }

            // The success value is parsed without a target type, so the caller gets Json.NET's
            // generic object form.
            return JsonConvert.DeserializeObject(response.Value);
        }

        [ExportMethod("Clear the temperature-dependent override of a fluid's component property")]
        public async Task<object> ClearTempDependentOverride(dynamic input)
        {
            Response response = await this.RequestAsync("ClearTempDependentOverride", TimeOut(input), input.libName, input.fluidName, input.propertyName, input.componentName, input.attributes);
            return response.State == StatusMsg.State.Success;
        }

        [ExportMethod("Set the temperature-dependent override of a fluid's component property")]
        public async Task<object> UpdateTempDependentOverride(dynamic input)
        {
            Response response = await this.RequestAsync("UpdateTempDependentOverride", TimeOut(input), input.libName, input.fluidName, input.propertyName, input.componentName, input.attributes, input.attributeValues);
            return response.State == StatusMsg.State.Success;
        }

        private Task<Response> RequestAsync(string methodName, int timeout, params object[] parameters)
        {
            // The parameters are forwarded in the given order, so each caller's argument order has
            // to match the remote method's.
            return HelperDirectAccess.Execute("ILibraryManager", methodName, parameters, clientDataModel.ClientDataAccess, timeout);
        }

        private ILibrary GetLibrary(string libName)
        {
            return clientDataModel.LibraryManager.Libraries.FirstOrDefault(l => string.Equals(l.Name, libName, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("Library " + libName + " doesn't exists", nameof(libName));
        }

        private static IFluidType FindFluid(ILibrary library, string fluidName)
        {
            return library.FluidTypes.FirstOrDefault(f => string.Equals(f.Name, fluidName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The call's timeOut when it gives one, else the ApiOptions' timeout.
        /// </summary>
        private static int TimeOut(dynamic input)
        {
            object timeOut = input.timeOut;
            // A null, zero or negative timeOut falls back to the ApiOptions timeout. For example,
            // 0 or -5 gives the default, while the string "30000" converts to 30000. A non-numeric
            // string makes Convert.ToInt32 throw FormatException.
            int value = timeOut == null ? 0 : Convert.ToInt32(timeOut, CultureInfo.InvariantCulture);
            return value > 0 ? value : SystemHelper.Instance.Value.ApiOptions.Timeout.Value;
        }
    }
}
