namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.CodeDom.Compiler;
    using System.Dynamic;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Ixvoto.Utilities.Logging;
    using Microsoft.CSharp.RuntimeBinder;
    using Newtonsoft.Json;
    using SimCentral.Scripting.Interface;

    /// <summary> An automation session export. </summary>
    public partial class LibraryManagerExport : ILibraryManager, IAutomationManager
    {
        /// <summary> Clears the temporary dependent override. </summary>
        ///
        /// <param name="libName">     Name of the library. </param>
        /// <param name="fluidName">   Name of the fluid. </param>
        /// <param name="propertyName">Name of the property. </param>
        /// <param name="componentName">Name of the component. </param>
        /// <param name="attributes">  The attributes. </param>
        /// <param name="timeOut">     Amount of time this call can take. </param>
        ///
        /// <returns> True if it succeeds, false if it fails. </returns>
        public async Task<bool> ClearTempDependentOverride(string libName, string fluidName, string propertyName, string componentName, string[] attributes, object timeOut)
        {
            // Kept as the last API method called, and logged before the request is sent.
            DiagSupport.LastApiMethodMessage = "Scripting: ClearTempDependentOverride";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic request = new ExpandoObject();
            request.libName = libName;
            request.fluidName = fluidName;
            request.propertyName = propertyName;
            request.componentName = componentName;
            request.attributes = attributes;
            request.timeOut = timeOut;
            // Starts as null so the catch filter lets through a binder error raised before any
            // reply was assigned.
            dynamic response = null;
            try
            {
                response = await SystemHelper.Instance.Value.GeHelper<Manager.LibraryManager>().ClearTempDependentOverride(request);

                string error = response as string;
                if (error != null)
                {
                    // Prefixes are matched ignoring case under the current culture, and the
                    // exception prefix is tested before the timeout prefix.
                    if (error.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(error);
                    }
                    if (error.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(error);
                    }
                }
                // The dynamic result is converted to bool only at run time, so any other string
                // reply throws RuntimeBinderException here, which the filter below turns into an
                // error carrying the reply text.
                return response;
            }
            catch (RuntimeBinderException) when (response is string)
            {
                // The string reply becomes the exception message.
                throw new InvalidOperationException(response);
            }
        }

        /// <summary> Creates an empty fluid. </summary>
        ///
        /// <param name="libName">Name of the library.</param>
        /// <param name="timeOut"> Amount of time this call can take. (Specify 0 get some amount of
        /// time, or an expected amount you believe this call to take.) </param>
        ///
        /// <returns> True if it succeeds, false if it fails. </returns>
        public async Task<bool> CreateEmptyFluid(string libName, int timeOut)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: CreateEmptyFluid";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic request = new ExpandoObject();
            request.libName = libName;
            // A timeout of 0 means the configured default from ApiOptions, so 0 is never sent.
            // ClearTempDependentOverride passes its timeout through unchanged.
            request.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
            dynamic response = null;
            try
            {
                response = await SystemHelper.Instance.Value.GeHelper<Manager.LibraryManager>().CreateEmptyFluid(request);

                string error = response as string;
                if (error != null)
                {
                    if (error.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(error);
                    }
                    if (error.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(error);
                    }
                }
                // Same run-time bool conversion as ClearTempDependentOverride: a string reply
                // without a known prefix ends in InvalidOperationException.
                return response;
            }
            catch (RuntimeBinderException) when (response is string)
            {
                throw new InvalidOperationException(response);
            }
        }
    }
}
