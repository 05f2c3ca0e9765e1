/*
 * Rebuilds the simulation's name collections from a browse entity's "VariableList" property. The
 * part is registered as a shared handler for the VariableList browse type. Adds and updates both
 * trigger a full rebuild, while removals change nothing. Each entry is read as IntellisenseData
 * and sorted by its EOType and ParameterType into parameter, real-parameter, combined and plot
 * collections.
 */
using System;
using SimCentral.Client.DataServices.Interfaces;
using Ixvoto.Utilities;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using System.ComponentModel.Composition;
using System.Collections.Generic;
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// This is the shape of each entry in the VariableList property. EOType decides whether an
    /// entry is handled as a parameter or as a variable.
    /// </summary>
    internal class IntellisenseData
    {
        public string OriginalFullName { get; set; }

        public string EOType { get; set; }

        public bool IsVectorRoot { get; set; }

        public string ParameterType { get; set; }
    }

    [BrowseTypeAttributes("VariableList", typeof(IBrowseTypeAttributes<IModel>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowseVariableListAttributes : IBrowseVariableListAttributes, IBrowseTypeAttributes<IModel>
    {
        public void AddObject(IModel parent, EntityParser entityParser)
        {
            ParseSimulationVariableNameList(entityParser, parent);
        }

        public void UpdateObject(IModel parent, EntityParser entityParser)
        {
            ParseSimulationVariableNameList(entityParser, parent);
        }

        public void RemoveObject(IModel parent, EntityParser entityParser)
        {
            //Do nothing
        }

        private static void ParseSimulationVariableNameList(EntityParser variableReferenceData, ISimObject parentModel)
        {
            var variablesAndParameters = variableReferenceData.GetPropertyValue<IntellisenseData[]>("VariableList");

            // A missing list leaves the existing collections as they are. Otherwise all four are
            // cleared before refilling, and only one property-changed notification is raised.
            if (variablesAndParameters != null)
            {
                IntellisenseData[] updatedList = variablesAndParameters;
                parentModel.Sim.AllVariablesAndParametersNamesInSimulation.Clear();
                parentModel.Sim.AllParametersNamesInSimulation.Clear();
                parentModel.Sim.AllRealParametersNamesInSimulation.Clear();
                parentModel.Sim.AllVariablesAndParametersNamesInSimulationForPlots.Clear();
                ProcessVariableListEntity(parentModel, updatedList);
                parentModel.Sim.OnPropertyChanged("AllVariablesAndParametersNamesInSimulation");
            }
        }

        private static void ProcessVariableListEntity(ISimObject parentModel, IEnumerable<IntellisenseData> variablesAndParameters)
        {
            //Since there is no object Id we will create one starting 1
            int count = 1;
            // Update dictionaries
            foreach (var item in variablesAndParameters)
            {
                // Ids follow list position, so the same name can get a different id after the list
                // changes.
                UpdateVariablesAndParameters(parentModel, item, count);
                count++;
            }

            //We will ignore simulation time
            parentModel.Sim.AllVariablesAndParametersNamesInSimulationForPlots.Remove("t");
        }

        /// <summary>
        /// Example: a Parameter of type Integer that is not a vector root goes into the parameter
        /// map, the combined map and the plot list, but not into the real parameters. A Fluid Type
        /// parameter goes only into the parameter map. Vector roots are left out of the combined
        /// map but are still added for plots.
        /// </summary>
        private static void UpdateVariablesAndParameters(ISimObject parentModel, IntellisenseData variableOrParameter, int objectId)
        {
            if (variableOrParameter.EOType == "Parameter")
            {
                parentModel.Sim.AllParametersNamesInSimulation[objectId] = variableOrParameter.OriginalFullName;

                string parameterType = variableOrParameter.ParameterType;
                if (parameterType != "Fluid Type" && parameterType != "Enumeration")
                {
                    if(!variableOrParameter.IsVectorRoot)
                    {
                        parentModel.Sim.AllVariablesAndParametersNamesInSimulation[objectId] = variableOrParameter.OriginalFullName;
                    }
                    parentModel.Sim.AllVariablesAndParametersNamesInSimulationForPlots.Add(variableOrParameter.OriginalFullName);
                }
                if (parameterType == "Enumeration" ||
                    parameterType == "Fluid Type" ||
                    parameterType == "Curve Type" ||
                    parameterType == "Model Type" ||
                    parameterType == "String" ||
                    parameterType == "Integer")
                {
                    //Do nothing
                }
                else
                {
                    parentModel.Sim.AllRealParametersNamesInSimulation[objectId] = variableOrParameter.OriginalFullName;
                }
            }
            else //This is variable of some sort
            {
                if (!variableOrParameter.IsVectorRoot)
                {
                    parentModel.Sim.AllVariablesAndParametersNamesInSimulation[objectId] = variableOrParameter.OriginalFullName;
                }
                parentModel.Sim.AllVariablesAndParametersNamesInSimulationForPlots.Add(variableOrParameter.OriginalFullName);
            }
        }
    }
}
