/*
 * Exposes library operations to test scripts: changing a submodel's model type, checking whether a
 * model has errors, and updating petro component parameters. ChangeModelType and IsModelError each
 * wrap their lookup and action in a lambda and hand it to Waiter.ExecuteTask with the caller's
 * timeout and a failure message. UpdatePetroComponent instead forwards its arguments to the
 * ILibraryManager service through HelperDirectAccess.Execute and parses the reply as a JSON
 * boolean array. Exported methods read their arguments from a dynamic input object, so a missing
 * or mistyped field fails at the cast.
 */
namespace SimCentral.Client.Test.API.Manager
{
	using System;
	using System.ComponentModel.Composition;
	using System.Globalization;
	using SimCentral.Client.DataServices.Interfaces;
	using ExportMethods;
	using Ixvoto.Utilities;
	using System.Linq;
	using Newtonsoft.Json;
	using System.Threading.Tasks;
    using DataConnector;

	public partial class LibraryManager : IHelper
	{
		/// <summary>
		/// Change model type 
		/// </summary>
		/// <param name="input"> the parmeters </param>
		/// <returns>boolean if the model type was changed or not</returns>
		[ExportMethod("Change model type")]
		[MethodParameter("libName: string", " library name")]
		[MethodParameter("modelName: string", " model name")]
		[MethodParameter("subModelName: string", " sub model name")]
		[MethodParameter("modelType: string", " model type")]
		[MethodParameter("timeOut: number", "timeout for the operation to complete")]
		[MethodReturn("boolean", "if the model type was changed or not")]
		[MethodExample(@"
[[[examplefile]]]
")]
		public async Task<object> ChangeModelType(dynamic input)
		{
			string libName = (string) input.libName;
			string modelName = (string) input.modelName;
			string subModelName = (string) input.subModelName;
			// The unqualified type name is kept so it can be compared with the submodel's
			// ModelTypeParameter after the change; the qualified form below is what gets sent.
			string modelTypeParam = (string) input.modelType;
			// For example, libName "Fluids", modelName "Pump" and modelType "Centrifugal" give
			// "Lib:Fluids.Pump.Centrifugal".
			string modelType = string.Format(CultureInfo.InvariantCulture, "Lib:{0}.{1}.{2}", libName, modelName, (string) input.modelType);
			int timeout = (int)input.timeOut;

			var task = new Func<object>(() =>
			{
				// Library names are matched ignoring case, and the first match wins if several
				// libraries share a name.
				var lib = clientDataModel.LibraryManager.Libraries.FirstOrDefault(l => string.Equals(l.Name, libName, StringComparison.OrdinalIgnoreCase));

				if (lib == null)
				{
					// An unknown library is raised as an error, whereas an unknown model or
					// submodel only makes the method return false.
					throw new ArgumentException("Library " + libName + " doesn't exists", "libName");
				}

				bool result = false;

				var model = lib.Models.FirstOrDefault(m => string.Equals(m.Name, modelName, StringComparison.OrdinalIgnoreCase));
				// Submodel names are compared case-sensitively, unlike library and model names;
				// the null-conditional makes a missing model yield a null submodel instead of
				// throwing.
				var subModel = model?.Submodels.FirstOrDefault(s => s.Name.Equals(subModelName, StringComparison.Ordinal));

				if (subModel != null)
				{
					// The change runs through clientCallBacks.Block with the caller's timeout and
					// the owning model's unit of work id, passing "ModelTemplate" as the first
					// argument.
					clientCallBacks.Block(() => subModel.ChangeModelType("ModelTemplate", modelType), timeout, model.UnitOfWorkId);
					// Success is judged by reading ModelTypeParameter back after Block returns and
					// comparing it, ignoring case, with the unqualified requested name, so the
					// result is true only if the submodel then reports that type.
					result = modelTypeParam.Equals(subModel.ModelTypeParameter, StringComparison.OrdinalIgnoreCase);
				}

				return result;
			});

			// The same timeout governs both this wait and the inner Block call; the failure
			// message shows the qualified type name.
			var returnValue = await Waiter.ExecuteTask(task, timeout, string.Format(CultureInfo.InvariantCulture, "could not change model type of model {0} to {1}", modelName, modelType));

			return returnValue;
		}

		/// <summary>
		/// Thie reads the model error 
		/// </summary>
		/// <param name="input"> the parameters</param>
		/// <returns>boolean </returns>
		[ExportMethod("reads a model error from a library")]
		[MethodParameter("libName: string", " library name")]
		[MethodParameter("modelName: string", " model name")]
		[MethodParameter("timeOut: number", "timeout for the operation to complete")]
		[MethodReturn("boolean", "if the model type has error or not")]
		[MethodExample(@"
[[[examplefile]]]
")]
		public async Task<object> IsModelError(dynamic input)
		{
			string libName = (string)input.libName;
			string modelName = (string)input.modelName;			
			int timeout = (int)input.timeOut;

			var task = new Func<object>(() =>
			{
				var lib = clientDataModel.LibraryManager.Libraries.FirstOrDefault(l => string.Equals(l.Name, libName, StringComparison.OrdinalIgnoreCase));

				if (lib == null)
				{
					throw new ArgumentException("Library " + libName + " doesn't exists", "libName");
				}
				
				var model = lib.Models.FirstOrDefault(m => string.Equals(m.Name, modelName, StringComparison.OrdinalIgnoreCase));
				
				// The result is false both when the model is not found and when its ErrorList is
				// empty, so callers cannot tell these cases apart; it is boxed to match
				// Func<object>.
				return (object)(model != null && model.ErrorList.Any());
				
			});

			var returnValue = await Waiter.ExecuteTask(task, timeout, string.Format(CultureInfo.InvariantCulture, "could not read model error {0} from {1}", modelName, libName));

			return returnValue;
		}

		/// <summary>
		/// Loads library.
		/// </summary>
		/// <param name="simObject">The sim object.</param>
		private void LoadLibSpaceObject(ISimObject simObject)
		{
			// Requests the sim object's unit of work from the client data access layer.
			clientDataModel.ClientDataAccess.FetchUnitOfWork(simObject);

			// Waits on the data access object after the fetch request, so the fetched data is
			// available before the caller continues.
			Waiter.WaitForResult(clientDataModel.ClientDataAccess);
		}


        /// <summary>
        /// This method is used to set the petro component parameter values on the Process API.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Returns a single boolean or java-script array of boolean values specifying if the parameter 
        /// values were updated successfully or not.</returns>
        [ExportMethod("Update petro components")]
		[MethodParameter("libName: string", "library name")]
		[MethodParameter("fluidName: string", " fluid name")]
		[MethodParameter("componentName: string | string[]", "component names like 'Acetone' or array of component names like ['Acetone', 'Methane']")]
		[MethodParameter("NBP: number | number[]", "NBP value or array of NBP values")]
		[MethodParameter("SPGR: number | number[]", "specific gravity value or array of specific gravity values")]
		[MethodParameter("MW: number | number[]", "molecular weight value or array of molecular weight values")]
		[MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
		[MethodReturn("boolean | boolean[]", "boolean or boolean array if the petro component parameter values were updated or not")]
		[MethodExample(
	@"
        [[[examplefile]]]
        <code lang=""python"">
            #Example - Update single petro component
            isPetroComponentUpdated = lm.UpdatePetroComponent(""Fluids"", ""CrudeOil"", ""HeavyCut"", 450.5, 0.92, 280.0, {""Timeout"": 30000}).Result;
            print(isPetroComponentUpdated);
    
            #Example - Update multiple petro components
            areComponentsUpdated = lm.UpdatePetroComponent(""Fluids"", ""CrudeOil"", 
                [""LightCut"", ""HeavyCut""], [350.2, 450.5], [0.85, 0.92], [200.0, 280.0], {""Timeout"": 30000}).Result;
            for componentUpdated in areComponentsUpdated:
                print(componentUpdated);
        </code>
        <code lang=""cs"">
            //Example - Update single petro component
            var isPetroComponentUpdated = await lm.UpdatePetroComponent(""Fluids"", ""CrudeOil"", ""HeavyCut"", 450.5, 0.92, 280.0, new {Timeout = 30000});
            Console.WriteLine(isPetroComponentUpdated);
    
            //Example - Update multiple petro components
            var areComponentsUpdated = await lm.UpdatePetroComponent(""Fluids"", ""CrudeOil"",
                new[] {""LightCut"", ""HeavyCut""}, new[] {350.2, 450.5}, new[] {0.85, 0.92}, new[] {200.0, 280.0}, new {Timeout = 30000});
            foreach(var componentUpdated in areComponentsUpdated)
            {
                Console.WriteLine(componentUpdated);
            }
        </code>
        <para>
            The first example updates a single petro component named ""HeavyCut"" in the ""CrudeOil"" fluid within the ""Fluids"" library
            by setting NBP to 450.5, SPGR to 0.92, and MW to 280.0. The result is printed to the output console.
    
            The second example updates multiple petro components (""LightCut"" and ""HeavyCut"") in the ""CrudeOil"" fluid within the ""Fluids"" library
            by setting their respective NBP, SPGR, and MW values. The results for each component are printed to the output console.
        </para>
       ")]
        public async Task<object> UpdatePetroComponent(dynamic input)
		{
            // Component name, NBP, SPGR and MW come out as object, so a single value or an array
            // passes through unchanged and the service decides how to handle it.
            GetPetroComponentParameters(input, out string libraryName, out string fluidName, out object componentName, out object nbp, out object specificGravity, out object molecularWeight, out int timeout);

			// The order of this array must match the parameter order of the service's
			// UpdatePetroComponent method.
			var paramList = new object[] { libraryName, fluidName, componentName, nbp, specificGravity, molecularWeight};
			// ConfigureAwait(false) lets the remainder of this method run without returning to the
			// captured context.
			var responseResult = await HelperDirectAccess.Execute("ILibraryManager", "UpdatePetroComponent", paramList, clientDataModel.ClientDataAccess, timeout).ConfigureAwait(false);
			bool[] isPetroComponentUpdated;
			try
			{
				isPetroComponentUpdated = JsonConvert.DeserializeObject<bool[]>(responseResult.Value);
			}
			catch (JsonException)
			{
				// A reply that does not parse as a JSON boolean array is treated as an error text
				// and rethrown with that text as the message.
				throw new InvalidOperationException(responseResult.Value);
			}

			// A single-element reply is unwrapped to a plain boolean: "[true,false]" returns the
			// array, while "[true]" returns true.
			return isPetroComponentUpdated.Length > 1 ? isPetroComponentUpdated : (Object)isPetroComponentUpdated[0];
		}
	}
}
