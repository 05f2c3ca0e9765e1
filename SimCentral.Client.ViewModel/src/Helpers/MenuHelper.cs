using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Ixvoto.Utilities;

using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.Helpers
{
    /// <summary>
    /// The Menu Helper Utility
    /// </summary>
    public static class MenuHelper
    {
        /// <summary>
        /// The variable types menu
        /// </summary>
        private static ObservableCollection<MenuItemViewModel> variableTypesMenu;

        /// <summary>
        /// The parameter types menu
        /// </summary>
        private static ObservableCollection<MenuItemViewModel> parameterTypesMenu;

        #region .Net Properties
        /// <summary>
        ///  variable type menu
        /// </summary>
        public static ObservableCollection<MenuItemViewModel> VariableTypesMenu
        {
            get
            {
                if (variableTypesMenu == null || variableTypesMenu.Count == 0)
                {
                    variableTypesMenu = PrepareMenuFromVariableTypes(ServerFactory.ClientDataModel.AllVariableTypes);
                }

                return variableTypesMenu;
            }
        }

        /// <summary>
        ///  parameter type menu
        /// </summary>
        public static ObservableCollection<MenuItemViewModel> ParameterTypesMenu
        {
            get
            {
                if (parameterTypesMenu == null || parameterTypesMenu.Count == 0)
                {
                    MenuItemViewModel paramIntegerMenu = new MenuItemViewModel("Integer", null, "Integer");
                    MenuItemViewModel paramRealMenu = new MenuItemViewModel("Real");

                    foreach (MenuItemViewModel paramTypeMenu in VariableTypesMenu)
                    {
                        paramRealMenu.Children.Add(paramTypeMenu);
                    }

                    parameterTypesMenu =
                                  new ObservableCollection<MenuItemViewModel>
                                      {
                                          paramIntegerMenu,
                                          paramRealMenu
                                      };
                }

                return parameterTypesMenu;
            }
        }
        #endregion

        /// <summary>
        /// Prepares the menu from variable types.
        /// </summary>
        /// <param name="variableTypes">The variable types.</param>
        /// <returns> menu list</returns>
        public static ObservableCollection<MenuItemViewModel> PrepareMenuFromVariableTypes(ObservableCollection<IVariableType> variableTypes)
        {
            return PrepareMenuFromVariableTypes(variableTypes, null, false);
        }

        /// <summary>
        /// Prepares the menu from variable types.
        /// </summary>
        /// <param name="variableTypes">The variable types.</param>
        /// <param name="command">The command.</param>
        /// <param name="canBindCommandToMenu">if set to <c>true</c> [can bind command to menu].</param>
        /// <returns>
        /// Menu list
        /// </returns>
        public static ObservableCollection<MenuItemViewModel> PrepareMenuFromVariableTypes(
            ObservableCollection<IVariableType> variableTypes, ICommand command, bool canBindCommandToMenu)
        {
            ObservableCollection<MenuItemViewModel> varTypeMenuList = null;
            if (variableTypes != null)
            {
                var categoryList = GetVariableTypesByCategory(variableTypes);
                varTypeMenuList = new ObservableCollection<MenuItemViewModel>();
                foreach (var category in categoryList)
                {
                    MenuItemViewModel categoryMenu = PrepareSubMenuFromVariableTypes(
                        variableTypes, category, command, canBindCommandToMenu);

                    varTypeMenuList.Add(categoryMenu);
                }
            }

            return varTypeMenuList;
        }

        /// <summary>
        /// Prepares the sub menu from variable types.
        /// </summary>
        /// <param name="variableTypes">The variable types.</param>
        /// <param name="category">The category.</param>
        /// <param name="command">The command.</param>
        /// <param name="canBindCommandToMenu">if set to <c>true</c> [can bind command to menu].</param>
        /// <returns>
        /// Menu view model
        /// </returns>
        private static MenuItemViewModel PrepareSubMenuFromVariableTypes(
            ObservableCollection<IVariableType> variableTypes, IVariableType category, ICommand command, bool canBindCommandToMenu)
        {
            IEnumerable<IVariableType> subMenuVariableTypes;

            // preparing the category menu
            MenuItemViewModel categoryMenu = PrepareCategoryMenu(variableTypes, category.Category, out subMenuVariableTypes);

            if (canBindCommandToMenu)
            {
                AddSubMenuItems(categoryMenu, subMenuVariableTypes, command);
            }
            else
            {
                AddSubMenuItems(categoryMenu, subMenuVariableTypes);
            }

            return categoryMenu;
        }

        /// <summary>
        /// Adds the sub menu items.
        /// </summary>
        /// <param name="categoryMenu">The category menu.</param>
        /// <param name="subMenuVariableTypes">The sub menu variable types.</param>
        private static void AddSubMenuItems(MenuItemViewModel categoryMenu, IEnumerable<IVariableType> subMenuVariableTypes)
        {
            foreach (IVariableType variableType in subMenuVariableTypes)
            {
                MenuItemViewModel subMenu = new MenuItemViewModel(variableType.DisplayName, variableType.VarType);
                categoryMenu.Children.Add(subMenu);
            }
        }

        /// <summary>
        /// Prepares the menu from variable types.
        /// </summary>
        /// <param name="variableTypes">The variable types.</param>
        /// <param name="command">The command.</param>
        /// <returns>
        /// Menu view model
        /// </returns>
        public static ObservableCollection<MenuItemViewModel> PrepareMenuFromVariableTypes(ObservableCollection<IVariableType> variableTypes, ICommand command)
        {
            return PrepareMenuFromVariableTypes(variableTypes, command, true);
        }

        /// <summary>
        /// Prepares the category menu.
        /// </summary>
        /// <param name="variableTypes">The variable types.</param>
        /// <param name="category">The category.</param>
        /// <param name="subMenuVariableTypes">The sub menu variable types.</param>
        /// <returns>
        /// Menu view model
        /// </returns>
        private static MenuItemViewModel PrepareCategoryMenu(IEnumerable<IVariableType> variableTypes, string category, out IEnumerable<IVariableType> subMenuVariableTypes)
        {
            MenuItemViewModel categoryMenu = new MenuItemViewModel(category);
            subMenuVariableTypes = variableTypes.Where(varType => varType.Category == category);
            return categoryMenu;
        }

        /// <summary>
        /// Adds the sub menu items.
        /// </summary>
        /// <param name="categoryMenu">The category menu.</param>
        /// <param name="subMenuVariableTypes">The sub menu variable types.</param>
        /// <param name="command">The command.</param>
        private static void AddSubMenuItems(MenuItemViewModel categoryMenu, IEnumerable<IVariableType> subMenuVariableTypes, ICommand command)
        {
            foreach (IVariableType variableType in subMenuVariableTypes)
            {
                MenuItemViewModel subMenu = new MenuItemViewModel(variableType.DisplayName, command, variableType.VarType);
                categoryMenu.Children.Add(subMenu);
            }
        }

        /// <summary>
        /// Gets the type of the variable.
        /// </summary>
        /// <param name="variableTypes">The variable types.</param>
        /// <returns> variable type</returns>
        private static IEnumerable<IVariableType> GetVariableTypesByCategory(IEnumerable<IVariableType> variableTypes)
        {
            return
                variableTypes.OrderBy(v => v.Category).GroupBy(varType => varType.Category).Select(
                    cat => cat.First());
        }

        #region Methods relating to display of menu items used when creating an appropriate menu

        /// <summary>
        /// Create a menu structure for a Simulation, based upon a collection of Slates.
        /// </summary>
        /// <param name="simulationName">The simulation name.</param>
        /// <param name="slates">The slates.</param>
        /// <param name="command">The command.</param>
        /// <returns> menu item</returns>
        public static MenuItemViewModel CreateSimulationSlateMenu(
            string simulationName, IEnumerable<IUomSlate> slates, ICommand command)
        {
            var slatesMenu = new MenuItemViewModel(simulationName);
            foreach (IUomSlate slate in slates)
            {
                var keyUomSlate = new PrimaryKey(
                    PrimaryKey.KeyNamespace.Simulation, simulationName, slate.Name);
                var slateMenu = new MenuItemViewModel(slate.Name, command, keyUomSlate.FullName);
                slatesMenu.Children.Add(slateMenu);
            }

            return slatesMenu;
        }

        /// <summary>
        /// Create menu items for the repository slates, and then for each open simulation
        /// </summary>
        /// <param name="menuCollection">menu collection</param>
        /// <param name="command">The command</param>
        /// <param name="clientDataModel">
        /// Client data model which contains the slates augmented with the user information such as settings
        /// </param>
        public static void GenerateMenuForOpenSlate(
            ObservableCollection<MenuItemViewModel> menuCollection, ICommand command, IClientDataModel clientDataModel)
        {
            // Clear the existing slates
            menuCollection.Clear();

            // Get Repository Slate Menu Item
            MenuItemViewModel repositoryMenu = GenerateSubMenuFromRepository(command, clientDataModel);

            // Get the Repository section onto the context menu with its children
            if (repositoryMenu != null)
            {
                menuCollection.Add(repositoryMenu);
            }

            // Generate all the open simulations for the open slate
            GenerateSubMenuFromOpenSimulations(menuCollection, command, clientDataModel);
        }

        /// <summary>
        /// Create menu items for the repository slates, and then for the current open simulation
        /// </summary>
        /// <param name="menuCollection">
        /// Menu collection
        /// </param>
        /// <param name="command">
        /// Slate selection method
        /// </param>
        /// <param name="clientDataModel">
        /// Client data model
        /// </param>
        public static void GenerateMenuForSlate(
            ObservableCollection<MenuItemViewModel> menuCollection, ICommand command, IClientDataModel clientDataModel)
        {
            // Clear the existing slates
            menuCollection.Clear();

            // Get the Repository section onto the context menu with its children
            var repositoryMenu = GenerateRepositorySubMenu(command, clientDataModel);

            // Add subMenu item to the collection only when it exists
            if (repositoryMenu != null)
            {
                menuCollection.Add(repositoryMenu);
            }

            // Generate active simulation child menu for the slate, if it has a simulation open
            GenerateSubMenuFromActiveSimulation(menuCollection, command, clientDataModel);
        }

        /// <summary>
        /// Create context menu for Repository
        /// </summary>
        /// <param name="command">
        /// The menu item click event
        /// </param>
        /// <param name="clientDataModel">
        /// The Client Data Model
        /// </param>
        /// <returns> menu</returns>
        private static MenuItemViewModel GenerateRepositorySubMenu(ICommand command, IClientDataModel clientDataModel)
        {
            MenuItemViewModel repositoryMenu = null;

            // Get the slates belonging to the repository
            List<IUomSlate> repositorySlates = GetRepositorySlates(clientDataModel);

            if (repositorySlates != null)
            {
                repositoryMenu = new MenuItemViewModel("Repository");

                // Add a blank variable for the Repository slate
                var noSlate = new MenuItemViewModel("No Slate", command, string.Concat("Uom:", "No Slate"));
                repositoryMenu.Children.Add(noSlate);

                // Add the slates to the repository context menu
                AddRepositorySlatesToMenu(command, repositoryMenu, repositorySlates);
            }

            return repositoryMenu;
        }

        /// <summary>
        /// Add repository slate items to menu
        /// </summary>
        /// <param name="command">
        /// Command
        /// </param>
        /// <param name="menuItemViewModel">
        /// Menu item view model
        /// </param>
        /// <param name="repositorySlates">
        /// Repository slates
        /// </param>
        private static void AddRepositorySlatesToMenu(
            ICommand command, MenuItemViewModel menuItemViewModel, IEnumerable<IUomSlate> repositorySlates)
        {
            foreach (IUomSlate repositorySlate in repositorySlates)
            {
                /***The variable type for a repository UoM Slate is of the form: Uom:<SlateName>***/
                string variableType = "Uom:" + repositorySlate.Name;
                var slateMenu = new MenuItemViewModel(repositorySlate.Name, command, variableType);
                menuItemViewModel.Children.Add(slateMenu);
            }
        }

        /// <summary>
        /// Create Menu for the active simulation, this simulation does not require a key, as it always uses the currently open SIM
        /// </summary>
        /// <param name="menuCollection">The menu collection.</param>
        /// <param name="command">The command.</param>
        /// <param name="clientDataModel">The client data model.</param>
        private static void GenerateSubMenuFromActiveSimulation(ObservableCollection<MenuItemViewModel> menuCollection, ICommand command, IClientDataModel clientDataModel)
        {
            if (clientDataModel.ActiveSimulation != null)
            {
                MenuItemViewModel activeSimulationMenu = MenuHelper.CreateSimulationSlateMenu(clientDataModel.ActiveSimulation.Name, clientDataModel.ActiveSimulation.Slates, command);
                menuCollection.Add(activeSimulationMenu);
            }
        }

        /// <summary>
        /// Create the context menu for the Repository.
        /// </summary>
        /// <param name="command">
        /// The command.
        /// </param>
        /// <param name="clientDataModel">
        /// The client data model.
        /// </param>
        /// <returns> context-menu</returns>
        private static MenuItemViewModel GenerateSubMenuFromRepository(ICommand command, IClientDataModel clientDataModel)
        {
            MenuItemViewModel repositoryMenu = null;

            // Get the slates belonging to the repository
            List<IUomSlate> repositorySlates = GetRepositorySlates(clientDataModel);

            if (repositorySlates != null)
            {
                repositoryMenu = new MenuItemViewModel("Repository");

                // Add the repository slates to the repository menu
                foreach (IUomSlate repositorySlate in repositorySlates)
                {
                    string variableType = "Uom:" + repositorySlate.Name;
                    var slateMenu = new MenuItemViewModel(repositorySlate.Name, command, variableType);
                    repositoryMenu.Children.Add(slateMenu);
                }

                return repositoryMenu;
            }

            return null;
        }

        /// <summary>
        /// Gets the repository slates.
        /// </summary>
        /// <param name="clientDataModel">The client data model.</param>
        /// <returns>
        /// List of slates..
        /// </returns>
        private static List<IUomSlate> GetRepositorySlates(IClientDataModel clientDataModel)
        {
            // Get the slates belonging to the repository
            return clientDataModel.GetSlatesByOwner("Repository");
        }

        /// <summary>
        /// Generates the sub menu from open simulations.
        /// </summary>
        /// <param name="menuCollection">The menu collection.</param>
        /// <param name="command">The command.</param>
        /// <param name="clientDataModel">The client data model.</param>
        private static void GenerateSubMenuFromOpenSimulations(ObservableCollection<MenuItemViewModel> menuCollection, ICommand command, IClientDataModel clientDataModel)
        {
            // Generate all the open simulations for the open slate
            foreach (ISimulation simulation in clientDataModel.OpenSims)
            {
                var simulationMenu = CreateSimulationSlateMenu(simulation.Name, simulation.Slates, command);
                menuCollection.Add(simulationMenu);
            }
        }

        #endregion Methods relating to display of menu items used when creating an appropriate menu

        #region Methods relating to when creating a slate (UOM files)

        /// <summary>
        /// Create the menu for the "Create Slate" context menu
        /// </summary>
        /// <param name="createSlateList">The create slate list.</param>
        /// <param name="command">The command.</param>
        /// <param name="clientDataModel">Client data model which contains the slates augmented with the user information such as settings</param>
        public static void GenerateMenuForCreateSlate(
            ObservableCollection<MenuItemViewModel> createSlateList, ICommand command, IClientDataModel clientDataModel)
        {
            // Clear the existing slates
            createSlateList.Clear();

            // Get the slates belonging to the repository
            List<IUomSlate> repositorySlates = GetRepositorySlates(clientDataModel);
            var repositoryMenu = new MenuItemViewModel(
                "Repository", command, "Repository");
            if (repositorySlates != null)
            {
                // Add the repository to the create slate context-menu collection
                createSlateList.Add(repositoryMenu);

                // Get the simulation names for all the open simulations
                IEnumerable<string> simulationNameList = GetOpenSimulationNames(clientDataModel);

                // Generates the menu for all the open simulations for the create slate, based on the name
                GenerateMenuFromOpenSimulations(createSlateList, command, simulationNameList);
            }
        }

        /// <summary>
        /// Gets the open simulation names.
        /// </summary>
        /// <param name="clientDataModel">The client data model.</param>
        /// <returns>
        /// open simulation names
        /// </returns>
        private static IEnumerable<string> GetOpenSimulationNames(IClientDataModel clientDataModel)
        {
            return clientDataModel.OpenSims.Select(simulation => simulation.Name).ToList();
        }

        /// <summary>
        /// Generates the menu from open simulations.
        /// </summary>
        /// <param name="createSlateList">The create slate list.</param>
        /// <param name="command">The command.</param>
        /// <param name="simulationNameList">The simulation name list.</param>
        private static void GenerateMenuFromOpenSimulations(ObservableCollection<MenuItemViewModel> createSlateList, ICommand command, IEnumerable<string> simulationNameList)
        {
            // Add the open simulations to the context-menu collection
            foreach (string name in simulationNameList)
            {
                var simulationMenu = new MenuItemViewModel(name, command, name);
                createSlateList.Add(simulationMenu);
            }
        }

        #endregion
    }
}
