#region Namespace Imports

using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Editors;
using Syncfusion.Windows.Diagram;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared;
using SimCentral.Client.Shared.Controls;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Factory;

#endregion

// ReSharper disable once CheckNamespace
namespace SimCentral.Client.ViewModel.ModelLibrary
{
	[Export]
	public class LibraryManagerViewModel : DataModelViewModelBase, ILibraryManagerViewModel
	{
		#region Private Constants

		private const int None = -1;

		#endregion

		#region Private Fields

		private readonly ISharedPaneManagerServices sharedPaneManagerService;
		private readonly IClientDataAccess clientDataAccess;
		readonly ILibraryManager libraryManager;
		private readonly LibraryContextMenuManager copyPasteManager;
		private readonly IImportExportLibraryManager importExportLibraryManager;
		private readonly Lazy<ILibraryComponentBankRepository> componentBank;
		private bool isError;
		private int selectedLibraryIndex;
	    private readonly ILibraryViewFactory libraryViewFactory;
		private readonly IDisplayMessageService displayMessageService;
		private readonly IMonitoringService monitoringService;
        private readonly Lazy<IPaneManagerServices> paneManagerServices;
	    private readonly IResourceManager resourceManager;
	    readonly Dictionary<ObservableCollection<ILibrary>, object> librariesCollectionDictionary  = new Dictionary<ObservableCollection<ILibrary>, object>();
		string tabname = string.Empty;
		#endregion

		#region Public API

		public ObservableCollection<ILibraryView> LibraryViewTabItems { get; } = new ObservableCollection<ILibraryView>();

		internal ObservableCollection<LibraryViewModel> LibraryViewModels { get; } = new ObservableCollection<LibraryViewModel>();

        [GeneratedCode("Exclude from Code Metrics Calculation - Method Class Coupling is 21.  Justification: Cannot simplify without removing readonly field modifiers", "0.0.0.0")]
		[ImportingConstructor]
		public LibraryManagerViewModel(IClientDataModel clientDataModel,
		                               ILibraryViewFactory libraryViewFactory,
		                               ILibraryCopyPasteContext libraryCopyPasteContext,
		                               ISharedPaneManagerServices sharedPaneManagerService,
		                               IImportExportLibraryManager importExportLibraryManager,
		                               IDisplayMessageService displayMessageService,
		                               IMonitoringService monitoringService,
		                               Lazy<ILibraryComponentBankRepository> componentBank,
		                               Lazy<IPaneManagerServices> paneManagerServices,
		                               IResourceManager resourceManager)
			: base(clientDataModel)
		{
		    AssertInvariant();
			// assert
			componentBank.ThrowIfNullArgument("componentBank");
			clientDataAccess = clientDataModel.ClientDataAccess;
            this.libraryViewFactory = libraryViewFactory;
			this.sharedPaneManagerService = sharedPaneManagerService;
		    CopyPasteContext = libraryCopyPasteContext;
		    this.importExportLibraryManager = importExportLibraryManager;
		    this.displayMessageService = displayMessageService;
           libraryManager = clientDataModel.LibraryManager;
		    this.monitoringService = monitoringService;
		    this.componentBank = componentBank;
		    this.paneManagerServices = paneManagerServices;
		    this.resourceManager = resourceManager;

			copyPasteManager = new LibraryContextMenuManager(sharedPaneManagerService, libraryCopyPasteContext, ClientDataModel, displayMessageService);

			InitializeCommands();

			InitializeModlePropertyChangeEvents();
			AddShapesAndReferencesTabs();
			ConstructionAdditional();
		    AssertInvariant();
		}// LibraryManagerViewModel

		private void ConstructionAdditional()
		{
			LibraryViewTabItems[0].Focus();
		}// ConstructionAdditional

		private void InitializeModlePropertyChangeEvents()
		{
			ClientDataModel.PropertyChanged += ClientDataModelPropertyChanged;
			ClientDataModel.OpenSims.CollectionChanged += SimsCollectionChanged;
			// Subscribe to libraries addition and deletion event
			ClientDataModel.LibraryManager.Libraries.CollectionChanged += LibrariesCollectionChanged;

			ClientDataModel.LibraryManager.PropertyChanged +=LibraryManagerPropertyChanged;

			librariesCollectionDictionary.Add(ClientDataModel.LibraryManager.Libraries, null);
		}// InitializeModlePropertyChangeEvents

		public override void CleanUp()
		{
			monitoringService.UnsubscribeMonitorForDatabanks(ComponentBank);
		}// CleanUp

		private void LibraryManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!e.PropertyName.Equals("ActiveLibrary", StringComparison.Ordinal))
			{
				return;
			}
			if (ClientDataModel.LibraryManager.ActiveLibrary == null)
			{
				return;
			}

			var tabName = SelectedTabName;

			if (!string.IsNullOrWhiteSpace(tabName))
			{
				if (!ClientDataModel.LibraryManager.ActiveLibrary.Name.Equals(tabName, StringComparison.Ordinal))
				{
					SelectActiveLibrary(ClientDataModel.LibraryManager.ActiveLibrary.Name);
				}
			}
		}// LibraryManagerPropertyChanged

		private void AddShapesAndReferencesTabs()
		{
            var shapesView = libraryViewFactory.CreateLibraryView("Shapes", LibraryViewUtilities.CreateSymbolPaletteForShapesLibraryView(resourceManager));
			var referencesView = libraryViewFactory.CreateLibraryView("Tools", LibraryViewUtilities.CreateSymbolPaletteForReferencesLibraryView(resourceManager));
			LibraryViewTabItems.Add(shapesView);
            LibraryViewTabItems.Add(referencesView);
		}// AddShapesAndReferencesTabs

        private void AssertInvariant()
        {
            int countDifference = LibraryViewTabItems.Count - LibraryViewModels.Count;
            AssertUtilities.IsTrue(countDifference == 2 || countDifference == 3 || countDifference == 0, "countDifference = " + countDifference);
        }// AssertInvariant
		public string UniqueId { get; private set; }

		public ILibraryCopyPasteContext CopyPasteContext { get; private set; }

		[CommandInformation(10, "CreateLibraryCommand", typeof(ModelLibraryResources), Group = "LibraryManager")]
		public ICommand CreateLibraryCommand { get; private set; }

		public ICommand DeleteLibraryCommand { get; set; }

		public ICommand EditPaletteItemTextCommand { get; set; }

		public ICommand ExportLibraryCommand { get; private set; }

		public ICommand HelpLibraryCommand { get; set; }

		[CommandInformation(20, "ImportLibraryContextMenu", typeof(ModelLibraryResources), Group = "LibraryManager")]
		public ICommand ImportLibraryCommand { get; private set; }

		public bool IsError
		{
			get { return isError; }
			set
			{
				if (isError != value)
				{
					isError = value;
					OnPropertyChanged("IsError");
				}
			}
		}// IsError

		public ICommand RenameLibraryCommand { get; set; }

		[CommandInformation(30, "ShowHideLibraryContextMenu", typeof(ModelLibraryResources), Group = "LibraryManager")]
		public ICommand ShowHideLibraryCommand { get; set; }

		public ICommand RenamePaletteItemCommand { get; set; }

		public ICommand RightClickRenameCommand { get; set; }

        public ICommand RightMouseButtonDownCommand { get; set; }

		[Bindable(false)]
		public bool HaveSelectedLibrary
		{
			get { return selectedLibraryIndex != None; }
		}// HaveSelectedLibrary

		[Bindable(true)]
		public int SelectedLibraryIndex
		{
			get { return selectedLibraryIndex; }
			set
			{
                AssertInvariant();
				selectedLibraryIndex = value;
			    NotifyDataModelOfLibrarySelectionChange();
			    OnPropertyChanged("SelectedLibraryIndex");
                AssertInvariant();
            }// set
		}// SelectedLibraryIndex

        private ILibraryView SelectedLibraryView
		{
            get
            {
                AssertInvariant();
                return LibraryViewTabItems.FirstOrDefault(t => t.IsSelected);
            }
		}// SelectedLibraryView

		private void NotifyDataModelOfLibrarySelectionChange()
		{
			var selectedLibraryView = SelectedLibraryView;
			if (selectedLibraryView != null)
			{
                SetActiveLibrary(selectedLibraryView.Header.ToString(), ClientDataModel);
            }
		}// NotifyDataModelOfLibrarySelectionChange

		public string SelectedTabName
	    {
            get
			{
                AssertInvariant();
			    var selectedLibraryView = SelectedLibraryView;
				if (selectedLibraryView == null|| selectedLibraryView.Header==null)
				{
					return string.Empty;
				}
				return selectedLibraryView.Header.ToString();
			}
		}// SelectedTabName

		public string TabName
		{
			get
			{
				return tabname;
			}
			set
			{
				if (tabname != value)
				{
					tabname = value;
					OnPropertyChanged("TabName");
				}
			}// set
		}// TabName

		public ICommand TabRenameCommand { get; set; }

		public ILibraryComponentBankRepository ComponentBank
		{
			get
			{
				return componentBank.Value;
			}
		}// ComponentBank

		public void CreateLibrary(object value)
		{
			clientDataAccess.CreateLibrary(string.Empty);
		}// CreateLibrary

		public void DeleteLibrary(object parameter)
		{
			AssertInvariant();
			if (parameter != null)
			{
				var libraryName = parameter.ToString();
				if (!string.IsNullOrEmpty(libraryName))
				{
					var result = ShowMessageBox(libraryName);
					if (result == MessageBoxResult.Yes)
					{
						libraryManager.DeleteLibrary(libraryName);
					    sharedPaneManagerService.RemovePanesByName("ModelEditor", libraryName);
					}// if
				}// if
			}// if
            AssertInvariant();
		}// DeleteLibrary

        protected virtual MessageBoxResult ShowMessageBox(string libName)
        {
            var message = string.Format(CultureInfo.InvariantCulture, StringResources.LibraryDeleteConformationMsg, libName);
            return displayMessageService.DisplayMessage(message, "Delete Library", MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        public void RenameLibrary(object commandParameter)
		{
			if (!CanExecuteLibraryCommand(commandParameter))
			{
				return;
			}// if

			var paramXamTextEditor = commandParameter as XamTextEditor;

			if (paramXamTextEditor != null)
			{
				if (string.IsNullOrEmpty(paramXamTextEditor.SelectedText) && libraryManager.RenameTabCounter == 0)
				{
					paramXamTextEditor.IsReadOnly = true;
					libraryManager.RenameTabCounter++;
					SetActiveLibrary(paramXamTextEditor.Text, ClientDataModel);
				}// if
				else if (libraryManager.RenameTabCounter == 1)
				{
					paramXamTextEditor.IsReadOnly = false;
					paramXamTextEditor.StartEditMode();
					paramXamTextEditor.SelectAll();
					libraryManager.RenameTabCounter++;
				}// if
				else
				{
					paramXamTextEditor.IsReadOnly = false;
				}// else
			}// if
		}// RenameLibrary

		public void RightClickRename(object controlTextEditor)
		{
			if (controlTextEditor != null && controlTextEditor.ToString().Contains("XamTextEditor"))
			{
				var paramXamTextEditor = controlTextEditor as XamTextEditor;
				if (paramXamTextEditor != null)
				{
                    var selectedTabItem = LibraryViewTabItems.FirstOrDefault(e => e.Header.ToString() == paramXamTextEditor.Text);
					if (selectedTabItem != null)
					{
                        selectedTabItem.IsSelected = true;
						TabName = selectedTabItem.Header.ToString();
					}// if
					paramXamTextEditor.IsReadOnly = false;
					if (paramXamTextEditor.ContextMenu != null)
					{
						paramXamTextEditor.ContextMenu.Visibility = Visibility.Visible;
					}// if
				}// if
			}
			else
			{
				ValidateContextMenu(controlTextEditor);
			}// else
		}// RightClickRename

        public void RightMouseButtonDown(object controlTextEditor)
        {
            if (controlTextEditor != null && controlTextEditor.ToString().Contains("XamTextEditor"))
            {
                var paramXamTextEditor = controlTextEditor as XamTextEditor;
                if (paramXamTextEditor != null && paramXamTextEditor.IsInEditMode)
                {
                    if (paramXamTextEditor.OriginalValue != null && paramXamTextEditor.OriginalValue.ToString() != paramXamTextEditor.Text)
                    {
                        ValidateAndRenameLibrary(paramXamTextEditor);
                    }// if
                    paramXamTextEditor.EndEditMode(true, false);
                }// if
            }// if
        }// RightMouseButtonDown

		public void TabRename(object parameter)
		{
			AssertInvariant();
			libraryManager.RenameTabCounter = 0;
			var xamTextEditor = parameter as XamTextEditor;
			if (xamTextEditor != null)
			{
				xamTextEditor.Text = xamTextEditor.Text.Trim();
				if (xamTextEditor.Text.Length == 0)
				{
					xamTextEditor.IsReadOnly = true;
					xamTextEditor.EndEditMode(false, true);
					return;
				}
				ValidateAndRenameLibrary(xamTextEditor);
				var selectedLibraryView = SelectedLibraryView;
			    TabName = selectedLibraryView != null ? selectedLibraryView.Header.ToString() : string.Empty;

				xamTextEditor.IsReadOnly = true;
			}// if


			AssertInvariant();
		}// TabRename

		#endregion

		#region Private Methods

		private static void EditPaletteItemText(object controlTextEditor)
		{
			var parameter2 = controlTextEditor as TextBox;

			if (parameter2 != null && parameter2.ToString().Contains("TextBox"))
			{
				parameter2.SelectAllText();
				var control = parameter2.TemplatedParent as LibraryPaletteItem;
				if (control != null)
				{
					parameter2.IsReadOnly = !(control.Tag is IModel);
				}// if
			}// if
		}// EditPaletteItemText
		
		private static string GetTabItemHeaderText(ILibrary library)
        {
        	return (library.Owner == null) ? library.Name : library.Owner.Name;
        }// GetTabItemHeaderText

		private static void RenamePaletteItem(object parameter)
		{
			var control = parameter as TextBox;

			if (control == null)
			{
				return;
			}// if

			var palletteitem = control.TemplatedParent as LibraryPaletteItem;

			if (palletteitem == null)
			{
				return;
			}// if

			var model = palletteitem.Tag as IModel;

			AssertUtilities.IsNotNull(model);

			var oldValue = model.Name;

			var newValue = control.Text;

			palletteitem.ItemName = newValue;

			if (TextBoxPropertiesHelper.IsValid(control, newValue))
			{
				if (oldValue != newValue)
				{
					model.UpdateValueOnServer("Rename", newValue);
				}// if
				else
				{
					palletteitem.ItemName = oldValue;
				}// else
			}// if
			else
			{
				palletteitem.ItemName = oldValue;
			}// else
			Keyboard.ClearFocus();
		}// RenamePaletteItem
        
        private static void SetActiveLibrary(string libraryName, IClientDataModel clientDataModel)
        {
            AssertUtilities.IsNotNullOrEmpty(libraryName);

			if (!string.IsNullOrEmpty(libraryName))
			{
				var library = clientDataModel.LibraryManager.FindLibrary(libraryName);

				if (library == null && clientDataModel.ActiveSimulation != null && libraryName.Contains(clientDataModel.ActiveSimulation.Name))
				{
					library = clientDataModel.ActiveSimulation.CustomLib;
				}// if

				if (library != null)
				{
					clientDataModel.LibraryManager.ActiveLibrary = library;
				}// if
			}// if
		}//SetActiveLibrary

		private static void TabItemExDrop(object sender, DragEventArgs e)
		{
			AssertUtilities.IsKindOf(sender, typeof(ILibraryView));
            var tabItemEx = (ILibraryView)sender;
			var viewModel = (LibraryViewModel)tabItemEx.DataContext;
			if(!viewModel.CanEditLibrary && viewModel.Library.Owner == null)
			{
				e.Effects = DragDropEffects.None;
				e.Handled = false;
				return;
			}// if
			var data = e.GetSimObject();
			if (data.CanCopy())
			{
				viewModel.PasteModel(data);
				tabItemEx.IsSelected = true;
			}// if
		}// TabItemExDrop

		private static void ValidateContextMenu(object controlTextEditor)
		{
			var paramMenuItem = controlTextEditor as MenuItem;

			if (paramMenuItem != null)
			{
				var contextMenu = paramMenuItem.Parent as ContextMenu;
				if (contextMenu != null)
				{
					var xamTextEditor = contextMenu.PlacementTarget as XamTextEditor;
					if (xamTextEditor != null && xamTextEditor.Text != "Shapes" && xamTextEditor.Text != "Tools")
					{
						xamTextEditor.StartEditMode();
						xamTextEditor.SelectAll();
						xamTextEditor.IsReadOnly = false;
						if (xamTextEditor.ContextMenu != null)
						{
							xamTextEditor.ContextMenu.Visibility = Visibility.Visible;
						}// if
					}// if
					var textBox = contextMenu.PlacementTarget as TextBox;
					if (textBox != null)
					{
						textBox.IsReadOnly = false;
						textBox.SelectAll();
					}// if
				}// if
			}// if
		}// ValidateContextMenu

		private void AddLibrary(ILibrary library)
		{
            AssertInvariant();
            UpdateLibrariesVisibility();

            if (LibraryViewModels.All(vm => vm.Library != library))
            {
                UniqueId = Guid.NewGuid().ToString();
                SelectAndEnableDragOptionForLibrary(library);
                SetActiveLibrary(library.Name, ClientDataModel);
            }// if

            SelectActiveLibrary(library.Name);
            AssertInvariant();
        }// AddLibrary

        private void SelectActiveLibrary(string libName)
        {
            var newTabItem = LibraryViewTabItems.FirstOrDefault(x => x.Header.ToString() == libName);

            if (newTabItem != null)
            {
                newTabItem.IsSelected = true;
            }// if
        }// SelectActiveLibrary

        private void SelectAndEnableDragOptionForLibrary(ILibrary library)
		{
			var tabItemHeaderText = GetTabItemHeaderText(library);
			SymbolPalette symbolPalette = LibraryViewUtilities.CreateLibraryViewSymbolPalette();

            var viewModel = new LibraryViewModel(this, copyPasteManager, sharedPaneManagerService, library, paneManagerServices);
            ILibraryView libraryView = libraryViewFactory.CreateLibraryView(tabItemHeaderText, symbolPalette, viewModel);

            EnableDragOptionForLibrary(libraryView);
			viewModel.TabItem = (TabItemEx)libraryView;
            InsertViewModel(viewModel);
			if (this.IsSimulationLibrarySelected())
			{
                libraryView.Focus();
			}// if
		}// SelectAndEnableDragOptionForLibrary

        internal void InsertViewModel(LibraryViewModel libraryViewModel)
        {
            if (libraryViewModel.IsSimulationLibrary)
            {
                LibraryViewModels.Insert(0, libraryViewModel);
            }
            else
            {
                LibraryViewModels.Add(libraryViewModel);
            }
        }

		private void UpdateLibrariesVisibility()
		{
            foreach (var libraryView in LibraryViewTabItems)
			{
                var tabItemViewModel = libraryView.DataContext as LibraryViewModel;
				if (tabItemViewModel != null)
				{
					tabItemViewModel.SetLibraryVisibility();
				}// if
			}// foreach
		}// UpdateLibrariesVisibility

        private void EnableDragOptionForLibrary(ILibraryView libraryView)
		{
			libraryView.AllowDrop = true;
			libraryView.DragEnter += TabItemExDragEnter;
			libraryView.DragOver += TabItemExDragOver;
			libraryView.Drop += TabItemExDrop;
			InsertView(libraryView);
		}// EnableDragOptionForLibrary

       internal void InsertView(ILibraryView libraryView)
        {
            if (((LibraryViewModel) libraryView.DataContext).IsSimulationLibrary)
            {
                LibraryViewTabItems.Insert(0, libraryView);
            }
            else
            {
                LibraryViewTabItems.Add(libraryView);
            }
        }

        private void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
			if (e.PropertyName == "ActiveSimulation")
			{
                AssertInvariant();
                var simLibrarySelected = this.IsSimulationLibrarySelected();

				UpdateVisibleLibraries();
	           
				if (simLibrarySelected)
				{
					var libraryViewTabItem = LibraryViewTabItems.Select(libraryViewTabItem1 => 
                        new { libraryViewTabItem = libraryViewTabItem1, libraryViewModel = (libraryViewTabItem1.DataContext as LibraryViewModel) })
                        .Where(a=> a.libraryViewModel != null && a.libraryViewModel.Library.Owner != null && a.libraryViewTabItem.Visibility == Visibility.Visible)
                        .Select(a=> a.libraryViewTabItem)
                        .FirstOrDefault();

					if (libraryViewTabItem != null)
					{
						libraryViewTabItem.IsSelected = true;
					}// if
				}// if
                AssertInvariant();
            }// if
		}// ClientDataModelPropertyChanged

		private void InitializeCommands()
		{
			CreateLibraryCommand = new DelegateCommand(CreateLibrary, CanEditLibraryCommand);
			ImportLibraryCommand = new DelegateCommand(_ =>
				{
					importExportLibraryManager.ImportLibrary();
				}, CanEditLibraryCommand);

            ExportLibraryCommand = new DelegateCommand<string>(importExportLibraryManager.ExportLibrary, CanExecuteLibraryCommand);
			RenameLibraryCommand = new DelegateCommand(RenameLibrary, CanExecuteLibraryCommand);
			ShowHideLibraryCommand = new DelegateCommand(ShowHideLibrary);

			TabRenameCommand = new DelegateCommand(TabRename);
			RightClickRenameCommand = new DelegateCommand(RightClickRename, CanExecuteLibraryCommand);
			RightMouseButtonDownCommand = new DelegateCommand(RightMouseButtonDown);
			EditPaletteItemTextCommand = new DelegateCommand(EditPaletteItemText);

			RenamePaletteItemCommand = new DelegateCommand(RenamePaletteItem);
			DeleteLibraryCommand = new DelegateCommand(DeleteLibrary, CanExecuteLibraryCommand);
			HelpLibraryCommand = new DelegateCommand<ILibrary>(a =>
			{
			    sharedPaneManagerService.ShowPane("ModelHelp", a, false, null);
			});
		}// InitializeCommands

		private void ShowHideLibrary(object obj)
		{
		    ClientDataModel.Preferences.IsShowHideLibraryViewEnabled = true;
		}// ShowHideLibrary

		private void LibrariesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
            AssertInvariant();
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (ILibrary library in e.NewItems.OfType<ILibrary>())
					{
						AddLibrary(library);
					}
		            break;
				case NotifyCollectionChangedAction.Remove:
					foreach (ILibrary library in e.OldItems.OfType<ILibrary>())
					{
						RemoveLibrary(library);
					}
					break;
				case NotifyCollectionChangedAction.Reset:
		            ResetLibraryCollection(sender);
					break;
				default:
					throw new NotImplementedException("The {0} function isn't implemented yet, in the LibrariesCollectionChanged listener.".FormatWith(e.Action));
			}
            AssertInvariant();
		}// LibrariesCollectionChanged

		private void RemoveLibrary(ILibrary library)
		{
            AssertInvariant();
			var libraryViewModel = LibraryViewModels.FirstOrDefault(l => l.Library == library);

			if (libraryViewModel != null)
			{
				libraryViewModel.RemoveListeners();
				LibraryViewModels.Remove(libraryViewModel);
                var oldTabItem = LibraryViewTabItems.FirstOrDefault(item => item.DataContext == libraryViewModel);
				if (oldTabItem != null)
				{
					oldTabItem.DataContext = null;
					oldTabItem.Content = null;
                	LibraryViewTabItems.Remove(oldTabItem);
				}// if
			}// if
            AssertInvariant();
		}// RemoveLibrary

		private void ResetLibraryCollection(object sender)
        {
            AssertInvariant();
            object owner;
            if (librariesCollectionDictionary.TryGetValue((ObservableCollection<ILibrary>) sender, out owner))
            {
                foreach (var libraryViewModel in LibraryViewModels.Where(lvm=>lvm.Library.Owner==owner).ToArray())
                {
                    libraryViewModel.RemoveListeners();
                    LibraryViewModels.Remove(libraryViewModel);
                    
                    var oldTabItem = LibraryViewTabItems.FirstOrDefault(item => item.DataContext == libraryViewModel);
                    if (oldTabItem != null)
                    {
                        LibraryViewTabItems.Remove(oldTabItem);
                    }
                }// foreach
            }

            AssertInvariant();
        }// ResetLibraryCollection

        private static bool IsSimulationLibrarySelected(LibraryViewModel selectedLibraryVm)
        {
            return selectedLibraryVm != null && (selectedLibraryVm.Library.Owner != null || !selectedLibraryVm.IsLibraryVisible());
        }// IsSimulationLibrarySelected

        private bool IsSimulationLibrarySelected()
        {
            var returnValue = false;

            var selectedLibView = LibraryViewTabItems.FirstOrDefault(item => item.IsSelected);
            if (selectedLibView != null)
            {
                returnValue = IsSimulationLibrarySelected(selectedLibView.DataContext as LibraryViewModel);
            }// if
            return returnValue;
        }// IsSimulationLibrarySelected

        private void SimulationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Check if the object is a Simulator
            var sim = sender as ISimulation;
            if (sim == null)
            {
                return;
            }// if

            if (e.PropertyName == "Name")
            {
                foreach (var libraryViewTabItem in LibraryViewTabItems)
                {
                    var libraryViewModel = libraryViewTabItem.DataContext as LibraryViewModel;
                    if (libraryViewModel != null
                        && libraryViewModel.Library != null 
                        && libraryViewModel.Library.Owner != null 
                        && libraryViewModel.Library.Owner as ISimulation == sim)
                    {
                        libraryViewTabItem.Header = GetTabItemHeaderText(libraryViewModel.Library);
                        break;
                    }// if
                }// foreach
            }
        }// SimulationPropertyChanged

        private void SimsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
            AssertInvariant();
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
                    foreach (var simulation in e.NewItems.Cast<ISimulation>())
					{
                        simulation.PropertyChanged += SimulationPropertyChanged;
						simulation.Libraries.CollectionChanged += LibrariesCollectionChanged;
                        librariesCollectionDictionary.Add(simulation.Libraries, simulation);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
		            foreach (var simulation in e.OldItems.Cast<ISimulation>())
					{
                        simulation.PropertyChanged -= SimulationPropertyChanged;
						simulation.Libraries.CollectionChanged -= LibrariesCollectionChanged;
                        librariesCollectionDictionary.Remove(simulation.Libraries);
						foreach (var library in simulation.Libraries)
						{
							RemoveLibrary(library);
						}
					}
					break;
				default:
					throw new NotImplementedException("The {0} function isn't implemented yet, in the SimsCollectionChanged listener.".FormatWith(e.Action));
			}
            AssertInvariant();
		}// SimsCollectionChanged

		private void TabItemExDragEnter(object sender, DragEventArgs e)
		{
			UpdateTabItemExDragDropEffects(e);
		}// TabItemExDragEnter

		private void TabItemExDragOver(object sender, DragEventArgs e)
		{
			UpdateTabItemExDragDropEffects(e);
		}// TabItemExDragOver

		private static void UpdateTabItemExDragDropEffects(DragEventArgs e)
		{
			var simObject = e.GetSimObject();
			if (simObject == null)
			{
				return;
			}// if

			e.Effects = simObject.CanCopy() ? DragDropEffects.Move : DragDropEffects.None;
		}// UpdateTabItemExDragDropEffects

		internal void UpdateVisibleLibraries()
		{
            AssertInvariant();
			foreach (var libraryView in LibraryViewTabItems)
			{
                var tabItemViewModel = libraryView.DataContext as LibraryViewModel;
				if (tabItemViewModel != null)
				{
					tabItemViewModel.SetLibraryVisibility();
				}// if
			}// foreach
            AssertInvariant();
		}// UpdateVisibleLibraries

		private void ValidateAndRenameLibrary(XamTextEditor xamTextEditor)
		{
			var library = ClientDataModel.LibraryManager.FindLibrary(TabName);
		    if (library != null
		        && !string.IsNullOrEmpty(TabName)
		        && xamTextEditor.Text != TabName
		        && xamTextEditor.Text != xamTextEditor.OriginalValue.ToString())
		    {
		        clientDataAccess.ErrorMessageReceived += OnErrorMessageReceived;
		        xamTextEditor.RegisterDependencyObject();
		        library.UpdateValueOnServer("Rename", xamTextEditor.Text.Trim(), xamTextEditor.Uid);
		        xamTextEditor.Text = library.Name;
		    }// if
        }// ValidateAndRenameLibrary

        private bool CanExecuteLibraryCommand(object controlTextEditor)
		{
            var canExecute = false;
            
            if (!string.IsNullOrEmpty(SelectedTabName))
            {
                canExecute =
                    !LibraryViewModels.Any(
                        lib => lib.IsSimulationLibrary && GetTabItemHeaderText(lib.Library) == SelectedTabName);
            }

			return canExecute;
		}// CanExecuteLibraryCommand

		private bool CanEditLibraryCommand(object controlTextEditor)
		{
		    return ClientDataModel.SelectedRole != null && ClientDataModel.SelectedRole.CanEditLibrary;
		}// CanEditLibraryCommand

        private void OnErrorMessageReceived(string key, string message)
        {
            key.ValidateText(message);
            clientDataAccess.ErrorMessageReceived -= OnErrorMessageReceived;
        }// OnErrorMessageReceived
		#endregion
	}// LibraryManagerViewModel
}// namespace
