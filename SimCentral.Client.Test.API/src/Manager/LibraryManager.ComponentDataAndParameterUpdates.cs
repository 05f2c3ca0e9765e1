using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Globalization;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// Manages data sent from Library and queries to Library.
    /// </summary>
    public partial class LibraryManager : IHelper
	{
		/// <summary>
		/// Updates a parameter in the direct access.
		/// </summary>
		/// <param name="timeOut">The timeout.</param>
		/// <param name="input">The input.</param>
		/// <returns></returns>
		private async Task<object> UpdateComponentDataDirectAccess(int timeOut, dynamic input)
		{
			// Order must match the service's UpdateComponentData signature: library, fluid,
			// component, parameter, value.
			object[] parameters =
			{
				input.libName,
				input.fluidName,
				SystemHelper.ConvertTo<string>(input.componentName),
				input.parameterName,
				SystemHelper.ConvertTo<string>(input.parameterValue)
			};

			Response response = await HelperDirectAccess.Execute("ILibraryManager", "UpdateComponentData", parameters, clientDataModel.ClientDataAccess, timeOut).ConfigureAwait(false);

			if (response.State == StatusMsg.State.Output)
			{
				bool[] result = JsonConvert.DeserializeObject<bool[]>(response.Value);
				// A single result is unwrapped to a bare bool; an empty array throws here instead
				// of returning.
				return result.Length > 1 ? result : (object)result[0];
			}

			// On any non-Output state the payload is itself a serialized Response whose Value
			// carries the error text.
			throw new Exception(JsonConvert.DeserializeObject<Response>(response.Value).Value);
		}

		/// <summary>
		/// Updates a model parameter.
		/// </summary>
		/// <param name="input">Parameters of the method.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentException">Library {libName} doesn't exists - libName</exception>
		[ExportMethod("Add model parameter")]
		[MethodParameter("libName: string", " library name")]
		[MethodParameter("modelName: string", " model name")]
		[MethodParameter("parameterName: string", " parameter name")]
		[MethodParameter("parameterValue: string", " parameter value")]
		[MethodParameter("timeOut: number", "timeout for the operation to complete")]
		[MethodReturn("boolean", "if the parameter was created or not")]
		[MethodExample(@"
[[[examplefile]]]
")]
		public async Task<object> UpdateParameter(dynamic input)
		{
			string libName = input.libName;
			string modelName = input.modelName;
			string parameterName = input.parameterName;
			string parameterValue = input.parameterValue;
			int timeout = input.timeOut;

			Func<object> add = () =>
			{
				ILibrary library = clientDataModel.LibraryManager.Libraries.FirstOrDefault(l => string.Equals(l.Name, libName, StringComparison.OrdinalIgnoreCase));

				if (library == null)
				{
					throw new ArgumentException($"Library {libName} doesn't exists", "libName");
				}

				IModel model = library.Models.FirstOrDefault(m => string.Equals(m.Name, modelName, StringComparison.OrdinalIgnoreCase));

				// A missing model or parameter is not an error here; it returns false, unlike a
				// missing library, which throws.
				IParameter parameter = null;
				bool hasChangeParameter = false;
				if (model != null)
				{
					parameter = model.Parameters.FirstOrDefault(p => string.Equals(p.Name, parameterName, StringComparison.OrdinalIgnoreCase));
					hasChangeParameter = parameter != null;
				}

				if (hasChangeParameter)
				{
					// As AddParameter's value: the new value comes in the model's unit of work, which
					// the client may get a poll tick after the request has completed.
					clientCallBacks.Block(() =>
					{
						parameter.ChangeParameterValue("Value", parameterValue);
						return true;
					}, timeout, model.UnitOfWorkId);

					// Block returns without throwing if the server has not answered in time, so success
					// is judged by reading the value back and comparing it case-insensitively; an
					// unfinished or rejected change yields false.
					hasChangeParameter = parameter.Value != null && parameter.Value.ToString().Equals(parameterValue, StringComparison.OrdinalIgnoreCase);
				}

				// Runs on every path, including false results, so pending client data access
				// settles before the result is reported.
				Waiter.WaitForResult(clientDataModel.ClientDataAccess);

				return hasChangeParameter;
			};

			// The same timeout bounds both the whole operation and the inner value-change wait.
			return await Waiter.ExecuteTask(add, timeout, string.Format(CultureInfo.InvariantCulture, "could not add parameter {0} in {1}", parameterName, modelName));
		}
	}
}
