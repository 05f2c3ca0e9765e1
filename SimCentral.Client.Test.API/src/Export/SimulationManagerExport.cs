using System;
using System.Threading.Tasks;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Export
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Exporter", "1")]
    public class SimulationManagerExport:ISimulationManager,IAutomationManager
    {
		 /// <summary>
		/// This method imports a given simulation and returns simulation name on successful import 
		/// In case of failure an exception will be thrown
		/// </summary>
		/// <param name="simulationPath">Name of the xml containing simulation (along with Full path) to import</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>
		/// returns simulation name if import is successful
		/// otherwise throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<string> ImportSim(String simulationPath,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationPath.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationPath;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "ImportSim",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<string>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<string>);
	
        }
		
		 /// <summary>
		/// This method opens a simulation. Note: Opening a simulation implicitly triggers create on server (all solver modules) if not already invoked before which kind of locks the simulation and one can't update the sim, Hence this function should be called only after all updates requireds are done 
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>null on success.
		/// On failure throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<bool> OpenSimulation(String simulationName,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "OpenSimulation",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// This method closes all open simulations.
		/// </summary>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>null on success otherwise throws NullReferenceException,TaskCanceledException,SimulationException.</returns>
		public async Task<object> CloseOpenSimulations(int timeOut=0)
        {
			int inputSet =0;
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "CloseOpenSimulations",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<object>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<object>);
	
        }
		
		 /// <summary>
		/// This method closes a simulation.
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="discard">True if the sim must be discarded</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>null on success.
		/// On failure throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<bool> CloseSimulation(String simulationName,bool discard,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(!discard.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			data[index++]=discard;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "CloseSimulation",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// This method Undos/Redos action on simulation. The simulation needs to be in manual mode
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="action">The action to be performed on the simulation, could be undo/redo</param>
		/// <param name="apiOptions">The options to be used when executing Api like timeout</param>
		/// <returns>NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<string[]> UndoRedoSimulation(String simulationName,String action,object apiOptions=null)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(!action.Equals(null)){
				inputSet+=1;
			}
			if(apiOptions!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			data[index++]=action;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "UndoRedoSimulation",ref data,index,apiOptions);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<string[]>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<string[]>);
	
        }
		
		 /// <summary>
		/// This method exports a simulation.
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="simulationPath">New path and name</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>null on success.
		/// On failure throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<bool> ExportSim(String simulationName,String simulationPath,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(!simulationPath.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			data[index++]=simulationPath;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "ExportSim",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// This method deletes a simulation
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>null on success.
		/// On failure throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<bool> DeleteSim(String simulationName,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "DeleteSim",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// Method which is used to create simulation based on instructions provided. A unique handle will be returned on successful simulation creation which can be used to reference the sim in the subsequent API calls
		/// </summary>
		/// <param name="creator">The name of the Creator</param>
		/// <param name="template">The path to where the template file is present</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>Created simulationName.
		/// On failure throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<string> CreateSim(String creator,String template,int timeOut=0)
        {
			int inputSet =0;
			if(creator != null){
				inputSet+=1;
			}
			if(template != null){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=creator;
			data[index++]=template;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "CreateSim",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<string>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<string>);
	
        }
		
		 /// <summary>
		/// This method changes/renames the simulation name.
		/// </summary>
		/// <param name="oldName">The name of the sim to be changed.</param>
		/// <param name="newName">The new name to be changed.</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>Null value on success, Throws NullReferenceException,TaskCanceledException,SimulationException.</returns>
		public async Task<bool> RenameSim(String oldName,String newName,int timeOut=0)
        {
			int inputSet =0;
			if(!oldName.Equals(null)){
				inputSet+=1;
			}
			if(!newName.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=oldName;
			data[index++]=newName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "RenameSim",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// This method returns the status of a simulation.  The status is returned as boolean array consisting three elements 
		///In the array returned:
		///First boolean value, if set to true designates, that the model has compilation errors or warnings.
		///Second boolean value, if set to true designates that  there are unsolved UOM exchanges.
		///Third boolean value, if set to true designates that  there are issues on  consumer side.
		///The array can contain last optional item, if set to true designates that  there are some inputs or outputs connected, without units on consumer or provider side (this property is currently not used).Hence need to check only first three bool values
		/// and based on results corresponding false or true value will be returned.
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="apiOptions">The options to be used when executing Api like timeout</param>
		/// <returns>boolean values.</returns>
		public async Task<bool[]> GetSimulationStatus(String simulationName,object apiOptions=null)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(apiOptions!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "GetSimulationStatus",ref data,index,apiOptions);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool[]>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool[]>);
	
        }
		
		/// <summary>
		/// This method is used to get the simulation activities for the sim.
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>Returns the list of all simulation activities.  On failure throws NullReferenceException,TaskCanceledException,SimulationException.</returns>
		public async Task<object> GetSimulationActivities(String simulationName,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "GetSimulationActivities",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<object>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<object>);
	
        }
		
		 /// <summary>
		/// This method is used to set/change the simulation automatic solve option.
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>True on success, False on failure or throws NullReferenceException,TaskCanceledException,SimulationException.</returns>
		public async Task<bool> UpdateSimulationAutomaticSolve(String simulationName,bool isAutomatic,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(!isAutomatic.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			data[index++]=isAutomatic;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "UpdateSimulationAutomaticSolve",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// This method is used to get the simulation automatic solve option.
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>True on success, False on failure or throws NullReferenceException,TaskCanceledException,SimulationException.</returns>
		public async Task<bool> GetSimulationAutomaticSolve(String simulationName,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "GetSimulationAutomaticSolve",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// This simulation is used to trigger a manual solve of the simulation if it is in manual solver mode. 
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>True on success.
		/// On failure throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<bool> TriggerManualSolve(String simulationName,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "TriggerManualSolve",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// This method triggers a manual solve of the simulation if it is in manual solver mode.
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="solveActivityLevel">Integer value used to denote how much each activity  of the simulation should progress.</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>null on success.On failure throws NullReferenceException,TaskCanceledException,SimulationException.</returns>
		public async Task<bool> TriggerManualSolvePartialWait(String simulationName,object solveActivityLevel,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(solveActivityLevel!=null){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "TriggerManualSolvePartialWait",ref data,index,solveActivityLevel,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// This method solves the simulation for a requested amount of time from the current simulation time.
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="time">The amount to solve the simulation for</param>
		/// <param name="unit">The time unit </param>
		/// <param name="apiOptions">The options to be used when executing Api like timeout</param>
		/// <returns>Returns TRUE on success.
		///On failure throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<bool> RunDynamics(String simulationName,object time,String unit=null,object apiOptions=null)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(!time.Equals(null)){
				inputSet+=1;
			}
			if(unit!=null){
				inputSet+=1;
			}
			if(apiOptions!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "RunDynamics",ref data,index,time,unit,apiOptions);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// This method solves for steady state in dynamics simulation if the simulation is in manual solver mode.
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>Returns TRUE on success.
		///On failure throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<bool> SolveSteadyStateDynamics(String simulationName,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "SolveSteadyStateDynamics",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// Method which is used to trigger stop the solving in dynamics simulation, if the simulation is running in automatic mode.
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>Returns TRUE on success.
		///On failure throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<bool> TriggerStopSolve(String simulationName,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "TriggerStopSolve",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// This method sets the mode of the specified simulation .  
		/// This mode can be set as Design/CSS/SteadyState/Dynamics .
		/// when user sets mode as anything other than above specified modes we internally consider it as invalid and return false
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="mode">The mode into which sim has to be set</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>True if sim is set to given input mode successfully.False on failure.Function throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<bool> UpdateSimulationMode(String simulationName,String mode,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(!mode.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			data[index++]=mode;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "UpdateSimulationMode",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// This method gets the current mode of design/CSS/SteadyState/Dynamics for the sim
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>The current mode on success.
		///On failure throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<string> GetSimulationMode(String simulationName,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "GetSimulationMode",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<string>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<string>);
	
        }
		
		 /// <summary>
		/// This method is used to get the simulation time details for the sim.
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>Returns the simulation time.  On failure throws NullReferenceException,TaskCanceledException,SimulationException.</returns>
		public async Task<object> GetSimulationTimeDetails(String simulationName,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "GetSimulationTimeDetails",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<object>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<object>);
	
        }
		
		 /// <summary>
		/// This API is used to get all the simulation that are currently open
		/// </summary>
		/// <returns>Returns the simulation list.  On failure throws NullReferenceException,TaskCanceledException,SimulationException.</returns>
		public async Task<string[]> GetOpenSimulations()
        {
			int inputSet =0;
			object[] data = new object[inputSet];
			int index=0;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "GetOpenSimulations",ref data,index);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<string[]>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<string[]>);
	
        }
		
		 /// <summary>
		/// This API is used to get the simulations that are available in the simulation manager. This method will not load any simulation
		/// </summary>
		/// <returns>Returns the simulation list.  On failure throws NullReferenceException,TaskCanceledException,SimulationException.</returns>
		public async Task<string[]> GetAvailableSimulations()
        {
			int inputSet =0;
			object[] data = new object[inputSet];
			int index=0;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "GetAvailableSimulations",ref data,index);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<string[]>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<string[]>);
	
        }
		
		 /// <summary>
		/// This simulation is used to trigger a single step of the simulation if it is in manual solver mode. 
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="apiOptions">The options to be used when executing Api like timeout</param>
		/// <returns>True on success.
		///On failure throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<bool> RunSingleStep(String simulationName,object apiOptions=null)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(apiOptions!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "RunSingleStep",ref data,index,apiOptions);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// This method saves the simulation.
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>null on success.
		///On failure throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<bool> SaveSimulation(String simulationName,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "SaveSimulation",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// This API sets the auto save mode for a given simulation
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="autoMode">to turn auto save on/off</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>True on success.
		///On failure throws NullReferenceException,TaskCanceledException,SimulationException.
		/// </returns>
		public async Task<bool> SetAutoSaveMode(String simulationName,bool autoMode,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(!autoMode.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			data[index++]=autoMode;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "SetAutoSaveMode",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
		
		 /// <summary>
		/// This method is used to get the simulation statistics for the sim.
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="timeOut">The maximum time in milliseconds to be completed</param>
		/// <returns>Returns the simulation stats.  On failure throws NullReferenceException,TaskCanceledException,SimulationException.</returns>
		public async Task<object> GetSimulationStats(String simulationName,int timeOut=0)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "GetSimulationStats",ref data,index,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<object>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<object>);
	
        }
		
		 /// <summary>
		/// This method is used to implement the OPCUA Query method.
		/// </summary>
		/// <param name="area">unit name</param>
		/// <param name="resource">resource object</param>
		/// <param name="childTypes">array of requested child types</param>
		/// <param name="timeOut">TimeOut in milliseconds to wait for the execution of the function</param>
		/// <returns>On success returns per Spec with Struct containing ReferenceTypeDefinition arrays
		/// On failure returns exception Object with details.</returns>
		public async Task<object> Query(String area,object resource,object[] childTypes,int timeOut=0)
        {
			int inputSet =0;
			if(!area.Equals(null)){
				inputSet+=1;
			}
			if(!resource.Equals(null)){
				inputSet+=1;
			}
			if(!childTypes.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=area;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "Query",ref data,index,resource,childTypes,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<object>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<object>);
	
        }
		
		 /// <summary>
		/// This method is used to implement the OPCUA QueryBatch method.
		/// </summary>
		/// <param name="area">unit name</param>
		/// <param name="queries">array of queries</param>
		/// <param name="timeOut">TimeOut in milliseconds to wait for the execution of the function</param>
		/// <returns>On success returns per Spec with struct containing QueryBatchResult arrays
		/// On failure returns exception Object with details.</returns>
		public async Task<object> QueryBatch(String area,object[] queries,int timeOut=0)
        {
			int inputSet =0;
			if(!area.Equals(null)){
				inputSet+=1;
			}
			if(!queries.Equals(null)){
				inputSet+=1;
			}
			if(timeOut!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=area;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "QueryBatch",ref data,index,queries,timeOut);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<object>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<object>);
	
        }
		
		 /// <summary>
		/// This method is used to implement the OPCUA ServerStatistics method.
		/// </summary>
		/// <returns>On success returns per Spec with Struct containing statistics
		/// On failure returns exception Object with details.</returns>
		public async Task<object> GetServerStatistics(object apiOptions=null)
        {
			int inputSet =0;
			if(apiOptions!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "GetServerStatistics",ref data,index,apiOptions);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<object>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<object>);
	
        }
		
		 /// <summary>
		/// This method simply triggers an info message in the designated log of a simulation
		/// </summary>
		/// <param name="simulationName">The name of the sim</param>
		/// <param name="logName">The name of the log in which the message should be triggered.</param>
		/// <param name="message">The message to be triggered.</param>
		/// <param name="resetLog">Optional parameter added to reset the log.</param>
		/// <param name="apiOptions">The options to be used when executing Api like timeout</param>
		/// <returns>True on success, False on failure otherwise throws NullReferenceException, TaskCanceledException, SimulationException, LoggingManagerException</returns>
		public async Task<bool> AppendToLog(String simulationName,String logName,String message,bool resetLog=false,object apiOptions=null)
        {
			int inputSet =0;
			if(!simulationName.Equals(null)){
				inputSet+=1;
			}
			if(!logName.Equals(null)){
				inputSet+=1;
			}
			if(!message.Equals(null)){
				inputSet+=1;
			}
			if(!resetLog.Equals(null)){
				inputSet+=1;
			}
			if(apiOptions!=null){
				inputSet+=1;
			}
			object[] data = new object[inputSet];
			int index=0;
			data[index++]=simulationName;
			data[index++]=logName;
			data[index++]=message;
			ServiceInvoker invoker = new ServiceInvoker(this.GetType().Name, "AppendToLog",ref data,index,resetLog,apiOptions);
			if (TestingSupport.TestExecutor != null)
    	    {
        	    return await (TestingSupport.TestExecutor.RecordExecution(invoker) as Task<bool>);
    	    }
            return await (ServiceManager.ExecuteService(invoker).Result as Task<bool>);
	
        }
    }

}
