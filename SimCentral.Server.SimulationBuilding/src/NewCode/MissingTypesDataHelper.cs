using System.Collections.Generic;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    /// <summary>
    /// Provides methods and data for Units and EngFormat and User Set Values keeping and restoring
    /// </summary>
    internal class MissingTypesDataHelper
    {
        #region Constructors
        public MissingTypesDataHelper()
        {
            varParamUomValueDictionary = new Dictionary<string, ModelUserSpecifiedVarsParamsHelper>();
            connectorDataCacheList = new List<ConnectorDataCacheItem>();
        }

        #endregion //Constructors

        #region Properties
        /// <summary>
        /// Exposed read-only so callers can only append through AddConnectorData; items stay in
        /// insertion order.
        /// </summary>
        public IReadOnlyList<ConnectorDataCacheItem> ConnectorDataCacheList { get { return connectorDataCacheList; } }

        #endregion //Properties

        #region Public Methods

        /// <summary>
        /// Duplicates are not checked; the same item added twice is kept twice.
        /// </summary>
        public void AddConnectorData(ConnectorDataCacheItem item) {
            connectorDataCacheList.Add(item);
        }

        public bool IsVarParamUomDataRecorded(ModelKernel modelKernel)
        {
            // The key is the submodel full name, so two kernels with the same full name share one
            // entry.
            return varParamUomValueDictionary.ContainsKey(modelKernel.GetSubmodelFullName());
        }

        /// <summary>
        /// Takes a port's kernel and records its owning whitebox, and does nothing when the object
        /// is null, not a ModelKernel, or its owner is not a ModelKernel.
        /// </summary>
        public void RecordVarParamUomData(Simulation simulation, ISimObject portModelKernelSimObject)
        {
            //Get the Whitebox containing the port. We are only storing/recovering values that are on the Whitebox level,
            //that is the values that are on Graphical Editor
            if (portModelKernelSimObject != null)
            {
                ModelKernel portModelKernel = portModelKernelSimObject as ModelKernel;

                if(portModelKernel != null)
                {
                    if (portModelKernel != null)
                    {
                        ModelKernel whiteBoxModelKernel = portModelKernel.Owner as ModelKernel;

                        if (whiteBoxModelKernel != null)
                        {
                            RecordVarParamUomData(simulation, whiteBoxModelKernel);
                        }
                    }
                }
            }
        }

        public void RecordVarParamUomData(Simulation simulation, ModelKernel modelKernel)
        {
            if (modelKernel == null)
                return;

            //Get the Whitebox containing the port. We are only storing/recovering values that are on the Whitebox level,
            //that is the values that are on Graphical Editor
            ModelKernel localModelKernel = modelKernel;

            // A kernel that sits in a port is swapped for its owner, so that the dictionary key is
            // the whitebox name; the cast throws if the owner is not a ModelKernel.
            if (modelKernel.container is Port)
                localModelKernel = (ModelKernel)modelKernel.Owner;

            // Records happen once per submodel full name; a second call for the same whitebox
            // keeps the first snapshot, so values stay as they were before the rebuild.
            if (!IsVarParamUomDataRecorded(localModelKernel))
            {
                //Create a Helper Class that stores the Variable and Parameters data
                ModelUserSpecifiedVarsParamsHelper varParamUomValueHelper = new ModelUserSpecifiedVarsParamsHelper();
                //Load variable values and units
                varParamUomValueHelper.RecordVariableValuesSetByUserFromModel(simulation, localModelKernel);
                //Load parameter values and units
                varParamUomValueHelper.RecordParameterValuesSetByUserFromModel(localModelKernel);
                //Add parameter Helper Class to Dictionary
                varParamUomValueDictionary.Add(localModelKernel.GetSubmodelFullName(), varParamUomValueHelper);
            }
        }

        //Method to update parameters values in the initialization file. We have to do this because the parameter values eventually will always
        //be passed from the initialization file independenlty of which simulation is running.
        public void UpdateParameterValues(Simulation simulation, ModelKernel modelKernel)
        {

            if (modelKernel == null)
                return;
            //Get the Whitebox containing the port. We are only storing/recovering values that are on the Whitebox level,
            //that is the values that are on Graphical Editor
            ModelKernel localModelKernel = modelKernel;

            if (modelKernel.container is Port)
                localModelKernel = (ModelKernel)modelKernel.Owner;

            //Find the parameter Helper Class in the Dictionary
            ModelUserSpecifiedVarsParamsHelper paramValueHelper;
            // A model that was never recorded is skipped here without error, because nothing is
            // stored to restore.
            if (varParamUomValueDictionary.TryGetValue(localModelKernel.GetSubmodelFullName(), out paramValueHelper))
            {
                //Update parameters
                paramValueHelper.UpdateParameterValuesSetByUserFromModel(simulation, localModelKernel, true);
            }
            
        }

        public void UpdateVarParamUomSetByUserValues(Simulation simulation, ModelKernel modelKernel, bool isPortModelKernel)
        {
            if (modelKernel == null)
                return;

            //Get the Whitebox containing the port. We are only storing/recovering values that are on the Whitebox level,
            //that is the values that are on Graphical Editor
            ModelKernel localModelKernel = modelKernel;

            // Unlike the other methods, the caller decides whether this is a port kernel; passing
            // true for a kernel whose Owner is not a ModelKernel throws an InvalidCastException.
            if (isPortModelKernel)
                localModelKernel = (ModelKernel)modelKernel.Owner;

            //Find the Variable and Parameter Helper Class in the Dictionary
            ModelUserSpecifiedVarsParamsHelper varParamValueHelper;
            // An unrecorded submodel is left untouched.
            if (!varParamUomValueDictionary.TryGetValue(localModelKernel.GetSubmodelFullName(), out varParamValueHelper))
                return;

            //Update parameters
            varParamValueHelper.UpdateParameterValuesSetByUserFromModel(simulation, localModelKernel, true);

            //Update variables
            varParamValueHelper.UpdateVariableValuesSetByUserFromModel(simulation, localModelKernel);
        }
        #endregion //Public Methods

        #region Private Variables
        //Dictionary for storing and recovery of variable and parameter values that are set by the user and also the units
        private readonly Dictionary<string, ModelUserSpecifiedVarsParamsHelper> varParamUomValueDictionary;
        private readonly List<ConnectorDataCacheItem> connectorDataCacheList;
        #endregion //Private Variables
    }
}
