/*
 * Declares how models are built from XML. It creates models, loads them with port-connection and
 * stream-name maps, and loads them through LoadNew. It also reads single variable and parameter
 * elements and creates extension models. The model-building methods share an override list and an
 * ISimLoadContext; the list pairs each model with filtered parameter, variable and
 * selected-variable XML lists. A settable globals container and a read-only variable reader are
 * also exposed.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NewCode;
using ModelKernel = NewCode.ModelKernel;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IModelLoader
    {
        IModelBase CreateModelsFromXml(int sessionId, ISimulation simulation,
            IInternalFlowsheet mainFlowsheet,
            XElement modelElement, List<(IModelBase model,
                List<XElement> filteredParameterList, List<XElement> filteredVariableList,
                List<XElement> filteredSelectedVariableList)> overrideParamVarValues,
            ISimLoadContext simLoadContext);

        /// <summary>
        /// Unlike CreateModelsFromXml and LoadNew, Load also receives a string-to-list
        /// port-connections map and a string-to-string map of new and old stream names.
        /// </summary>
        IModelBase Load(int sessionId, ISimulation simulation, IInternalFlowsheet mainFlowsheet,
            XElement modelElement, Dictionary<string, List<string>> portConnectionsMap,
            Dictionary<string, string> mappingOfNewAndOldStreamNames, List<(IModelBase model,
                List<XElement> filteredParameterList, List<XElement> filteredVariableList,
                List<XElement> filteredSelectedVariableList)> overrideParamVarExSubValue,
            ISimLoadContext simLoadContext);

        IModelBase LoadNew(int sessionId, ISimulation simulation,
                    IInternalFlowsheet mainFlowsheet, XElement modelElement, List<(IModelBase model,
                        List<XElement> filteredParameterList, List<XElement> filteredVariableList,
                        List<XElement> filteredSelectedVariableList)> overrideParamVarExSubValue,
            ISimLoadContext simLoadContext);

        /// <summary>
        /// Both per-element loaders take the ModelKernel cache by ref. The implementation can
        /// therefore replace the caller's dictionary, and one cache can be passed through
        /// successive calls.
        /// </summary>
        void LoadVariablesEach(IModelBase modelInstance, XElement variableElement, bool isSubModel,
            ref Dictionary<string, ModelKernel> cache);

        /// <summary>
        /// isUsed is an out parameter, so every implementation must assign it before a normal
        /// return. The XNamespace is passed in by the caller.
        /// </summary>
        void LoadParameterPropertiesFromXmlEach(ISimulation simulation, IModelBase model, bool onlyArrayOverFTorS,
            XElement parameterElement, System.Xml.Linq.XNamespace ns, bool isSubModel, out bool isUsed,
            ref Dictionary<string, ModelKernel> cache);

        IGlobalsContainer GVars { get; set; }
        IVariableReader VariableReader { get; }
        void CreateExtensionModel(IInternalFlowsheet flowsheet, ISimulation simulation, IModelBase modelInstance, XElement extensionElement);
    }
}
