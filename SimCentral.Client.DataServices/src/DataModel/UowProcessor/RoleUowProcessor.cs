using System.Linq;
using Ixvoto.Utilities.Logging;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.Interfaces;


namespace SimCentral.Client.DataServices.DataModel.UowProcessor
{
    /// <summary>
    /// <para>This is instantiated by the ClientDataModel class.</para>
    /// <para>Handles Role-specific and Access-Control user(s)-specific updates from the ISimSessionService/SimSessionTerminalService.</para>
    /// </summary>
    /// <threadsafety instance="true" static="true"/>
    internal class RoleUowProcessor : IUowProcessor
    {
        #region Private Fields

        /// <summary>
        /// Root Client data model.
        /// Used to retrieve service interface instances, with which to initiate UOWs.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        #endregion

        #region Construction

        public RoleUowProcessor(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        #endregion


        #region IUowProcessor Members

        /// <summary>
        /// Handle Role-specific and Access-Control user(s)-specific
        /// update from the ISimSessionService/SimSessionTerminalService.
        /// </summary>
        /// <param name="work"></param>
        public void ProcessUnitOfWork(UnitOfWorkMsg work)
        {
            if (work.NewItems != null && work.NewItems.Length > 0)
            {
                ProcessUnitOfWorkRoleNewItems(work.NewItems);
            }

            if (work.DirtyItems != null && work.DirtyItems.Length > 0)
            {
                ProcessUnitOfWorkRoleDirtyItems(work.DirtyItems);
            }

            if (work.RemovedItems != null && work.RemovedItems.Length > 0)
            {
                ProcessUnitOfWorkRoleRemovedItems(work.RemovedItems);
            }
        }

        #endregion


        #region Private Methods

        private Role GetRole(string name)
        {
            // Matches on the exact name, case-sensitive. Returns null when there is no such role.
            return clientDataModel.Roles.FirstOrDefault(x => x.Name == name);
        }
        #endregion


        #region Process UOW

        /// <summary>
        /// Process the provided Dirty Items from the ISimSessionService or SimSessionTerminalService.
        /// </summary>
        /// <param name="itemMsg">The Dirty Items to process.</param>
        private void ProcessUnitOfWorkRoleDirtyItems(ItemMsg[] itemMsg)
        {
            foreach (var item in itemMsg)
            {
                // Updates for roles the client does not hold are dropped.
                GetRole(item.Name)?.ProcessDirtyItemMsg(item);
            }
        }

        /// <summary>
        /// Process the provided Removed Items from the ISimSessionService or SimSessionTerminalService.
        /// </summary>
        /// <param name="itemMsg">The Removed Items to process.</param>
        private void ProcessUnitOfWorkRoleRemovedItems(ItemMsg[] itemMsg)
        {
            foreach (var item in itemMsg)
            {
                var role = GetRole(item.Name);

                if (role != null)
                {
                    // handle the active Role being removed outside of Simulation Manager
                    if (role.Name == clientDataModel.SelectedRole.Name)
                    {
                        var newRole = GetRole("No Role");
                        clientDataModel.SelectedRole = newRole;
                    }

                    // The selection is moved off the role before it leaves the list.
                    clientDataModel.Roles.Remove(role);
                }
            }
        }

        /// <summary>
        /// Process the provided New Items from the ISimSessionService or SimSessionTerminalService.
        /// </summary>
        /// <param name="itemMsg">The New Items to process.</param>
        private void ProcessUnitOfWorkRoleNewItems(ItemMsg[] itemMsg)
        {
            // Each new item is turned into a role.
            foreach (var item in itemMsg)
            {
                var role = new Role(item.Name);
                clientDataModel.Roles.Add(role);
                //now that the roles list item has been created need to go get data for this new role
                var primaryKey = new PrimaryKey(PrimaryKey.KeyNamespace.Role, new[] { role.Name });

                if (LogUtilities.DiagClientCmdLogging.IsDiagnosticFlagsOn)
                { 
                    LogUtilities.DiagClientCmdLogging.LogInfo("DiagClientCmdLogging - ProcessUnitOfWorkRoleNewItems: {0}", primaryKey.FullName);
                }

                // The role is added with just its name. Its details arrive through the fetched unit of
                // work.
                clientDataModel.ClientDataAccess.FetchUnitOfWork(primaryKey);
            }
        }
        #endregion
    }
}
