/*
 * Tests that the role selection and the roles pane, built over a model that already holds the
 * roles "No Role" and "Engineer", each list only "Engineer".
 */
using System.Collections.ObjectModel;
using System.Linq;
using Moq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Filters;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Roles;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// The role selection and the roles pane over the roles the client already holds when they are made.
    /// </summary>
    public class RolesTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own mock and roles.
        /// </summary>
        private readonly Mock<IClientDataModel> model = new Mock<IClientDataModel>();

        public RolesTests()
        {
            this.model.SetupGet(m => m.Roles).Returns(new ObservableCollection<Role> { new Role("No Role"), new Role("Engineer") });
            // AllFilters is given an empty collection for the views to read.
            this.model.SetupGet(m => m.AllFilters).Returns(new ObservableCollection<Filter>());
        }

        [Fact]
        public void TheRoleSelectionOffersTheRolesAlreadyLoaded()
        {
            var selection = new RoleSelectionViewModel(this.model.Object);
            // Assert.Single shows that "No Role" is left out.
            Assert.Equal("Engineer", Assert.Single(selection.Roles).Name);
        }

        [Fact]
        public void TheRolesPaneListsTheRolesAlreadyLoaded()
        {
            var roles = new RoleViewModel(this.model.Object);
            Assert.Equal("Engineer", Assert.Single(roles.RoleItemViewModels).Name);
        }
    }
}
