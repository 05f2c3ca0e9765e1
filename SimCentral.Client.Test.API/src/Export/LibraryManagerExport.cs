namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using NextGenServices.Interface;
    using NextGenServices.Proxy.ISimSessionService;
    using NextGenServices.SimSessionService.Model;
    using SimCentral.Client.Utilities;
    using SimCentral.Client.Utilities.Exceptions;
    using SimCentral.Scripting.Interface;

    /// <summary>
    /// This is generated code file please don't modify it, because its new values would be replaced with old values.
    /// To make changes into this class, modify code present under  ExportConfigurations > ExportType >  type="LibraryManager" /> i.e. .exporter folder
    /// and use SimCentralScriptingServices tool to regenerate this class.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
    public partial class LibraryManagerExport: ILibraryManager, IAutomationManager
    {
        /// <summary>
        /// To Import a Library available in the local path. 
        /// ImportLib("Path of Library File", "Name of Library To Be Imported as")
        /// example: libraryManager.ImportLib(@"D:\Library.ixlx", "Specify_Lib_Name", 180000);
        /// </summary>
        /// <param name="libPath"> File Path of Library to be Imported </param>
        /// <param name="libName"> Library Name as which which the library would be imported as </param>
        /// <param name="timeOut">Time to wait for completion</param>
        /// <returns>The asynchronous task, the result of which will equal whether the operation completed successfully.</returns>
        public async Task<bool> ImportLib(string libPath, string libName, int timeOut = 0)
        {
            return await this.commandFactory.ExecuteCommand<bool>(timeOut, arg: new string[] { libPath, libName }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To Delete a Library 
        /// DeleteLib("Name of Library To Be Deleted")
        /// example: libraryManager.DeleteLib("Specify_Lib_Name", 180000);
        /// </summary>
        /// <param name="libName"> Library Name to be deleted </param>
        /// <param name="timeOut">Time to wait for completion</param>
        /// <returns>The asynchronous task, the result of which will equal whether the operation completed successfully.</returns>
        public async Task<bool> DeleteLib(string libName, int timeOut = 0)
        {
            return await this.commandFactory.ExecuteCommand<bool>(timeOut, arg: libName, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To Get the list of Libraries
        /// example: var libraries = libraryManager.GetLibraries();
        /// </summary>
        /// <returns>Returns the list of loaded Libraries or null if no library is loaded.</returns>
        public async Task<object> GetLibraries()
        {
            return await this.commandFactory.ExecuteCommand<object>(arg: null, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// Get Library Error from Oracle.
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded currently.</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <returns>The asynchronous task, the result of which will equal error messages from the library.</returns>
        public async Task<string[]> GetLibraryError(string libName, int timeOut = 0)
        {
            return await this.commandFactory.ExecuteCommand<string[]>(timeOut, arg: libName, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To load a model in a well. LoadModel("Library To Be Loaded In, "Model Name")
        /// example: libraryManager.LoadModel("Specify_Lib_Name", "Specify_Model_Path");
        /// </summary>
        /// <param name="libName"> Library Name to configure the model </param>
        /// <param name="modelName"> Model Name to be attached to the Well Base</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <returns>The asynchronous task, the result of which will equal whether the operation completed successfully.</returns>
        public async Task<bool> LoadModel(string libName, string modelName, int timeOut = 0)
        {
            return await this.commandFactory.ExecuteCommand<bool>(timeOut, arg: new string[] { libName, modelName }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To ADD Parameter in Data Book of the loaded model.
        /// </summary>
        /// <param name="libName">Library Name</param>
        /// <param name="modelName">Model Name in which to add parameters.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="parameterType">Type of the parameter.</param>
        /// <param name="parameterValue">Value of the parameter to set.</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <returns>The asynchronous task, the result of which will equal whether the operation completed successfully.</returns>
        public async Task<bool> AddParameter(string libName, string modelName, string parameterName, string parameterType, string parameterValue, int timeOut = 0)
        {
            return await this.commandFactory.ExecuteCommand<bool>(timeOut, arg: new string[] { libName, modelName, parameterName, parameterType, parameterValue }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To add a component in to the current Fluid.
        /// </summary>
        /// <param name="libName">Name of the loaded library.</param>
        /// <param name="fluidName">Name of the Fluid model.</param>
        /// <param name="databankName">The databank which has the component to be added.</param>
        /// <param name="componentName">A single component name or multiple components names.</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <param name="aliasComponentName">An optional alias name for the component. Single or multiple aliases for single or multiple components.</param>
        /// <param name="casNumber">An optional CAS No. of the component. Single or multiple CAS No. for single or multiple components.</param>
        /// <returns>The asynchronous task, the result of which will equal whether the operation completed successfully.</returns>
        public async Task<object> AddComponent(string libName, string fluidName, string databankName, object componentName, object timeOut = null, object aliasComponentName = null, object casNumber = null)
        {
            return await this.commandFactory.ExecuteCommand<object>(timeOut, arg: new object[] { libName, fluidName, databankName, componentName, aliasComponentName, casNumber }, modifiedArgs: new bool[] { false, false, false, false, true, true, true, }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To Create Fluid.
        /// CreateFluid("library_name", "fluid_name_to_create", "databankName") 
        /// </summary>
        /// <param name="libName">Library Name as which the library was loaded.</param>
        /// <param name="fluidName">Name with which fluid would be created.</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <returns>The asynchronous task, the result of which will equal whether the operation completed successfully.</returns>
        public async Task<bool> CreateFluid(string libName, string fluidName, int timeOut = 0)
        {
            return await this.commandFactory.ExecuteCommand<bool>(timeOut, arg: new string[] { libName, fluidName }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To Create empty Fluid.
        /// CreateEmptyFluid("library_name") 
        /// </summary>
        /// <param name="libName">Library Name as which the library was loaded.</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <returns>The asynchronous task, the result of which will equal whether the operation completed successfully.</returns>
        public async Task<bool> CreateEmptyFluid(string libName, int timeOut = 0)
        {
            return await this.commandFactory.ExecuteCommand<bool>(timeOut, arg: libName, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To RENAME Fluid.
        /// RenameFluid("library_name",  "Old_Fluid_Name",  "new_FluidName") 
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded.</param>
        /// <param name="oldFluidName">Old name of Fluid to rename.</param>
        /// <param name="newFluidName">New name of Fluid to update.</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <returns>The asynchronous task, the result of which will equal whether the operation completed successfully.</returns>
        public async Task<bool> RenameFluid(string libName, string oldFluidName, string newFluidName, int timeOut = 0)
        {
            return await this.commandFactory.ExecuteCommand<bool>(timeOut, arg: new string[] { libName, oldFluidName, newFluidName }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To Get Fluids for currently loaded library (libName is name of the loaded library).
        /// GetFluids("libName")
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded.</param>
        /// <returns>The asynchronous task, the result of which will equal the list of fluids present in the loaded library.</returns>
        public async Task<object> GetFluids(string libName)
        {
            return await this.commandFactory.ExecuteCommand<object>(arg: libName, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To UPDATE FLUID METHOD.
        /// object = UpdateFluidMethodData("liblistIPP", "Direct_NBP_ASTM_H324_deg.F".Replace('_', ' '), "UnifacDortmund.ACTIVITYMETHOD", "PropPackDefault");
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded.</param>
        /// <param name="fluidName">Name of Fluid to be updated.</param>
        /// <param name="parameterName">The Name of the parameter to be updated in the Fluid.</param>
        /// <param name="parameterValue">The Value of the property.</param>
        /// <param name="apiOptions">An optional to execute the call asynchronous with the parameter value “AsyncExecuteCMDAPI”.</param>
        /// <returns>The asynchronous task, the result of which will equal the return value of updated fluid method.</returns>
        public async Task<object> UpdateFluidMethodData(string libName, string fluidName, string parameterName, string parameterValue, object apiOptions = null)
        {
            return await this.commandFactory.ExecuteCommand<object>(arg: new object[] { libName, fluidName, parameterName, parameterValue, apiOptions }, modifiedArgs: new bool[] { false, false, false, false, true, }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To UPDATE FLUID FROM ASSAY.
        /// UpdateFluidFromAssay("liblistIPP", "Direct_NBP_ASTM_H324_deg.F".Replace('_', ' '), "Specify_Assay_Name", "AspenYields");
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded.</param>
        /// <param name="fluidName">Name of fluid to be updated using assay name.</param>
        /// <param name="assayName">Name of assay using which update to fluid.</param>
        /// <param name="cutSetName">Corresponding cut set to the assay name.</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <returns>The asynchronous task, the result of which will equal whether the operation completed successfully.</returns>
        public async Task<bool> UpdateFluidFromAssay(string libName, string fluidName, string assayName, string cutSetName, int timeOut = 0)
        {
            return await this.commandFactory.ExecuteCommand<bool>(timeOut, arg: new string[] { libName, fluidName, assayName, cutSetName }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To UpdateComponentData
        /// object = UpdateComponentData("libName", "Fluid_Name", ("Component_Name1" , "Component_Name2" ), "Param_Name", Param_Value);
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded.</param>
        /// <param name="fluidName">Name of fluid to be updated.</param>
        /// <param name="componentName">Name of component present in the fluid. Single or multiple components.</param>
        /// <param name="parameterName">The Name of the parameter to be updated.</param>
        /// <param name="parameterValue">The Value of the property.</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <param name="apiOptions">An optional to execute the call asynchronous with the parameter value “AsyncExecuteCMDAPI”.</param>
        /// <returns>The asynchronous task, the result of which will equal the return value of updated component data.</returns>
        public async Task<object> UpdateComponentData(string libName, string fluidName, object componentName, string parameterName, object parameterValue, int timeOut = 0, object apiOptions = null)
        {
            return await this.commandFactory.ExecuteCommand<object>(timeOut, arg: new object[] { libName, fluidName, componentName, parameterName, parameterValue, apiOptions }, modifiedArgs: new bool[] { false, false, false, false, false, true, }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To update the supplied parameter and value pair for the Model.
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded.</param>
        /// <param name="modelName">Model Name for which the parameter need to be updated.</param>
        /// <param name="parameterName">Name of the parameter to be updated in the model</param>
        /// <param name="parameterValue">Value of the parameter to be set to</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <returns>The asynchronous task, the result of which will equal whether the operation completed successfully.</returns>
        public async Task<bool> UpdateParameter(string libName, string modelName, string parameterName, string parameterValue, int timeOut = 0)
        {
            return await this.commandFactory.ExecuteCommand<bool>(timeOut, arg: new string[] { libName, modelName, parameterName, parameterValue }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To change Model Type. ChangeModelType("libName", "Model_Name", "Sub_Model_Name", "Model_Type");
        /// </summary>
        /// <param name="libName">Library Name to configure the model</param>
        /// <param name="modelName">The name of the model in which the sub model lies</param>
        /// <param name="subModelName">The Name of the model to modify, send the model name on which operation needs to be performed</param>
        /// <param name="modelType">The type of model which needs to be bound to the sub model, i.e. the CustomStud of RobUnitOp</param>
        /// <param name="timeOut">Time to wait for completion</param>
        /// <returns>The asynchronous task, the result of which will equal whether the operation completed successfully.</returns>
        public async Task<bool> ChangeModelType(string libName, string modelName, string subModelName, string modelType, int timeOut = 0)
        {
            return await this.commandFactory.ExecuteCommand<bool>(timeOut, arg: new string[] { libName, modelName, subModelName, modelType }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To check whether the Model is in error or not.
        /// libraryManager.isModelError("Library_Name", "Model_Name")
        /// </summary>
        /// <param name="libName">Library Name</param>
        /// <param name="modelName">Model Name for which to check.</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <returns>The asynchronous task, the result of which will equal whether the model throws error.</returns>
        public async Task<bool> IsModelError(string libName, string modelName, int timeOut = 0)
        {
            return await this.commandFactory.ExecuteCommand<bool>(timeOut, arg: new string[] { libName, modelName }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To Update Petro Component.     
        /// UpdatePetroComponent("libName", "Fluid_Name", ("Component_Name1" , "Component_Name2" ), ("100"), ("Ss9D"), ("168"));
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded.</param>
        /// <param name="fluidName">Name of fluid where update to be done.</param>
        /// <param name="componentName">Name of component seperated by , representing all properties to be updated.</param>
        /// <param name="NBP">NBP property to be updated, seperated by , for all components.</param>
        /// <param name="SPGR">SPGR property to be updated, seperated by , for all components.</param>
        /// <param name="MW">MW property to be updated, seperated by , for all components.</param>
        /// <param name="apiOptions">An optional to execute the call asynchronous with the parameter value “AsyncExecuteCMDAPI”.</param>
        /// <returns>The asynchronous task, the result of which will equal the return value of updated petro component.</returns>
        public async Task<object> UpdatePetroComponent(string libName, string fluidName, object componentName, object NBP, object SPGR, object MW, object apiOptions = null)
        {
            return await this.commandFactory.ExecuteCommand<object>(arg: new object[] { libName, fluidName, componentName, NBP, SPGR, MW, apiOptions }, modifiedArgs: new bool[] { false, false, false, false, false, false, true, }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To Update parameter in BIP.
        /// UpdateBIPParameter("libName", "fluidName", "B_Apolar_Hydrocarbon", "F_Polar_H2O", "A12", "UnifacDortmund", "0.55364", "AsyncExecuteCMDAPI");
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded.</param>
        /// <param name="fluidName">Name of fluid in which parameter needs to be updated.</param>
        /// <param name="firstComponent">First component of BIP matrix.</param>
        /// <param name="secondComponent">Second component of BIP matrix.</param>
        /// <param name="interactionParameterName">Parameter to be updated.</param>
        /// <param name="methodName">Parameter the value of which needs to be set.</param>
        /// <param name="value">value of parameter to be set to</param>
        /// <param name="apiOptions">An optional to execute the call asynchronous with the parameter value “AsyncExecuteCMDAPI”.</param>
        /// <returns>The asynchronous task, the result of which will equal the return value of updated BIP parameter.</returns>
        public async Task<object> UpdateBIPParameter(string libName, string fluidName, string firstComponent, string secondComponent, object interactionParameterName, string methodName, object value, object apiOptions = null)
        {
            return await this.commandFactory.ExecuteCommand<object>(arg: new object[] { libName, fluidName, firstComponent, secondComponent, interactionParameterName, methodName, value, apiOptions }, modifiedArgs: new bool[] { false, false, false, false, false, false, false, true, }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To Update parameter in BIP
        /// UpdateTernaryInteractionParameter("libName", "fluidName", "Alcohol_(Heavy)", "Water", "Naphthalene", "A12_Interaction", "UNIQUAC", "16")
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded.</param>
        /// <param name="fluidName">Name of fluid in which parameter needs to be updated.</param>
        /// <param name="firstComponent">First component of BIP matrix.</param>
        /// <param name="secondComponent">Second component of BIP matrix.</param>
        /// <param name="thirdComponent">Third component of BIP matrix.</param>
        /// <param name="interactionParameterName">Parameter to be updated.</param>
        /// <param name="methodName">NRTL / LIQUAC etc.</param>
        /// <param name="value">value of parameter to be set to</param>
        /// <param name="apiOptions">An optional to execute the call asynchronous with the parameter value “AsyncExecuteCMDAPI”.</param>
        /// <returns>The asynchronous task, the result of which will equal the return value of the updated ternary interaction parameter.</returns>
        public async Task<object> UpdateTernaryInteractionParameter(string libName, string fluidName, string firstComponent, string secondComponent, string thirdComponent, object interactionParameterName, string methodName, object value, object apiOptions = null)
        {
            return await this.commandFactory.ExecuteCommand<object>(arg: new object[] { libName, fluidName, firstComponent, secondComponent, thirdComponent, interactionParameterName, methodName, value, apiOptions }, modifiedArgs: new bool[] { false, false, false, false, false, false, false, false, true, }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To Update parameter in BIP.
        /// object = UpdateQuaternaryInteractionParameter("libName", "fluidName", "Alcohol_(Heavy)", "Water", "Octacosane", "Oxygen", "NRTL", "16")
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded.</param>
        /// <param name="fluidName">Name of fluid in which parameter needs to be updated.</param>
        /// <param name="firstComponent">First component of BIP matrix.</param>
        /// <param name="secondComponent">Second component of BIP matrix.</param>
        /// <param name="thirdComponent">Third component of BIP matrix.</param>
        /// <param name="fourthComponent">The fourth component in the matrix</param>
        /// <param name="interactionParameterName">Parameter to be updated.</param>
        /// <param name="methodName">NRTL / LIQUAC etc.</param>
        /// <param name="value">value of parameter to be set to</param>
        /// <param name="apiOptions">An optional to execute the call asynchronous with the parameter value “AsyncExecuteCMDAPI”.</param>
        /// <returns>The asynchronous task, the result of which will equal the return value of the updated quartenary interaction parameters.</returns>
        public async Task<object> UpdateQuaternaryInteractionParameter(string libName, string fluidName, string firstComponent, string secondComponent, string thirdComponent, string fourthComponent, object interactionParameterName, string methodName, object value, object apiOptions = null)
        {
            return await this.commandFactory.ExecuteCommand<object>(arg: new object[] { libName, fluidName, firstComponent, secondComponent, thirdComponent, fourthComponent, interactionParameterName, methodName, value, apiOptions }, modifiedArgs: new bool[] { false, false, false, false, false, false, false, false, false, true, }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To Update Blend. ProcessBlend("libName", "fluidName", "blendName", waitInSec);
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded.</param>
        /// <param name="fluidName">Name of fluid.</param>
        /// <param name="blendName">Blend Name of fluid which would need to be updated.</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <returns>The asynchronous task, the result of which will equal whether the operation completed successfully.</returns>
        public async Task<bool> ProcessBlend(string libName, string fluidName, string blendName = null, object timeOut = null)
        {
            return await this.commandFactory.ExecuteCommand<bool>(timeOut, arg: new object[] { libName, fluidName, blendName }, modifiedArgs: new bool[] { false, false, true, false, }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// To Read Temperature dependent Override
        /// ReadTempDependentOverride("libName", "Fluid_Name", "ANGL", "Comp_Name", ["p1","p2","p3"], waitInSec)
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded.</param>
        /// <param name="fluidName">Name of Fluid in which component is added.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="componentName">Component name.</param>
        /// <param name="attributes">Array of attributes.</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <returns>The asynchronous task, the result of which will equal the array of read fluid data.</returns>
        public async Task<object[]> ReadTempDependentOverride(string libName, string fluidName, string propertyName, string componentName, string[] attributes, object timeOut = null)
        {
            return await this.commandFactory.ExecuteCommand<object[]>(timeOut, arg: new object[] { libName, fluidName, propertyName, componentName, attributes }, modifiedArgs: new bool[] { false, false, false, false, false, true, }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// Clear Temperature dependent Override for Fluid.
        /// ClearTempDependentOverride("libName", "Fluid_Name", "ANGL", "Comp_Name", ["p1","p2","p3"], waitInSec);
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded.</param>
        /// <param name="fluidName">Name of Fluid in which component is added.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="componentName">Component name.</param>
        /// <param name="attributes">Array of attributes.</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <returns>The asynchronous task, the result of which will equal whether the operation completed successfully.</returns>
        public async Task<bool> ClearTempDependentOverride(string libName, string fluidName, string propertyName, string componentName, string[] attributes, object timeOut = null)
        {
            return await this.commandFactory.ExecuteCommand<bool>(timeOut, arg: new object[] { libName, fluidName, propertyName, componentName, attributes }, modifiedArgs: new bool[] { false, false, false, false, false, true, }, session: this.session, logger: this.iLogger);
        }

        /// <summary>
        /// Update Temperature dependent Override for Fluid.
        /// UpdateTempDependentOverride("libName", "Fluid_Name", "ANGL", "Comp_Name", ["p1","p2","p3"], ["UNITLESS", "300", "150"], waitInSec);
        /// </summary>
        /// <param name="libName">Library Name as which the library is loaded.</param>
        /// <param name="fluidName">Name of fluid in which temperature dependent override needs to be updated.</param>
        /// <param name="propertyName">Name of property like ANGL, RKP, VL.</param>
        /// <param name="componentName">Component name in which the parameter needs to be set to.</param>
        /// <param name="attributes">The list of six parameteres to be set.</param>
        /// <param name="attributeValues">The values to be set for the parameters.</param>
        /// <param name="timeOut">Time to wait for completion.</param>
        /// <returns>The asynchronous task, the result of which will equal whether the operation completed successfully.</returns>
        public async Task<bool> UpdateTempDependentOverride(string libName, string fluidName, string propertyName, string componentName, string[] attributes, object[] attributeValues, object timeOut = null)
        {
            return await this.commandFactory.ExecuteCommand<bool>(timeOut, arg: new object[] { libName, fluidName, propertyName, componentName, attributes, attributeValues }, modifiedArgs: new bool[] { false, false, false, false, false, false, true, }, session: this.session, logger: this.iLogger);
        }
    }
}
