/*
 * Tests that the Show/Hide Libraries list stays empty when the model reports a rename between two
 * library names while it holds no libraries.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Moq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.ModelLibrary;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// The Show/Hide Libraries form's list, kept in step with the data model's libraries.
    /// </summary>
    public class ShowHideLibrariesTests
    {
        [Fact]
        public void ARenameOfALibraryNotInTheListLeavesTheListAsItIs()
        {
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.LibraryManager).Returns(Mock.Of<ILibraryManager>(l => l.Libraries == new ObservableCollection<ILibrary>()));
            // Neither of the two names is a library in the empty library list.
            model.SetupGet(m => m.LibraryRenameInfo).Returns(Tuple.Create("Pumps", "Valves"));
            var view = new ShowHideLibrariesViewModel(model.Object);

            // The rename is reported through PropertyChanged, and the view reads LibraryRenameInfo
            // when it gets the notice.
            model.Raise(m => m.PropertyChanged += null, new PropertyChangedEventArgs("LibraryRenameInfo"));

            Assert.Empty(view.LibraryList);
        }
    }
}
