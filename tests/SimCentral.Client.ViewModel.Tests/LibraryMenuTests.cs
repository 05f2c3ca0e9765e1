using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.ViewModel.ModelLibrary;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// A library tab's menu (050's LibraryView), filled by CommandInformationPopulator.PopulateFrom from the library's
    /// view model: its entries' headers and commands, as PopulateFrom reads them. (The library manager's view model
    /// doesn't load under Mono: it names the Infragistics and Syncfusion controls' WPF types; its Create New Library
    /// calls the client's CreateLibrary, which the data services' session test runs against the server.)
    /// </summary>
    [Collection("ServerFactory")]
    public class LibraryMenuTests
    {
        [Fact]
        public void ALibrarysCreateNewFluidEntryAsksTheServerForAFluidTypeInTheLibrary()
        {
            var sent = new List<UnitOfWorkMsg>();
            var access = new Mock<IClientDataAccess>();
            access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Callback<UnitOfWorkMsg>(sent.Add).Returns(Task.CompletedTask);
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            model.SetupGet(m => m.LibraryManager).Returns(Mock.Of<ILibraryManager>(l => l.Libraries == new ObservableCollection<ILibrary>()));
            model.SetupGet(m => m.SelectedRole).Returns(new Role("Modeler") { CanEditLibrary = true });
            ServerFactory.Register(access.Object, model.Object);
            var library = new Library(null, "Pumps");
            var libraryViewModel = new LibraryViewModel(Mock.Of<ILibraryManagerViewModel>(m => m.ClientDataModel == model.Object), null, Mock.Of<ISharedPaneManagerServices>(), library, new Lazy<IPaneManagerServices>());

            var entries = typeof(LibraryViewModel).GetProperties()
                .SelectMany(p => p.GetCustomAttributes(typeof(CommandInformationAttribute), true).Cast<CommandInformationAttribute>().Where(a => a.Group == "Library")
                    .Select(a => (Header: a.GetLocalizedMenuItem(), Command: (ICommand)p.GetValue(libraryViewModel))))
                .ToList();
            entries.Single(e => e.Header == "Create New Fluid").Command.Execute(null);

            var work = Assert.Single(sent);
            Assert.Equal((library.ObjectId, "FluidType"), (work.ObjectId, Assert.Single(work.NewItems).ItemType));
        }
    }
}
