using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ScriptingInterface;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class LibraryManager : IHelper
    {
        /// <summary>
        ///  Add new Parameter in Model
        /// </summary>
        /// <param name="input">
        /// libName:string - library name
        /// modelName:string - model name
        /// parameterName:string - parameter name
        /// parameterType:string - parameter type
        /// parameterValue:string - parameter value
        /// timeOut:int - timeout for the operation to complete
        /// </param>
        /// <returns>
        /// bool - if parameter is created or not
        /// </returns>
        [ExportMethod("Add model parameter")]
        [MethodParameter("libName: string", " library name")]
        [MethodParameter("modelName: string", " model name")]
        [MethodParameter("parameterName: string", " parameter name")]
        [MethodParameter("parameterType: string", " parameter type")]
        [MethodParameter("parameterValue: string", " parameter value")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "if the parameter was created or not")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> AddParameter(dynamic input)
        {
            // libName: name of the library that holds the model
            string libName = (string)input.libName;

            // modelName: name of the model to which the parameter must be added
            string modelName = (string)input.modelName;

            // parameterName: name of the parameter to add to the model
            string parameterName = (string)input.parameterName;

            // parameterType: type to use for the parameter to add to the model
            string parameterType = (string)input.parameterType;

            // parameterValue: value to be set in the parameter being added to the model
            string parameterValue = (string)input.parameterValue;

            // timeOut: time out of this operation in milliseconds
            int timeout = (int)input.timeOut;

            // The same timeout bounds the whole task and also each blocking step inside it.
            return await Waiter.ExecuteTask(() =>
            {
                // Library and model names are matched ignoring case; the first match is used if
                // there are duplicates.
                var library = clientDataModel.LibraryManager.Libraries.FirstOrDefault(l => string.Equals(l.Name, libName, StringComparison.OrdinalIgnoreCase));
                // A missing library throws, but a missing model only makes the result false.
                if (library == null)
                {
                    throw new ArgumentException("Library " + libName + " doesn't exists", "libName");
                }

                bool success = false;
                var model = library.Models.FirstOrDefault(m => string.Equals(m.Name, modelName, StringComparison.OrdinalIgnoreCase));

                if (model != null)
                {
                    int parameterCount = model.Parameters.Count;

                    clientCallBacks.Block(() => model.CreateObject("Parameter"), timeout, model.UnitOfWorkId);
                    // Creation counts as successful only if the model gained exactly one
                    // parameter, so a concurrent add or a silent failure both read as false.
                    success = parameterCount + 1 == model.Parameters.Count;
                }

                IParameter parameter = null;

                // Each later step runs only if every earlier one succeeded, so the result reports
                // the first step that failed.
                if (success)
                {
                    // The new parameter is taken to be the last in the list; this relies on the
                    // count check above and on new parameters being appended.
                    parameter = model.Parameters[model.Parameters.Count - 1];
                    // The new name comes in the server's answer to the model (which the client
                    // fetches after the request has completed), as the type and value below.
                    clientCallBacks.Block(() =>
                    {
                        parameter.UpdateValueOnServer("Rename", parameterName);
                        return true;
                    }, timeout, model.UnitOfWorkId);
                    // The rename is confirmed by reading the name back, ignoring case, because
                    // Block returns without throwing if the server has not answered in time.
                    success = parameterName.Equals(parameter.Name, StringComparison.OrdinalIgnoreCase);
                }

                if (success)
                {
                    clientCallBacks.Block(() =>
                    {
                        parameter.GuiParameterType = parameterType;
                        return true;
                    }, timeout, model.UnitOfWorkId);
                    // The type is set through the GUI property but checked against the server's
                    // value, so success means the server accepted it.
                    success = parameterType.Equals(parameter.ServerParameterType, StringComparison.OrdinalIgnoreCase);
                }

                if (success)
                {
                    clientCallBacks.Block(() =>
                    {
                        parameter.ChangeParameterValue("Value", parameterValue);
                        return true;
                    }, timeout, model.UnitOfWorkId);
                    // A null value counts as failure, and the value is compared as text, ignoring
                    // case, against the requested string.
                    success = parameter.Value != null && parameter.Value.ToString().Equals(parameterValue, StringComparison.OrdinalIgnoreCase);
                }

                return (object)success;
            }, timeout, string.Format(CultureInfo.InvariantCulture, "could not add parameter {0} in {1}", parameterName, modelName));
        }
    }
}
