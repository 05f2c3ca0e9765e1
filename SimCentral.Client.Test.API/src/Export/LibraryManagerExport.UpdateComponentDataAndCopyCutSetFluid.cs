/*
 * Wraps UpdateComponentData and CopyCutSetFluid for scripting, with warning 1591 suppressed for
 * the file. Each method packs its arguments into an ExpandoObject, replaces a 0 timeout with
 * ApiOptions.Timeout, awaits the LibraryManager helper, and turns "$EXCEPTION" or "$TIMEOUT"
 * string replies into exceptions. UpdateComponentData returns the reply as object, while
 * CopyCutSetFluid forces it to bool inside the try.
 */
#pragma warning disable 1591
namespace SimCentral.Client.Test.API.Export
{
  using System;
  using System.Dynamic;
  using System.Threading.Tasks;
  using System.CodeDom.Compiler;
  using SimCentral.Scripting.Interface;

  public partial class LibraryManagerExport: ILibraryManager, IAutomationManager
  {
        public async System.Threading.Tasks.Task<object> UpdateComponentData(string libName, string fluidName, object componentName, string parameterName, object parameterValue, int timeOut = 0, object apiOptions = null)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: UpdateComponentData"; Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic scm = new ExpandoObject();
            scm.libName = libName;
            scm.fluidName = fluidName;
            scm.componentName = componentName;
            scm.parameterName = parameterName;
            scm.parameterValue = parameterValue;
            scm.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
            // apiOptions is set on the bag even when it is null.
            scm.apiOptions = apiOptions;
            dynamic result = null;

            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateComponentData(scm);

                // Each marker test recasts result with "as string"; a non-string reply skips both
                // tests.
                if (result as string != null)
                {
                    if ((result as string).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) throw new System.InvalidOperationException(result as string);
                    if ((result as string).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) throw new System.TimeoutException(result as string);
                }
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) { throw new InvalidOperationException(result); };

            // The reply is returned as object, so a non-marker string or any other reply type
            // reaches the caller without conversion.
            return (result as object);
        } // UpdateComponentData


        public async System.Threading.Tasks.Task<bool> CopyCutSetFluid( string libName, string fluidName, string assayName, string cutSetName, int timeOut = 0)
        {
            // Unlike UpdateComponentData, this method records no diagnostic message or log entry
            // before the call.
            dynamic scm = new System.Dynamic.ExpandoObject();
            scm.libName = libName;
            scm.fluidName = fluidName;
            scm.assayName = assayName;
            scm.cutSetName = cutSetName;
            scm.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
            dynamic result = null;

            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().CopyCutSetFluid(scm);

                if (result as string != null)
                {
                    if ((result as string).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) throw new System.InvalidOperationException(result as string);
                    if ((result as string).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) throw new System.TimeoutException(result as string);
                }

                // The explicit cast runs inside the try. A plain string reply fails here and is
                // caught as an InvalidOperationException with its text, while a null or other
                // non-bool reply lets the binder exception propagate.
                result = (bool)result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) { throw new InvalidOperationException(result); };

            // result now holds a bool from the cast above, so this conversion cannot fail.
            return (bool)result;
        } // CopyCutSetFluid


  } // LibraryManagerExport
}
#pragma warning restore 1591
